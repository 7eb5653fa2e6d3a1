/*
 * Drives the home screen panel: it shows the monster farm and four egg slots, fetches home-screen
 * data from the web service on the first appearance, and then runs a chained sequence of optional
 * popups (weekly league results, event results, lucky wheel, rating reminder). The cached
 * homeScreenResponse holds the mail and event counts that the badge methods read, so badges are
 * recalculated after actions that change missions, eggs, pets, equipment or mail. Detail popups
 * are instantiated from prefabs on first use and then reused. Egg actions call the web service
 * first, change local DataManager state only on success, and then show reward popups one at a time
 * from a coroutine.
 */
using UnityEngine;
using System.Collections;
using MonsterTrainer;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using System;
using Facebook.Unity;
using UnityEngine.Advertisements;

/// <summary>
/// Overrides PanelWillAppear and PanelWillDisappear from PanelController to refresh or hide its
/// content; the remaining public methods are button and callback handlers.
/// </summary>
public class HomePanelController : PanelController {
	/// <summary>
	/// Prefabs for the lazily created popups below; each property calls Instantiate on first
	/// access, so these must be assigned in the Inspector before that access.
	/// </summary>
	public EndlessModeDetailController endlessModeDetailControllerPrefab;
	public OrderedMissionDetailController orderedMissionDetailPrefab;
	public EndlessModeWeeklyResultController endlessModeWeeklyResultPrefab;
	public EventResultController eventResultPrefab;
	public EggDetailController eggDetailPrefab;

	[Space(10)]
	public Button btnMount;
	public Button btnPet;
	public Button btnEquipment;
	public Button btnMissions;
	public Button btnMails;
	public Button btnSetting;
	public Button btnBattle;
    public Button btnEvent;
	/// <summary>
	/// Activated in PanelWillAppear and deactivated in PanelWillDisappear; Awake routes its mount
	/// and pet button callbacks to this panel.
	/// </summary>
	public MonsterFarmController monsterFarmController;
	public Text txtEndlessEnergyCost;
	/// <summary>
	/// SetEggsData indexes entries 0 to 3 directly and binds them to slot1 to slot4, so this list
	/// must hold at least four EggController entries.
	/// </summary>
	public List<EggController> eggs;

	/// <summary>
	/// Guards the one-time web fetch and the default-tab battle popup in PanelWillAppear; it is
	/// cleared before the request is sent, so a failed request is not retried on later appearances.
	/// </summary>
	private bool isFirstInit = true;
	private WSHomeScreenResponse _homeScreenResponse;
	/// <summary>
	/// The getter never returns null: it creates an empty response on demand, so the null checks in
	/// the badge methods always pass. Assigning null just makes the next read create a fresh empty
	/// response.
	/// </summary>
	public WSHomeScreenResponse homeScreenResponse {
		get {
			if (_homeScreenResponse == null) {
				_homeScreenResponse = new WSHomeScreenResponse();
			}
			return _homeScreenResponse;
		}
        set
        {
            _homeScreenResponse = value;
        }
	}
	private EndlessModeDetailController _endlessModeDetailController;
	public EndlessModeDetailController endlessModeDetailController {
		get {
			// Uses Unity's bool conversion, so a destroyed instance counts as missing and is
			// instantiated again. The later properties compare with == null, which Unity also
			// overloads for destroyed objects.
			if (!_endlessModeDetailController) {
				_endlessModeDetailController = Instantiate(endlessModeDetailControllerPrefab);
			}
			return _endlessModeDetailController;
		}
	}
	private OrderedMissionDetailController _missionDetailController;
	public OrderedMissionDetailController missionDetailController {
		get {
			if (!_missionDetailController) {
				_missionDetailController = Instantiate(orderedMissionDetailPrefab);
			}
			return _missionDetailController;
		}
	}
	private EndlessModeWeeklyResultController _endlessModeWeeklyResult;
	/// <summary>
	/// Used only by CheckAndShowLastWeekResult, and the single instance is reused for both the
	/// global and the friend results.
	/// </summary>
	private EndlessModeWeeklyResultController endlessModeWeeklyResult {
		get {
			if (_endlessModeWeeklyResult == null ) {
				_endlessModeWeeklyResult = Instantiate(endlessModeWeeklyResultPrefab);
			}
			return _endlessModeWeeklyResult;
		}
	}
	private EventResultController _eventResult;
	private EventResultController eventResult
	{
		get
		{
			if (_eventResult == null)
			{
				_eventResult = Instantiate(eventResultPrefab);
			}
			return _eventResult;
		}
	}
	private EggDetailController _eggDetail;
	public EggDetailController eggDetail {
		get {
			if (_eggDetail == null) {
				_eggDetail = Instantiate(eggDetailPrefab);
			}
			return _eggDetail;
		}
	}
	public DateTime NewDateServer;

	/// <summary>
	/// Reading endlessModeDetailController here creates the instance at startup and hides it right
	/// away, so it already exists for the first battle click.
	/// </summary>
	public void Awake () {
		endlessModeDetailController.gameObject.SetActive (false);
		monsterFarmController.callbackOnClickButtonMount = OnButtonOkimonsClicked;
		monsterFarmController.callbackOnClickButtonPet = OnButtonPetsClicked;
	}

	void Start () {
		btnMails.interactable = true;
		btnSetting.interactable = true;
		// The handler subscribes to a static event, and OnDestroy unsubscribes it so the event
		// does not keep calling a destroyed panel.
		ApplicationManager.onNewDayArrived += NewDateArrived;
	}

