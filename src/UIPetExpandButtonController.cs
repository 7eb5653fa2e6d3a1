/*
 * A button that shows unused pets against the pet slot limit. It plays the click sound, passes
 * clicks to callbackOnClickExpand, and animates its scale when it is shown or when its numbers
 * change.
 */
using ST;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MonsterTrainer;
using DG.Tweening;
using UnityEngine.UI;

public class UIPetExpandButtonController : MonoBehaviour
{
    public Text textItemAmount;
    public Text textItemLimit;
    public CanvasGroup canvasGroup;

    public Action callbackOnClickExpand;

    public void OnClickButton()
    {
        AudioManager.PlaySound(DataAudioList.Instance.listAudioInUi.buttonClicked, 1f);
        if(callbackOnClickExpand != null)
        {
            callbackOnClickExpand.Invoke();
        }
    }
    public Coroutine StartRefresh()
    {
        textItemAmount.text = string.Format("{0} ", DataManager.Instance.petData.totalPetNotUsed);
        textItemLimit.text = string.Format("/ {0}", DataManager.Instance.petData.limitPetSlot);
        // Returns null, so yielding on it inside Change waits only one frame.
        return null;
    }
    public Coroutine StartShow()
    {
        this.gameObject.SetActive(true);
        StartRefresh();
        ST.SmartTweenScaleXY tweenAlpha = SmartTween.TweenScaleXY(transform);
        tweenAlpha.fromValue = new Vector2(0, 0);
        tweenAlpha.duration = 0.2f;
        return tweenAlpha.StartCoroutine(this);
    }
    public Coroutine StartChange()
    {
        gameObject.SetActive(true);
        return StartCoroutine(Change());
    }
    public IEnumerator Change()
    {
        // Squashes the Y scale to 0 over 0.1 s, updates the numbers while the button is flat, then
        // plays the same tween in reverse to grow it back.
        SmartTweenScaleY tweenAlpha = SmartTween.TweenScaleY(canvasGroup.transform);
        tweenAlpha.toValue = 0f;
        tweenAlpha.duration = 0.1f;
        yield return tweenAlpha.ResetRoutine();
        yield return StartRefresh();
        yield return tweenAlpha.Reverse.ResetRoutine();
    }
}
