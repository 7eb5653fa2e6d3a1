/*
 * Runs one gameplay session, from start-up through the play loop to the game-over screen, for both
 * the endless/tutorial modes and the dungeon event modes. Start wires up the sub-managers, hides
 * the HUD and starts DoActionStartGame, which waits for the first stage and scene loading and then
 * for the player's first touch before it shows the HUD, sets the play state and lets waves spawn.
 * SetUpEndGame is the single entry into the endgame state and picks one of two end coroutines.
 * Each end coroutine applies bonuses, posts the result to the web service, polls flags that the
 * service callback sets, and then either shows a game-over screen or leaves the scene after an
 * error popup. The pause, resume and quit handlers and the back key share currentState,
 * currentSubState and the global TimeScaleManager values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using MonsterTrainer;
using UnityEngine;

public class GamePlayManager : MonoBehaviour
{
	/// <summary>
	/// Main flow state: none until a mode starts, buyConsumableItem while the pre-game item panel
	/// is open, play once the first touch has been handled, and endgame after SetUpEndGame.
	/// Score-by-time and the end guards read it.
	/// </summary>
	public enum State
	{
		none,
		buyConsumableItem,
		play,
		endgame
	}

	/// <summary>
	/// Overlay state kept separately from State, so that pausing does not lose whether the game is
	/// in play.
	/// </summary>
	public enum SubState
	{
		none,
		pause
	}

	/// <summary>
	/// Written only by code. Checks such as OpenPauseScreen requiring play and SetUpEndGame
	/// ignoring repeat calls rely on it.
	/// </summary>
	[NonSerialized]
	public State currentState;

	[NonSerialized]
	public SubState currentSubState;

	/// <summary>
	/// Scene references set in the Inspector. The end coroutines null-check the optional game-over
	/// screens before using them.
	/// </summary>
	[Header("[Manager Setting]")]
	public ControlUIGameOver_EndLessMode gameOverScreen_EndlessMode;

	public ControlUIGameOver_DungeonEventMode gameOverScreen_DungeonEventMode;

	public WaveManager waveManager;

	public PlayerManager playerManager;

	public BackgroundManager backgroundManager;

	public EffectManager effectManager;

	public ItemManager itemManager;

	public FloatingTextManager floatingTextManager;

	public EventInGameManager eventManager;

	/// <summary>
	/// Spawn pools for waves, bullets, monsters, bosses and enemy effects. They are exposed here
	/// for other components to reach through the singleton.
	/// </summary>
	[Header("[Pool Setting]")]
	public GameObject poolManager;

	public PathologicalGames.SpawnPool poolWaves;

	public PathologicalGames.SpawnPool poolWavesLeader;

	public PathologicalGames.SpawnPool poolBulletsOfPlayer;

	public PathologicalGames.SpawnPool poolBulletsOfEnemy;

	public PathologicalGames.SpawnPool poolMonsters;

	public PathologicalGames.SpawnPool poolBosses;

	public PathologicalGames.SpawnPool poolEffectsOfEnemy;

	[Header("[Game Controller Setting]")]
	public EnemyContainerController enemyContainer;

	public ItemGoldContainerController itemGoldContainer;

	public PowerUpContainerController powerUpContainer;

	public ExplosionManager explosionManager;

	public CollectInfoController collectObject;

	public FightBossProgressBarController fightBossProgressBar;

	public BossHealthBarController bossHealthBar;

	public ShakeController shakeController;

	public CollectionInfo collectionInfo;

	public ButtonSkillController btnSkill;

	public HealthBarOfPlayerController mountHealthBar;

	public PanelAskForReviveController panelAskForRevive;

	public ButtonPauseController btnPause;

	public PanelPauseManager panelPause;

	public CloudController cloudController;

	public BossWarning bossWarning;

	public GameObject panelPlayerHit;

	public HandGuideController handGuide;

	public WallCheckShotMissController wallCheckShotMiss;

	public ConsumableItemPanelInGameController consumableItemPanel;

	public PanelListPartnerController panelListPartnerController;

	public MyProgressBarController timePartnerActiveBar;

	public CheckBonusScore checkBonusScoreInfo;

	public EndlessModeRewardData endlessModeRewardData;

	/// <summary>
	/// One configuration per play mode. currentGamePlayInfo picks which one applies, and its can*
	/// flags switch features such as bosses, partners, attacking and consumable items on or off.
	/// </summary>
	[Header("Gameplay mode Info!")]
	public GamePlayModeInfo tutorialModeInfo;

	public GamePlayModeInfo endlessModeInfo;

	public GamePlayModeInfo survivalDodgingModeInfo;

	public GamePlayModeInfo interChangeModeInfo;

	public GamePlayModeInfo elementalFireLandModeInfo;

	public GamePlayModeInfo elementalWaterLandModeInfo;

	public GamePlayModeInfo elementalWoodLandModeInfo;

	[Header("For Test!")]
	public bool testForGamePlay;

	/// <summary>
	/// Static, so it keeps the Time.time of the most recent SetUpStartGame call even across
	/// instances.
	/// </summary>
	public static float gameStartTime;

	/// <summary>
	/// Set only by SetUpEndGame, from its argument, the first time the game ends.
	/// </summary>
	[NonSerialized]
	public bool isWin;

	/// <summary>
	/// Index of the gameplay track chosen at random in Start. It is kept so the chosen track can be
	/// read later.
	/// </summary>
	[NonSerialized]
	public int indexMusic;

	/// <summary>
	/// Backing field for the instance property. Awake fills it, and OnDestroy clears it so a later
	/// scene does not keep a destroyed manager.
	/// </summary>
	private static GamePlayManager ins;

	/// <summary>
	/// Maps GameSetting.gamePlayMode to its configuration. Endless is also the fallback for any
	/// other mode, and for an ElementalLand value other than Fire, Water or Wood.
	/// </summary>
	public GamePlayModeInfo currentGamePlayInfo
	{
		get
		{
			if (GameSetting.gamePlayMode == GameSetting.GamePlayMode.Endless)
			{
				return endlessModeInfo;
			}
			if (GameSetting.gamePlayMode == GameSetting.GamePlayMode.Tutorial)
			{
				return tutorialModeInfo;
			}
			if (GameSetting.gamePlayMode == GameSetting.GamePlayMode.SurvivalDodging)
			{
				return survivalDodgingModeInfo;
			}
			if (GameSetting.gamePlayMode == GameSetting.GamePlayMode.InterChange)
			{
				return interChangeModeInfo;
			}
			if (GameSetting.gamePlayMode == GameSetting.GamePlayMode.ElementalLand)
			{
				// In ElementalLand mode the current dungeon event data must be a
				// DungeonEvent_02_Data, because the cast below needs it to read which land is
				// played.
				switch (((DungeonEvent_02_Data)DataManager.Instance.currentDungeonEventData).elementalLand)
				{
				case DungeonEvent_02_Data.ElementLand.Fire:
					return elementalFireLandModeInfo;
				case DungeonEvent_02_Data.ElementLand.Water:
					return elementalWaterLandModeInfo;
				case DungeonEvent_02_Data.ElementLand.Wood:
					return elementalWoodLandModeInfo;
				}
			}
			return endlessModeInfo;
		}
	}

	/// <summary>
	/// True for the three dungeon event modes. It decides which end-game coroutine runs and whether
	/// dungeonEventId returns a real id.
	/// </summary>
	public bool isPlayingDungeonEvent
	{
		get
		{
			if (GameSetting.gamePlayMode == GameSetting.GamePlayMode.SurvivalDodging || GameSetting.gamePlayMode == GameSetting.GamePlayMode.InterChange || GameSetting.gamePlayMode == GameSetting.GamePlayMode.ElementalLand)
			{
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Event id sent with the dungeon score. It is "-1" outside dungeon events, or when no event
	/// data is loaded.
	/// </summary>
	private string dungeonEventId
	{
		get
		{
			if (isPlayingDungeonEvent)
			{
				if (DataManager.Instance.currentDungeonEventData == null)
				{
					return "-1";
				}
				return DataManager.Instance.currentDungeonEventData.eventId;
			}
			return "-1";
		}
	}

	/// <summary>
	/// Created fresh in Install. Other components can register bonus and shot-miss callbacks on it,
	/// and the end-game code consumes them.
	/// </summary>
	public CallbackInGamePlay callbackManager { get; set; }

	/// <summary>
	/// Shared panel show/hide duration of 0.2 seconds, read statically by other UI code.
	/// </summary>
	public static float timeToShowOrHidePanel
	{
		get
		{
			return 0.2f;
		}
	}

	/// <summary>
	/// Stays false from Awake until the first stage has been set up in DoActionStartGame.
	/// </summary>
	public bool canShowScene { get; set; }

	/// <summary>
	/// Lazy singleton: it returns the instance Awake stored, or searches the scene once if accessed
	/// before Awake has run.
	/// </summary>
	public static GamePlayManager instance
	{
		get
		{
			if (ins == null)
			{
				ins = FindObjectOfType<GamePlayManager>();
			}
			return ins;
		}
	}

	/// <summary>
	/// Only the first manager to wake claims the singleton, so a second copy does not replace it.
	/// </summary>
	protected void Awake()
	{
		if (ins == null)
		{
			ins = this;
		}
		canShowScene = false;
	}

	/// <summary>
	/// Start order matters: Install creates callbackManager and installs the partner panel, and
	/// SetUpPanelWhenStartGame reads both before SetUpStartGame begins the intro coroutine.
	/// </summary>
	protected void Start()
	{
		// The test flag set in the Inspector only has effect in the test game mode, so it is
		// cleared here before Install reads it.
		if (GameSetting.gameMode != GameSetting.GameMode.test)
		{
			testForGamePlay = false;
		}
		AudioManager.StopMusic();
		// Unity's integer Random.Range excludes its maximum, so the index always falls within the
		// playback list. For example, with 3 tracks it is 0, 1 or 2.
		indexMusic = UnityEngine.Random.Range(0, DataAudioList.Instance.listAudioInGamePlay.playback.Count);
		if (GameSetting.gameMode == GameSetting.GameMode.test)
		{
			UnityEngine.Debug.Log("indexMusic: " + indexMusic);
		}
		AudioManager.PlayMusic(DataAudioList.Instance.listAudioInGamePlay.playback[indexMusic]);
		AudioController.GetCurrentAudioListener();
		TimeScaleManager.Reset();
		// Sub-managers must be installed before the panels are hidden and the start coroutine
		// runs.
		Install();
		SetUpPanelWhenStartGame();
		SetUpStartGame();
		// Every session started here uses up one lucky wheel game count, whatever the mode.
		DataManager.Instance.luckyWheelData.gameCountLeft--;
		if (GameSetting.gamePlayMode == GameSetting.GamePlayMode.Tutorial || GameSetting.gamePlayMode == GameSetting.GamePlayMode.Endless)
		{
			DataManager.Instance.missionData.AddValueToOrderedMission(MissionInfomation.MissionValueType.PlayEndless, 1);
		}
		if ((bool)GoogleAnalyticsV4.instance)
		{
			GoogleAnalyticsV4.instance.LogScreen("GamePlay");
		}
	}

	/// <summary>
	/// Prepares every sub-system according to the current mode's flags. It is virtual so a subclass
	/// can extend the setup.
	/// </summary>
	public virtual void Install()
	{
		ApplicationManager.instance.Install();
		if (testForGamePlay)
		{
			if (currentGamePlayInfo.canSummonPartner)
			{
				ListPartnerInfo.InitTest();
			}
			DataManagerUI.Create();
		}
		// Event settings are installed only when the mode allows them, event data exists and an
		// eventManager is assigned.
		if (currentGamePlayInfo.canAddEventSetting && DataManager.Instance.eventInGameData != null && (bool)eventManager)
		{
			eventManager.Install(DataManager.Instance.eventInGameData);
		}
		// A new callback holder and a new bonus checker for each session, so nothing from an
		// earlier game leaks into this one.
		callbackManager = new CallbackInGamePlay();
		checkBonusScoreInfo = new CheckBonusScore();
		// The partner panel is installed only with at least one partner. Later code checks
		// isInstalled to decide whether to show it, hide it or read a selected partner.
		if (currentGamePlayInfo.canSummonPartner && ListPartnerInfo.partnersInfo != null && ListPartnerInfo.partnersInfo.Count > 0)
		{
			panelListPartnerController.Install(ListPartnerInfo.partnersInfo);
		}
		if (currentGamePlayInfo.canAttack)
		{
			btnSkill.Install();
		}
		else
		{
			btnSkill.SetDisableForever();
		}
		playerManager.Install();
		if (GameSetting.gamePlayMode == GameSetting.GamePlayMode.SurvivalDodging)
		{
			backgroundManager.Install(BackgroundManager.TypeBackground.SurvivalDodging);
		}
		else
		{
			backgroundManager.Install(BackgroundManager.TypeBackground.Begin);
		}
		waveManager.Install();
		// Modes without bosses disable the boss progress bar, the health bar and the warning for
		// good. Modes with bosses reset the progress to zero.
		if (currentGamePlayInfo.canSummonBoss)
		{
			if ((bool)fightBossProgressBar)
			{
				fightBossProgressBar.SetProgress(0f, true);
			}
		}
		else
		{
			if ((bool)fightBossProgressBar)
			{
				fightBossProgressBar.SetDisableForever();
			}
			if ((bool)bossHealthBar)
			{
				bossHealthBar.SetDisableForever();
			}
			if ((bool)bossWarning)
			{
				bossWarning.gameObject.SetActive(value: false);
			}
		}
		// The back key then opens the pause screen. SetUpEndGame removes this callback when the
		// game ends.
		PressBackKeyController.instance.RegisterNewCallback(OpenPauseScreen);
	}

	/// <summary>
	/// Hides the HUD elements at once, before the intro. They come back on the player's first touch
	/// in DoActionStartGame.
	/// </summary>
	public virtual void SetUpPanelWhenStartGame()
	{
		// With no shot-miss callback registered, the miss-detection wall is switched off.
		if (instance.callbackManager != null && callbackManager.callbackShotMiss == null && (bool)wallCheckShotMiss)
		{
			wallCheckShotMiss.gameObject.SetActive(value: false);
		}
		btnSkill.Hide(_setNow: true);
		btnPause.Hide(_setNow: true);
		fightBossProgressBar.Hide(_setNow: true);
		collectObject.Hide(_setNow: true);
		mountHealthBar.Hide(_setNow: true);
		// Only modes with consumable items keep that panel, which DoActionStartGame then shows.
		if (!currentGamePlayInfo.canBuyConsumableItem)
		{
			consumableItemPanel.Hide(_isHideNow: true);
		}
		if ((bool)panelListPartnerController && !panelListPartnerController.isInstalled)
		{
			panelListPartnerController.Hide(_isHideNow: true);
		}
	}

	/// <summary>
	/// Records the start time and runs the start sequence as a coroutine, because it has to wait
	/// for stage setup, scene loading and player input.
	/// </summary>
	public virtual void SetUpStartGame()
	{
		gameStartTime = Time.time;
		StartCoroutine(DoActionStartGame());
	}

	/// <summary>
	/// Start sequence. The player's first touch, not this coroutine, sets currentState to play and
	/// starts the wave and score coroutines.
	/// </summary>
	protected IEnumerator DoActionStartGame()
	{
		// Waits for the first stage to be prepared before the scene is marked as showable.
		yield return waveManager.SetUpFirstInAStage(true);
		canShowScene = true;
		// The state check keeps the shop panel from being shown twice if this sequence runs again.
		if (currentGamePlayInfo.canBuyConsumableItem && currentState != State.buyConsumableItem)
		{
			currentState = State.buyConsumableItem;
			if ((bool)consumableItemPanel)
			{
				consumableItemPanel.Show(_isShowNow: false);
			}
		}
		if (panelListPartnerController.isInstalled)
		{
			panelListPartnerController.Show(_isShowNow: false);
		}
		// Polls each frame until the scene loader finishes, so the intro does not play behind the
		// loading screen.
		while (SceneLoader.isLoading)
		{
			yield return null;
		}
		// Once the mount's intro completes, touch is enabled and the hand guide prompts the first
		// touch.
		playerManager.SetUpStart(delegate
		{
			playerManager.mountController.SetCanTouch(_enable: true);
			if ((bool)handGuide)
			{
				handGuide.Show();
			}
		});
		// The handler on the first touch actually begins play: it attaches any selected partner,
		// makes the mount and pets fly, and swaps the guide for the HUD.
		playerManager.mountController.onFirstTouch += delegate
		{
			// A partner is created only when the panel was installed and the player picked one.
			if (panelListPartnerController.isInstalled && panelListPartnerController.panelPartnerSelected!=null)
			{
				playerManager.InitPartner(panelListPartnerController.panelPartnerSelected.partnerInfo);
			}
			playerManager.mountController.SetUpFly();
			if (playerManager.petControllers != null && playerManager.petControllers.Count > 0)
			{
				for (int i = 0; i < playerManager.petControllers.Count; i++)
				{
					playerManager.petControllers[i].SetUpFly();
				}
			}
			if ((bool)handGuide)
			{
				handGuide.Hide();
			}
			btnSkill.Show();
			btnPause.Show();
			collectObject.Show();
			fightBossProgressBar.Show();
			mountHealthBar.Show();
			// With consumable items, play begins only after the shop panel's hide completes, so
			// items chosen there are set before waves start. Otherwise play begins at once.
			if (currentGamePlayInfo.canBuyConsumableItem)
			{
				consumableItemPanel.SetData();
				consumableItemPanel.Hide(_isHideNow: false, delegate
				{
					currentState = State.play;
					if ((bool)btnSkill)
					{
						btnSkill.StartRegenerateManaFirstTime();
					}
					StartCoroutine(DoActionWaitAndCreateWave());
				});
			}
			else
			{
				currentState = State.play;
				if ((bool)btnSkill)
				{
					btnSkill.StartRegenerateManaFirstTime();
				}
				StartCoroutine(DoActionWaitAndCreateWave());
			}
			if (panelListPartnerController.isInstalled)
			{
				panelListPartnerController.Hide(_isHideNow: false);
			}
			// Modes that score by survival time run the timer coroutine alongside the waves.
			if (currentGamePlayInfo.canAddScoreBytime)
			{
				StartCoroutine(DoActionAddScoreByTime());
			}
		};
	}

	/// <summary>
	/// Starts wave creation after a short delay, and also waits until the partner has loaded if one
	/// was chosen, so waves do not spawn before the partner is ready.
	/// </summary>
	protected IEnumerator DoActionWaitAndCreateWave()
	{
		// Fixed pause after the first touch, taken from the Yielders cache.
		yield return Yielders.Get(1f);
		// With no partner, the loading flag is never waited on.
		if (playerManager.partnerInfo != null)
		{
			while (!playerManager.loadPartnerInfoComplete)
			{
				yield return Yielders.FixedUpdate;
			}
		}
		waveManager.SetUpCreateWave();
	}

	/// <summary>
	/// Survival-time scoring: the score is overwritten each frame from elapsed time until the game
	/// reaches endgame.
	/// </summary>
	protected IEnumerator DoActionAddScoreByTime()
	{
		if (playerManager.partnerInfo != null)
		{
			while (!playerManager.loadPartnerInfoComplete)
			{
				yield return Yielders.FixedUpdate;
			}
		}
		float time = 0f;
		while (currentState != State.endgame)
		{
			yield return null;
			time += Time.deltaTime;
			// Ten points per second of elapsed play time, truncated. For example, 2.35 s gives
			// 2.35 / 0.1 = 23.5, stored as 23. Any other score added in this mode is replaced on
			// the next frame.
			collectionInfo.score = (int)(time / 0.1f);
		}
	}

	/// <summary>
	/// Single entry into the end of the game. Only the first call does anything, and later calls,
	/// such as a second death or a quit, are ignored by the state check.
	/// </summary>
	public virtual void SetUpEndGame(bool isWin = false)
	{
		// Setting endgame first also stops the survival-time score loop and blocks the pause
		// screen.
		if (currentState != State.endgame)
		{
			this.isWin = isWin;
			currentState = State.endgame;
			PressBackKeyController.instance.RemoveCurrentCallback();
			// A Facebook app event records the wave reached, but only when the SDK is initialised.
			if (Facebook.Unity.FB.IsInitialized)
			{
				Facebook.Unity.FB.LogAppEvent("GameOver", null, new Dictionary<string, object>
				{
					{
						"WaveIndex",
						waveManager.indexWave
					}
				});
			}
			// Dungeon events use their own result flow and web call. The other modes use the
			// endless flow.
			if (isPlayingDungeonEvent)
			{
				StartCoroutine(DoActionEndGameForDungeonEvent());
			}
			else
			{
				StartCoroutine(DoActionEndGameForEndlessMode());
			}
		}
	}

	/// <summary>
	/// Endless/tutorial end flow. It hides the HUD, applies bonuses and pet experience, posts the
	/// score, then updates missions and opens the game-over screen. On a server error it sends the
	/// player back to login instead.
	/// </summary>
	protected IEnumerator DoActionEndGameForEndlessMode()
	{
		TimeScaleManager.Reset();
		if ((bool)btnSkill)
		{
			btnSkill.gameObject.SetActive(value: false);
		}
		if ((bool)btnPause)
		{
			btnPause.gameObject.SetActive(value: false);
		}
		if ((bool)mountHealthBar)
		{
			mountHealthBar.gameObject.SetActive(value: false);
		}
		// Short pause with the world still visible before the music stops and the remaining HUD is
		// removed.
		yield return Yielders.Get(1f);
		AudioManager.StopMusic();
		if ((bool)collectObject)
		{
			collectObject.gameObject.SetActive(value: false);
		}
		if (currentGamePlayInfo.canSummonBoss)
		{
			if ((bool)fightBossProgressBar)
			{
				fightBossProgressBar.gameObject.SetActive(value: false);
			}
			if ((bool)bossHealthBar)
			{
				bossHealthBar.gameObject.SetActive(value: false);
			}
		}
		// Pet level and experience are captured before SetDataEndGameOnEndlessMode adds this
		// game's experience, so the game-over screen gets the values from before. Level 1 and 0
		// exp are used when no pet is equipped on a side.
		int _lastLvOfPetOnLeft = 1;
		int _lastExpOfPetOnLeft = 0;
		int _lastLvOfPetOnRight = 1;
		int _lastExpOfPetOnRight = 0;
		if (DataManager.Instance.petData.currentPetOnLeftDetail != null)
		{
			_lastLvOfPetOnLeft = DataManager.Instance.petData.currentPetOnLeftDetail.level;
			_lastExpOfPetOnLeft = DataManager.Instance.petData.currentPetOnLeftDetail.exp;
		}
		if (DataManager.Instance.petData.currentPetOnRightDetail != null)
		{
			_lastLvOfPetOnRight = DataManager.Instance.petData.currentPetOnRightDetail.level;
			_lastExpOfPetOnRight = DataManager.Instance.petData.currentPetOnRightDetail.exp;
		}
		// This must run before GenerateMissionStatistic, which reads basicGold and the other
		// fields it sets.
		SetDataEndGameOnEndlessMode();
		// Event statistics may be null when no event data is installed. They are sent to the
		// server as they are.
		var _missionStatistics = GenerateMissionStatistic();
		var _listEventInGameStatistics = GenerateEventInGameStatistic();
		// Local flags are shared with the web callback: the coroutine polls them, because the
		// result arrives through a delegate and not as a return value.
		var _isWaitingForPostScore = true;
		var _hasErrorFromServer = false;
		var _hasClickedOkErrorNotice = false;
		var _fbIDOfPartner = string.Empty;
		if (playerManager.partnerInfo != null)
		{
			_fbIDOfPartner = playerManager.partnerInfo.fbID;
		}
		LoadingCanvas.Instance.Show();
		// Gold is only credited locally after the server accepts the score, and only when the
		// score is above zero.
		WebserviceHelper.Instance.PostScore(DataManager.Instance.gameId, collectionInfo.score, collectionInfo.gold, collectionInfo.numMonstersKilled, _missionStatistics, collectionInfo.listConsumableItemUseInGame, collectionInfo.numberOfEgg, collectionInfo.exp, _fbIDOfPartner, _listEventInGameStatistics, delegate(bool isSuccess, WSError error, WSPostScoreResponse response)
		{
			if (isSuccess)
			{
				if (!string.IsNullOrEmpty(_fbIDOfPartner))
				{
					DataManager.Instance.missionData.AddValueToOrderedMission(MissionInfomation.MissionValueType.UseFriendHelp, 1);
				}
				// A zero score earns no gold in the inventory, even if gold was picked up.
				if (collectionInfo.score > 0)
				{
					DataManager.Instance.inventoryData.AddStackableItem(ItemInfo.ItemID.goldCollected, collectionInfo.gold);
				}
				collectionInfo.highScore = response.highScore;
				// A best score needs to be strictly greater than the server's stored high score. A
				// tie does not count.
				if (collectionInfo.score > collectionInfo.highScore)
				{
					collectionInfo.hasBestScore = true;
					if (DataManager.Instance.stepByStepTutorialStage == StepByStepTutorialStage.None && GameSetting.gamePlayMode == GameSetting.GamePlayMode.Endless)
					{
						DataManager.Instance.remindRatingData.AddTimeGetHighScoreInEndLessMode();
					}
				}
				else
				{
					collectionInfo.hasBestScore = false;
				}
				// An egg from the server is added only if the store had room when the game ended,
				// as captured in isFullEgg.
				if (response.egg != ItemInfo.ItemID.none && !collectionInfo.isFullEgg)
				{
					DataManager.Instance.inventoryData.eggStoreData.AddEgg(response.egg);
				}
				endlessModeRewardData = new EndlessModeRewardData(response.rewardData);
				// Rank changes are worked out only for a new best score: against the event
				// leaderboard when event data exists, otherwise against the global and friends top
				// 100 lists. Each field may stay null when the rank did not improve.
				if (collectionInfo.hasBestScore)
				{
					if (DataManager.Instance.currentDungeonEventData != null)
					{
						DataManager.Instance.leaderboardData.leaderboardDic.TryGetValue(DataManager.Instance.currentDungeonEventData.eventId, out var value);
						if (value != null)
						{
							gameOverScreen_EndlessMode.eventRankChanged = GenerateRankChanged(value, collectionInfo.score);
						}
					}
					else
					{
						if (DataManager.Instance.leaderboardData.top100 != null)
						{
							gameOverScreen_EndlessMode.rankChanged = GenerateRankChanged(DataManager.Instance.leaderboardData.top100, collectionInfo.score);
						}
						if (DataManager.Instance.leaderboardData.top100Friend != null)
						{
							gameOverScreen_EndlessMode.friendRankChanged = GenerateRankChanged(DataManager.Instance.leaderboardData.top100Friend, collectionInfo.score);
						}
					}
				}
			}
			else
			{
				// The popup's quit button sets the click flag, which the coroutine waits on before
				// leaving the scene.
				_hasErrorFromServer = true;
				PopupManager.Instance.CreatePopupMessage(Constant.kError, error.message, Constant.kQuit, delegate
				{
					_hasClickedOkErrorNotice = true;
				});
			}
			_isWaitingForPostScore = false;
			LoadingCanvas.Instance.Hide();
		});
		// Polls every frame until the web callback has run, whether it succeeded or failed.
		while (_isWaitingForPostScore)
		{
			yield return null;
		}
		// After an error nothing is saved locally: the coroutine waits for the popup to be
		// dismissed, pauses briefly and returns to login.
		if (_hasErrorFromServer)
		{
			while (!_hasClickedOkErrorNotice)
			{
				yield return null;
			}
			yield return Yielders.Get(0.2f);
			ApplicationManager.instance.BackToSceneLogin();
			yield break;
		}
		// Totals the quantities of all consumables used. For example, entries of 2 and 1 give 3
		// for the BuyConsumableItem mission.
		int numConsumableItemHave = 0;
		if (collectionInfo.listConsumableItemUseInGame != null)
		{
			for (int i = 0; i < collectionInfo.listConsumableItemUseInGame.Count; i++)
			{
				numConsumableItemHave += collectionInfo.listConsumableItemUseInGame[i].quantity;
			}
		}
		DataManager.Instance.missionData.AddValueToOrderedMission(MissionInfomation.MissionValueType.BuyConsumableItem, numConsumableItemHave);
		DataManager.Instance.missionData.AddValueToOrderedMission(MissionInfomation.MissionValueType.CollectGold, collectionInfo.basicGold);
		if (collectionInfo.gold10Count > 0)
		{
			DataManager.Instance.missionData.AddValueToOrderedMission(MissionInfomation.MissionValueType.CollectCoin10, collectionInfo.gold10Count);
		}
		if (collectionInfo.gold20Count > 0)
		{
			DataManager.Instance.missionData.AddValueToOrderedMission(MissionInfomation.MissionValueType.CollectCoin20, collectionInfo.gold20Count);
		}
		if (collectionInfo.gold30Count > 0)
		{
			DataManager.Instance.missionData.AddValueToOrderedMission(MissionInfomation.MissionValueType.CollectCoin30, collectionInfo.gold30Count);
		}
		if (collectionInfo.gold50Count > 0)
		{
			DataManager.Instance.missionData.AddValueToOrderedMission(MissionInfomation.MissionValueType.CollectCoin50, collectionInfo.gold50Count);
		}
		if (collectionInfo.teamPowerUpCollectedCount > 0)
		{
			DataManager.Instance.missionData.AddValueToOrderedMission(MissionInfomation.MissionValueType.CollectTeamPowerUp, collectionInfo.teamPowerUpCollectedCount);
		}
		if (collectionInfo.dualShotCollectedCount > 0)
		{
			DataManager.Instance.missionData.AddValueToOrderedMission(MissionInfomation.MissionValueType.CollectDualShotPowerUp, collectionInfo.dualShotCollectedCount);
		}
		if (collectionInfo.doubleScoreCollectedCount > 0)
		{
			DataManager.Instance.missionData.AddValueToOrderedMission(MissionInfomation.MissionValueType.CollectDoubleScorePowerUp, collectionInfo.doubleScoreCollectedCount);
		}
		if (collectionInfo.specialSkillCollectedCount > 0)
		{
			DataManager.Instance.missionData.AddValueToOrderedMission(MissionInfomation.MissionValueType.CollectSpecialSkill, collectionInfo.specialSkillCollectedCount);
		}
		DataManager.Instance.missionData.AddValueToOrderedMission(MissionInfomation.MissionValueType.UseSpecialSkill, collectionInfo.specialSkillUsedCount);
		DataManager.Instance.missionData.AddValueToOrderedMission(MissionInfomation.MissionValueType.KillMonster, collectionInfo.numMonstersKilled);
		DataManager.Instance.missionData.AddValueToOrderedMission(MissionInfomation.MissionValueType.KillBlueGhost, collectionInfo.numMonster01Killed);
		// One combined power-up count feeds both the cumulative CollectPowerUp mission and the
		// single-game one below. For example, 1 team, 2 double score, 0 skill and 1 dual shot give
		// 4.
		int totalPowerUp = collectionInfo.teamPowerUpCollectedCount + collectionInfo.doubleScoreCollectedCount + collectionInfo.specialSkillCollectedCount + collectionInfo.dualShotCollectedCount;
		if (totalPowerUp > 0)
		{
			DataManager.Instance.missionData.AddValueToOrderedMission(MissionInfomation.MissionValueType.CollectPowerUp, totalPowerUp);
		}
		DataManager.Instance.missionData.AddValueToOrderedMission(MissionInfomation.MissionValueType.KillBoss, collectionInfo.numBossesKilled);
		DataManager.Instance.missionData.AddValueToOrderedMission(MissionInfomation.MissionValueType.KillBossBee, collectionInfo.numBoss01Killed);
		DataManager.Instance.missionData.AddValueToOrderedMission(MissionInfomation.MissionValueType.KillBossOwl, collectionInfo.numBoss02Killed);
		DataManager.Instance.missionData.AddValueToOrderedMission(MissionInfomation.MissionValueType.KillBossCat, collectionInfo.numBoss03Killed);
		// High score and the in-one-game counts go through SetValueToOrderedMission, while the
		// totals above go through AddValueToOrderedMission.
		DataManager.Instance.missionData.SetValueToOrderedMission(MissionInfomation.MissionValueType.GetHighScore, collectionInfo.score);
		if (totalPowerUp > 0)
		{
			DataManager.Instance.missionData.SetValueToOrderedMission(MissionInfomation.MissionValueType.CollectPowerUpIn1Game, totalPowerUp);
		}
		DataManager.Instance.missionData.SetValueToOrderedMission(MissionInfomation.MissionValueType.KillMonsterIn1Game, collectionInfo.numMonstersKilled);
		DataManager.Instance.missionData.SetValueToOrderedMission(MissionInfomation.MissionValueType.KillBossIn1Game, collectionInfo.numBossesKilled);
		DataManager.Instance.missionData.SetValueToOrderedMission(MissionInfomation.MissionValueType.UseSpecialSkillIn1Game, collectionInfo.specialSkillUsedCount);
		if ((bool)gameOverScreen_EndlessMode)
		{
			gameOverScreen_EndlessMode.gameObject.SetActive(value: true);
			// The second gold value is gold minus basicGold. basicGold was copied before the bonus
			// callback, so any gold added by that callback appears there: 120 gold with a basic
			// 100 passes 100 and 20.
			gameOverScreen_EndlessMode.Install(endlessModeRewardData, collectionInfo.score, collectionInfo.highScore, collectionInfo.hasBestScore, collectionInfo.basicGold, collectionInfo.gold - collectionInfo.basicGold, collectionInfo.numberOfEgg, collectionInfo.isFullEgg, _lastLvOfPetOnLeft, _lastExpOfPetOnLeft, _lastLvOfPetOnRight, _lastExpOfPetOnRight);
			gameOverScreen_EndlessMode.Show();
		}
	}

	/// <summary>
	/// Works out where the player's new score would place them on a leaderboard. It returns the new
	/// rank and up to four entries below it, or null when the player is not listed or their rank
	/// does not improve.
	/// </summary>
	private WSRankChanged GenerateRankChanged(List<WSLeaderBoardItem> leaderboard, int score)
	{
		// Works on clones, so the cached leaderboard keeps its scores and ranks while the player's
		// entry is moved.
		var clonedLeaderboard = new List<WSLeaderBoardItem>();
		leaderboard.ForEach(delegate(WSLeaderBoardItem x)
		{
			clonedLeaderboard.Add((WSLeaderBoardItem)x.Clone());
		});
		// Finds the player's own entry. Without one, nothing can be compared and the method
		// returns null.
		WSLeaderBoardItem myItem = clonedLeaderboard.Find((WSLeaderBoardItem x) => x.isMe());
		if (myItem != null)
		{
			int previousRank = myItem.rank;
			// Placeholder until the real position is computed below.
			int rankMe = 9999999;
			myItem.score = score;
			clonedLeaderboard.Remove(myItem);
			bool inserted = false;
			// Inserts before the first entry with a strictly lower score, so the player ranks
			// after anyone with an equal score. Example: 900, 700, 300 with a new score of 800
			// becomes 900, 800, 700, 300.
			for (int i = 0; i < clonedLeaderboard.Count; i++)
			{
				if (clonedLeaderboard[i].score < myItem.score)
				{
					clonedLeaderboard.Insert(i, myItem);
					inserted = true;
					break;
				}
			}
			// A score not above any remaining entry goes to the end of the list.
			if (!inserted)
			{
				clonedLeaderboard.Add(myItem);
			}
			// The rank is the one-based position in the re-sorted list: in the example, index 1
			// gives rank 2. Only the player's entry gets a new rank, and other entries keep their
			// old rank values.
			myItem.rank = clonedLeaderboard.IndexOf(myItem) + 1;
			rankMe = myItem.rank;
			// Only an improvement counts. For example, going from rank 3 to rank 2 qualifies, but
			// an unchanged or worse rank returns null.
			if (rankMe < previousRank)
			{
				WSRankChanged rankChanged = new WSRankChanged();
				rankChanged.me = myItem;
				rankChanged.rankMe = rankMe;
				rankChanged.fourBelow = new List<WSLeaderBoardItem>();
				// Takes the entries at ranks rankMe+1 to rankMe+4 and stops early at the end of
				// the list. In the example, rank 2 collects 700 and 300 and then stops.
				for (int j = 1; j < 5; j++)
				{
					int index = rankMe - 1 + j;
					if (index < clonedLeaderboard.Count)
					{
						rankChanged.fourBelow.Add(clonedLeaderboard[index]);
						continue;
					}
					break;
				}
				return rankChanged;
			}
		}
		// Reached when the player is not on the board or the rank did not improve.
		return null;
	}

	/// <summary>
	/// Turns the raw session totals into base values, applies any one-off bonus callbacks, gives
	/// experience to equipped pets and records whether the egg store is full. The endless end flow
	/// calls it before posting.
	/// </summary>
	public void SetDataEndGameOnEndlessMode()
	{
		if (collectionInfo.score > 0)
		{
			collectionInfo.basicScore = collectionInfo.score;
			collectionInfo.basicExp = collectionInfo.score;
			collectionInfo.exp = collectionInfo.basicExp;
			// Each bonus callback is run once and then cleared, so a second call cannot apply the
			// bonus again.
			if (callbackManager != null && callbackManager.callbackBonusScore != null)
			{
				callbackManager.callbackBonusScore();
				callbackManager.callbackBonusScore = null;
			}
			if (callbackManager != null && callbackManager.callbackBonusExpToPet != null)
			{
				callbackManager.callbackBonusExpToPet();
				callbackManager.callbackBonusExpToPet = null;
			}
			// Pets get collectionInfo.exp as it is after the bonus callbacks, and nothing when the
			// score is zero, since this whole block is then skipped.
			if (DataManager.Instance.petData.currentPetOnLeftDetail != null)
			{
				DataManager.Instance.petData.currentPetOnLeftDetail.AddExp(collectionInfo.exp);
			}
			if (DataManager.Instance.petData.currentPetOnRightDetail != null)
			{
				DataManager.Instance.petData.currentPetOnRightDetail.AddExp(collectionInfo.exp);
			}
		}
		if (collectionInfo.gold > 0)
		{
			collectionInfo.basicGold = collectionInfo.gold;
			if (callbackManager != null && callbackManager.callbackBonusGold != null)
			{
				callbackManager.callbackBonusGold();
				callbackManager.callbackBonusGold = null;
			}
		}
		// The fullness of the egg store is taken now. The server callback reads it to decide
		// whether a returned egg is stored.
		if (DataManager.Instance.inventoryData.eggStoreData.canAddEgg)
		{
			collectionInfo.isFullEgg = false;
		}
		else
		{
			collectionInfo.isFullEgg = true;
		}
	}

	/// <summary>
	/// Builds the per-event statistics sent with the score. It returns null with no event manager
	/// or data, otherwise a list with at most one entry per event type.
	/// </summary>
	private List<EventInGameStatistic> GenerateEventInGameStatistic()
	{
		// Both event lists and the word flag live on eventManager.myData and eventManager, so both
		// must exist.
		if (eventManager == null || eventManager.myData == null)
		{
			return null;
		}
		var list = new List<EventInGameStatistic>();
		EventInGameStatisticDetail eventInGameStatisticDetail = null;
		if (eventManager.myData.listTypeEnemyCheckToAddEventCurrency != null)
		{
			for (int i = 0; i < eventManager.myData.listTypeEnemyCheckToAddEventCurrency.Count; i++)
			{
				eventInGameStatisticDetail = GenerateEventInGameStatisticCheckEnemiesKilled(eventManager.myData.listTypeEnemyCheckToAddEventCurrency[i]);
				if (eventInGameStatisticDetail != null)
				{
					// Kills of currency-enemy types are grouped under EventInGame_01. Types the
					// kill-count switch does not cover give null and are skipped.
					list = CheckAndCreateEventStatistic(IEventData.Type.EventInGame_01, list, eventInGameStatisticDetail);
				}
			}
		}
		if (eventManager.myData.listTypeSpecialEnemyAppear != null)
		{
			for (int j = 0; j < eventManager.myData.listTypeSpecialEnemyAppear.Count; j++)
			{
				eventInGameStatisticDetail = GenerateEventInGameStatisticCheckEnemiesKilled(eventManager.myData.listTypeSpecialEnemyAppear[j].typeEnemy);
				if (eventInGameStatisticDetail != null)
				{
					list = CheckAndCreateEventStatistic(IEventData.Type.EventInGame_00, list, eventInGameStatisticDetail);
				}
			}
		}
		if (eventManager.haveEventCollectWord)
		{
			// The collected word is sent as a string under EventInGame_04, so it is grouped with
			// any other EventInGame_04 detail.
			eventInGameStatisticDetail = new Event_CollectWordItem_Statistic_Detail((string)collectionInfo.wordEventCollected);
			if (eventInGameStatisticDetail != null)
			{
				list = CheckAndCreateEventStatistic(IEventData.Type.EventInGame_04, list, eventInGameStatisticDetail);
			}
		}
		return list;
	}

	/// <summary>
	/// Maps an enemy type to its kill counter in collectionInfo and wraps it in a detail object. It
	/// returns null for any type not listed.
	/// </summary>
	private EventInGameStatisticDetail GenerateEventInGameStatisticCheckEnemiesKilled(IEnemyController.TypeEnemy _typeEnemy)
	{
		EventInGameStatisticDetail result = null;
		switch (_typeEnemy)
		{
		case IEnemyController.TypeEnemy.Monster_MagicChest:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numMonsterMagicChestKilled);
			break;
		case IEnemyController.TypeEnemy.EventMonster_01:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numEventMonster01Killed);
			break;
		case IEnemyController.TypeEnemy.Monster_01:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numMonster01Killed);
			break;
		case IEnemyController.TypeEnemy.Monster_02:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numMonster02Killed);
			break;
		case IEnemyController.TypeEnemy.Monster_03:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numMonster03Killed);
			break;
		case IEnemyController.TypeEnemy.Monster_04:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numMonster04Killed);
			break;
		case IEnemyController.TypeEnemy.Monster_05:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numMonster05Killed);
			break;
		case IEnemyController.TypeEnemy.Monster_06:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numMonster06Killed);
			break;
		case IEnemyController.TypeEnemy.Monster_07:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numMonster07Killed);
			break;
		case IEnemyController.TypeEnemy.Monster_08:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numMonster08Killed);
			break;
		case IEnemyController.TypeEnemy.Monster_09:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numMonster09Killed);
			break;
		case IEnemyController.TypeEnemy.Monster_10:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numMonster10Killed);
			break;
		case IEnemyController.TypeEnemy.Monster_11:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numMonster11Killed);
			break;
		case IEnemyController.TypeEnemy.Monster_12:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numMonster12Killed);
			break;
		case IEnemyController.TypeEnemy.Monster_13:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numMonster13Killed);
			break;
		case IEnemyController.TypeEnemy.Monster_14:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numMonster14Killed);
			break;
		case IEnemyController.TypeEnemy.Monster_15:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numMonster15Killed);
			break;
		case IEnemyController.TypeEnemy.Monster_16:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numMonster16Killed);
			break;
		case IEnemyController.TypeEnemy.Monster_17:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numMonster17Killed);
			break;
		case IEnemyController.TypeEnemy.Monster_18:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numMonster18Killed);
			break;
		case IEnemyController.TypeEnemy.Monster_19:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numMonster19Killed);
			break;
		case IEnemyController.TypeEnemy.Monster_20:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numMonster20Killed);
			break;
		case IEnemyController.TypeEnemy.Monster_21:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numMonster21Killed);
			break;
		case IEnemyController.TypeEnemy.Monster_22:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numMonster22Killed);
			break;
		case IEnemyController.TypeEnemy.Monster_23:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numMonster23Killed);
			break;
		case IEnemyController.TypeEnemy.Monster_24:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numMonster24Killed);
			break;
		case IEnemyController.TypeEnemy.Monster_25:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numMonster25Killed);
			break;
		case IEnemyController.TypeEnemy.Monster_26:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numMonster26Killed);
			break;
		case IEnemyController.TypeEnemy.Monster_27:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numMonster27Killed);
			break;
		case IEnemyController.TypeEnemy.Monster_28:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numMonster28Killed);
			break;
		case IEnemyController.TypeEnemy.Monster_29:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numMonster29Killed);
			break;
		case IEnemyController.TypeEnemy.Monster_30:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numMonster30Killed);
			break;
		case IEnemyController.TypeEnemy.Monster_31:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numMonster31Killed);
			break;
		case IEnemyController.TypeEnemy.Monster_32:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numMonster32Killed);
			break;
		case IEnemyController.TypeEnemy.Monster_33:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numMonster33Killed);
			break;
		case IEnemyController.TypeEnemy.Monster_34:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numMonster34Killed);
			break;
		case IEnemyController.TypeEnemy.Monster_35:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numMonster35Killed);
			break;
		case IEnemyController.TypeEnemy.Monster_36:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numMonster36Killed);
			break;
		case IEnemyController.TypeEnemy.Monster_37:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numMonster37Killed);
			break;
		case IEnemyController.TypeEnemy.Monster_38:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numMonster38Killed);
			break;
		case IEnemyController.TypeEnemy.Monster_39:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numMonster39Killed);
			break;
		case IEnemyController.TypeEnemy.Monster_40:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numMonster40Killed);
			break;
		case IEnemyController.TypeEnemy.Monster_41:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numMonster41Killed);
			break;
		case IEnemyController.TypeEnemy.Monster_42:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numMonster42Killed);
			break;
		case IEnemyController.TypeEnemy.Monster_43:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numMonster43Killed);
			break;
		case IEnemyController.TypeEnemy.Monster_44:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numMonster44Killed);
			break;
		case IEnemyController.TypeEnemy.Monster_45:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numMonster45Killed);
			break;
		case IEnemyController.TypeEnemy.Monster_46:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numMonster46Killed);
			break;
		case IEnemyController.TypeEnemy.Monster_47:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numMonster47Killed);
			break;
		case IEnemyController.TypeEnemy.Monster_48:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numMonster48Killed);
			break;
		case IEnemyController.TypeEnemy.Monster_49:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numMonster49Killed);
			break;
		case IEnemyController.TypeEnemy.Boss01:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numBoss01Killed);
			break;
		case IEnemyController.TypeEnemy.Boss02:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numBoss02Killed);
			break;
		case IEnemyController.TypeEnemy.Boss03:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numBoss03Killed);
			break;
		case IEnemyController.TypeEnemy.Boss04:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numBoss04Killed);
			break;
		case IEnemyController.TypeEnemy.Boss05:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numBoss05Killed);
			break;
		case IEnemyController.TypeEnemy.Boss06:
			result = new Event_KillEnemies_Statistic_Detail(_typeEnemy, collectionInfo.numBoss06Killed);
			break;
		}
		// Still null when the type matched no case.
		return result;
	}

	/// <summary>
	/// Adds a detail to the statistic for its event type: it creates the list if null, appends to
	/// the first statistic of that type, or adds a new statistic when none exists. The list is
	/// returned so callers can chain it.
	/// </summary>
	private List<EventInGameStatistic> CheckAndCreateEventStatistic(IEventData.Type _eventType, List<EventInGameStatistic> _listEventStatistic, EventInGameStatisticDetail _eventStatisticDetail)
	{
		if (_listEventStatistic == null)
		{
			_listEventStatistic = new List<EventInGameStatistic>();
		}
		// A missing detail leaves the list unchanged and adds no empty statistic.
		if (_eventStatisticDetail == null)
		{
			return _listEventStatistic;
		}
		bool needNewStatistic = true;
		// Only the first statistic with a matching type gets the detail. The list holds at most
		// one per type when built only through this method.
		foreach (EventInGameStatistic eventStatistic in _listEventStatistic)
		{
			if (eventStatistic.eventType == _eventType)
			{
				eventStatistic.AddDetail(_eventStatisticDetail);
				needNewStatistic = false;
				break;
			}
		}
		if (needNewStatistic)
		{
			EventInGameStatistic eventInGameStatistic = new EventInGameStatistic(_eventType);
			eventInGameStatistic.AddDetail(_eventStatisticDetail);
			_listEventStatistic.Add(eventInGameStatistic);
		}
		return _listEventStatistic;
	}

	/// <summary>
	/// Builds the mission counters sent to the server. Nearly all entries are sent only when an
	/// open mission of that type exists, while KillBoss is sent whenever it is non-zero.
	/// </summary>
	private List<WSMissionStatistic> GenerateMissionStatistic()
	{
		var missionStatistics = new List<WSMissionStatistic>();
		CheckAndCreateMissionStatistic(MissionInfomation.MissionValueType.CollectGold, collectionInfo.basicGold, missionStatistics);
		CheckAndCreateMissionStatistic(MissionInfomation.MissionValueType.CollectCoin10, collectionInfo.gold10Count, missionStatistics);
		CheckAndCreateMissionStatistic(MissionInfomation.MissionValueType.CollectCoin20, collectionInfo.gold20Count, missionStatistics);
		CheckAndCreateMissionStatistic(MissionInfomation.MissionValueType.CollectCoin30, collectionInfo.gold30Count, missionStatistics);
		CheckAndCreateMissionStatistic(MissionInfomation.MissionValueType.CollectCoin50, collectionInfo.gold50Count, missionStatistics);
		CheckAndCreateMissionStatistic(MissionInfomation.MissionValueType.CollectTeamPowerUp, collectionInfo.teamPowerUpCollectedCount, missionStatistics);
		CheckAndCreateMissionStatistic(MissionInfomation.MissionValueType.CollectDualShotPowerUp, collectionInfo.dualShotCollectedCount, missionStatistics);
		CheckAndCreateMissionStatistic(MissionInfomation.MissionValueType.CollectDoubleScorePowerUp, collectionInfo.doubleScoreCollectedCount, missionStatistics);
		CheckAndCreateMissionStatistic(MissionInfomation.MissionValueType.CollectSpecialSkill, collectionInfo.specialSkillCollectedCount, missionStatistics);
		CheckAndCreateMissionStatistic(MissionInfomation.MissionValueType.UseSpecialSkill, collectionInfo.specialSkillUsedCount, missionStatistics);
		CheckAndCreateMissionStatistic(MissionInfomation.MissionValueType.KillBlueGhost, collectionInfo.numMonster01Killed, missionStatistics);
		CheckAndCreateMissionStatistic(MissionInfomation.MissionValueType.CollectPowerUp, collectionInfo.teamPowerUpCollectedCount + collectionInfo.dualShotCollectedCount + collectionInfo.doubleScoreCollectedCount + collectionInfo.specialSkillCollectedCount, missionStatistics);
		// Unlike its neighbours, KillBoss goes through CreateMissionStatistic, which skips the
		// active-mission check.
		CreateMissionStatistic(MissionInfomation.MissionValueType.KillBoss, collectionInfo.numBossesKilled, missionStatistics);
		CheckAndCreateMissionStatistic(MissionInfomation.MissionValueType.KillBossBee, collectionInfo.numBoss01Killed, missionStatistics);
		CheckAndCreateMissionStatistic(MissionInfomation.MissionValueType.KillBossOwl, collectionInfo.numBoss02Killed, missionStatistics);
		CheckAndCreateMissionStatistic(MissionInfomation.MissionValueType.KillBossCat, collectionInfo.numBoss03Killed, missionStatistics);
		CheckAndCreateMissionStatistic(MissionInfomation.MissionValueType.CollectPowerUpIn1Game, collectionInfo.teamPowerUpCollectedCount + collectionInfo.dualShotCollectedCount + collectionInfo.specialSkillCollectedCount + collectionInfo.doubleScoreCollectedCount, missionStatistics);
		CheckAndCreateMissionStatistic(MissionInfomation.MissionValueType.KillMonsterIn1Game, collectionInfo.numMonstersKilled, missionStatistics);
		CheckAndCreateMissionStatistic(MissionInfomation.MissionValueType.KillBossIn1Game, collectionInfo.numBossesKilled, missionStatistics);
		CheckAndCreateMissionStatistic(MissionInfomation.MissionValueType.UseSpecialSkillIn1Game, collectionInfo.specialSkillUsedCount, missionStatistics);
		return missionStatistics;
	}

	/// <summary>
	/// Adds a statistic only when the value is non-zero and the current ordered mission or any
	/// daily mission of that type is still incomplete. For example, 5 kills with no open kill
	/// mission add nothing.
	/// </summary>
	private void CheckAndCreateMissionStatistic(MissionInfomation.MissionValueType type, int value, List<WSMissionStatistic> list)
	{
		// Zero is skipped. Negative values pass this check.
		if (value == 0)
		{
			return;
		}
		WSOrderedMissionDetail currentMission = DataManager.Instance.missionData.currentMission;
		bool hasActiveMission = false;
		// The current ordered mission counts only when it exists, is of this type and is not yet
		// completed.
		if (currentMission != null && currentMission.GetMissionInfo().type == type && !currentMission.IsCompleted())
		{
			hasActiveMission = true;
		}
		List<WSDailyMissionDetail> dailyMissions = DataManager.Instance.missionData.dailyMissions;
		if (dailyMissions != null)
		{
			for (int i = 0; i < dailyMissions.Count; i++)
			{
				if (dailyMissions[i].GetMissionInfo().type == type && !dailyMissions[i].IsCompleted())
				{
					hasActiveMission = true;
					break;
				}
			}
		}
		if (hasActiveMission)
		{
			WSMissionStatistic missionStatistic = new WSMissionStatistic();
			missionStatistic.type = (int)type;
			missionStatistic.quantity = value;
			list.Add(missionStatistic);
		}
	}

	/// <summary>
	/// Adds the statistic whenever the value is non-zero, whatever missions are open.
	/// </summary>
	private void CreateMissionStatistic(MissionInfomation.MissionValueType type, int value, List<WSMissionStatistic> list)
	{
		if (value != 0)
		{
			WSMissionStatistic item = new WSMissionStatistic
			{
				type = (int)type,
				quantity = value
			};
			list.Add(item);
		}
	}

	/// <summary>
	/// Dungeon event end flow. It follows the endless flow but has no pets, missions or eggs, sends
	/// the event id and event item count, and on error code 504 goes back to the main menu instead
	/// of login.
	/// </summary>
	private IEnumerator DoActionEndGameForDungeonEvent()
	{
		TimeScaleManager.Reset();
		if ((bool)btnSkill)
		{
			btnSkill.gameObject.SetActive(value: false);
		}
		if ((bool)btnPause)
		{
			btnPause.gameObject.SetActive(value: false);
		}
		if ((bool)mountHealthBar)
		{
			mountHealthBar.gameObject.SetActive(value: false);
		}
		yield return Yielders.Get(1f);
		AudioManager.StopMusic();
		if ((bool)collectObject)
		{
			collectObject.gameObject.SetActive(value: false);
		}
		if (currentGamePlayInfo.canSummonBoss)
		{
			if ((bool)fightBossProgressBar)
			{
				fightBossProgressBar.gameObject.SetActive(value: false);
			}
			if ((bool)bossHealthBar)
			{
				bossHealthBar.gameObject.SetActive(value: false);
			}
		}
		// Bonus callbacks must run before posting, so the posted gold and score include any bonus.
		SetDataEndGameOnDungeonEventMode();
		var _isWaitingForPostScore = true;
		var _hasErrorFromServer = false;
		var _hasClickedOkErrorNotice = false;
		var _eventClosed = false;
		LoadingCanvas.Instance.Show();
		// dungeonEventId is "-1" if no event data is loaded.
		WebserviceHelper.Instance.PostScoreDungeonEvent(DataManager.Instance.gameId, dungeonEventId, collectionInfo.score, collectionInfo.gold, collectionInfo.totalEventItemCollected, delegate(bool isSuccess, WSError error, WSPostScoreDungeonEventResponse response)
		{
			if (isSuccess)
			{
				if (collectionInfo.score > 0)
				{
					DataManager.Instance.inventoryData.AddStackableItem(ItemInfo.ItemID.goldCollected, collectionInfo.gold);
				}
				collectionInfo.highScore = response.highScore;
				if (collectionInfo.score > collectionInfo.highScore)
				{
					collectionInfo.hasBestScore = true;
				}
				else
				{
					collectionInfo.hasBestScore = false;
				}
				if (collectionInfo.hasBestScore && DataManager.Instance.currentDungeonEventData != null)
				{
					DataManager.Instance.leaderboardData.leaderboardDic.TryGetValue(DataManager.Instance.currentDungeonEventData.eventId, out var value);
					if (value != null)
					{
						gameOverScreen_DungeonEventMode.eventRankChanged = GenerateRankChanged(value, collectionInfo.score);
					}
				}
			}
			else
			{
				_hasErrorFromServer = true;
				PopupManager.Instance.CreatePopupMessage(Constant.kError, error.message, Constant.kQuit, delegate
				{
					_hasClickedOkErrorNotice = true;
					// Code 504 marks the event as closed. The flag is set only when the player
					// dismisses the popup, before the coroutine reads it.
					if (error.code == 504)
					{
						_eventClosed = true;
					}
				});
			}
			_isWaitingForPostScore = false;
			LoadingCanvas.Instance.Hide();
		});
		while (_isWaitingForPostScore)
		{
			yield return null;
		}
		if (_hasErrorFromServer)
		{
			while (!_hasClickedOkErrorNotice)
			{
				yield return null;
			}
			yield return Yielders.Get(0.2f);
			// For a closed event the player goes to the main menu. Every other error sends them
			// back to login.
			if (_eventClosed)
			{
				SceneLoader.LoadLevel("MainMenu", true);
			}
			else
			{
				ApplicationManager.instance.BackToSceneLogin();
			}
			yield break;
		}
		if ((bool)gameOverScreen_DungeonEventMode)
		{
			gameOverScreen_DungeonEventMode.gameObject.SetActive(value: true);
			// Gold is again split into basic and bonus, as basicGold and gold minus basicGold, and
			// the event item count is passed as well.
			gameOverScreen_DungeonEventMode.Install(collectionInfo.score, collectionInfo.highScore, collectionInfo.hasBestScore, collectionInfo.basicGold, collectionInfo.gold - collectionInfo.basicGold, collectionInfo.totalEventItemCollected);
			gameOverScreen_DungeonEventMode.Show();
		}
	}

	/// <summary>
	/// Like the endless version but without experience, pet rewards or the egg flag. Each bonus
	/// callback runs once and is then cleared.
	/// </summary>
	public void SetDataEndGameOnDungeonEventMode()
	{
		if (collectionInfo.score > 0)
		{
			collectionInfo.basicScore = collectionInfo.score;
			if (callbackManager != null && callbackManager.callbackBonusScore != null)
			{
				callbackManager.callbackBonusScore();
				callbackManager.callbackBonusScore = null;
			}
		}
		if (collectionInfo.gold > 0)
		{
			collectionInfo.basicGold = collectionInfo.gold;
			if (callbackManager != null && callbackManager.callbackBonusGold != null)
			{
				callbackManager.callbackBonusGold();
				callbackManager.callbackBonusGold = null;
			}
		}
	}

	/// <summary>
	/// Pauses only during live play: the state must be play, the pause button touchable, no stage
	/// loading, a mount present, and the mount not dying, waiting to revive or in its intro.
	/// Otherwise the call does nothing.
	/// </summary>
	public void OpenPauseScreen()
	{
		// These guards let the back key and app suspension call this at any time without pausing
		// during the intro, a stage change or death.
		if (currentState == State.play && btnPause.canBeTouched && !waveManager.isLoadingNewStage && !(panelPause == null) && !(playerManager.GetMount() == null) && playerManager.mountController.currentState != IMountController.State.die && playerManager.mountController.currentState != IMountController.State.waitToRevive && playerManager.mountController.currentState != IMountController.State.intro)
		{
			currentSubState = SubState.pause;
			if (playerManager.GetMount() != null)
			{
				playerManager.mountController.myAnimator.speed = 0f;
				playerManager.mountController.SetCanTouch(_enable: false);
			}
			if ((bool)btnPause)
			{
				btnPause.Hide(_setNow: true);
			}
			// A running time-scale tween, such as the resume ramp, is cancelled first so it cannot
			// overwrite the zero set below.
			if (TimeScaleManager.tweenTime != null)
			{
				LeanTween.cancel(base.gameObject, TimeScaleManager.tweenTime.uniqueId);
				TimeScaleManager.tweenTime = null;
			}
			// Time scale 0 freezes gameplay. The mount's animator speed was also set to 0 above,
			// and ClosePauseScreen restores both.
			TimeScaleManager.timeScale = 0f;
			panelPause.Show();
		}
	}

	/// <summary>
	/// Resumes from pause: it restores the button, touch and animator, then ramps the time scale
	/// back instead of jumping straight to full speed.
	/// </summary>
	public void ClosePauseScreen()
	{
		if (!(panelPause == null))
		{
			currentSubState = SubState.none;
			panelPause.Hide();
			if ((bool)btnPause)
			{
				btnPause.Show(_setNow: true);
			}
			if (playerManager.GetMount() != null)
			{
				playerManager.mountController.SetCanTouch(_enable: true);
				playerManager.mountController.myAnimator.speed = 1f;
			}
			if (TimeScaleManager.tweenTime != null)
			{
				LeanTween.cancel(base.gameObject, TimeScaleManager.tweenTime.uniqueId);
				TimeScaleManager.tweenTime = null;
			}
			// Resumes at 0.3 and tweens to TimeScaleManager.currenTimeScale over 0.75 s with
			// LeanTween. The stored tween lets a new pause cancel it midway.
			TimeScaleManager.timeScale = 0.3f;
			// The tween is stored in TimeScaleManager.tweenTime, and its completion clears that
			// field, so later pause and resume calls see no running tween.
			TimeScaleManager.tweenTime = LeanTween.value(base.gameObject, TimeScaleManager.timeScale, TimeScaleManager.currenTimeScale, 0.75f).setOnUpdate(delegate(float _value)
			{
				TimeScaleManager.timeScale = _value;
			}).setOnComplete(delegate
			{
				TimeScaleManager.tweenTime = null;
			});
		}
	}

	/// <summary>
	/// Quit from the pause menu: it closes the menu, resets the time scale and kills the mount.
	/// </summary>
	public void Quit()
	{
		if (!(panelPause == null))
		{
			if ((bool)handGuide && handGuide.gameObject.activeSelf)
			{
				handGuide.Hide();
			}
			panelPause.Hide();
			TimeScaleManager.Reset();
			if (playerManager.GetMount() != null)
			{
				// ForceToDie is called only when a mount exists.
				playerManager.mountController.ForceToDie();
			}
		}
	}

	/// <summary>
	/// In test mode the data is saved on teardown. The singleton and the static partner list are
	/// always cleared so the next session starts empty.
	/// </summary>
	private void OnDestroy()
	{
		if (testForGamePlay)
		{
			DataManager.Save();
		}
		// Clearing the static reference lets the next scene's manager claim it in Awake.
		ins = null;
		ListPartnerInfo.ClearList();
	}

	/// <summary>
	/// Unity calls this when the app is suspended or resumed. Only suspension (pauseStatus true)
	/// opens the pause screen, and only when the scene loader object is inactive.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus)
	{
		if (GameSetting.gameMode == GameSetting.GameMode.test)
		{
			Debug.Log("OnApplicationPause (pauseStatus = " + pauseStatus + " )");
		}
		// OpenPauseScreen applies its own play-state guards, so a suspend outside live play does
		// nothing.
		if (pauseStatus && !SceneLoader.Controller.gameObject.activeSelf)
		{
			OpenPauseScreen();
		}
	}
}