	void OnDestroy () {
		ApplicationManager.onNewDayArrived -= NewDateArrived;
	}

	/// <summary>
	/// Runs on every appearance: badges, farm and eggs are refreshed. Hatch times are recalculated
	/// before SetEggsData so the slots show current status.
	/// </summary>
	public override void PanelWillAppear() {
		base.PanelWillAppear();
		CalculateNotificationBadge();
		monsterFarmController.gameObject.SetActive(true);
		monsterFarmController.Refresh();
        DataManager.Instance.inventoryData.eggStoreData.ReCalculateHatchTime();
        SetEggsData();
		if (GoogleAnalyticsV4.instance != null) {
			GoogleAnalyticsV4.instance.LogScreen("Home");
		}
		if (isFirstInit) {
			// Only on the first appearance, and only when the default tab is the endless world map
			// and no tutorial stage is active, the battle detail opens immediately.
			if (DataManager.mainMenuDefaultTab == DataManager.MainMenuTab.worldMapEndless && DataManager.Instance.stepByStepTutorialStage == StepByStepTutorialStage.None) {
				OnButtonBattleClicked ();
			}
			isFirstInit = false;
			// On success, the callback stores the response, syncs the server date, updates badges
			// on this panel and the main menu, initialises event data, starts the popup sequence
			// and syncs resources. On failure, it only shows the error, if one is given.
			WebserviceHelper.Instance.GetHomeScreenData((success, error, response) => {
				if (success) {
                    homeScreenResponse = response;
                    // DateTime.Parse uses the current culture and throws if response.date cannot
                    // be parsed; that would stop the rest of this callback.
                    DateTime dateServer = DateTime.Parse(response.date);
                    ApplicationManager.instance.SetServerDate(dateServer);
                    MainMenuScreenController.instance.CalculateNotificationBadge();
                    CalculateNotificationBadge();
                    DataManager.Instance.InitEventData(homeScreenResponse.listEventData);
                    // The sequence runs on MainMenuScreenController's coroutine host, so it keeps
                    // running even if this panel's GameObject is deactivated, which would stop
                    // coroutines started on this component.
                    MainMenuScreenController.instance.StartCoroutine(CheckAndShowHomeScreenPanel(response));

                    // The response may arrive after the panel has been hidden, so egg slots are
                    // rebound only while it is active; PanelWillAppear rebinds them anyway on the
                    // next appearance.
                    if (gameObject.activeInHierarchy)
                    {
                        SetEggsData();
                    }

                    // Resource values from the server are applied only outside the step-by-step
                    // tutorial and only when resourceData is present.
                    if (StepByStepTutorialController.isPlaying == false && response.resourceData != null)
                    {
                        // The old VIP level is captured before vipData is overwritten; otherwise
                        // the comparison below would see the new level on both sides.
                        int oldVipLevel = DataManager.Instance.playerData.vipData.vipLevel;
                        DataManager.Instance.playerData.diamond = response.resourceData.diamond;
                        DataManager.Instance.playerData.vipData = response.resourceData.vipData;
                        // A gold value of -1 leaves the local gold unchanged.
                        if (response.resourceData.gold != -1)
                        {
                            DataManager.Instance.playerData.gold = response.resourceData.gold;
                        }
                        if (MainMenuScreenController.instance != null)
                        {
                            if (response.resourceData.vipData.vipLevel > oldVipLevel)
                            {
                                MainMenuScreenController.instance.FakeNewMailIndicator();
                                MainMenuScreenController.instance.FakeNewLevelVip();
                                // VIP levels index the levels list directly. Stamina grows by the
                                // difference in limit bonus; for example, an old bonus of 10 and a
                                // new bonus of 25 add 15 stamina. This happens only on a level
                                // increase.
                                VipLevelInfo newVipLevelInfo = GameInformation.instance.vipInfo.levels[response.resourceData.vipData.vipLevel];
                                VipLevelInfo oldVipLevelInfo = GameInformation.instance.vipInfo.levels[oldVipLevel];
                                int extraStamina = newVipLevelInfo.staminaLimitBonus - oldVipLevelInfo.staminaLimitBonus;
                                DataManager.Instance.playerData.staminaInfo.stamina += extraStamina;
                            }

                            // These run whenever resources were synced and the main menu exists,
                            // not only after a VIP change.
                            MainMenuScreenController.instance.UpdateCashValue();
                            MainMenuScreenController.instance.StartCountDownEnergy();
                        }
                    }
                } else {
					// A failure with a null error shows nothing.
					if (error != null) {
						PopupManager.Instance.CreatePopupMessage (Constant.kWarning,error.message,Constant.kOk,null);
					}
				}
			});
		}
	}

