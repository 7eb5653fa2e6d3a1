/*
 * Runs the revive offer. Show fades the panel in; when the fade completes it registers two
 * handlers, freezes game time and starts a countdown measured in real time. Running out of time or
 * pressing cancel fires onCountTimeLeftFinished, which restores the time scale and kills the
 * mount. A successful rewarded video or diamond revive fires onReviveSuccessfully, which slows
 * time to 0.3, tweens it back to normal and revives the mount. Counters of ads shown and diamond
 * revives used are reset only in Awake, so they carry across repeated Show calls and cap how many
 * revives remain. Both handlers are cleared after they fire and whenever the object is disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

using I2.Loc;
using System;
using Facebook.Unity;

using CodeStage.AntiCheat.ObscuredTypes;
public class PanelAskForReviveController : MonoBehaviour {
	public CanvasGroup myCanvasGroup;
	/// <summary>
	/// Number of rewarded-video revives completed; compared against limitNumberOfVideoAdsRevive.
	/// </summary>
	[System.NonSerialized]
	public ObscuredInt timeShowedVideoAds;
	[System.NonSerialized]
	public ObscuredInt limitNumberOfVideoAdsRevive;
	/// <summary>
	/// Counts every revive made through the diamond button, free or paid; checked against the
	/// diamond revive limit.
	/// </summary>
	[System.NonSerialized]
	public ObscuredInt timeUsedDiamondReviveTotal;
	/// <summary>
	/// Counts only paid diamond revives and indexes the price tables, so free revives do not raise
	/// the price.
	/// </summary>
	[System.NonSerialized]
    public ObscuredInt timeUsedDiamondRevive;
	[System.NonSerialized]
    public ObscuredInt limitTimeUseDiamondRevive;
    public bool disablePanelCountRevivesLeft;
    public GameObject panelRevivesLeft;
    public Text text_CountRevivesLeft;
    public Text text_TimeLeft;
    public Button btn_ReviveByDiamond;
    public Text text_DiamondsNeedToRevive;
    public Text text_MyDiamonds;
    public Button btn_ReviveByVideoAds;
    /// <summary>
    /// Countdown length in seconds.
    /// </summary>
    public float totalTimeLeft;

    public System.Action onCountTimeLeftFinished;
    public System.Action onReviveSuccessfully;

    /// <summary>
    /// Elapsed countdown seconds, counting up from 0 to totalTimeLeft.
    /// </summary>
    float timeLeft;
    /// <summary>
    /// False while an ad or a server request is pending, which freezes the countdown without ending
    /// it.
    /// </summary>
    bool canCountTime;

    /// <summary>
    /// Dungeon event mode hides the video button, never offers free revives and uses the event's
    /// price table.
    /// </summary>
    bool isSpecialEventMode
    {
        get
        {
            return GamePlayManager.instance.isPlayingDungeonEvent;
        }
    }

    void Awake()
    {
  		timeShowedVideoAds = timeUsedDiamondReviveTotal = timeUsedDiamondRevive = 0;
        if (isSpecialEventMode)
        {
            btn_ReviveByVideoAds.gameObject.SetActive(false);
        }
		// A limit is loaded only for a button that is active, so a hidden button's limit is not
		// read from the config here.
		if (btn_ReviveByVideoAds.gameObject.activeSelf)
		{
			limitNumberOfVideoAdsRevive = GameInformation.instance.endlessModeInfo.limitNumberOfVideoAdsRevive;
		}
        if (btn_ReviveByDiamond.gameObject.activeSelf)
        {
            limitTimeUseDiamondRevive = GameInformation.instance.endlessModeInfo.limitTimeUseDiamondRevive;
        }
        // Hide deactivates the object, so the panel starts hidden.
        Hide();
    }

    void OnDisable()
    {
        // Hide deactivates the object, which triggers this method, so every hide drops the
        // handlers. Show adds them again after its next fade-in, which keeps them from stacking
        // across shows.
        onCountTimeLeftFinished = null;
        onReviveSuccessfully = null;
    }
			
    public void Show()
    {
        if (GoogleAnalyticsV4.instance != null)
        {
            GoogleAnalyticsV4.instance.LogScreen("GameRevive");
        }

		if (btn_ReviveByVideoAds.gameObject.activeSelf)
		{
	        if (timeShowedVideoAds >= limitNumberOfVideoAdsRevive)
	        {
	            btn_ReviveByVideoAds.interactable = false;
	        }	
	        else
	        {
	            btn_ReviveByVideoAds.interactable = true;
	        }
		}
        if (btn_ReviveByDiamond.gameObject.activeSelf)
        {
            // Compares against the live config limit rather than the limitTimeUseDiamondRevive
            // cached in Awake.
            if (timeUsedDiamondReviveTotal >= GameInformation.instance.endlessModeInfo.limitTimeUseDiamondRevive)
            {
                btn_ReviveByDiamond.interactable = false;
            }
            else
            {
                btn_ReviveByDiamond.interactable = true;
                // While a free revive is available, the label shows the localized "Free" text
                // instead of a price.
                if (CanReviveFree())
                {
                    text_DiamondsNeedToRevive.text = LocalizationManager.GetTermTranslation("UI/Free");
                }
                else
                {
					text_DiamondsNeedToRevive.text = string.Empty + diamondNeedToRevive;
                }
            }
        }
        if (disablePanelCountRevivesLeft)
        {
            panelRevivesLeft.SetActive(false);
        }
        else
        {
            int _countRevivesLeft = GetRevivesLeft();
            text_CountRevivesLeft.text = _countRevivesLeft.ToString();
        }
        if (text_MyDiamonds.gameObject.activeSelf)
        {
            text_MyDiamonds.text = DataManager.Instance.playerData.diamond.ToString();
        }
        // Restarts the countdown, so the label first shows totalTimeLeft truncated (5.0 shows
        // "5").
        timeLeft = 0;
        int _second = (int)totalTimeLeft - (int)timeLeft;
        text_TimeLeft.text = string.Format("{0:0}", _second);
        canCountTime = true;
		gameObject.SetActive(true);
        // The panel stays transparent and ignores clicks until the fade completes, so no button
        // can be pressed before the handlers are registered.
        myCanvasGroup.alpha = 0;
        myCanvasGroup.blocksRaycasts = false;
        LeanTween.value(gameObject, myCanvasGroup.alpha, 1, 0.2f).setOnUpdate(_value =>
            {
                myCanvasGroup.alpha = _value;
            }).setOnComplete(delegate
                {
                    myCanvasGroup.blocksRaycasts = true;
                    // Handler for timeout or cancel: restore normal time, then kill the mount.
                    onCountTimeLeftFinished += delegate
                    {
                        TimeScaleManager.timeScale = TimeScaleManager.currenTimeScale;
                        GamePlayManager.instance.playerManager.mountController.ForceToDie();
                    };
                    // Handler for a revive: cancel any running time tween, drop to 0.3 and tween
                    // back to currenTimeScale over 0.5 s, then revive the mount.
                    onReviveSuccessfully += delegate
                    {
                        if (TimeScaleManager.tweenTime != null)
                        {
                            LeanTween.cancel(gameObject, TimeScaleManager.tweenTime.uniqueId);
                            TimeScaleManager.tweenTime = null;
                        }
                        TimeScaleManager.timeScale = 0.3f;
                        TimeScaleManager.tweenTime = LeanTween.value(gameObject, TimeScaleManager.timeScale, TimeScaleManager.currenTimeScale, 0.5f).setOnUpdate(_value =>
                            {
                                TimeScaleManager.timeScale = _value;
                            }).setOnComplete(() =>
                                {
                                    TimeScaleManager.tweenTime = null;
                                });
                        GamePlayManager.instance.playerManager.mountController.SetUpRevive();
                    };
                    // Cancels a time tween that is still running so it cannot overwrite the freeze
                    // set on the next line.
                    if (TimeScaleManager.tweenTime != null)
                    {
                        LeanTween.cancel(gameObject, TimeScaleManager.tweenTime.uniqueId);
                        TimeScaleManager.tweenTime = null;
                    }
                    TimeScaleManager.timeScale = 0;
                    StartCoroutine(DoActionCountTimeLeft());
                });
    }

    public void Hide()
    {
		gameObject.SetActive(false);
        myCanvasGroup.alpha = 0;
        myCanvasGroup.blocksRaycasts = false;
    }

	public int GetRevivesLeft()
	{
		// Combines the revives left from both sources; for example, a video limit of 2 with 1
		// shown plus a diamond limit of 3 with 1 used gives 1 + 2 = 3.
		return limitNumberOfVideoAdsRevive - timeShowedVideoAds + (limitTimeUseDiamondRevive - timeUsedDiamondReviveTotal);
	}
				
    /// <summary>
    /// The free allowance is the config's free revive count plus the VIP level's bonus, and a
    /// revive is free while the used count is below it. For example, 1 + 1 = 2 with 1 used returns
    /// true.
    /// </summary>
    public bool CanReviveFree()
    {
        if (isSpecialEventMode)
        {
            return false;
        }
        int _freeReviveBonus = 0;
        // When there is no current VIP level info, no bonus is added.
        if (DataManager.Instance.playerData.vipData.GetCurrentLevelInfo() != null)
        {
            _freeReviveBonus = DataManager.Instance.playerData.vipData.GetCurrentLevelInfo().freeReviveBonus;
        }
        if (GameInformation.instance.endlessModeInfo.limitNumberOfFreeRevive + _freeReviveBonus > DataManager.Instance.playerData.usedFreeReviveCount)
        {
            return true;
        }
        return false;
    }

    public bool CanRevive()
    {
        if (GetRevivesLeft() <= 0)
            return false;
        return true;
    }
    /// <summary>
    /// The price is taken from a table indexed by timeUsedDiamondRevive, so each paid revive moves
    /// to the next entry. The table needs an entry for every paid revive that the limit allows.
    /// </summary>
    public int diamondNeedToRevive
    {
        get
        {
            if (isSpecialEventMode)
            {
                return DataManager.Instance.currentDungeonEventData.diamondForRevive[timeUsedDiamondRevive];
            }
            else
            {
                if (CanReviveFree())
                {
                    return 0;
                }
                else
                {
                    return GameInformation.instance.endlessModeInfo.diamondNeedToRevive[timeUsedDiamondRevive];
                }
            }   
        }
    }

    /// <summary>
    /// Skips one second of the countdown. It does nothing while the panel is hidden or paused and
    /// clamps at the end: with a total of 5 and 4.3 elapsed, elapsed becomes 5.0, the label shows
    /// 0, and the coroutine's loop exits on its next check.
    /// </summary>
    public void TimeLeftQuickly()
    {
        if (!gameObject.activeSelf)
            return;
        if (!canCountTime)
            return;
        if (timeLeft < totalTimeLeft)
        {
            timeLeft += 1;
            if (timeLeft >= totalTimeLeft)
                timeLeft = totalTimeLeft;
            int _second = (int)totalTimeLeft - (int)timeLeft;
            text_TimeLeft.text = string.Format("{0:0}", _second);
        }
    }

    /// <summary>
    /// Counts with Time.unscaledDeltaTime, which ignores Time.timeScale. On expiry it fires the
    /// timeout handler and hides the panel.
    /// </summary>
    IEnumerator DoActionCountTimeLeft()
    {
        while (timeLeft < totalTimeLeft)
        {
            yield return null;
            // While paused, the loop keeps yielding but adds no time.
            if (canCountTime)
            {
                timeLeft += Time.unscaledDeltaTime;
                // Both values are truncated before subtracting; with a total of 10 and 3.7
                // elapsed, the label shows 10 - 3 = 7.
                int _second = (int)totalTimeLeft - (int)timeLeft;
                text_TimeLeft.text = string.Format("{0:0}", _second);
            }
        }
        text_TimeLeft.text = string.Format("{0:0}", 0);
        
        // The handler is invoked once and then cleared, so a later cancel cannot fire it again.
        if (onCountTimeLeftFinished != null)
        {
            onCountTimeLeftFinished();
            onCountTimeLeftFinished = null;
        }
    
        TimeScaleManager.timeScale = TimeScaleManager.currenTimeScale;
        Hide();
    }
				
    public void PauseCountTimeLeft()
    {
        canCountTime = false;
    }

    public void ResumeCountTimeLeft()
    {
        canCountTime = true;
    }

    /// <summary>
    /// Cancel ends the offer the same way as a timeout. Hide deactivates the object, which stops
    /// the countdown coroutine.
    /// </summary>
    public void OnButtonCanelClicked()
    {
        if (onCountTimeLeftFinished != null)
        {
            onCountTimeLeftFinished();
            onCountTimeLeftFinished = null;
        }
        TimeScaleManager.timeScale = TimeScaleManager.currenTimeScale;
        Hide();
    }

    public void OnButtonReviveByShowVideoAdsClicked()
    {
        // The countdown is frozen while the ad plays and resumes only if the ad fails.
        PauseCountTimeLeft();
        AdsManager.instance.ShowRewardedVideoGameOver(success =>
            {
                if (success)
                {
                    StartCoroutine(DoActionReviveByViewVideoAds());
                }
                else
                {
                    Debug.Log("View Video Ads UnSuccessfully!");
                    ResumeCountTimeLeft();
                }

            });
    }

    IEnumerator DoActionReviveByViewVideoAds()
    {
        // Waits until the application has focus again and the frame has ended before counting the
        // ad and reviving.
        while (!ApplicationManager.isFocusGame())
        {
            yield return null;
        }
        yield return Yielders.EndOfFrame;
        Debug.Log("View Video Ads Successfully!");
        timeShowedVideoAds++;
        if (onReviveSuccessfully != null)
        {
            onReviveSuccessfully();
            onReviveSuccessfully = null;
        }
        Hide();
    }

    public void OnButtonReviveByDiamondClicked()
    {
        // Test mode revives at once, without a balance check or a server call.
        if (GamePlayManager.instance.testForGamePlay)
        {
            // Stops the countdown so it cannot fire the timeout handler after the revive.
            StopAllCoroutines();
            if (onReviveSuccessfully != null)
            {
                onReviveSuccessfully();
                onReviveSuccessfully = null;
            }
            Hide();
        }
        else
        {
            // The local balance is checked before any server call; a free revive costs 0, so it
            // always passes this check.
            if (DataManager.Instance.playerData.diamond < diamondNeedToRevive)
            {
                PopupManager.Instance.CreateToast(LocalizationManager.GetTermTranslation("GamePlay/ConsumableItem_NotEnoughDiamond"));
            }
            else
            {
                // The countdown is frozen and a loader shown while the request is in flight.
                PauseCountTimeLeft();
                LoadingCanvas.Instance.Show();
                if (isSpecialEventMode)
                {
                    WebserviceHelper.Instance.ReviveInDungeonEvent(DataManager.Instance.gameId, DataManager.Instance.currentDungeonEventData.eventId, (_isSuccess, _error, _res) =>
                    {
                        LoadingCanvas.Instance.Hide();
                        if (_isSuccess)
                        {
                            // Facebook log spent Credits
                            if (FB.IsInitialized)
                            {
                                Dictionary<string, object> paramsFB = new Dictionary<string, object>();
                                paramsFB["fb_description"] = "Revive";
                                // Read before timeUsedDiamondRevive is incremented, so this is the
                                // price of this revive.
                                paramsFB["Amount"] = diamondNeedToRevive;
                                FB.LogAppEvent(AppEventName.SpentCredits, diamondNeedToRevive, paramsFB);
                            }

                            // track AdsModule
                            if (XCTManager.Instance != null)
                            {
                                Dictionary<string, string> trackData = new Dictionary<string, string>();
                                trackData["af_content_type"] = "Revive";
                                trackData["af_price"] = diamondNeedToRevive.ToString();

                                XCTManager.Instance.TrackRichEvent("af_spent_credits", trackData);
                            }

                            // The balance from the server replaces the local value.
                            DataManager.Instance.playerData.diamond = _res.diamond;
                            if (text_MyDiamonds.gameObject.activeSelf)
                            {
                                text_MyDiamonds.text = DataManager.Instance.playerData.diamond.ToString();
                            }
                            timeUsedDiamondReviveTotal++;

                            // Checked before any counter changes: a free revive uses up one free
                            // allowance, otherwise the price index moves forward. In event mode
                            // CanReviveFree is false, so the index always moves.
                            if (CanReviveFree())
                            {
                                DataManager.Instance.playerData.usedFreeReviveCount++;
                            }
                            else
                            {
                                timeUsedDiamondRevive++;
                            }

                            StopAllCoroutines();
                            if (onReviveSuccessfully != null)
                            {
                                onReviveSuccessfully();
                                onReviveSuccessfully = null;
                            }
                            Hide();
                        }
                        else
                        {
                            // On failure an error popup is shown, and the countdown resumes only
                            // when the popup is closed.
                            PopupManager.Instance.CreatePopupMessage(Constant.kError, _error.message, Constant.kClose, delegate
                                {
                                    ResumeCountTimeLeft();
                                });
                        }
                    });
                }
                else
                {
                    WebserviceHelper.Instance.Revive(DataManager.Instance.gameId, (_isSuccess, _error, _res) =>
                        {
                            LoadingCanvas.Instance.Hide();
                            if (_isSuccess)
                            {
                                // Facebook log spent Credits
                                if (FB.IsInitialized)
                                {
                                    Dictionary<string, object> paramsFB = new Dictionary<string, object>();
                                    paramsFB["fb_description"] = "Revive";
                                    paramsFB["Amount"] = diamondNeedToRevive;
                                    FB.LogAppEvent(AppEventName.SpentCredits, diamondNeedToRevive, paramsFB);
                                }

								// track AdsModule
								if (XCTManager.Instance != null)
								{
									Dictionary<string, string> trackData = new Dictionary<string, string>();
									trackData["af_content_type"] = "Revive";
									trackData["af_price"] = diamondNeedToRevive.ToString();

									XCTManager.Instance.TrackRichEvent("af_spent_credits", trackData);
								}

								// A returned diamond value of -1 leaves the local balance
								// unchanged.
								if (_res.diamond != -1)
								{
									DataManager.Instance.playerData.diamond = _res.diamond;
								}
                                if (text_MyDiamonds.gameObject.activeSelf)
                                {
                                    text_MyDiamonds.text = DataManager.Instance.playerData.diamond.ToString();
                                }
                                timeUsedDiamondReviveTotal++;

                                if (CanReviveFree())
                                {
                                    DataManager.Instance.playerData.usedFreeReviveCount++;
                                }
                                else
                                {
                                    timeUsedDiamondRevive++;
                                }
                                StopAllCoroutines();
                                if (onReviveSuccessfully != null)
                                {
                                    onReviveSuccessfully();
                                    onReviveSuccessfully = null;
                                }
                                Hide();
                            }
                            else
                            {
                                PopupManager.Instance.CreatePopupMessage(Constant.kError, _error.message, Constant.kClose, delegate
                                    {
                                        ResumeCountTimeLeft();
                                    });
                            }
                        });
                }
            }
        }
    }
}
