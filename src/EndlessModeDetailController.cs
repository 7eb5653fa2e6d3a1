/*
 * Runs the endless-mode screen, which has two leaderboard tabs (league and friend), a Play button
 * and links to prize and player-info panels. Show connects the row-click and load callbacks on
 * both leaderboard panels, starts their data loads, selects the league tab and tweens the panel
 * in. Turning a tab toggle on calls RefreshTabItem, which picks the visible panel, background and
 * prize button, and then DisplayCurrentLeaderboard, which refreshes that panel and, for league
 * only, restarts the countdown. Sub-panels are created from prefabs on first use. Each one
 * replaces this panel through a hide tween, and its onBack shows this panel again, restarts the
 * countdown and clears itself.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using MonsterTrainer;
using System;
using System.Collections.Generic;

public class EndlessModeDetailController : MonoBehaviour {
    /// <summary>
    /// Called by OnButtonCloseClick right away, before the hide tween starts, not when it ends.
    /// </summary>
    public Action onBack;

    public EndlessModeWeeklyGlobalPrizeController endlessModeWeeklyGlobalPrizePrefab;

    public EndlessModeWeeklyFriendPrizeController endlessModeWeeklyFriendPrizePrefab;

    public ViewPlayerInfoController viewPlayerInfoPrefab;

    private EndlessModeWeeklyGlobalPrizeController _endlessModeWeeklyGlobalPrize;
    /// <summary>
    /// Created from the prefab on first access and reused after that. Because Unity's null check
    /// treats a destroyed object as null, a destroyed instance is created again on the next access.
    /// </summary>
    private EndlessModeWeeklyGlobalPrizeController endlessModeWeeklyGlobalPrize
    {
        get
        {
            if (_endlessModeWeeklyGlobalPrize == null)
            {
                _endlessModeWeeklyGlobalPrize = Instantiate(endlessModeWeeklyGlobalPrizePrefab);
            }
            return _endlessModeWeeklyGlobalPrize;
        }
    }

    private EndlessModeWeeklyFriendPrizeController _endlessModeWeeklyFriendPrize;
    /// <summary>
    /// Created lazily in the same way as the global prize panel.
    /// </summary>
    private EndlessModeWeeklyFriendPrizeController endlessModeWeeklyFriendPrize
    {
        get
        {
            if (_endlessModeWeeklyFriendPrize == null)
            {
                _endlessModeWeeklyFriendPrize = Instantiate(endlessModeWeeklyFriendPrizePrefab);
            }
            return _endlessModeWeeklyFriendPrize;
        }
    }

    private ViewPlayerInfoController _viewPlayerInfoCtrl;
    /// <summary>
    /// Created lazily the first time a leaderboard row is clicked.
    /// </summary>
    private ViewPlayerInfoController viewPlayerInfoCtrl
    {
        get
        {
            if (_viewPlayerInfoCtrl == null)
            {
                _viewPlayerInfoCtrl = Instantiate(viewPlayerInfoPrefab);
            }
            return _viewPlayerInfoCtrl;
        }
    }

    [Header("[Settings]")]
    public Text textEnergy;
    public Button buttonPlay;
    public Animator effectConsumeEnergy;
    public Text txtEnergyConsumed;
    public AudioClip consumeEnergySound;
    public Toggle toggleLeague;
    public Toggle toggleFriend;
    public LeaderboardPanelController leaderboardPanel;
    public FriendLeaderboardPanelController friendLeaderboardPanel;
    public GameObject bgLeague;
    public GameObject bgFriend;
    public Button btnLeaguePrize;
    public Button btnFriendPrize;

    [Header("Show/Hide Anim")]
    public RectTransform panelContents;
    public Image imageBackground;
    public Button buttonBack;

    /// <summary>
    /// Setting isOn to a value it already holds does not raise the toggle's change event. So when
    /// the tab is already on, this calls RefreshTabItem directly. When the tab is off, turning it
    /// on leaves the work to the change handlers below. An index other than 0 or 1 does nothing.
    /// </summary>
    public void SetDefaultTab(int tabIndex)
    {
        var tabId = (TabId)tabIndex;
        if (tabId == TabId.League)
        {
            if (!toggleLeague.isOn)
            {
                toggleLeague.isOn = true;
            }
            else
            {
                RefreshTabItem();
            }
        }
        else if (tabId == TabId.Friend)
        {
            if (!toggleFriend.isOn)
            {
                toggleFriend.isOn = true;
            }
            else
            {
                RefreshTabItem();
            }
        }
    }

    /// <summary>
    /// Unlike SetDefaultTab, this has no direct refresh, so a tab that is already on is not
    /// refreshed.
    /// </summary>
    public void SwitchToTab(int tabIndex)
    {
        var tabId = (TabId)tabIndex;
        if (tabId == TabId.League)
        {
            toggleLeague.isOn = true;
        }
        else if (tabId == TabId.Friend)
        {
            toggleFriend.isOn = true;
        }
    }

    /// <summary>
    /// The false event is ignored, so only the tab that turns on refreshes the view and the
    /// leaderboard.
    /// </summary>
    public void OnLeagueToggleValueChanged(bool status)
    {
        if (status)
        {
            RefreshTabItem();
            DisplayCurrentLeaderboard();
        }
    }

    public void OnFriendToggleValueChanged(bool status)
    {
        if (status)
        {
            RefreshTabItem();
            DisplayCurrentLeaderboard();
        }
    }

    /// <summary>
    /// Shows the panel, background and prize button whose position matches the selected tab and
    /// hides the others. The array order must match TabId (0 league, 1 friend).
    /// </summary>
    private void RefreshTabItem()
    {
        GameObject[] listLeaderboardItem = {
            leaderboardPanel.gameObject,
            friendLeaderboardPanel.gameObject
        };

        GameObject[] listBackground = {
            bgLeague,
            bgFriend
        };

        GameObject[] listPrize = {
            btnLeaguePrize.gameObject,
            btnFriendPrize.gameObject
        };

        int index = 0;
        if (toggleLeague.isOn)
        {
            index = 0;
            if (GoogleAnalyticsV4.instance != null)
			{
				GoogleAnalyticsV4.instance.LogScreen("LeaderboardGlobal");
			}
        }
        else if (toggleFriend.isOn)
        {
            index = 1;
            if (GoogleAnalyticsV4.instance != null)
			{
				GoogleAnalyticsV4.instance.LogScreen("LeaderboardFriend");
			}
        }
        else
        {
            // With neither toggle on, index 2 matches no slot, so every panel, background and
            // prize button is hidden.
            index = 2;
        }

        for (int i = 0; i < listLeaderboardItem.Length; i++)
        {
            listLeaderboardItem[i].SetActive(i == index);
        }

        // listPrize is indexed with the length of listBackground, so the two arrays must stay the
        // same length (two each).
        for (int i = 0; i < listBackground.Length; i++)
        {
            listBackground[i].SetActive(i == index);
            listPrize[i].SetActive(i == index);
        }
    }

    /// <summary>
    /// Any state other than league on is treated as the friend tab. Only the league tab starts the
    /// time-left countdown.
    /// </summary>
    private void DisplayCurrentLeaderboard()
    {
        int tabId = 0;
        if (toggleLeague.isOn)
        {
            tabId = 0;
        }
        else
        {
            tabId = 1;
        }

        if (tabId == 0)
        {
            StartCoroutine(leaderboardPanel.RefreshUI());
            StartCountdownTimeLeft();
        }
        else if (tabId == 1)
        {
            StartCoroutine(friendLeaderboardPanel.RefreshUI());
        }
    }

    /// <summary>
    /// Keeps the running countdown so a restart can stop it first, which keeps at most one
    /// countdown going at a time.
    /// </summary>
    private IEnumerator countdownCoroutine;
    private void StartCountdownTimeLeft()
    {
        if (countdownCoroutine != null)
        {
            StopCoroutine(countdownCoroutine);
        }

        countdownCoroutine = leaderboardPanel.CountdownTimeLeft();
        // The new enumerator is stored even while this object is inactive but is not started.
        // Unity cannot start a coroutine on an inactive object.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(countdownCoroutine);
        }
    }

    /// <summary>
    /// The values are the indices used by SetDefaultTab, SwitchToTab and the arrays in
    /// RefreshTabItem.
    /// </summary>
    private enum TabId
    {
        League = 0,
        Friend
    }

    /// <summary>
    /// This is the handler passed to the back-key controller in Show, so the hardware back key
    /// closes the screen like the close button does.
    /// </summary>
    private void OnBackClicked()
    {
        OnButtonCloseClick();
    }

    /// <summary>
    /// Show must run before the tabs are used, because it sets the panels' row-click and load
    /// callbacks.
    /// </summary>
    public void Show()
    {
        gameObject.SetActive(true);

        PressBackKeyController.instance.RegisterNewCallback(OnBackClicked);
        // Both texts show the energy one endless run costs, taken from the game information.
        textEnergy.text = GameInformation.instance.endlessModeInfo.energyCost.ToString();
        txtEnergyConsumed.text = GameInformation.instance.endlessModeInfo.energyCost.ToString();

        leaderboardPanel.onRowClicked = (obj)=>
        {
            OnLeaderboardRowClicked(obj);
        };
        friendLeaderboardPanel.onRowClicked = (obj)=>
        {
            OnLeaderboardRowClicked(obj);
        };

        leaderboardPanel.LoadData();
        // Every time the league data finishes loading, the countdown restarts against the new
        // data.
        leaderboardPanel.onLeaderboardLoaded = (obj)=>
        {
            StartCountdownTimeLeft();
        };

        // Guests skip the friend load and the loading overlay.
        if (DataManager.Instance.playerData.isGuest)
        {
            // Don't load friend leaderboard when player is Guest
        }
        else
        {
            LoadingCanvas.Instance.Show();

            friendLeaderboardPanel.LoadData();
            friendLeaderboardPanel.onLeaderboardLoaded = (obj)=>
            {
                // The overlay is hidden only when the friend load reports success, so a failed
                // load leaves it on screen.
                if (friendLeaderboardPanel.didLoadLeaderboard)
                {
                    LoadingCanvas.Instance.Hide();    
                }
            };
        }
        

        // Opens on the league tab every time the screen is shown.
        SetDefaultTab((int)TabId.League);

        StartCoroutine(
            CommonTweenFunction.Show(
                this, 
                panelContents, 
                imageBackground, 
                buttonBack, () => {
                    // Leaderboard display is turned on only after the show tween finishes, and
                    // then the current tab is drawn.
                    leaderboardPanel.canDisplayLeaderboard = true;
                    DisplayCurrentLeaderboard();
                },
                false
            )
        );
    }

    /// <summary>
    /// The checks run in order: a free pet slot, a free equipment slot, then enough stamina. Each
    /// full-slot case shows a warning and stops. With enough stamina the server is asked to start a
    /// game. Otherwise the player is offered a stamina pack, or a stamina purchase if they have no
    /// packs.
    /// </summary>
    public void OnButtonPlayClick()
    {
        if (DataManager.Instance.petData.totalPetSlotsEmpty <= 0)
        {
            PopupManager.Instance.CreatePopupMessage (Constant.kWarning, I2.Loc.LocalizationManager.GetTermTranslation("Error/FullPetSlot"), Constant.kOk, null); 
            return;
        }

        if (DataManager.Instance.inventoryData.totalEquipmentSlotsEmpty <= 0)
        {
            PopupManager.Instance.CreatePopupMessage (Constant.kWarning, I2.Loc.LocalizationManager.GetTermTranslation("Error/FullEquipmentSlot"), Constant.kOk, null); 
            return;
        }

        int energyCost = GameInformation.instance.endlessModeInfo.energyCost;
        if (DataManager.Instance.playerData.staminaInfo.stamina >= energyCost)
        {
            LoadingCanvas.Instance.Show ();
            WebserviceHelper.Instance.StartGame (delegate(bool success, WSError error, WSStartGameResponse response) {
                LoadingCanvas.Instance.Hide ();

                // On success, the server's game id, stamina and gold replace the local values, and
                // any dungeon event data is cleared before the endless game starts.
                if (success) {
                    ListPartnerInfo.InitMasterKosa (response.kosa);
                    ListPartnerInfo.SortListPartnerAgain ();
                    DataManager.Instance.gameId = response.gameId;
                    DataManager.Instance.playerData.staminaInfo = response.staminaInfo;
                    DataManager.Instance.playerData.reCaculateStamina ();
                    DataManager.Instance.playerData.gold = response.gold;
                    DataManager.Instance.currentDungeonEventData = null;
					
                    // LoadGamePlay runs up to its first yield and then waits 0.5 s, so the rank
                    // saving and the two Save calls below finish before the scene load is
                    // requested.
                    StartCoroutine (LoadGamePlay ());

                    if (GoogleAnalyticsV4.instance != null) {
                        GoogleAnalyticsV4.instance.LogEvent ("Game", "Play", "Endless", 1);
                    }

                    leaderboardPanel.SaveLeagueRankData();

                    // The friend rank is saved only for non-guests, which matches Show skipping
                    // the friend load for guests.
                    if (!DataManager.Instance.playerData.isGuest) {
                        friendLeaderboardPanel.SaveLeagueRankData();
                    }

                    DataManager.Save ();
                    PlayerPrefs.Save ();
                } else if (error != null) {
                    PopupManager.Instance.CreatePopupMessage (Constant.kWarning, error.message, Constant.kOk);
                }
            });
        }
        else
        {
            // The confirmation text is formatted with the current pack count. On success the pack
            // count drops by one locally and the stamina is reset, but no game starts: the player
            // has to press Play again.
            if (DataManager.Instance.playerData.staminaPackCount > 0)
            {
                PopupManager.Instance.CreatePopupDialog (Constant.kWarning, string.Format (I2.Loc.LocalizationManager.GetTermTranslation ("UI/UseWingPackMessage"), DataManager.Instance.playerData.staminaPackCount), Constant.kOk, Constant.kCancel, delegate {
                    LoadingCanvas.Instance.Show ();
                    WebserviceHelper.Instance.UseRefillStaminaPack (delegate(bool success, WSError error, WSBaseDataResponse response) {
                        LoadingCanvas.Instance.Hide ();

                        if (success) {
                            DataManager.Instance.playerData.staminaPackCount--;
                            DataManager.Instance.playerData.ResetStaminaInfo ();
                            MainMenuScreenController.instance.StartCountDownEnergy ();
                            AudioManager.PlaySound (DataAudioList.Instance.listAudioInUi.shopWing, 1f);
                        } else if (error != null) {
                            PopupManager.Instance.CreatePopupMessage (Constant.kWarning, error.message, Constant.kOk);
                        }
                    });
                }, null, true);
            }
            else
            {
                ApplicationManager.instance.PromptForBuyStamina(null);
            }
        }
    }

    /// <summary>
    /// Hides the energy label, plays the consume effect and sound, waits 0.5 s, then loads the
    /// tutorial scene if the tutorial has reached its gameplay stage, or the endless scene
    /// otherwise.
    /// </summary>
    private IEnumerator LoadGamePlay(){
        DataManager.Instance.InitEventInGameData();

        ScreenOverlayCanvasManager.Instance.SetLayerVisible (true);
        textEnergy.gameObject.SetActive (false);
        effectConsumeEnergy.gameObject.SetActive (true);
        AudioManager.PlaySound (consumeEnergySound, 1f);
        yield return Yielders.Get (0.5f);

        if (DataManager.Instance.stepByStepTutorialStage == StepByStepTutorialStage.GamePlay)
        {
            GameSetting.gamePlayMode = GameSetting.GamePlayMode.Tutorial;
            SceneLoader.LoadLevel ("GamePlay_Tutorial", true);
        }
        else
        {
            GameSetting.gamePlayMode = GameSetting.GamePlayMode.Endless;
            SceneLoader.LoadLevel ("GamePlay", true);
        }
        // Runs right after LoadLevel is called, so the overlay layer is visible only during the
        // 0.5 s effect.
        ScreenOverlayCanvasManager.Instance.SetLayerVisible (false);
    }

    /// <summary>
    /// Removes the back-key callback that Show registered. The object is switched off only when the
    /// hide tween ends.
    /// </summary>
    public void OnButtonCloseClick(){
        PressBackKeyController.instance.RemoveCurrentCallback();
        if(onBack != null){
            onBack();
        }
        StartCoroutine(
            CommonTweenFunction.Hide(this, 
                panelContents, 
                imageBackground, 
                buttonBack, () => {
                    gameObject.SetActive(false);
                },
                false
            )
        );
    }

    /// <summary>
    /// If the player is not in the loaded league list, the prize panel gets rank 999999, rank
    /// fraction 999 and score 0. Otherwise the fraction is rank divided by the number of loaded
    /// entries: rank 5 of 200 entries gives 0.025.
    /// </summary>
    public void OnButtonPrizeClicked()
    {
        int absoluteRank = 999999; // rank from server start by 1
        float percentRank = 999f; // percent
        int score = 0;
        if (leaderboardPanel.leaderboard != null)
        {
            var meItem = leaderboardPanel.leaderboard.leaderboard.Find((item)=>{
                return item.isMe();
            });
            if (meItem != null)
            {
                absoluteRank = meItem.rank;
                percentRank = ((float)absoluteRank)/((float) leaderboardPanel.leaderboard.leaderboard.Count);
                score = meItem.score;
            }
        }

        StartCoroutine(
            CommonTweenFunction.Hide(this, 
                panelContents, 
                imageBackground, 
                buttonBack, () => {
                    endlessModeWeeklyGlobalPrize.ShowGlobal(
                        absoluteRank,
                        percentRank,
                        score
                    );
                    gameObject.SetActive(false);
                    // The callback clears itself, so it runs once per visit. It brings this panel
                    // back and restarts the countdown.
                    endlessModeWeeklyGlobalPrize.onBack = ()=>{
                        gameObject.SetActive(true);
                        StartCoroutine(CommonTweenFunction.Show(this, panelContents, imageBackground, buttonBack, null, false));
                        StartCountdownTimeLeft();
                        endlessModeWeeklyGlobalPrize.onBack = null;
                    };
                },
                false
            )
        );
    }

    /// <summary>
    /// Counts the friends ranked below the player as list size minus the player's rank. With 10
    /// entries and rank 3 that is 7, and last place gives 0. If the player is not in the list, it
    /// passes 0 below and score 0.
    /// </summary>
    public void OnButtonFriendPrizeClicked()
    {
        int numberOfBelowFriend = 0;
        int score = 0;
        if (friendLeaderboardPanel.leaderboard != null)
        {
            var meItem = friendLeaderboardPanel.leaderboard.leaderboard.Find((item)=>{
                return item.isMe();
            });
            if (meItem != null)
            {
                numberOfBelowFriend = friendLeaderboardPanel.leaderboard.leaderboard.Count - meItem.rank;
                score = meItem.score;
            }
        }

        StartCoroutine(
            CommonTweenFunction.Hide(this, 
                panelContents, 
                imageBackground, 
                buttonBack, () => {
                    endlessModeWeeklyFriendPrize.ShowFriend(
                        numberOfBelowFriend,
                        score
                    );
                    gameObject.SetActive(false);
                    endlessModeWeeklyFriendPrize.onBack = ()=>{
                        gameObject.SetActive(true);
                        StartCoroutine(CommonTweenFunction.Show(this, panelContents, imageBackground, buttonBack, null, false));
                        StartCountdownTimeLeft();
                        endlessModeWeeklyFriendPrize.onBack = null;
                    };
                },
                false
            )
        );
    }

    /// <summary>
    /// Both leaderboard panels send row clicks here from Show. The player-info panel replaces this
    /// one and, like the prize panels, brings it back once through onBack.
    /// </summary>
    public void OnLeaderboardRowClicked(WSLeaderBoardItem data)
    {
        StartCoroutine(
            CommonTweenFunction.Hide(this, 
                panelContents, 
                imageBackground, 
                buttonBack, () => {
                    gameObject.SetActive(false);
                    viewPlayerInfoCtrl.Show(data);
                    viewPlayerInfoCtrl.onBack = ()=>{
                        gameObject.SetActive(true);
                        StartCoroutine(CommonTweenFunction.Show(this, panelContents, imageBackground, buttonBack, null, false));
                        StartCountdownTimeLeft();
                        viewPlayerInfoCtrl.onBack = null;
                    };
                },
                false
            )
        );
    }

}