    /// <summary>
    /// Steps run strictly in order: weekly and event results, then the lucky wheel, then an
    /// availability check. Yielding on StartCoroutine waits for each nested coroutine to finish, so
    /// the popups never overlap.
    /// </summary>
    IEnumerator CheckAndShowHomeScreenPanel(WSHomeScreenResponse response)
    {
        yield return MainMenuScreenController.instance.StartCoroutine(CheckAndShowLastWeekResult(response));
        yield return MainMenuScreenController.instance.StartCoroutine(CheckAndShowLuckyWheel());
        WebserviceHelper.Instance.CheckAppAvailableOnItunes((isAvailable) => {
            if (isAvailable && DataManager.Instance.remindRatingData.CanShowPopupRemindRating())
            {
                // The rating dialog appears only if the app is reported available and
                // remindRatingData allows it; its two buttons record RateNow or RateLater.
                PopupManager.Instance.CreatePopupDialog(LocalizationManager.GetTermTranslation("UI/Remind_RatingUs_Title"),
                                                    LocalizationManager.GetTermTranslation("UI/Remind_RatingUs_Message"),
                                                    LocalizationManager.GetTermTranslation("UI/Remind_RatingUs_Button_Rate"),
                                                    LocalizationManager.GetTermTranslation("UI/Remind_RatingUs_Button_Later"),
            delegate
            {
                DataManager.Instance.remindRatingData.RateNow();
            },
            delegate
            {
                DataManager.Instance.remindRatingData.RateLater();
            }, true);
            }
        });
        
    }

    /// <summary>
    /// Decides whether to show the wheel. It stops if the wheel was dismissed for today or the
    /// tutorial is running. A free roll always qualifies. Otherwise it needs zero games left, fewer
    /// ads watched than maxAdsPerDay, and the delay since the last ad passed with a rewarded video
    /// ready. For example, with delayBetweenAds 300 and a last ad at 10:00:00, it qualifies only
    /// after 10:05:00.
    /// </summary>
    IEnumerator CheckAndShowLuckyWheel()
    {
        bool canShowLuckyWheel = false;
        LuckyWheelData data = DataManager.Instance.luckyWheelData;
        if (data.dontShowAgainToday) yield break;
        if (StepByStepTutorialController.isPlaying) yield break;
        if (data.numberOfFreeRoll > 0) 
        {
            canShowLuckyWheel = true;
        } else
        {
            if (data.gameCountLeft > 0)
            {
                canShowLuckyWheel = false;
            } else
            {
                if (data.numberOfAdsWatched >= data.myInfo.maxAdsPerDay)
                {
                    canShowLuckyWheel = false;
                }
                else
                {
                    if (DateTime.Now > data.lastWatchAdsTime.AddSeconds(data.myInfo.delayBetweenAds) && Advertisement.IsReady("rewardedVideo"))
                    {
                        canShowLuckyWheel = true;
                    }
                }
            }
        }

        if (canShowLuckyWheel)
        {
            // Waits for the wheel's close callback, so the rating check that follows does not open
            // over it.
            bool wait = true;
            MainMenuScreenController.instance.ShowLuckyWheel(() => {
                wait = false;
            });
            yield return new WaitUntil(() => {return !wait;});
        }
    }

	/// <summary>
	/// First normalises ranks in all result lists. It then shows the global result, the friend
	/// result and each event result one after another, waiting for each popup's onBack before
	/// moving on.
	/// </summary>
	IEnumerator CheckAndShowLastWeekResult(WSHomeScreenResponse response) {

        if (response.lastWeekResultGlobal != null)
        {
            // Cached leaderboard lists are set to null whenever a new weekly result arrives,
            // separately for global and friend.
            DataManager.Instance.leaderboardData.top100 = null;
            for (int i = 0; i < response.lastWeekResultGlobal.top3.Count; i++)
            {
                // fix ranking before show
                response.lastWeekResultGlobal.top3[i].rank = i + 1;
            }
            // The player's own rank comes from rankMe, because the top3 entries are renumbered
            // only by their position.
            response.lastWeekResultGlobal.me.rank = response.lastWeekResultGlobal.rankMe;
        }

        if (response.lastWeekResultFriend != null)
        {
            DataManager.Instance.leaderboardData.top100Friend = null;
            for (int i = 0; i < response.lastWeekResultFriend.top3.Count; i++)
            {
                // fix ranking before show
                response.lastWeekResultFriend.top3[i].rank = i + 1;
            }
            response.lastWeekResultFriend.me.rank = response.lastWeekResultFriend.rankMe;
        }

        if (response.listEventResult != null)
        {
            for (int i = 0; i < response.listEventResult.Count; i++)
            {
                WSEventResult eventResult = response.listEventResult[i];
                for (int j = 0; j < eventResult.top3.Count; j++)
                {
                    // fix ranking before show
                    eventResult.top3[j].rank = j + 1;
                }
                eventResult.me.rank = eventResult.rankMe;
            }
        }

        if (response.lastWeekResultGlobal != null) {
			endlessModeWeeklyResult.Show(response.lastWeekResultGlobal);
			// These thresholds add up. A rank of 1 adds to Top10, Top3 and Top1; a rank of 5 adds
			// only to Top10.
			if (response.lastWeekResultGlobal.rankMe <= 10) {
				DataManager.Instance.missionData.AddValueToOrderedMission(MissionInfomation.MissionValueType.Top10League, 1);
			}

			if (response.lastWeekResultGlobal.rankMe <= 3) {
				DataManager.Instance.missionData.AddValueToOrderedMission(MissionInfomation.MissionValueType.Top3League, 1);
			}

			if (response.lastWeekResultGlobal.rankMe <= 1) {
				DataManager.Instance.missionData.AddValueToOrderedMission(MissionInfomation.MissionValueType.Top1League, 1);
			}
			bool isWaiting = true;
			// onBack is replaced before the wait. Because the same popup instance is reused, the
			// friend result later overwrites this handler.
			endlessModeWeeklyResult.onBack = () => {
				isWaiting = false;
			};
			yield return new WaitUntil(() => {return isWaiting == false;});
			// After the popup closes, newMailCount is raised to at least 1 and badges are
			// recalculated, so the mail button shows a red badge.
			if (homeScreenResponse.newMailCount < 1) {
				homeScreenResponse.newMailCount = 1;
				CalculateNotificationBadge ();
			}

		}

		// Leaves one frame between closing the global popup and opening the friend popup.
		yield return null;

		if (response.lastWeekResultFriend != null) {
			endlessModeWeeklyResult.Show(response.lastWeekResultFriend);
			bool isWaiting = true;
			endlessModeWeeklyResult.onBack = () => {
				isWaiting = false;
			};
			yield return new WaitUntil(() => {return isWaiting == false;});
			if (homeScreenResponse.newMailCount < 1) {
				homeScreenResponse.newMailCount = 1;
				CalculateNotificationBadge ();
			}
		}

        if (response.listEventResult != null)
        {
            for (int i = 0; i < response.listEventResult.Count; i++)
            {
                WSEventResult eventResult = response.listEventResult[i];
                // "this." selects the lazy popup property rather than the local result variable of
                // the same name.
                this.eventResult.Show(eventResult);
                bool isWaiting = true;
                this.eventResult.onBack = () => {
                isWaiting = false;
                    
                };
                yield return new WaitUntil(() => { return isWaiting == false; });
                // An extra frame passes after each event popup closes, before the next one is
                // shown.
                yield return null;
                if (homeScreenResponse.newMailCount < 1)
                {
                    homeScreenResponse.newMailCount = 1;
                    CalculateNotificationBadge();
                }
            }
        }
	}

