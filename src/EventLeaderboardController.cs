/*
 * Runs the leaderboard screen for one dungeon event. Show fills the header, starts two
 * once-per-second countdowns (time left and key regain), asks the table to load, and lets the
 * table draw only after the show tween ends. The play button checks in this order: event expiry,
 * then zero keys (opens the key-restore screen), then event type. DungeonEvent_01 hands off to
 * InterchangeEventPanelController; other types start a run on the server and load the GamePlay
 * scene. The prize, player-info and key-restore screens are created on first use; each one's
 * onBack reactivates this panel, tweens it back in and restarts the time-left countdown.
 */
using MonsterTrainer;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
public class EventLeaderboardController : MonoBehaviour
{
	public System.Action onBack;

	public EventPrizesController eventPrizePrefab;
	public ViewPlayerInfoController viewPlayerInfoPrefab;
	public RestoreEventKeyController restoreFullKeyPrefab;


	//================================================

	[Header("[Settings]")]
	public EventLeaderboardTableController leaderboardPanel;

	public Text txtTitle;
	public Text txtDescription;

	public Image imageHeaderBackground;

	[Space(5)]
	public Text txtEnergy;

	public Text txtEnergyCountdown;

	[Space(5)]
	public ClockController clock;

	public Text txtTimeLeft;



	//Energy
	[Space(5)]
	public Button buttonPlay;

	public Animator effectConsumeEnergy;
	public Text txtEnergyCost;
	public Text txtEnergyConsumed;
	public AudioClip consumeEnergySound;



    [Header("Show/Hide Anim")]
	public RectTransform panelContents;
	public Image imageBackground;
	public Button buttonBack;
	//================================Prize Ctrl

	private EventPrizesController _eventPrize;

	/// <summary>
	/// Creates the prize screen from its prefab on first access and reuses it afterwards. Unity's
	/// overloaded null check also returns true for a destroyed instance, so a destroyed screen is
	/// recreated.
	/// </summary>
	private EventPrizesController eventPrize
	{
		get
		{
			if (_eventPrize == null)
			{
				_eventPrize = Instantiate(eventPrizePrefab);
			}
			return _eventPrize;
		}
	}

	//================================PlayerinfoCtrl
	private ViewPlayerInfoController _viewPlayerInfoCtrl;

	/// <summary>
	/// Same create-once pattern as the prize screen, used for the player detail view opened from a
	/// leaderboard row.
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


    private RestoreEventKeyController _restoreFullKeyCtrl;
	/// <summary>
	/// Same create-once pattern, for the screen shown when the player has no event keys left.
	/// </summary>
	private RestoreEventKeyController restoreFullKeyCtrl
	{
		get{
			if(_restoreFullKeyCtrl==null){
				_restoreFullKeyCtrl = Instantiate(restoreFullKeyPrefab);
			}
			return _restoreFullKeyCtrl;
		}
	}

	/// <summary>
	/// ContextMenu lets this be run from the Inspector. It sends the restore-key request for the
	/// current eventData, so Show must have run first. Failures are shown in a popup only when an
	/// error object comes back.
	/// </summary>
	[ContextMenu("Test Service Restore full key Dungeon Event")]
	private void TestServiceRestoreFullkeyDungeonEvent()
	{
		LoadingCanvas.Instance.Show();

		WebserviceHelper.Instance.RestoreDungeonEventKey(eventData.eventId, (success, error, response) => {
			LoadingCanvas.Instance.Hide();
			if (success)
			{
				Debug.Log("Test Thanh Cong!!!");
			}
			else
			{
				if (error != null)
				{
					PopupManager.Instance.CreatePopupMessage(Constant.kWarning, error.message, Constant.kOk);
				}
			}
		});
	}
	//====================

	private DungeonEventData eventData;

