/*
 * Persistent singleton that sets up shared libraries at startup, tracks the server day and reacts
 * to the app pausing and resuming. SetServerDate turns the server time into a local moment for the
 * next server midnight. A one-second polling coroutine then advances the stored login date and
 * raises onNewDayArrived once. Pausing records the time, saves data and schedules Android local
 * notifications, whose ids are kept in DataManager so a later resume can cancel them. Resuming
 * after more than 30 minutes returns to the login scene, while a shorter pause refreshes currency
 * and VIP data from the web service.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MonsterTrainer;
using UnityEngine.SceneManagement;


public class ApplicationManager : MonoBehaviour
{
	#region SINGLETON PATTERN 

	/// <summary>
	/// Holds the single live instance, set either by Awake or lazily by the instance getter.
	/// </summary>
	static ApplicationManager ins;

	/// <summary>
	/// When accessed before Awake runs, this finds the scene's component and runs Init so it is
	/// ready on first use. Awake then sees ins equal to itself and does not run Init a second time.
	/// </summary>
	public static ApplicationManager instance {
		get {
			if (ins == null) {
				ins = FindObjectOfType<ApplicationManager>();
				if (ins != null) {
					ins.Init();
					DontDestroyOnLoad (ins.gameObject);
				}
			}
			
			return ins;
		}
	}

	#endregion

	/// <summary>
	/// Raised once by CountdownToNewDay when the local clock passes the computed server midnight.
	/// </summary>
	public static Action onNewDayArrived;

	/// <summary>
	/// Gates saving and notification scheduling on pause and quit. OnHideUnity sets it to whether
	/// the game is showing.
	/// </summary>
	public bool enableSave = true;
	public bool isCheatDetected = false;
	/// <summary>
	/// Local time at which the next server day starts. MinValue means no rollover is pending, and
	/// it makes CountdownToNewDay stop.
	/// </summary>
	System.DateTime newDayServerInLocal = System.DateTime.MinValue;
	IEnumerator countdownNewDayCorou;
	/// <summary>
	/// Last pause status from OnApplicationPause, used to detect real transitions between focused
	/// and paused.
	/// </summary>
	bool paused = false;
	/// <summary>
	/// Starts at MaxValue so that before any pause, Now minus it is negative and the 30-minute
	/// resume check cannot trigger.
	/// </summary>
	System.DateTime lastPausedTime = System.DateTime.MaxValue;

	private void Awake() {
		
		// The first instance to wake becomes the persistent one. Any later copy, for example from
		// reloading a scene that contains it, destroys its own GameObject.
		if (ins == null) {
			ins = this;
			Init();
			DontDestroyOnLoad (gameObject);
		}
		else if (this != ins) {
			Destroy (gameObject);
		}
	}


	public void Install () {

	}

	void Init() {
		Application.runInBackground = false; //STOP RUNNING IN BACKGROUND TO PREVENT SPEEDING

		//Init DataManager add new data field if needed
		DataManager dataManagerInst = DataManager.Instance;

		//DOTween initialize
		DG.Tweening.DOTween.Init(true, true);

		//LeanTween initialize
		LeanTween.init();

		//Set FPS Setting
		Application.targetFrameRate = 60;

		TimeScaleManager.Load();

		//Cancel All Notification when open app
		CancelAllNotification ();

		//Cache all used constant string
		Constant.InitConstantString ();

		//Init CodeStage.AntiCheat
		CodeStage.AntiCheat.ObscuredTypes.ObscuredInt.SetNewCryptoKey (UnityEngine.Random.Range(0, 999999));
		CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat.SetNewCryptoKey (UnityEngine.Random.Range(0, 999999));
		CodeStage.AntiCheat.ObscuredTypes.ObscuredString.SetNewCryptoKey (UnityEngine.Random.Range(0, 9999).ToString());
	}

	/// <summary>
	/// Optionally shows the loading canvas around a web-service call. The call overwrites diamond
	/// and VIP data, and overwrites gold only when the response value is not -1.
	/// </summary>
	void RefreshResource(bool showLoading) {
		if (showLoading) {
			LoadingCanvas.Instance.Show ();
		}

		WebserviceHelper.Instance.RefreshResource((success, error, response) => {

			if (showLoading) {
				LoadingCanvas.Instance.Hide ();
			}

			if (success) {
				// Read before vipData is replaced so the old and new levels can be compared.
				int prevLevel = DataManager.Instance.playerData.vipData.vipLevel;

				DataManager.Instance.playerData.diamond = response.diamond;
				DataManager.Instance.playerData.vipData = response.vipData;

				if (response.gold != -1) {
					DataManager.Instance.playerData.gold = response.gold;
				}

				if (MainMenuScreenController.instance != null) {
					if (response.vipData.vipLevel > prevLevel) {
						MainMenuScreenController.instance.FakeNewMailIndicator ();
						MainMenuScreenController.instance.FakeNewLevelVip ();
					}

					VipLevelInfo newLevelInfo = GameInformation.instance.vipInfo.levels [response.vipData.vipLevel];
					VipLevelInfo prevLevelInfo = GameInformation.instance.vipInfo.levels [prevLevel];

					// Applies only the change in stamina limit bonus between levels. For example,
					// a bonus of 5 at the old level and 10 at the new one adds 5 stamina.
					int staminaBonusDiff = newLevelInfo.staminaLimitBonus - prevLevelInfo.staminaLimitBonus;
					DataManager.Instance.playerData.staminaInfo.stamina += staminaBonusDiff;

					MainMenuScreenController.instance.UpdateCashValue ();
					MainMenuScreenController.instance.StartCountDownEnergy ();

					// Re-shows the VIP panel only if it is currently open, so it displays the new
					// level.
					if (MainMenuScreenController.instance._vipPanel != null && MainMenuScreenController.instance._vipPanel.isActiveAndEnabled) {
						MainMenuScreenController.instance._vipPanel.Show ();
					}
				}
			} 
			else {
				// A failure without an error object shows nothing.
				if (error != null) {
					PopupManager.Instance.CreatePopupMessage (Constant.kWarning, error.message, Constant.kOk, null);
				}
			}
		});
	}

	/// <summary>
	/// Initializes the Facebook SDK only once. OnInitComplete then reports app activation.
	/// </summary>
	public void InitFBIfNeeded() {
		if (!Facebook.Unity.FB.IsInitialized) {
			// Initialize the Facebook SDK
			Facebook.Unity.FB.Init(OnInitComplete, OnHideUnity);
		}
	}

	private void OnInitComplete() {
		Facebook.Unity.FB.ActivateApp();
	}

	public void OnHideUnity(bool isGameShown) {
		if (GameSetting.gameMode == GameSetting.GameMode.test) {
			Debug.Log("Is game showing? " + isGameShown);
		}

		// While the SDK hides the game, saving on pause and quit is suspended.
		enableSave = isGameShown;
	}

	[ContextMenu("TEST NEW SERVER DATE")]
	public void TestNewDay() {
		// Seeds earlier mission and login dates and clears the current mission before passing a
		// fixed server time, seconds before 7:00, through SetServerDate.
		DataManager.Instance.missionData.finishedMainMissionDate = new DateTime(2017, 3, 18);
		DataManager.Instance.lastLogedInDate = new DateTime(2017, 3, 19);
		DataManager.Instance.missionData.currentMission = null;
		SetServerDate(new DateTime(2017, 3, 20, 06, 59, 30));
		   
	}

	public void SetServerDate(System.DateTime serverDateInLocal) {
		// Shifts the given time by the stored server timezone offset minus the device offset. A
		// stored offset of 7 hours and a local offset of 9 gives -2, so 10:00 local becomes 08:00
		// server.
		double localTimZoneOffset = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).TotalHours;
		double diffTime =  DataManager.Instance.timezoneOffset - localTimZoneOffset;
		DateTime serverDate = serverDateInLocal.AddHours(diffTime);

		System.DateTime nowDate = serverDate.Date;
		System.DateTime nextDate = nowDate.AddDays(1);

		// Time left until the next server midnight is added to the current local clock. Continuing
		// the example, 08:00 server leaves 16 hours, so the rollover is set for now plus 16 hours.
		System.DateTime newDayInLocalTime = DateTime.Now + (nextDate - serverDate);

		newDayServerInLocal = newDayInLocalTime;

		// Runs before the countdown starts so that a date change since the last login is applied
		// immediately.
		ApplyNewServerDate (nowDate);

		StartCountdownNewDay (); 
	}

	void ApplyNewServerDate(System.DateTime newDate) {
		// Only a change of date triggers the daily resets, so repeated calls on the same server
		// day do nothing. The value compared is a midnight from SetServerDate, or the stored date
		// plus a day from CountdownToNewDay.
		if (!DataManager.Instance.lastLogedInDate.Equals(newDate)) {
			DataManager.Instance.lastLogedInDate = newDate;

			//CheckForResetDailyMission
			DataManager.Instance.missionData.CheckForResetDailyMission();

			DataManager.Instance.playerData.usedFreeReviveCount = 0;
			DataManager.Instance.luckyWheelData.numberOfAdsWatched = 0;
			DataManager.Instance.luckyWheelData.ResetOnNewDay ();
		}
	}

	public void StartCountdownNewDay() {
		// Stopping first keeps a single countdown coroutine even when SetServerDate is called
		// repeatedly.
		StopCountdownNewDay ();
		countdownNewDayCorou = CountdownToNewDay ();
		StartCoroutine (countdownNewDayCorou);
	}

	public void StopCountdownNewDay() {
		if (countdownNewDayCorou != null) {
			StopCoroutine (countdownNewDayCorou);
			countdownNewDayCorou = null;
		}
	}

	/// <summary>
	/// Polls once per second. On passing the rollover it advances the stored date by exactly one
	/// day rather than asking the server, then clears the rollover time and ends. Another
	/// SetServerDate call is needed to schedule the following day.
	/// </summary>
	IEnumerator CountdownToNewDay() { 
		while (true) {
			if (newDayServerInLocal == System.DateTime.MinValue) {
				break;
			}

			if (DateTime.Now > newDayServerInLocal) {
				Debug.Log ("----------------NEW DATE----------------");
				ApplyNewServerDate (DataManager.Instance.lastLogedInDate.AddDays (1));
				newDayServerInLocal = System.DateTime.MinValue;
				if (onNewDayArrived != null) {
					onNewDayArrived ();
				}
				break;
			}

			yield return Yielders.Get (1f);
		}
	}

	public void OnCheatDetected() {
		this.isCheatDetected = true;
	}

	/// <summary>
	/// Logs out of Facebook, drops the access tokens, and resets shop data, saved data and
	/// pettodex. It then clears the cheat flag through the singleton, so an ApplicationManager must
	/// exist in the scene.
	/// </summary>
	public static void ClearLoginInfo() {
		//FB
		if (FacebookAPI.IsLoggedIn) {
			FacebookAPI.LogOut();
		}

		PlayerPrefs.SetInt("LogedIn", 0);

		WebserviceHelper.Instance.accessToken = null;
		GuestManager.accessToken = "guest";

		//Disable Totall cash event
		CashShopManager.ClearData();

		DataManager.ResetToDefault();

		GameInformation.instance.ResetPettoDex ();

		//Reset cheat flag
		instance.isCheatDetected = false;
	}

	public static bool isFocusGame() {
		return !instance.paused;
	}

	#region TOUCH / LOSS FOCUS EVENT

	[ContextMenu("BackToLogin")]
	public void BackToSceneLogin() {
		// Starts the login scene load and hides the persistent overlay managers so they are not
		// left showing over it.
		SceneLoader.LoadLevel("Login");

		//Reset Cash Shop
		CashShopManager.Instance.gameObject.SetActive(false);
		DialogueManager.Instance.gameObject.SetActive(false);
		ScreenOverlayCanvasManager.Instance.SetAll(false);
	}

	void OnApplicationPause(bool pauseStatus) {
		if (GameSetting.gameMode == GameSetting.GameMode.test) {
			Debug.Log("OnApplicationPause (pauseStatus = " + pauseStatus + " )");
		}

		// Resume path, skipped entirely while enableSave is false.
		if (!pauseStatus && enableSave) {
			CancelAllNotification ();

			// An absence of over 30 minutes since lastPausedTime sends the player back to login
			// after a one-second delay. Invoke finds the method by its name string.
			if (((DateTime.Now - lastPausedTime).TotalMinutes > 30)) {
				Invoke("BackToSceneLogin", 1f);
			} else if (paused && WebserviceHelper.Instance.accessToken != null) {
				RefreshResource(false);
			}

			if (Facebook.Unity.FB.IsInitialized) {
				Facebook.Unity.FB.ActivateApp();
			}
		}

		// Runs only on the transition from focused to paused, so repeated pause callbacks do not
		// reset lastPausedTime.
		if (!paused && pauseStatus) { //Accquire lost focus
			lastPausedTime = System.DateTime.Now;

			// Notifications and saving are skipped in both gameplay scenes and during the
			// step-by-step tutorial.
			if (!SceneManager.GetActiveScene().name.Equals("GamePlay")) {
				if (!SceneManager.GetActiveScene().name.Equals("GamePlay_Tutorial") && !StepByStepTutorialController.isPlaying) {
					if (WebserviceHelper.Instance.accessToken != null && enableSave) {
						ScheduleNotifications ();
						DataManager.Save ();
						PlayerPrefs.Save ();
					}
				}
			}
		}

		paused = pauseStatus;
	}

	void OnApplicationQuit() {
		// Saves on quit under the same login, enableSave and tutorial conditions used when
		// pausing.
		if (!StepByStepTutorialController.isPlaying && (WebserviceHelper.Instance.accessToken != null && enableSave)) {
			DataManager.Save ();
		}
	}


	#endregion

	#region LOCAL NOTIFICATION

	private void ScheduleNotifications() {


		// The overlap list covers only the current batch, so it is emptied before scheduling
		// again.
		scheduledTimeLefts.Clear();

		// An exception is logged and stops the remaining notifications in this batch without
		// reaching the pause handler.
		try {
			CancelAllNotification ();

			if (GameSetting.gameMode == GameSetting.GameMode.test) {
				Debug.Log("Schedule Notification");
			}

			int timeLeft = 3000;

			//PlayerData
			PlayerData playerData = DataManager.Instance.playerData;
			// A stamina notification is scheduled only when stamina is at or below half of the
			// maximum.
			if (playerData.staminaInfo.stamina <= playerData.maxStamina/2) {
				// Seconds until the next point, plus one interval for each further point. With
				// stamina 3 and max 6, the loop adds two intervals.
				timeLeft = (int)(playerData.timeToRegainStamina - DateTime.Now).TotalSeconds;
				int currentStamina = playerData.staminaInfo.stamina + 1; //Add one more stamina
				while (currentStamina < playerData.maxStamina) {
					currentStamina++;

					timeLeft += PlayerData.timeFor1Stamina;
				}
				ScheduleNotification(I2.Loc.LocalizationManager.GetTermTranslation("UI/WingFullNotificationTitle"), I2.Loc.LocalizationManager.GetTermTranslation("UI/WindFullNotificationDescription"), timeLeft);
			}

			//Egg Hatch
			for (int i = 0; i < DataManager.Instance.inventoryData.eggStoreData.slots.Count; i ++) {
				EggSlotData eggSlotData = DataManager.Instance.inventoryData.eggStoreData.slots [i];

				if (eggSlotData.status == EggStatus.Hatching) {
					// Rounded down to whole seconds for each hatching slot. Each slot adds its own
					// notification unless it falls within ten minutes of one already accepted.
					timeLeft = (int)Math.Floor((eggSlotData.endTime - DateTime.Now).TotalSeconds);
					ScheduleNotification(I2.Loc.LocalizationManager.GetTermTranslation("UI/EggHatchedNotificationTitle"), I2.Loc.LocalizationManager.GetTermTranslation("UI/EggHatchedNotificationDescription"), timeLeft);
				}
			}

			//Free Egg
			int freeEggHatchedTime = 0;
			for (int i = 0; i < DataManager.Instance.shopData.petEggLogs.Count; i ++) {
				ShopDataEggLog eggLog = DataManager.Instance.shopData.petEggLogs [i];
				// Pet logs holding MinValue have no pending free chest and are skipped.
				if (eggLog.nextFreeChestTime != System.DateTime.MinValue) {
					timeLeft = (int)Math.Ceiling((eggLog.nextFreeChestTime - System.DateTime.Now).TotalSeconds);
					if (timeLeft > 0) {
						if (freeEggHatchedTime == 0 || freeEggHatchedTime > timeLeft) {
							freeEggHatchedTime = timeLeft;
						}
					}
				}
			}

			for (int i = 0; i < DataManager.Instance.shopData.equipmentEggLogs.Count; i ++) {
				ShopDataEggLog eggLog = DataManager.Instance.shopData.equipmentEggLogs [i];
				timeLeft = (int)Math.Ceiling((eggLog.nextFreeChestTime - System.DateTime.Now).TotalSeconds);
				if (timeLeft > 0) {
					if (freeEggHatchedTime == 0 || freeEggHatchedTime > timeLeft) {
						freeEggHatchedTime = timeLeft;
					}
				}
			}

			if (freeEggHatchedTime > 0) {
				ScheduleNotification(I2.Loc.LocalizationManager.GetTermTranslation("UI/FreeEggNotificationTitle"), I2.Loc.LocalizationManager.GetTermTranslation("UI/FreeEggNotificationDescription"), freeEggHatchedTime);
			}

			for (int i = 0; i < DataManager.Instance.treasureHuntData.treasureLandDatas.Count; i ++) {
				TreasureLandData treasureLandData = DataManager.Instance.treasureHuntData.treasureLandDatas [i];

				if (treasureLandData.status == TreasureLandData.Status.Hunting) {
					timeLeft = (int)((treasureLandData.endTime - DateTime.Now).TotalSeconds);

					if (timeLeft > 0) {
						
						ScheduleNotification(I2.Loc.LocalizationManager.GetTermTranslation("UI/TreasureHuntNotificationTitle"), I2.Loc.LocalizationManager.GetTermTranslation("UI/TreasureHuntNotificationDescription"), timeLeft);
					}
				}
			}

			//New Week
			DateTime now = DateTime.Now;
			// Days until the next Monday, from 1 to 7. On Wednesday, 1 - 3 = -2 becomes 5; on
			// Sunday it is 1; on Monday, 0 becomes 7, the following week.
			int daysTilWeekend = ((int)DayOfWeek.Monday - (int)now.DayOfWeek);
			if (daysTilWeekend < 1) {
				daysTilWeekend += 7;
			}
			// Targets noon of that Monday.
			DateTime targetDate = DateTime.Today.Add(new System.TimeSpan(12, 0, 0)).AddDays(daysTilWeekend);

			timeLeft = (int)(targetDate - now).TotalSeconds;
			ScheduleNotification(I2.Loc.LocalizationManager.GetTermTranslation("UI/NewWeekNotificationTitle"), I2.Loc.LocalizationManager.GetTermTranslation("UI/NewWeekNotificationDescription"), timeLeft);

		} 
		catch (Exception e) {
			Debug.Log(e.ToString());
		}
	}

	/// <summary>
	/// Seconds of the notifications accepted since the last ScheduleNotifications call, used for
	/// the overlap check.
	/// </summary>
	List<float> scheduledTimeLefts = new List<float>();
	/// <summary>
	/// Drops any request within 600 seconds of one already accepted. After 3600 is accepted, a
	/// request for 3900 is dropped while 4300 is kept.
	/// </summary>
	public void ScheduleNotification(string title, string description, long timeLeft) 
	{
		bool overlap = false;
		for (int i = 0; i < scheduledTimeLefts.Count; i ++) {
			if (Mathf.Abs (timeLeft - scheduledTimeLefts [i]) < 600f) {
				overlap = true;
				break;
			}
		}

		if (overlap) {
			return;
		}


		if (GameSetting.gameMode == GameSetting.GameMode.test) {
			Debug.Log("Schedule Notification: title = " + title + "\nDes = " + description + "\ntimeLeft = " + timeLeft);
		}

		scheduledTimeLefts.Add(timeLeft);
			
		Prime31.AndroidNotificationConfiguration config = new Prime31.AndroidNotificationConfiguration( timeLeft, title, description, title);

		int notiId = Prime31.EtceteraAndroid.scheduleNotification( config );

		if (GameSetting.gameMode == GameSetting.GameMode.test) {
			Debug.Log("Id = " + notiId);
		}

		// Ids are stored in DataManager so CancelAllNotification can cancel them on the next
		// resume or reschedule.
		DataManager.Instance.androidLocalNotificationIds.Add (notiId);
	}

	private void CancelAllNotification () 
	{
		// While a GamePlayManager exists, nothing is cancelled and the stored ids are kept.
		if (GamePlayManager.instance != null) {
			return;
		}

		if (GameSetting.gameMode == GameSetting.GameMode.test) {
			Debug.Log("Cancel Notification");
		}

		for (int i = 0; i < DataManager.Instance.androidLocalNotificationIds.Count; i ++) {
			Prime31.EtceteraAndroid.cancelNotification (DataManager.Instance.androidLocalNotificationIds [i]);

			if (GameSetting.gameMode == GameSetting.GameMode.test) {
				Debug.Log("Noti Id:" + DataManager.Instance.androidLocalNotificationIds [i]);
			}
		}

		DataManager.Instance.androidLocalNotificationIds.Clear ();
	}

	#endregion

	#region PURCHASE HELPER
	
	/// <summary>
	/// Yes opens the gold tab and sets a one-shot onBack that restores the main menu's popup state,
	/// clears itself and calls onFinished. No calls onFinished at once, so onFinished runs once on
	/// either path.
	/// </summary>
	public void PromptForBuyGold(Action onFinished = null) {
		PopupManager.Instance.CreatePopupDialog(Constant.kWarning, I2.Loc.LocalizationManager.GetTermTranslation("Error/NotEnoughGold"), Constant.kYes, Constant.kNo, () => {
			if (MainMenuScreenController.instance != null) {
				MainMenuScreenController.instance.WillShowPopUp();
			}

			CashShopManager.Instance.Show(CashShopManager.TabId.Gold);
			CashShopManager.Instance.onBack = () => {
				if (MainMenuScreenController.instance != null) {
					MainMenuScreenController.instance.DidHidePopUp();
				}
				CashShopManager.Instance.onBack = null;
				if (onFinished != null) {
					onFinished();
				}
			};
		}, () => {
			if (onFinished != null) {
				onFinished();
			}
		});
	}

	/// <summary>
	/// Same flow as PromptForBuyGold, opening the wing tab.
	/// </summary>
	public void PromptForBuyStamina (Action onFinished = null) {
		PopupManager.Instance.CreatePopupDialog(Constant.kWarning, I2.Loc.LocalizationManager.GetTermTranslation("Error/NotEnoughWing"), Constant.kYes, Constant.kNo, () => {
			if (MainMenuScreenController.instance != null) {
				MainMenuScreenController.instance.WillShowPopUp();
			}
			CashShopManager.Instance.Show(CashShopManager.TabId.Wing);
			CashShopManager.Instance.onBack = () => {
				if (MainMenuScreenController.instance != null) {
					MainMenuScreenController.instance.DidHidePopUp();
				}
				CashShopManager.Instance.onBack = null;
				if (onFinished != null) {
					onFinished();
				}
			};
		}, () => {
			if (onFinished != null) {
				onFinished();
			}
		});
	}
	/// <summary>
	/// Same flow as PromptForBuyGold, opening the diamond tab.
	/// </summary>
	public void PromptForBuyDiamond(Action onFinished = null) {
		PopupManager.Instance.CreatePopupDialog(Constant.kWarning, I2.Loc.LocalizationManager.GetTermTranslation("Error/NotEnoughDiamond"), Constant.kYes, Constant.kNo, () => {
			if (MainMenuScreenController.instance != null) {
				MainMenuScreenController.instance.WillShowPopUp();
			}
			CashShopManager.Instance.Show(CashShopManager.TabId.Diamond);
			CashShopManager.Instance.onBack = () => {
				if (MainMenuScreenController.instance != null) {
					MainMenuScreenController.instance.DidHidePopUp();
				}
				CashShopManager.Instance.onBack = null;
				if (onFinished != null) {
					onFinished();
				}
			};
		}, () => {
			if (onFinished != null) {
				onFinished();
			}
		});
	}

	#endregion 

	#region CHEAT

	[ContextMenu("TestArray")]
	public void TESTList() {
		IntContainer container = new IntContainer ();
		container.amount = 20;
		for (int i = 0; i < container.amount; i ++) {
			container = new IntContainer ();
			container.amount = 4;
			Debug.Log ("INT CONTAINER - " + i);
		}
	}

	/// <summary>
	/// Editor menu action that wipes all PlayerPrefs and resets DataManager to defaults.
	/// </summary>
	[ContextMenu("Clear All SavedData")]
	public void DeleteAllSavedData() {
		PlayerPrefs.DeleteAll ();

		DataManager.ResetToDefault ();
	}

	/// <summary>
	/// Clears hideFlags on every loaded GameObject so hidden objects show in the editor.
	/// </summary>
	[ContextMenu("Show ALL")]
	public void ShowAllGameObject() {
		GameObject[] allGameObject = FindObjectsOfType (typeof(GameObject)) as GameObject[];

		foreach (GameObject g in allGameObject) {
			g.hideFlags = HideFlags.None;
		}
	}
		
	/// <summary>
	/// These context-menu actions change player values directly in DataManager, without any server
	/// call.
	/// </summary>
	[ContextMenu("Get 10 Energy")]
	public void Get10Energy() {
		DataManager.Instance.playerData.staminaInfo.stamina += 10;
		DataManager.Instance.playerData.timeToRegainStamina = PlayerData.zeroTime;
	}

	[ContextMenu("Get 100 Energy")]
	public void Get100Energy() {
		DataManager.Instance.playerData.staminaInfo.stamina += 100;
		DataManager.Instance.playerData.timeToRegainStamina = PlayerData.zeroTime;
	}

	[ContextMenu("Get 1000 Diamond")]
	public void Get1000Diamond() {
		DataManager.Instance.playerData.diamond += 1000;
	}

	[ContextMenu("Get 10000 GOLD")]
	public void Get10000Gold() {
		DataManager.Instance.playerData.gold += 10000;
	}

	[ContextMenu("Add silver egg")]
	public void AddSilverEgg() {
		DataManager.Instance.inventoryData.eggStoreData.AddEgg(ItemInfo.ItemID.silverEgg);
	}

	/// <summary>
	/// Doubling and halving compound with each use and with whatever scale is already set.
	/// </summary>
	[ContextMenu("X2 TimeScale")]
	public void DoubleTimeScale() {
		Time.timeScale *= 2f;
	}

	[ContextMenu("0.5 TimeScale")]
	public void DecreaseTimeScaleByHalf() {
		Time.timeScale /= 2f;
	}

	[ContextMenu("Test PettoDex")]
	public void TestGetPettoDex() {
		// On success, replaces the local pettodex with the server copy. Failures are only logged.
		WebserviceHelper.Instance.GetPettoDex(
			(bool _isSuccess, WSError _error, WSGetPettoDexResponse _res) => {
				if (_isSuccess) {
					GameInformation.instance.SetNewPettoDex (_res.pettodex);
				} else {
					Debug.LogError(_error);
				}
			}
		);
	}

	#endregion

	private class IntContainer {
		public int amount;
	}
}