	public override void PanelWillDisappear() {
		base.PanelWillDisappear();
		monsterFarmController.gameObject.SetActive(false);
	}
	/// <summary>
	/// When the pet list closes, the main menu is told that the popup is hidden and the farm is
	/// refreshed to show any pet changes.
	/// </summary>
	public void OnButtonPetsClicked() {
        UIPetListManager.instance.StartShow(() =>
        {
            MainMenuScreenController.instance.DidHidePopUp();
            monsterFarmController.Refresh();
        });
	}
	public void OnButtonOkimonsClicked() {
		UIMountDetailManager.instance.StartShow(DataManager.Instance.mountData.currentMountDetail, delegate {
			MainMenuScreenController.instance.DidHidePopUp();
		});
	}
	/// <summary>
	/// Opens the same mount detail as OnButtonOkimonsClicked; the only difference is the extra true
	/// argument to StartShow.
	/// </summary>
	public void OnButtonEquipmentsClicked() {
		UIMountDetailManager.instance.StartShow(DataManager.Instance.mountData.currentMountDetail, delegate {
			MainMenuScreenController.instance.DidHidePopUp();
		}, true);
	}
	/// <summary>
	/// Callbacks are reassigned on every open. Closing recalculates badges here and on the main
	/// menu; collecting a reward recalculates only this panel's badges.
	/// </summary>
	public void OnButtonMissionsClicked() {
		missionDetailController.Show ();
		missionDetailController.onClosed = () => {
			CalculateNotificationBadge ();
			MainMenuScreenController.instance.CalculateNotificationBadge ();
		};
		missionDetailController.onCollectMissionReward = () => {
			CalculateNotificationBadge ();
		};
	}
	/// <summary>
	/// newMailCount is cleared both before and after the mailbox. On close, mailBoxCount becomes
	/// the number of local mails, or 0 when the list is null. Badges are not recalculated here.
	/// </summary>
	public void OnButtonMailsClicked() {
		homeScreenResponse.newMailCount = 0;
        MainMenuScreenController.instance.WillShowPopUp ();
        UIMailBoxManager.instance.StartShow(()=> {
            if (DataManager.Instance.mailBoxData.listMails != null)
            {
                homeScreenResponse.mailBoxCount = DataManager.Instance.mailBoxData.listMails.Count;
            }
            else
            {
                homeScreenResponse.mailBoxCount = 0;
            }
            homeScreenResponse.newMailCount = 0;
            MainMenuScreenController.instance.DidHidePopUp();
        });
	}
	public void OnButtonNewsClicked() {
	}
	public void OnButtonSettingsClicked() {
        UISettingManager.instance.StartShow ();
        if (GoogleAnalyticsV4.instance != null)
        {
            GoogleAnalyticsV4.instance.LogScreen("Setting");
        }
    }

    public void OnButtonStoryClicked()
    {
        MainMenuScreenController.instance.WillShowPopUp();
        MainMenuScreenController.instance.storyBook.Show(false);
        MainMenuScreenController.instance.storyBook.onClosed = () => {
            MainMenuScreenController.instance.DidHidePopUp();
        };
    }

	/// <summary>
	/// Also called from PanelWillAppear on the first appearance. onBack clears itself after
	/// running, so the handler fires once per open.
	/// </summary>
	public void OnButtonBattleClicked() {
		MainMenuScreenController.instance.WillShowPopUp ();
		endlessModeDetailController.Show ();
		endlessModeDetailController.onBack = () => {
			MainMenuScreenController.instance.DidHidePopUp();
			endlessModeDetailController.onBack = null;
		};
	}
	public void OnButtonEventClicked() {
		MainMenuScreenController.instance.WillShowPopUp ();
        WebViewPanelController.instance.StartShow(() => {
            MainMenuScreenController.instance.DidHidePopUp();

        });
    }
    public void OnButtonDungeonClicked() {
    }
    public void OnButtonDungeonListClicked()
    {
        MainMenuScreenController.instance.WillShowPopUp();
        DungeonEventPanelController.instance.StartShow(() => {
        MainMenuScreenController.instance.DidHidePopUp();
        });
    }