	public void Show(DungeonEventData eventData)
	{
		// When a different event is shown, the cached leaderboard is cleared so that LoadData,
		// which fetches only when leaderboard is null, requests the new event's list. Showing the
		// same event again keeps the cached data. On the first call eventData is null and nothing
		// is cleared.
		if (this.eventData != null && this.eventData.eventId != eventData.eventId)
		{
			leaderboardPanel.didLoadLeaderboard = false;
			leaderboardPanel.leaderboard = null;
		}

		// The handler registered here is removed in OnButtonCloseClick, and again on the
		// DungeonEvent_01 exit path.
		PressBackKeyController.instance.RegisterNewCallback(OnButtonCloseClick);

		this.eventData = eventData;
		gameObject.SetActive(true);

		txtTitle.text = eventData.myName;
		txtDescription.text = eventData.myDescription;

		// Both labels always show 1, matching requirePoint in OnButtonPlayClick.
		txtEnergyCost.text = "1";
		txtEnergyConsumed.text = "1";

		imageHeaderBackground.sprite = eventData.spriteBg;

		leaderboardPanel.onRowClicked = (obj) => {
			OnLeaderboardRowClicked(obj);
		};

		// Both starters stop any coroutine they started earlier, so calling Show again does not
		// stack timers.
		StartCountdownTimeLeft();
		StartCountDownEnergy();

		leaderboardPanel.LoadData(eventData);

		// canDisplayLeaderboard becomes true only here, after the tween. RefreshUI is started here
		// because the response may arrive before the tween ends; if it arrives later, the table's
		// response handler starts RefreshUI itself.
		StartCoroutine(CommonTweenFunction.Show(this, panelContents, imageBackground, buttonBack, () => {
			leaderboardPanel.canDisplayLeaderboard = true;
			StartCoroutine(leaderboardPanel.RefreshUI());
		}));
	}

	/// <summary>
	/// Holds the running CountdownTimeLeft enumerator so that StartCountdownTimeLeft can stop it
	/// before starting a new one.
	/// </summary>
	private IEnumerator countdownCoroutine;

	private IEnumerator coroutineCountdownEnergy;

	public void OnButtonPlayClick()
	{
		if (!eventData.isStillActive)
		{
			PopupManager.Instance.CreatePopupMessage(Constant.kError, I2.Loc.LocalizationManager.GetTermTranslation("Error/EventExpired"), Constant.kOk, () => {
				OnButtonCloseClick();
			});
			return;
		}

		// With no keys, the panel tweens out and the restore screen opens. Its onBack is set on
		// every visit and cleared after use, so an older closure never fires twice.
		if(eventData.currentKey==0){
			StartCoroutine(CommonTweenFunction.Hide(this,panelContents,imageBackground,buttonBack,()=>{
				restoreFullKeyCtrl.Show(this.eventData);
				restoreFullKeyCtrl.onBack = ()=>{
					gameObject.SetActive(true);
					StartCoroutine(CommonTweenFunction.Show(this,panelContents,imageBackground,buttonBack));
					StartCountdownTimeLeft();
					restoreFullKeyCtrl.onBack = null;
				};
			}));
			return;
		}
		// DungeonEvent_01 makes no server call here; the event is passed to
		// InterchangeEventPanelController instead.
		if (eventData.myType == IEventData.Type.DungeonEvent_01)
		{
			int requirePoint = 1;
			if(eventData.currentKey>=requirePoint){
				StartCoroutine(CommonTweenFunction.Hide(this, panelContents, imageBackground, buttonBack, () => {
					// Ranks are saved before the list is cleared so that the next load can flag
					// rank changes against them. Clearing leaderboard and didLoadLeaderboard makes
					// the later Show call refetch.
					leaderboardPanel.SaveLeagueRankData();

					leaderboardPanel.canDisplayLeaderboard = false;
					leaderboardPanel.didLoadLeaderboard = false;
					leaderboardPanel.leaderboard = null;

					gameObject.SetActive(false);
					// When the interchange panel finishes, this screen reappears if the event is
					// still running. Otherwise the back-key handler is removed and onBack leaves
					// the event flow.
					InterchangeEventPanelController.instance.StartShow((DungeonEvent_01_Data)eventData, () => {

						if (eventData.isStillActive)
						{
							Show(eventData);
						}
						else
						{
							//Move out of event
							PressBackKeyController.instance.RemoveCurrentCallback();
							if (this.onBack != null)
							{
								this.onBack();
							}
						}
					});
				}));
			}else{
				PopupManager.Instance.CreatePopupMessage(Constant.kWarning, I2.Loc.LocalizationManager.GetTermTranslation("Error/NotEnoughEventKey"), Constant.kYes, () => {});	
			}
			return;
		}else{
			int requirePoint = 1;
			if(eventData.currentKey>=requirePoint){
				// For the other event types, the loading overlay blocks input while the server
				// starts the run.
				LoadingCanvas.Instance.Show();

				WebserviceHelper.Instance.StartDungeonEvent(eventData.myType, eventData.eventId, null, (success, error, response) => {
					LoadingCanvas.Instance.Hide();
					if (success)
					{
						// currentDungeonEventData must be set before LoadGamePlay starts, because
						// that coroutine switches on its myType.
						DataManager.Instance.gameId = response.gameId;
						DataManager.Instance.currentDungeonEventData = this.eventData;

						StartCoroutine(LoadGamePlay());

						if (GoogleAnalyticsV4.instance != null)
						{
							GoogleAnalyticsV4.instance.LogEvent("Game", "Play", "Event-" + this.eventData.myType.ToString(), 1);
						}

						// Saving ranks before the scene change means that, after the player
						// returns, the leaderboard can mark rank changes caused by this run.
						leaderboardPanel.SaveLeagueRankData();
						DataManager.Save();
						PlayerPrefs.Save();
					}
					else
					{
						if (error != null)
						{
							PopupManager.Instance.CreatePopupMessage(Constant.kWarning, error.message, Constant.kOk);
						}
					}
				});
			}else{
				PopupManager.Instance.CreatePopupMessage(Constant.kWarning, I2.Loc.LocalizationManager.GetTermTranslation("Error/NotEnoughEventKey"), Constant.kYes, () => {});	
			}
		}
	}

