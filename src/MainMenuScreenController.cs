/*
 * Drives the main menu screen. On start it fills the header (level bar, gold, diamond, VIP sprite,
 * energy, avatar, name), starts the tab bar, and runs an energy countdown coroutine that adds
 * stamina as each regeneration time passes. Experience gain goes from ShowEffectAndGainExp into
 * the level bar; when the bar reports a level-up, chained callbacks show the level-up panel, then
 * the story unlock effect, then the story book, and the caller's finish callback runs once the
 * book closes. Popups such as the VIP panel and the cash shop are bracketed by WillShowPopUp and
 * DidHidePopUp, which fire this panel's disappear and appear hooks so the badges are recomputed on
 * return. Tab lookups throughout assume tab 0 is the shop, tab 1 is home and tab 2 is treasure
 * hunt.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using System;
using UnityEngine.UI;

public class MainMenuScreenController : PanelController
{
    #region Properties

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null whenever no main menu object is alive.
    /// </summary>
    public static MainMenuScreenController instance;

    /// <summary>
    /// Each prefab is instantiated lazily by its matching property below, except
    /// leverUpPanelPrefab, which is instantiated anew on every level-up and destroyed when that
    /// panel closes.
    /// </summary>
    public VipPanelController vipPanelPrefab;
    public StoryBookController storyBookPrefab;
    public StoryUnlockEffectController storyUnlockEffectPrefab;
    public LevelUpPanelController leverUpPanelPrefab;
    public LuckyWheelController luckyWheelPrefab;
    public PanelEggOpener eggOpenerPrefab;

    public VipUiInfo vipUiInfo;


    [Space(5)]
    public RawImage imgAvatar;
    public Image imgVip;
    public RectTransform vipFrame;
    public RectTransform btnBuyDiamond;
    public Text txtName;
    public Text txtGold;
    public Text txtDiamond;
    public Text txtEnergy;
    public Text txtEnergyCountdown;
    public LevelBarController levelBar;

    [Space(5)]
    public TabbarPanelController tabBarPanelController;

    public DragEventDistributer dragEventDistributer;

    [Space(5)]
    public NoticeBadgeManager noticeBadgeManager;

    [Space(5)]
    public Animator btnStoryAnim;

    /// <summary>
    /// True from the level-up callback until the story book closes; while it is set,
    /// OnLevelBarEffectFinished neither hides the overlay nor runs the finish callback.
    /// </summary>
    private bool isLevelUpEffectShowing = false;
    /// <summary>
    /// Set by FakeNewLevelVip; while true, CalculateNotificationBadge puts a red badge on the VIP
    /// frame. It is cleared when the VIP panel's close animation begins.
    /// </summary>
    private bool fakeVipRedIndicator;

    //For Debug only
    public GameObject lockInteractionMask;
    #endregion

    #region TabData
    private StoryBookController _storyBook;
    /// <summary>
    /// Created on first access, and created again if the instance was destroyed, because a
    /// destroyed UnityEngine.Object compares equal to null.
    /// </summary>
    public StoryBookController storyBook
    {
        get
        {
            if (_storyBook == null)
            {
                _storyBook = Instantiate(storyBookPrefab);
            }
            return _storyBook;
        }
    }

    private StoryUnlockEffectController _storyUnlockEffect;
    public StoryUnlockEffectController storyUnlockEffect
    {
        get
        {
            if (_storyUnlockEffect == null)
            {
                _storyUnlockEffect = Instantiate(storyUnlockEffectPrefab);
            }
            return _storyUnlockEffect;
        }
    }

    [HideInInspector]
    public VipPanelController _vipPanel;
    /// <summary>
    /// Public backing field lets OpenCashShop check for an open VIP panel without creating one; the
    /// property creates the panel inactive.
    /// </summary>
    public VipPanelController vipPanel
    {
        get
        {
            if (_vipPanel == null)
            {
                _vipPanel = Instantiate(vipPanelPrefab);
                _vipPanel.gameObject.SetActive(false);
            }
            return _vipPanel;
        }
    }

    private PanelEggOpener _eggOpener;
    public PanelEggOpener eggOpener
    {
        get
        {
            if (_eggOpener == null)
            {
                _eggOpener = Instantiate(eggOpenerPrefab);
                _eggOpener.gameObject.SetActive(false);
            }
            return _eggOpener;
        }
    }

    private LuckyWheelController _luckyWheel;
    public LuckyWheelController luckyWheel
    {
        get
        {
            if (_luckyWheel == null)
            {
                _luckyWheel = Instantiate(luckyWheelPrefab);
                _luckyWheel.gameObject.SetActive(false);
            }

            return _luckyWheel;
        }
    }

    #endregion

    /// <summary>
    /// Rewards from the last ShowEffectAndGainExp call, handed to the level-up panel if that gain
    /// crosses a level.
    /// </summary>
    List<StackableItemData> levelUpRewards;
    #region MonoBehaviour methods

    /// <summary>
    /// Registers the back-key quit prompt; OnDestroy calls RemoveCurrentCallback rather than
    /// removing ShowQuit by reference.
    /// </summary>
    void Awake()
    {
        instance = this;

        // Paired with StopCountdownNewDay in OnDestroy.
        ApplicationManager.instance.StartCountdownNewDay();

        PressBackKeyController.instance.RegisterNewCallback(ShowQuit);
    }

    void OnDestroy()
    {
        instance = null;

        // The null check covers the case where ApplicationManager.instance is already null when
        // this object is destroyed.
        if (ApplicationManager.instance != null)
        {
            ApplicationManager.instance.StopCountdownNewDay();
        }

        PressBackKeyController.instance.RemoveCurrentCallback();
    }

    void ShowQuit()
    {
        // Confirming quits the application; the cancel callback is empty, so cancelling only
        // closes the dialog.
        PopupManager.Instance.CreatePopupDialog(Constant.kWarning, LocalizationManager.GetTermTranslation("UI/QuitGameWarning"), Constant.kOk, Constant.kCancel, () =>
            {
                Application.Quit();
            },
            () =>
            {
            }, true);
    }

    /// <summary>
    /// Runs as a coroutine: header, level bar, tabs and energy are set up at once, and the avatar
    /// and name are filled only after a 0.5 second wait.
    /// </summary>
    IEnumerator Start()
    {
        AudioManager.StopMusic();
        // Element 1 of the UI background music list is used as the menu music.
        AudioManager.PlayMusic(DataAudioList.Instance.listAudioInUi.backgroundMusic[1]);

        levelBar.SetLevel(DataManager.Instance.playerData.level, DataManager.Instance.playerData.exp);
        // Level-up handler: logs analytics, refreshes treasure hunt at its unlock level, resets
        // cached stamina, then starts the panel, unlock effect and story book chain.
        levelBar.onLevelUp = (level) =>
        {
            if (Facebook.Unity.FB.IsInitialized)
            {
                Dictionary<string, object> logEvent = new Dictionary<string, object>();
                logEvent["fb_level"] = level.ToString();
                Facebook.Unity.FB.LogAppEvent(Facebook.Unity.AppEventName.AchievedLevel, parameters: logEvent);
            }

            if (XCTManager.Instance != null)
            {
                Dictionary<string, string> eventData = new Dictionary<string, string>();
                eventData["af_level"] = level.ToString();
                XCTManager.Instance.TrackRichEvent("af_level_achieved", eventData);
            }

            // Treasure hunt is refreshed only on the exact unlock level, read from tab 2 through
            // an as-cast.
            if (level == GameInformation.instance.treasureHuntInfo.unlockLevel)
            {
                TreasureHuntPanelController treasureHunt = tabBarPanelController.tabItems[2] as TreasureHuntPanelController;
                treasureHunt.RefreshUI();
            }

            //Clear cache stamina when player level up, because stamina has changed (For sure for both regen value and max value)
            DataManager.Instance.playerData.ResetStaminaInfo();

            isLevelUpEffectShowing = true;
            AudioManager.PlaySound(DataAudioList.Instance.listAudioInUi.levelUp);

            // When a finish callback is pending, the overlay layer raised by ShowEffectAndGainExp
            // is dropped before the level-up panel is created.
            if (onShowGainExpEffectFinished != null)
            {
                ScreenOverlayCanvasManager.Instance.SetLayerVisible(false);
            }
            //Show popup level
            var panel = Instantiate(leverUpPanelPrefab);
            panel.Init(level, levelUpRewards);
            panel.onPanelWillDissappear = () =>
            {
                //Show effect story book unlock
                var levelUpInfo = GameInformation.instance.levelUpInfos;

                // The unlock effect travels from the last reward cell of the level-up panel to the
                // story button, so the panel needs at least one reward cell.
                storyUnlockEffect.ShowUnlockEffect(levelUpInfo.getUnlockedStoryPieceForLevel(level), panel.rewardCells[panel.rewardCells.Count - 1].transform.position, btnStoryAnim.transform.position);
                storyUnlockEffect.onFinished = () =>
                {
                    btnStoryAnim.SetTrigger("Pressed");
                    storyBook.Show(true);
                    storyBook.onClosed = () =>
                    {
                        // The finish callback runs here, not in OnLevelBarEffectFinished, because
                        // that method returns early while the flag is set.
                        isLevelUpEffectShowing = false;

                        if (onShowGainExpEffectFinished != null)
                        {
                            onShowGainExpEffectFinished();
                        }
                    };
                };
            };

            // The panel is destroyed on close; the unlock effect reads its reward cells earlier,
            // in onPanelWillDissappear.
            panel.onClosed = () =>
            {
                Destroy(panel.gameObject);
            };
        };

        UpdateCashValue();

        // Tab bar initialisation runs as its own coroutine and Start does not wait for it.
        StartCoroutine(tabBarPanelController.Init());

        // Stamina is recalculated before the countdown starts, so the countdown begins from the
        // current value.
        DataManager.Instance.playerData.reCaculateStamina();
        StartCountDownEnergy();

        yield return Yielders.Get(0.5f);

        if (!string.IsNullOrEmpty(DataManager.Instance.playerData.avatarUrl))
        {
            // The image is fetched asynchronously; a null result leaves the existing avatar
            // texture in place.
            WebserviceHelper.Instance.GetImage(DataManager.Instance.playerData.avatarUrl, (obj) =>
            {
                if (obj != null)
                {
                    imgAvatar.texture = obj;
                }
            });
        }
        txtName.text = DataManager.Instance.playerData.name;

        StartCoroutine(WaitAndShowMissionProgress());
    }

    /// <summary>
    /// Polls each frame until AudioManager no longer blocks new sounds, then shows mission
    /// progress.
    /// </summary>
    IEnumerator WaitAndShowMissionProgress()
    {
        while (AudioManager.instance.isStopPlayingNewSound)
        {
            yield return null;
        }
        OrderedMissionProgressManager.Instance.CheckAndShow();
    }

    /// <summary>
    /// Badges are recomputed each time the panel appears, including through DidHidePopUp after a
    /// popup closes.
    /// </summary>
    public override void PanelDidAppear()
    {
        base.PanelDidAppear();

        CalculateNotificationBadge();
    }

    #endregion

    #region Level Bar Methods
    public Action onShowGainExpEffectFinished;

    /// <summary>
    /// Stores the rewards and the finish callback for the level-up path, raises the overlay layer,
    /// then animates the bar. OnLevelBarEffectFinished or the story book chain later runs the
    /// callback.
    /// </summary>
    public void ShowEffectAndGainExp(int exp, Vector3 fromPosition, List<StackableItemData> levelUpRewards, Action onFinished = null)
    {
        this.levelUpRewards = levelUpRewards;
        onShowGainExpEffectFinished = onFinished;
        ScreenOverlayCanvasManager.Instance.SetLayerVisible(true);
        levelBar.ShowEffectAndGainExp(exp, fromPosition, () =>
        {
            OnLevelBarEffectFinished();
        });
    }

    /// <summary>
    /// During a level-up chain this returns at once, so the overlay stays up and the callback waits
    /// for the story book to close.
    /// </summary>
    void OnLevelBarEffectFinished()
    {
        if (isLevelUpEffectShowing)
        {
            return;
        }
        ScreenOverlayCanvasManager.Instance.SetLayerVisible(false);
        if (onShowGainExpEffectFinished != null)
        {
            onShowGainExpEffectFinished();
        }
    }

    #endregion

    #region Energy

    /// <summary>
    /// Handle to the running countdown, so StartCountDownEnergy can stop the old loop before
    /// starting a new one and only one loop runs at a time.
    /// </summary>
    IEnumerator coroutineCountdownEnergy;

    public void StartCountDownEnergy()
    {
        StopCountDownEnergyGainTime();

        coroutineCountdownEnergy = countDownEnergyGainTime();
        StartCoroutine(coroutineCountdownEnergy);
    }

    void StopCountDownEnergyGainTime()
    {
        if (coroutineCountdownEnergy != null)
        {
            StopCoroutine(coroutineCountdownEnergy);
            coroutineCountdownEnergy = null;
        }
    }

    /// <summary>
    /// Each pass does one of three things: at full stamina it shows the total and ends; with the
    /// regen time still ahead it shows the time left and waits a second; with the regen time passed
    /// it adds one stamina and loops without waiting. Missed intervals are therefore caught up at
    /// once. Example with timeFor1En 300, stamina 3 of 10 and the regen time 700 s ago: the passes
    /// give 4 (400 s ago), 5 (100 s ago), then 6 (200 s ahead), shown as 3:20.
    /// </summary>
    IEnumerator countDownEnergyGainTime()
    {
        DataManager dataManager = DataManager.Instance;
        int timeFor1En = PlayerData.timeFor1Stamina;

        if (GameSetting.gameMode == GameSetting.GameMode.test)
        {
            Debug.Log("Coroutine AP GAINTIME");
        }

        while (true)
        {
            //Check main screen
            int maxEnergy = dataManager.playerData.maxStamina;
            // Once stamina is full the coroutine ends; the countdown runs again only after another
            // StartCountDownEnergy call.
            if (dataManager.playerData.staminaInfo.stamina >= maxEnergy)
            {
                UpdateGainAPTime(dataManager.playerData.staminaInfo.stamina, maxEnergy, TimeSpan.Zero);
                break;
            }

            TimeSpan timeLeft = dataManager.playerData.timeToRegainStamina.Subtract(DateTime.Now);
            if (timeLeft > TimeSpan.Zero)
            {
                UpdateGainAPTime(dataManager.playerData.staminaInfo.stamina, maxEnergy, timeLeft);
            }
            else
            {
                dataManager.playerData.staminaInfo.stamina++;
                // The next regen time is built from the previous one, not from now, so leftover
                // time carries into the next interval.
                dataManager.playerData.timeToRegainStamina = dataManager.playerData.timeToRegainStamina.AddSeconds(timeFor1En);

                continue;
            }
            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Only the Minutes and Seconds components are shown, so hours are dropped: 1 h 5 min 3 s
    /// displays as 5:03.
    /// </summary>
    void UpdateGainAPTime(int currentEnergy, int maxEnergy, TimeSpan timeLeft)
    {
        if (currentEnergy >= maxEnergy)
        {
            txtEnergyCountdown.gameObject.SetActive(false);
            txtEnergy.text = currentEnergy + "/" + maxEnergy;
        }
        else
        {
            txtEnergy.text = currentEnergy + "/" + maxEnergy;
            txtEnergyCountdown.gameObject.SetActive(true);
            txtEnergyCountdown.text = string.Format("{0:0}:{1:00}", timeLeft.Minutes, timeLeft.Seconds);
        }
    }

    #endregion

    #region Lucky Wheel

    public void ShowLuckyWheel(System.Action onBack = null)
    {
        // Show is called before onBack is assigned.
        luckyWheel.Show();
        luckyWheel.onBack = onBack;
    }

    #endregion
    #region Button Callback

    /// <summary>
    /// Calculates the notification badge.
    /// </summary>
    public void CalculateNotificationBadge()
    {
        // Each section hides its badges first, because ShowBadgeOnPanel returns without adding
        // anything when that panel already has a badge.
        noticeBadgeManager.HideAllBadgeOnPanel(vipFrame);

        if (fakeVipRedIndicator)
        {
            noticeBadgeManager.ShowBadgeOnPanel(vipFrame, NoticeBadgeType.Red, 1, new Vector3(0, 0, 0), NoticeBadgeManager.Size.Small);
        }

        HomePanelController home = tabBarPanelController.tabItems[1] as HomePanelController;
        ShopPanelController shop = tabBarPanelController.tabItems[0] as ShopPanelController;
        TreasureHuntPanelController treasureHunt = tabBarPanelController.tabItems[2] as TreasureHuntPanelController;

        //Diamond buy 
        noticeBadgeManager.HideAllBadgeOnPanel(btnBuyDiamond);
        if (home.homeScreenResponse.isSpecialPackAvailable)
        {
            noticeBadgeManager.ShowBadgeOnPanel(btnBuyDiamond, NoticeBadgeType.Red, 1, new Vector3(4, 0, 0), NoticeBadgeManager.Size.Small);
        }

        noticeBadgeManager.HideAllBadgeOnPanel(tabBarPanelController.badgeContainers[1]);
        int numberOfRedNotice = home.NumberOfRedNotice();
        int numberOfGreenNotice = home.NumberOfGreenNotice();

        // Red takes priority over green: 2 red and 5 green shows a red 2, 0 red and 5 green shows
        // a green 5, and both zero shows nothing. The home, shop and treasure hunt tabs repeat
        // this pattern.
        if (numberOfRedNotice > 0)
        {
            noticeBadgeManager.ShowBadgeOnPanel(tabBarPanelController.badgeContainers[1], NoticeBadgeType.Red, numberOfRedNotice, new Vector3(-8, 0, 0));
        }
        else if (numberOfGreenNotice > 0)
        {
            noticeBadgeManager.ShowBadgeOnPanel(tabBarPanelController.badgeContainers[1], NoticeBadgeType.Green, numberOfGreenNotice, new Vector3(-8, 0, 0));
        }

        noticeBadgeManager.HideAllBadgeOnPanel(tabBarPanelController.badgeContainers[0]);
        numberOfRedNotice = shop.NumberOfRedNotice();
        numberOfGreenNotice = shop.NumberOfGreenNotice();

        if (numberOfRedNotice > 0)
        {
            noticeBadgeManager.ShowBadgeOnPanel(tabBarPanelController.badgeContainers[0], NoticeBadgeType.Red, numberOfRedNotice, new Vector3(-8, 0, 0));
        }
        else if (numberOfGreenNotice > 0)
        {
            noticeBadgeManager.ShowBadgeOnPanel(tabBarPanelController.badgeContainers[0], NoticeBadgeType.Green, numberOfGreenNotice, new Vector3(-8, 0, 0));
        }

        noticeBadgeManager.HideAllBadgeOnPanel(tabBarPanelController.badgeContainers[2]);
        numberOfRedNotice = treasureHunt.NumberOfRedNotice();
        numberOfGreenNotice = treasureHunt.NumberOfGreenNotice();

        if (numberOfRedNotice > 0)
        {
            noticeBadgeManager.ShowBadgeOnPanel(tabBarPanelController.badgeContainers[2], NoticeBadgeType.Red, numberOfRedNotice, new Vector3(-8, 0, 0));
        }
        else if (numberOfGreenNotice > 0)
        {
            noticeBadgeManager.ShowBadgeOnPanel(tabBarPanelController.badgeContainers[2], NoticeBadgeType.Green, numberOfGreenNotice, new Vector3(-8, 0, 0));
        }
    }

    /// <summary>
    /// Updates the cash value.
    /// </summary>
    public void UpdateCashValue()
    {
        txtGold.text = DataManager.Instance.playerData.gold.ToString();
        txtDiamond.text = DataManager.Instance.playerData.diamond.ToString();

        // The VIP level indexes the sprite array directly, so the array needs one entry for each
        // level, starting at 0.
        imgVip.sprite = vipUiInfo.vipLevelSprites[DataManager.Instance.playerData.vipData.vipLevel];
        CalculateNotificationBadge();
    }

    /// <summary>
    /// Method for Test only. New mail indicator is not implemented, so fake it for test.
    /// </summary>
    public void FakeNewMailIndicator()
    {
        HomePanelController home = tabBarPanelController.tabItems[1] as HomePanelController;
        // Only the home panel's own badges are recomputed here, not this screen's.
        home.homeScreenResponse.newMailCount = 1;

        home.CalculateNotificationBadge();
    }

    public void FakeNewLevelVip()
    {
        fakeVipRedIndicator = true;
    }

    /// <summary>
    /// Sets the special pack available.
    /// </summary>
    public void SetSpecialPackAvailable(bool isAvailable)
    {
        HomePanelController home = tabBarPanelController.tabItems[1] as HomePanelController;
        // Badges are not refreshed here; the change shows on the next CalculateNotificationBadge.
        home.homeScreenResponse.isSpecialPackAvailable = isAvailable;
    }


    /// <summary>
    /// Method triggered from Main screen gold button
    /// </summary>
    public void OnButtonBuyGoldClicked()
    {
        OpenCashShop(CashShopManager.TabId.Gold);
    }

    /// <summary>
    /// Method triggered from Main screen diamond button
    /// </summary>
    public void OnButtonBuyDiamondClicked()
    {
        OpenCashShop(CashShopManager.TabId.Diamond);
    }

    /// <summary>
    /// Method triggered from Main screen wing button
    /// </summary>
    public void OnButtonBuyWingClicked()
    {
        OpenCashShop(CashShopManager.TabId.Wing);
    }

    /// <summary>
    /// With the VIP panel open, it is closed and the shop opens from its onClosed without calling
    /// WillShowPopUp again, since the screen is already in popup state. Otherwise WillShowPopUp
    /// runs first. Either way DidHidePopUp runs when the shop's close animation begins, and the
    /// callback clears itself so it fires once.
    /// </summary>
    private void OpenCashShop(CashShopManager.TabId tabId)
    {
        if (_vipPanel != null && _vipPanel.isActiveAndEnabled)
        {
            _vipPanel.OnButtonCloseClicked();
            _vipPanel.onClosed = ()=>{
                _vipPanel.onClosed = null;
                CashShopManager.Instance.Show(tabId);
                CashShopManager.Instance.onBeginAnimClosed = ()=>{
                    DidHidePopUp();
                    CashShopManager.Instance.onBeginAnimClosed = null;
                };
            };
        }
        else
        {
            WillShowPopUp();
            CashShopManager.Instance.Show(tabId);
            CashShopManager.Instance.onBeginAnimClosed = () =>
            {
                CashShopManager.Instance.onBeginAnimClosed = null;
                DidHidePopUp();
            };
        }
    }
    /// <summary>
    /// On button vip clicked.
    /// </summary>
    public void OnButtonVipClicked()
    {
        // Mirrors OpenCashShop: an open cash shop is backed out of first, and the VIP panel opens
        // from its onBack. On close the forced VIP badge is cleared and badges are recomputed
        // before DidHidePopUp.
        if (CashShopManager.Instance.isActiveAndEnabled)
        {
            CashShopManager.Instance.OnButtonBackClicked();
            CashShopManager.Instance.onBack = () =>
            {
                CashShopManager.Instance.onBack = null;
                vipPanel.Show();
                vipPanel.onBeginAnimClosed = () =>
                {
                    fakeVipRedIndicator = false;

                    CalculateNotificationBadge();

                    DidHidePopUp();

                    vipPanel.onBeginAnimClosed = null;
                };
            };
        }
        else
        {
            WillShowPopUp();
            vipPanel.Show();
            vipPanel.onBeginAnimClosed = () =>
            {
                vipPanel.onBeginAnimClosed = null;
                fakeVipRedIndicator = false;

                CalculateNotificationBadge();

                DidHidePopUp();
            };
        }
    }

    #endregion

    #region Tab Methods	

    public void DidMoveToTab(int index)
    {
    }

    #endregion

    #region Public Method

    /// <summary>
    /// WillShowPopUp and DidHidePopUp run this panel's disappear and appear hooks as a pair around
    /// a popup; DidHidePopUp's PanelDidAppear recomputes badges.
    /// </summary>
    public void WillShowPopUp()
    {
        PanelWillDisappear();
        PanelDidDisappear();
    }
    public void DidHidePopUp()
    {
        PanelWillAppear();
        PanelDidAppear();
    }
        
    /// <summary>
    /// Each screen is reached by a coroutine that opens tabs or panels and waits; ScreenID.Home
    /// changes nothing.
    /// </summary>
    public void GoToScreen(ScreenID screenId)
    {
        switch (screenId)
        {
            case ScreenID.Home:
                break;
            case ScreenID.LeaderboardGlobal:
                StartCoroutine(GoToLeaderboard());
                break;
            case ScreenID.LeaderboardFriend:
                StartCoroutine(GoToLeaderboardFriend());
                break;
            case ScreenID.QuadeviaDetail:
                StartCoroutine( GoToMountDetail());
                break;
            case ScreenID.QuadeviaDetailSkill:
                StartCoroutine( GoToMountDetailSkill());
                break;
            case ScreenID.PetList:
                StartCoroutine( GoToPetList());
                break;
            case ScreenID.Shop:
                StartCoroutine( GoToShop());
                break;
            case ScreenID.ShopPet:
                StartCoroutine(GoToPetShop());
                break;
            case ScreenID.ShopEquipment:
                StartCoroutine(GoToEquipmentShop());
                break;
            case ScreenID.TreasureHunt:
                StartCoroutine(GoToTreasureHunt());
                break;
        }
    }

    /// <summary>
    /// Presses the home battle button, waits each frame while the loading canvas shows, then adds
    /// 0.3 seconds.
    /// </summary>
    IEnumerator GoToLeaderboard()
    {
        HomePanelController home = tabBarPanelController.tabItems[1] as HomePanelController;
        home.OnButtonBattleClicked();
        while (LoadingCanvas.Instance.IsShowing())
        {
            yield return null;
        }
        yield return Yielders.Get(0.3f);
    }

    /// <summary>
    /// After the leaderboard opens, selects tab 0 of the endless mode detail controller; the friend
    /// variant below selects tab 1.
    /// </summary>
    IEnumerator GoToLeaderboardGlobal()
    {
        yield return StartCoroutine(GoToLeaderboard());
        HomePanelController home = tabBarPanelController.tabItems[1] as HomePanelController;
        home.endlessModeDetailController.SwitchToTab(0);
    }

    IEnumerator GoToLeaderboardFriend()
    {
        yield return StartCoroutine(GoToLeaderboard());
        HomePanelController home = tabBarPanelController.tabItems[1] as HomePanelController;
        home.endlessModeDetailController.SwitchToTab(1);
    }

    IEnumerator GoToMountDetail()
    {
        HomePanelController home = tabBarPanelController.tabItems[1] as HomePanelController;
        home.OnButtonOkimonsClicked();
        yield return null;
    }

    IEnumerator GoToMountDetailSkill()
    {
        HomePanelController home = tabBarPanelController.tabItems[1] as HomePanelController;
        home.OnButtonOkimonsClicked();
        // The 0.3 second wait comes before the skills toggle on the mount detail controller is
        // switched on.
        yield return Yielders.Get(0.3f);
        UIMountDetailManager.instance.controller.tabsController.tabSkills.isOn = true;
        yield return null;
    }

    IEnumerator GoToPetList()
    {
        HomePanelController home = tabBarPanelController.tabItems[1] as HomePanelController;
        home.OnButtonPetsClicked();
        yield return null;
    }

    /// <summary>
    /// Selects shop tab 0, waits 0.5 seconds, then polls each frame until the soulstone tab has
    /// rows, so callers that chain on it such as GoToPetShop act on a filled shop.
    /// </summary>
    IEnumerator GoToShop()
    {
        ShopPanelController shopPanel = tabBarPanelController.tabItems[0] as ShopPanelController;
        tabBarPanelController.OnTabButtonClicked(tabBarPanelController.tabButtons[0].GetComponent<Button>());
        yield return Yielders.Get(0.5f);
        
        ShopSoulstoneTabController soulstoneShop = (ShopSoulstoneTabController)shopPanel.controllers[0];
        while (soulstoneShop.rows == null || soulstoneShop.rows.Count == 0)
            yield return null;                
        yield return null;
    }
    IEnumerator GoToTreasureHunt()
    {
        tabBarPanelController.OnTabButtonClicked(tabBarPanelController.tabButtons[2].GetComponent<Button>());
        yield return Yielders.Get(0.5f);
    }

    IEnumerator GoToPetShop()
    {
        yield return StartCoroutine(GoToShop());

        ShopPanelController shopPanel = tabBarPanelController.tabItems[0] as ShopPanelController;
        // Runs only after GoToShop has finished, then switches on shop toggle 1; the equipment
        // variant uses toggle 2.
        shopPanel.toggles[1].isOn = true;
    }

    IEnumerator GoToEquipmentShop()
    {
        yield return StartCoroutine(GoToShop());

        ShopPanelController shopPanel = tabBarPanelController.tabItems[0] as ShopPanelController;
        shopPanel.toggles[2].isOn = true;
    }

    #region For TEST scene only
    /// <summary>
    /// Clears every PlayerPrefs key, sets the guest token, resets DataManager to its defaults,
    /// saves, and returns to the login scene.
    /// </summary>
    public void ResetData()
    {
        PlayerPrefs.DeleteAll();
        GuestManager.accessToken = "guest";
        DataManager.ResetToDefault();
        PlayerPrefs.Save();

        ApplicationManager.instance.BackToSceneLogin();
    }

    public void Gain10Energy()
    {
        // Stamina is changed directly; the energy label and countdown are not updated by this
        // call.
        DataManager.Instance.playerData.staminaInfo.stamina += 10;
    }

    public void LockInteraction()
    {
        lockInteractionMask.SetActive(true);
    }

    public void UnlockInteraction()
    {
        lockInteractionMask.SetActive(false);
    }

    [ContextMenu("TestLevel1Exp50")]
    public void TestLevelBar50()
    {
        // Sets the bar with its effect and writes the same level and experience into player data,
        // so view and data agree.
        levelBar.SetLevel(1, 50, showEffect: true);
        DataManager.Instance.playerData.exp = 50;
        DataManager.Instance.playerData.level = 1;
    }
    [ContextMenu("TestLevel5Exp400")]
    public void TestLevelBar200000()
    {
        levelBar.SetLevel(5, 400, showEffect: true);
        DataManager.Instance.playerData.exp = 400;
        DataManager.Instance.playerData.level = 5;
    }

    [ContextMenu("TestGainExp100")]
    public void TestGainExp100()
    {
        // Adds the experience to player data, then animates the bar with no rewards or finish
        // callback.
        DataManager.Instance.playerData.AddExp(100);
        levelBar.ShowEffectAndGainExp(100, Vector3.zero);
    }

    [ContextMenu("TestGainExp1000")]
    public void TestGainExp1000()
    {
        DataManager.Instance.playerData.AddExp(1000);
        levelBar.ShowEffectAndGainExp(1000, Vector3.zero);
    }
        
    #endregion

    #region test Mission

    [ContextMenu("GO to next Mission")]
    public void TestGoToNextMission()
    {
        DataManager.Instance.missionData.GoToNextMission();
        OrderedMissionProgressManager.Instance.CheckAndShow();
    }

    [ContextMenu("FinishMission")]
    public void TestAddMissionValue()
    {
        // Sets the current mission's value to its target, then asks the progress manager to check
        // and show it.
        int targetValue = DataManager.Instance.missionData.currentMission.GetMissionInfo().valueTarget;
        DataManager.Instance.missionData.currentMission.currentValue = targetValue;

        OrderedMissionProgressManager.Instance.CheckAndShow();
    }

    [ContextMenu("Check and show Mission Progress")]
    public void TestCheckAndShowMissionProgress()
    {
        OrderedMissionProgressManager.Instance.CheckAndShow();
    }

    [ContextMenu("Switch to DailyMission")]
    public void SwitchToDailyMission()
    {
        // Sets the main mission finish date to the last login date, then runs the daily mission
        // reset check.
        DataManager.Instance.missionData.finishedMainMissionDate = DataManager.Instance.lastLogedInDate;
        DataManager.Instance.missionData.CheckForResetDailyMission();
    }
    #endregion

    #endregion
}