    /// <summary>
    /// Uses the backing field so the lazy property does not create a mission popup just to refresh
    /// it. The popup refreshes only if it exists and is active.
    /// </summary>
    void NewDateArrived ()
	{
		if (((_missionDetailController != null) && (_missionDetailController.isActiveAndEnabled))) {
			_missionDetailController.RefreshUI ();
		}
    }
	/// <summary>
	/// Rebinds the four slots and their callbacks on each call. The callbacks are assigned with =,
	/// not +=, so repeated calls replace them instead of adding more.
	/// </summary>
	public void SetEggsData()
	{
        EggStoreData eggStoreData = DataManager.Instance.inventoryData.eggStoreData;

        eggs[0].SetData(eggStoreData.slot1);
        eggs[1].SetData(eggStoreData.slot2);
        eggs[2].SetData(eggStoreData.slot3);
		eggs [3].SetData(eggStoreData.slot4);
        eggs[0].onFinishCountdown = OnEggFinishCountdown;
        eggs[1].onFinishCountdown = OnEggFinishCountdown;
        eggs[2].onFinishCountdown = OnEggFinishCountdown;
		eggs [3].onFinishCountdown = OnEggFinishCountdown;
        eggs[0].onClick = OnEggClick;
        eggs[1].onClick = OnEggClick;
        eggs[2].onClick = OnEggClick;
		eggs[3].onClick = OnEggClick;
        eggs[0].onClickOpen = OnEggOpenClick;
        eggs[1].onClickOpen = OnEggOpenClick;
        eggs[2].onClickOpen = OnEggOpenClick;
		eggs[3].onClickOpen = OnEggOpenClick;
    }
    /// <summary>
    /// When a countdown ends, hatch times are recalculated and all slots rebound before the badges
    /// are updated.
    /// </summary>
    private void OnEggFinishCountdown(EggController egg)
    {
         DataManager.Instance.inventoryData.eggStoreData.ReCalculateHatchTime();
         SetEggsData();
         CalculateNotificationBadge();
         MainMenuScreenController.instance.CalculateNotificationBadge();
    }
    /// <summary>
    /// The detail popup is positioned at the egg image's world x and has its three handlers rewired
    /// on each show.
    /// </summary>
    private void OnEggClick(EggController egg)
    {
        eggDetail.Show(egg.data, egg.imgEgg.transform.position.x);
        eggDetail.onClickHatch = OnEggHatchClick;
        eggDetail.onClickOpen = OnEggOpenClick;
        eggDetail.onClickOpenNow = OnEggOpenNowClick;
    }
    /// <summary>
    /// Sends the egg's index in slots to the server with a loading overlay that stays up until the
    /// reply arrives. Only on success does it count the mission, hatch the egg locally, rebind the
    /// slots, update badges and close the detail.
    /// </summary>
    void OnEggHatchClick(EggSlotData egg)
    {
		LoadingCanvas.Instance.Show();
        WebserviceHelper.Instance.HatchEgg(DataManager.Instance.inventoryData.eggStoreData.slots.IndexOf(egg), ( success,  error,  response) => {
			LoadingCanvas.Instance.Hide();
			if (success) {
				DataManager.Instance.missionData.AddValueToOrderedMission (MissionInfomation.MissionValueType.HatchEgg, 1);
				DataManager.Instance.inventoryData.eggStoreData.HatchEgg(DataManager.Instance.inventoryData.eggStoreData.slots.IndexOf(egg));
                SetEggsData();
                CalculateNotificationBadge();
                MainMenuScreenController.instance.CalculateNotificationBadge();
                eggDetail.Hide();
			} else {
				if (error != null) {
					PopupManager.Instance.CreatePopupMessage (Constant.kWarning,error.message,Constant.kOk,null);
				}
			}
		});
    }
    /// <summary>
    /// Requires at least one free pet slot and one free equipment slot, since
    /// CoroutineReceiveEggReward can add both pets and equipment. If either is full, it shows a
    /// warning and sends no request.
    /// </summary>
    void OnEggOpenClick(EggSlotData egg)
    {
        if (DataManager.Instance.petData.totalPetSlotsEmpty <= 0) {
            PopupManager.Instance.CreatePopupMessage(Constant.kWarning, LocalizationManager.GetTermTranslation("Error/FullPetSlot"), Constant.kOk, null);
            return;
        }

        if (DataManager.Instance.inventoryData.totalEquipmentSlotsEmpty <= 0)
        {
            PopupManager.Instance.CreatePopupMessage(Constant.kWarning, LocalizationManager.GetTermTranslation("Error/FullEquipmentSlot"), Constant.kOk, null);
            return;
        }

        // The opener animation starts before the request. On success, it closes with a callback
        // that starts the reward coroutine; on failure, it closes with no callback.
        MainMenuScreenController.instance.eggOpener.Show(GameInformation.instance.GetItemInfo(egg.egg).icon);
        WebserviceHelper.Instance.OpenEgg(DataManager.Instance.inventoryData.eggStoreData.slots.IndexOf(egg), (success, error, response) => {
            if (success == true)
            {
                // The slot is marked Empty locally, and the SetEggsData call at the end of the
                // reward coroutine then shows it.
                egg.status = EggStatus.Empty;
                eggDetail.Hide();
                MainMenuScreenController.instance.eggOpener.Hide(() => {
                    StartCoroutine(CoroutineReceiveEggReward(response.rewards));
                }, true);
                EggStoreData eggStoreData = DataManager.Instance.inventoryData.eggStoreData;

                // One open counts twice: once for its egg type, if it is one of these four, and
                // once for the general OpenEgg. For example, a gold egg adds 1 to OpenGoldEgg and
                // 1 to OpenEgg.
                if (egg.egg == ItemInfo.ItemID.silverEgg) {
                    DataManager.Instance.missionData.AddValueToOrderedMission (MissionInfomation.MissionValueType.OpenSilverEgg, 1);
				} else if (egg.egg == ItemInfo.ItemID.goldEgg) {
					DataManager.Instance.missionData.AddValueToOrderedMission (MissionInfomation.MissionValueType.OpenGoldEgg, 1);
				} else if (egg.egg == ItemInfo.ItemID.MagicalEgg) {
					DataManager.Instance.missionData.AddValueToOrderedMission (MissionInfomation.MissionValueType.OpenMagicalEgg, 1);
				} else if (egg.egg == ItemInfo.ItemID.SuperMagicalEgg) {
					DataManager.Instance.missionData.AddValueToOrderedMission (MissionInfomation.MissionValueType.OpenSuperMagicalEgg, 1);
				}

                DataManager.Instance.missionData.AddValueToOrderedMission (MissionInfomation.MissionValueType.OpenEgg, 1);
            }
            else
            {
                MainMenuScreenController.instance.eggOpener.Hide(null, false);
				if (error != null) {
					PopupManager.Instance.CreatePopupMessage (Constant.kWarning,error.message,Constant.kOk,null);
				}
            }
        });
    }
    /// <summary>
    /// Applies the same slot checks as OnEggOpenClick, then charges diamonds based on the remaining
    /// hatch time.
    /// </summary>
    void OnEggOpenNowClick(EggSlotData egg)
    {
        if (DataManager.Instance.petData.totalPetSlotsEmpty <= 0)
        {
            PopupManager.Instance.CreatePopupMessage(Constant.kWarning, LocalizationManager.GetTermTranslation("Error/FullPetSlot"), Constant.kOk, null);
            return;
        }

        if (DataManager.Instance.inventoryData.totalEquipmentSlotsEmpty <= 0)
        {
            PopupManager.Instance.CreatePopupMessage(Constant.kWarning, LocalizationManager.GetTermTranslation("Error/FullEquipmentSlot"), Constant.kOk, null);
            return;
        }

        int time = 0;
        EggInfo eggin = (EggInfo)GameInformation.instance.GetItemInfo(egg.egg);
        // A new egg costs its full hatchTime. Otherwise the remaining seconds until endTime are
        // floored, and once endTime has passed this is zero or negative.
        if (egg.status == EggStatus.NewEgg)
        {
            time = eggin.hatchTime;
        }
        else
        {
            time = (int)Math.Floor((egg.endTime - DateTime.Now).TotalSeconds);
        }

        float percent = 0f;
       
        //event Metta_13
        IEventData eventData = DataManager.Instance.GetAvailableMetaEventWithType(IEventData.Type.MetaEvent_13);
        if (eventData != null)
        {
            percent = ((WSEventMeta_13_Data)eventData.eventDetail).percentDiscount;
        }
        
        // Float division keeps fractions before rounding up. For example, 3600 s with
        // timeFor1Diamond 60 and a 25% discount gives 60 × 0.75 = 45, and 3601 s gives 45.0125,
        // which rounds up to 46.
        int diamondCost = Mathf.CeilToInt(time / (float)GameInformation.instance.timeFor1Diamond * (1 - percent/100));
        // For integers this is diamond >= diamondCost. With a cost of 45, a balance of 45 passes
        // and 44 does not.
        if (DataManager.Instance.playerData.diamond > diamondCost - 1)
        {
            MainMenuScreenController.instance.eggOpener.Show(GameInformation.instance.GetItemInfo(egg.egg).icon);
            WebserviceHelper.Instance.OpenEggNow(DataManager.Instance.inventoryData.eggStoreData.slots.IndexOf(egg), (success, error, response) => {
                if (success == true)
                {
                    // Analytics events are logged only when the Facebook SDK is initialised or
                    // XCTManager exists, and both report the locally computed cost.
                    if (FB.IsInitialized)
                    {
                        var eventParams = new Dictionary<string, object>();
                        eventParams["fb_description"] = "Open Egg Now";
                        eventParams["Amount"] = diamondCost; 
                        FB.LogAppEvent("fb_mobile_spent_credits", diamondCost, eventParams); 
                    }
                    if (XCTManager.Instance != null)
                    {
                        Dictionary<string, string> logEvent = new Dictionary<string, string>();
                        logEvent["af_content_type"] = "Open Egg Now";
                        logEvent["af_price"] = diamondCost.ToString();
                        XCTManager.Instance.TrackRichEvent("af_spent_credits", logEvent);
                    }
                    egg.status = EggStatus.Empty;
                    eggDetail.Hide();
                    // Local diamonds drop at once. The reward coroutine later replaces them with
                    // response.diamond once all rewards are shown.
                    DataManager.Instance.playerData.diamond -= diamondCost;
                    MainMenuScreenController.instance.eggOpener.Hide(() => {
                        StartCoroutine(CoroutineReceiveEggReward(response.rewards, response.diamond));
                    }, true);
                    EggStoreData eggStoreData = DataManager.Instance.inventoryData.eggStoreData;
                    if (egg.egg == ItemInfo.ItemID.silverEgg) {
                        DataManager.Instance.missionData.AddValueToOrderedMission (MissionInfomation.MissionValueType.OpenSilverEgg, 1);
                    } else if (egg.egg == ItemInfo.ItemID.goldEgg) {
                        DataManager.Instance.missionData.AddValueToOrderedMission (MissionInfomation.MissionValueType.OpenGoldEgg, 1);
                    } else if (egg.egg == ItemInfo.ItemID.MagicalEgg) {
                        DataManager.Instance.missionData.AddValueToOrderedMission (MissionInfomation.MissionValueType.OpenMagicalEgg, 1);
                    } else if (egg.egg == ItemInfo.ItemID.SuperMagicalEgg) {
                        DataManager.Instance.missionData.AddValueToOrderedMission (MissionInfomation.MissionValueType.OpenSuperMagicalEgg, 1);
                    }
                    DataManager.Instance.missionData.AddValueToOrderedMission (MissionInfomation.MissionValueType.OpenEgg, 1);
                }
                else
                {
                    MainMenuScreenController.instance.eggOpener.Hide(null, false);
					if (error != null) {
						PopupManager.Instance.CreatePopupMessage (Constant.kWarning,error.message,Constant.kOk,null);
					}
                }
            });
        }
        else
        {
            // Without enough diamonds, no request is sent and the purchase prompt opens instead.
            ApplicationManager.instance.PromptForBuyDiamond(null);
        }
    }

