/*
 * A popup that refills a dungeon event's keys with diamonds. Show stores the event, registers the
 * back key, shows the diamond cost and plays the show tween. It also starts a countdown that shows
 * current and max keys each second with the time to the next key, adding keys locally as regain
 * times pass. Refill calls the web service; on success it logs the spend to analytics, fills the
 * keys, takes the diamond balance from the response and closes. Closing removes the back-key
 * callback, plays the hide tween, then calls onBack and deactivates the object.
 */
using System;
using System.Collections;
using ST.Util;
using UnityEngine;
using UnityEngine.UI;
using with = ST.Util;

public class RestoreEventKeyController : MonoBehaviour
{
    public Action onBack;

    public Text txtEnergy;
    public Text txtEnergyCountdown;
    public Text txtDiamondCost;

    [Header("Show/Hide Anim")]
    public RectTransform panelContents;
    public Image imageBackground;
    public Button buttonBack;

    DungeonEventData eventData;

    /// <summary>
    /// The running countdown is held here so that starting a new one can stop the previous one.
    /// </summary>
    IEnumerator coroutineCountdownEnergy;

    public void Show(DungeonEventData eventData)
    {
        this.eventData = eventData;
        PressBackKeyController.instance.RegisterNewCallback(OnButtonCloseClick);
        txtDiamondCost.text = eventData.diamondNeedToRestoreFullKey.ToString();
        gameObject.SetActive(true);
        StartCoroutine(CommonTweenFunction.Show(this, panelContents, imageBackground, buttonBack, () => { }));
        StartCountDownEnergy();
    }

    public void OnButtonRefillClick()
    {
        LoadingCanvas.Instance.Show();
        WebserviceHelper.Instance.RestoreDungeonEventKey(eventData.eventId, (success, error, response) =>
        {
            LoadingCanvas.Instance.Hide();
            if (success == true)
            {
                if (Facebook.Unity.FB.IsInitialized)
                {
                    var dict = new System.Collections.Generic.Dictionary<string, object>();
                    dict["fb_description"] = "Restore Event Key";
                    dict["Amount"] = eventData.diamondNeedToRestoreFullKey;
                    Facebook.Unity.FB.LogAppEvent("fb_mobile_spent_credits", (float)eventData.diamondNeedToRestoreFullKey, dict);
                }
                if (XCTManager.Instance != null)
                {
                    var dict = new System.Collections.Generic.Dictionary<string, string>();
                    dict["af_content_type"] = "Restore Event Key";
                    dict["af_price"] = eventData.diamondNeedToRestoreFullKey.ToString();
                    XCTManager.Instance.TrackRichEvent("af_spent_credits", dict);
                }
                // The local key state is filled to max. The countdown then shows full on its next
                // pass and stops.
                eventData.currentKey = eventData.maxCurrentKey;
                eventData.timeForNextKey = 0;
                DataManager.Instance.playerData.diamond = response.diamond;
                MainMenuScreenController.instance.UpdateCashValue();
                OnButtonCloseClick();
            }
            else if (error != null)
            {
                PopupManager.Instance.CreatePopupMessage(Constant.kWarning, error.message, Constant.kOk, null);
            }
        });
    }

    public void OnButtonCloseClick()
    {
        PressBackKeyController.instance.RemoveCurrentCallback();
        StartCoroutine(CommonTweenFunction.Hide(this, panelContents, imageBackground, buttonBack, () =>
        {
            if (onBack != null) { onBack(); }
            gameObject.SetActive(false);
        }));
    }

    public void StartCountDownEnergy()
    {
        // Stopping first means only one countdown runs, even when Show is called again.
        StopCountDownEnergyGainTime();

        coroutineCountdownEnergy = countDownEnergyGainTime();
        StartCoroutine(coroutineCountdownEnergy);
    }

    private void StopCountDownEnergyGainTime()
    {
        if (coroutineCountdownEnergy != null)
        {
            StopCoroutine(coroutineCountdownEnergy);
            coroutineCountdownEnergy = null;
        }
    }

    IEnumerator countDownEnergyGainTime()
    {
        DataManager dataManager = DataManager.Instance;
        // The log line appears only in test mode.
        if (GameSetting.gameMode == GameSetting.GameMode.test)
            Debug.Log("Coroutine AP GAINTIME");

        while (true)
        {
            int maxEnergy = eventData.maxCurrentKey;
            // Once the keys are full, the countdown text is hidden and the loop ends.
            if (eventData.currentKey >= maxEnergy)
            {
                UpdateGainAPTime(eventData.currentKey, maxEnergy, TimeSpan.Zero);
                break;
            }

            TimeSpan timeLeft = eventData.timeToRegainKey.Subtract(DateTime.Now);
            if (timeLeft > TimeSpan.Zero)
            {
                UpdateGainAPTime(eventData.currentKey, maxEnergy, timeLeft);
            }
            else
            {
                eventData.currentKey++;
                eventData.timeToRegainKey = eventData.timeToRegainKey.AddSeconds(eventData.timeFor1Key);
                continue;
            }

            yield return new WaitForSeconds(1f);
        }

        yield break;
    }

    private void UpdateGainAPTime(int currentEnergy, int maxEnergy, TimeSpan timeLeft)
    {
        if (currentEnergy >= maxEnergy)
        {
            txtEnergyCountdown.gameObject.SetActive(false);
            txtEnergy.text = currentEnergy + "/" + maxEnergy;
            return;
        }

        txtEnergy.text = currentEnergy + "/" + maxEnergy;
        txtEnergyCountdown.gameObject.SetActive(true);
        // Uses the Minutes and Seconds components of the time left, so 2 min 5 s shows as 2:05.
        txtEnergyCountdown.text = string.Format("{0:0}:{1:00}", timeLeft.Minutes, timeLeft.Seconds);
    }
}
