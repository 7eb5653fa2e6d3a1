/*
 * Shows a countdown to a fixed moment and runs a callback when that moment is reached. Install
 * fixes the end time once from a count of seconds. Show starts a one-second loop that updates the
 * HH:MM:SS text and ticks the clock until the end time passes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class PanelGiftBox_TimeLeft_Controller : MonoBehaviour
{
    public ClockController clock;
    public Text txtTimeLeft;
    private int timeLeft;
    private Action onFinished;
    public DateTime timeToDate { get; set; }
    private bool isInstalled;

    public void Install(int _timeLeft, Action _onFinished = null)
    {
        if (!isInstalled)
        {
            timeLeft = _timeLeft;
            // The end time is set against local time, so Hide and Show can restart the display
            // without moving it.
            timeToDate = DateTime.Now.AddSeconds(timeLeft);
            onFinished = _onFinished;
            isInstalled = true;
        }
    }

    public void Hide()
    {
        StopAllCoroutines();
        gameObject.SetActive(false);
    }

    public Coroutine Show()
    {
        if (!isInstalled)
            return null;
        gameObject.SetActive(true);
        return StartCoroutine(DoActionShow());
    }

    IEnumerator DoActionShow()
    {
        while (true)
        {
            var time = timeToDate.Subtract(DateTime.Now);
            if (time > TimeSpan.Zero)
            {
                // Only the hours field is shown, so days are dropped: 25 hours left shows as
                // 01:00:00.
                txtTimeLeft.text = string.Format("{0:00}:{1:00}:{2:00}", time.Hours, time.Minutes, time.Seconds);
                clock.Tick();
            }
            else
            {
                // onFinished runs when the end time has passed, including when it had already
                // passed at Show.
                break;
            }
            yield return Yielders.Get(1f);
        }
        if (onFinished != null)
        {
            onFinished.Invoke();
        }
    }
}