    /// <summary>
    /// Handles rewards in order. Each reward is checked as equipment, then item, then pet, and the
    /// first non-null field wins. It is added to inventory, and the value from CreatePopupReward is
    /// yielded before the next reward. The default diamondResponse of -1 keeps local diamonds as
    /// they are.
    /// </summary>
    private IEnumerator CoroutineReceiveEggReward(List<WSRewardData> rewards, int diamondResponse = -1)
    {
        for (int i = 0; i < rewards.Count; i++)
        {
            WSRewardData reward = rewards[i];
            if (reward.equipment != null)
            {
                EquipmentItemData equip = reward.equipment;
                DataManager.Instance.inventoryData.AddEquipment(equip);
                yield return PopupManager.Instance.CreatePopupReward(equip);
            }
            else if (reward.item != null)
            {
                StackableItemData item = reward.item;
                DataManager.Instance.inventoryData.AddStackableItem(item.infoId, item.quantity);
                yield return PopupManager.Instance.CreatePopupReward(item);
            }
            else if (reward.pet != null)
            {
                // The pet payload is wrapped in a new PetDetail, with true passed to its
                // constructor, before it is stored.
                PetDetail pet = new PetDetail(reward.pet, true);
                DataManager.Instance.petData.AddNewPet(pet);
                yield return PopupManager.Instance.CreatePopupReward(pet);
            }
            else
            {
                // Rewards with none of the three fields are only logged and not stored.
                Debug.Log("WHAT THE FUCK IS THIS REWARD?");
            }
        }
        if (diamondResponse != -1)
        {
            DataManager.Instance.playerData.diamond = diamondResponse;
        }
        SetEggsData();
        CalculateNotificationBadge();
        MainMenuScreenController.instance.UpdateCashValue();
    }