	/// <summary>
	/// Plays the key-consume effect and sound, then waits half a second so they are seen before the
	/// scene loads. It then maps the event type to a play mode: DungeonEvent_02 becomes
	/// ElementalLand, and any type not listed becomes Endless.
	/// </summary>
	private IEnumerator LoadGamePlay()
	{
		DataManager.Instance.InitEventInGameData();

		ScreenOverlayCanvasManager.Instance.SetLayerVisible(true);

		txtEnergyCost.gameObject.SetActive(false);

		effectConsumeEnergy.gameObject.SetActive(true);
		AudioManager.PlaySound(consumeEnergySound);

		yield return Yielders.Get(.5f);

		switch (DataManager.Instance.currentDungeonEventData.myType)
		{
			case IEventData.Type.DungeonEvent_00:
				GameSetting.gamePlayMode = GameSetting.GamePlayMode.SurvivalDodging;
				break;

			case IEventData.Type.DungeonEvent_01:
				GameSetting.gamePlayMode = GameSetting.GamePlayMode.InterChange;
				break;

			case IEventData.Type.DungeonEvent_02:
				GameSetting.gamePlayMode = GameSetting.GamePlayMode.ElementalLand;
				break;

			default:
				GameSetting.gamePlayMode = GameSetting.GamePlayMode.Endless;
				break;
		}

		SceneLoader.LoadLevel("GamePlay");

		ScreenOverlayCanvasManager.Instance.SetLayerVisible(false);
	}

	public void OnButtonCloseClick()
	{
		// The back-key handler is removed before the hide tween. When the tween ends, the table
		// stops drawing, onBack runs and the panel is deactivated.
		PressBackKeyController.instance.RemoveCurrentCallback();
		StartCoroutine(CommonTweenFunction.Hide(this, panelContents, imageBackground, buttonBack, () => {
			leaderboardPanel.canDisplayLeaderboard = false;

			if (this.onBack != null)
			{
				this.onBack.Invoke();
			}
			gameObject.SetActive(false);
		}));
	}

	public void OnButtonPrizeClicked()
	{
		// These defaults are kept when no leaderboard is loaded, or when the list came back empty
		// (no player row is added then). Otherwise the player always has a row: with 10 server
		// entries and the player absent, the added row has rank 11 of 11, which gives percentRank
		// 1.0.
		int absoluteRank = 999999;
		float percentRank = 999;

		int score = 0;

		if (leaderboardPanel.leaderboard != null )
        {
			WSLeaderBoardItem bItem = leaderboardPanel.leaderboard.leaderboard.Find(item => item.isMe());
			if (bItem != null)
			{
				absoluteRank = bItem.rank;
				// A fraction, not a percent: rank 5 in a list of 200 gives 0.025.
				percentRank = ((float)absoluteRank / (float)leaderboardPanel.leaderboard.leaderboard.Count);
				score = bItem.score;
			}
		}

		StartCoroutine(CommonTweenFunction.Hide(this, panelContents, imageBackground, buttonBack, () => {
			// Deactivating the object stops its coroutines, including both countdowns, which is
			// why onBack restarts the time-left countdown.
			eventPrize.ShowGlobal(eventData.eventId, eventData.myName, absoluteRank, percentRank, score);
			gameObject.SetActive(false);



			eventPrize.onBack = () => {
				gameObject.SetActive(true);
				StartCoroutine(CommonTweenFunction.Show(this, panelContents, imageBackground, buttonBack));
				StartCountdownTimeLeft();

				eventPrize.onBack = null;
			};
		}));
	}


	public void OnLeaderboardRowClicked(WSLeaderBoardItem data)
	{
		// Same hide, open and return pattern as the prize button, here showing the clicked
		// player's entry.
		StartCoroutine(CommonTweenFunction.Hide(this, panelContents, imageBackground, buttonBack, () => {
			gameObject.SetActive(false);

			viewPlayerInfoCtrl.Show(data);

			viewPlayerInfoCtrl.onBack = () => {
				gameObject.SetActive(true);
				StartCoroutine(CommonTweenFunction.Show(this, panelContents, imageBackground, buttonBack));
				StartCountdownTimeLeft();

				viewPlayerInfoCtrl.onBack = null;
			};
		}));

	}

	private void StartCountdownTimeLeft()
	{
		if (countdownCoroutine != null)
		{
			StopCoroutine(countdownCoroutine);
		}
		countdownCoroutine = CountdownTimeLeft();
		StartCoroutine(countdownCoroutine);
	}

	/// <summary>
	/// Each second it subtracts local DateTime.Now from timeToInActive and fills the localized
	/// format with days, hours, minutes and seconds, ticking the clock as it goes. Once the
	/// remaining time is zero or negative, the loop ends and the ended text replaces the countdown.
	/// </summary>
	public IEnumerator CountdownTimeLeft()
	{
		clock.gameObject.SetActive(true);

		while (true)
		{
			System.TimeSpan time = eventData.timeToInActive.Subtract(System.DateTime.Now);
			if (time > System.TimeSpan.Zero)
			{
				txtTimeLeft.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("UI/timeCountdown"), time.Days, time.Hours, time.Minutes, time.Seconds);

				clock.Tick();
			}
			else
			{
				break;
			}

			yield return Yielders.Get(1.0f);
		}
		txtTimeLeft.text = I2.Loc.LocalizationManager.GetTermTranslation("Leaderboard/EventEnded");
	}

	/// <summary>
	/// Unity stops coroutines when the object is deactivated, so Show calls this again each time
	/// the panel reappears.
	/// </summary>
	public void StartCountDownEnergy()
	{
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

	/// <summary>
	/// Each second it asks eventData to recalculate its keys. Below the maximum, it shows the count
	/// and the time until the next key. At or above the maximum, it hides the timer and ends; it
	/// does not resume until StartCountDownEnergy runs again.
	/// </summary>
	IEnumerator countDownEnergyGainTime()
	{
		DataManager dataManager = DataManager.Instance;
		if (GameSetting.gameMode == GameSetting.GameMode.test)
		{
			Debug.Log("Coroutine AP GAINTIME");
		}

		while (true)
		{
			eventData.RecalculateEventKey();
			int maxEnergy = eventData.maxCurrentKey;
			if ((eventData.currentKey) >= maxEnergy)
			{
				UpdateGainAPTime(eventData.currentKey, maxEnergy, System.TimeSpan.Zero);
				break;
			}
			System.TimeSpan timeLeft = eventData.timeToRegainKey.Subtract(System.DateTime.Now);
			UpdateGainAPTime(eventData.currentKey,  maxEnergy, timeLeft);
			yield return new WaitForSeconds(1.0f);
		}
	}

	/// <summary>
	/// Shows minutes and two-digit seconds: 4 minutes 7 seconds appears as "4:07". TimeSpan.Minutes
	/// excludes hours, so 1h 2m 3s also appears as "2:03".
	/// </summary>
	void UpdateGainAPTime(int currentEnergy, int maxEnergy, System.TimeSpan timeLeft)
	{
		
		if (currentEnergy >= maxEnergy)
		{
			txtEnergyCountdown.gameObject.SetActive(false);
			txtEnergy.text=currentEnergy + "/" + maxEnergy;
		}
		else
		{
			txtEnergy.text=currentEnergy+"/"+maxEnergy;
			txtEnergyCountdown.gameObject.SetActive(true);
			txtEnergyCountdown.text = string.Format ("{0:0}:{1:00}", timeLeft.Minutes, timeLeft.Seconds);
		}
		

	}

}