	/// <summary>
	/// For each button, existing badges are hidden first so counts never stack, and a badge is
	/// shown only for a positive count, always with the same offset and size. For example, a
	/// completed current mission plus two completed dailies give a green 3 on Missions.
	/// </summary>
	public void CalculateNotificationBadge ()
	{
		//Calculate green
		int greenMissionBadge = 0;
		if (DataManager.Instance.missionData.currentMission != null && DataManager.Instance.missionData.currentMission.IsCompleted()) {
			greenMissionBadge++;
		}
		if (DataManager.Instance.missionData.dailyMissions != null) {
			DataManager.Instance.missionData.dailyMissions.ForEach (x => {
				if (x.IsCompleted()) {
					greenMissionBadge++;
				}
			});
		}

		MainMenuScreenController.instance.noticeBadgeManager.HideAllBadgeOnPanel (btnMissions.transform as RectTransform);
		if (greenMissionBadge > 0) {
			MainMenuScreenController.instance.noticeBadgeManager.ShowBadgeOnPanel (btnMissions.transform as RectTransform,
				NoticeBadgeType.Green,
				greenMissionBadge,
				new Vector3 (-20, -11, 0),
				NoticeBadgeManager.Size.Small);
		}

		// Counts each mount that can be summoned but has not been, plus at most one for the
		// current mount being able to evolve or level up. currentMountDetail is used without a
		// null check, so it must be set.
		int greenMountBadge = 0;
		MountDetail currentMount = DataManager.Instance.mountData.currentMountDetail;
		DataManager.Instance.mountData.listMountDetail.ForEach (x =>  {
			if (x.hasSummoned==false && x.CanSummon()) {
				greenMountBadge++;
			}
		});

		if (currentMount.CanFeedToEvolve (null)) {
			greenMountBadge++;
		} else if (currentMount.CanFeedToUpLevel ()) {
			greenMountBadge++;
		}

		MainMenuScreenController.instance.noticeBadgeManager.HideAllBadgeOnPanel (btnMount.transform as RectTransform);
		if (greenMountBadge > 0) {
			MainMenuScreenController.instance.noticeBadgeManager.ShowBadgeOnPanel (btnMount.transform as RectTransform,
				NoticeBadgeType.Green,
				greenMountBadge,
				new Vector3 (-20, -11, 0),
				NoticeBadgeManager.Size.Small);
		}

		//Calculate red
		int redPetBadge = 0;
		// Pets and equipment get red badges that count the entries flagged isNew.
		DataManager.Instance.petData.listPetDetail.ForEach (x => {
			if (x.isNew) {
				redPetBadge++;
			}
		});

		MainMenuScreenController.instance.noticeBadgeManager.HideAllBadgeOnPanel (btnPet.transform as RectTransform);
		if (redPetBadge > 0) {
            MainMenuScreenController.instance.noticeBadgeManager.ShowBadgeOnPanel (btnPet.transform as RectTransform,
				NoticeBadgeType.Red,
				redPetBadge,
				new Vector3 (-20, -11, 0),
				NoticeBadgeManager.Size.Small);
		}

		int redEquipmentBadge = 0;
		DataManager.Instance.inventoryData.equipments.ForEach (x => {
			if (x.isNew) {
				redEquipmentBadge++;
			}
		});

		MainMenuScreenController.instance.noticeBadgeManager.HideAllBadgeOnPanel (btnEquipment.transform as RectTransform);
		if (redEquipmentBadge > 0) {
			MainMenuScreenController.instance.noticeBadgeManager.ShowBadgeOnPanel (btnEquipment.transform as RectTransform,
				NoticeBadgeType.Red,
				redEquipmentBadge,
				new Vector3 (-20, -11, 0),
				NoticeBadgeManager.Size.Small);
		}

		// Red new-mail counts take precedence. The green mailbox count shows only when there is no
		// new mail, so 2 new mails and 5 stored mails show a red 2.
		if (homeScreenResponse != null) {
            int redMailBadge = homeScreenResponse.newMailCount;
            int greenMailBadge = homeScreenResponse.mailBoxCount;

			MainMenuScreenController.instance.noticeBadgeManager.HideAllBadgeOnPanel (btnMails.transform as RectTransform);
            if (redMailBadge > 0)
            {
                MainMenuScreenController.instance.noticeBadgeManager.ShowBadgeOnPanel(btnMails.transform as RectTransform,
                    NoticeBadgeType.Red,
                    redMailBadge,
                    new Vector3(-20, -11, 0),
                    NoticeBadgeManager.Size.Small);
            } 
            else if (greenMailBadge > 0) {
				MainMenuScreenController.instance.noticeBadgeManager.ShowBadgeOnPanel (btnMails.transform as RectTransform,
					NoticeBadgeType.Green,
                    greenMailBadge,
					new Vector3 (-20, -11, 0),
					NoticeBadgeManager.Size.Small);
			}
		}
	}

	/// <summary>
	/// Produces the green total without touching badges. It uses the same mount and mission counts
	/// as CalculateNotificationBadge, adds hatched eggs, adds one if any egg can hatch, and adds
	/// one each for a non-empty mailbox and for any events. For example, 2 mission, 1 mount, 1
	/// hatched egg and mail give 5.
	/// </summary>
	public int NumberOfGreenNotice() {
		int ret = 0;
		MountDetail currentMount = DataManager.Instance.mountData.currentMountDetail;
		DataManager.Instance.mountData.listMountDetail.ForEach (x =>  {
			if (x.hasSummoned==false && x.CanSummon()) {
				ret++;
			}
		});

		if (currentMount.CanFeedToEvolve (null)) {
			ret++;
		} else if (currentMount.CanFeedToUpLevel ()) {
			ret++;
		}

		if (DataManager.Instance.missionData.currentMission != null && DataManager.Instance.missionData.currentMission.IsCompleted()) {
			ret++;
		}
		if (DataManager.Instance.missionData.dailyMissions != null) {
			DataManager.Instance.missionData.dailyMissions.ForEach (x => {
				if (x.IsCompleted()) {
					ret++;
				}
			});
		}

		ret += DataManager.Instance.inventoryData.eggStoreData.numberOfHatchedEgg;
		if(DataManager.Instance.inventoryData.eggStoreData.canHatchEgg)
		{
			ret++;
		}

		if (homeScreenResponse != null) {
			ret += (homeScreenResponse.mailBoxCount > 0 ? 1 : 0);
            ret += (homeScreenResponse.eventCount > 0 ? 1 : 0);
		}
		return ret;
	}
    /// <summary>
    /// Produces the red total as new mails plus unseen events plus new pets plus new equipment. For
    /// example, 1, 0, 2 and 3 give 6.
    /// </summary>
    public int NumberOfRedNotice()
    {
        int ret = 0;
        if (homeScreenResponse != null)
        {
            ret += homeScreenResponse.newMailCount;
            ret += homeScreenResponse.unSeenEventCount;
        }
        DataManager.Instance.petData.listPetDetail.ForEach(x => {
            if (x.isNew)
            {
                ret++;
            }
        });

        DataManager.Instance.inventoryData.equipments.ForEach(x => {
            if (x.isNew)
            {
                ret++;
            }
        });

        return ret;
    }

}
