/*
 * Runs the waves of an endless-mode play session. Install sets per-run counters once.
 * SetUpFirstInAStage preloads object pools for the current stage, and must finish before waves
 * start, because it fills the wave lists and the boss wave that the creators read. SetUpCreateWave
 * then chains waves through callbacks: each spawned wave leader calls back when done, and the next
 * monster or boss wave is chosen by comparing indexWave with indexWaveToFightBoss. After a boss,
 * indexStage advances, the background changes, the pools are reloaded for the new stage, and the
 * loop resumes. Magic-chest and event-wave timers run beside this loop and pause while the state
 * is createWaveBoss.
 */
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;
using UnityEngine.SceneManagement;

public class WaveManager : MonoBehaviour
{
	#region Variable
	/// <summary>
	/// Phases of wave creation. The currentState setter keeps only two cases apart: boss and not
	/// boss.
	/// </summary>
	public enum State
	{
		none,
		createWaveMonster,
		createWaveBoss,
		createWaveDialogue,
	}

	/// <summary>
	/// Helper that builds the wave, boss, magic-chest and event lists. Each of its results arrives
	/// through a callback, which the load coroutines wait on.
	/// </summary>
	public UtilityForWaveManager myUtility;

	/// <summary>
	/// Backing field for currentState. Read it through the property so that the boss enter and exit
	/// callbacks stay in step.
	/// </summary>
	private State _currentState;
	/// <summary>
	/// Lazily filled from the gameplay info the first time timeToSummonWaveMagicChest is read,
	/// unless a value was assigned first.
	/// </summary>
	private RandomValue _timeToSummonWaveMagicChest;
	/// <summary>
	/// Set at the end of the first Install. Every wave creator returns early while it is false.
	/// </summary>
	private bool isInstalled;
	/// <summary>
	/// Event-wave timers are started once, on the first SetUpCreateWave after install, and not
	/// again for later stages.
	/// </summary>
	private bool hasCalledActionSummonEventWave;
	/// <summary>
	/// Handle of the running magic-chest timer. A null value lets SetUpCreateWave start a new one;
	/// the timer clears it when it fires or when the game ends.
	/// </summary>
	private IEnumerator actionSummonWaveMagicChest;

	/// <summary>
	/// Count of waves started. It is incremented before each monster or boss wave is built, so the
	/// first wave is 1.
	/// </summary>
	[System.NonSerialized]
	public int indexWave;
	/// <summary>
	/// indexWave at the last stage reset. The monster-wave install uses the distance from here to
	/// the boss wave as a per-wave fraction.
	/// </summary>
	[System.NonSerialized]
	public int saveIndexWave;
	/// <summary>
	/// Wave index at or beyond which SetUpCreateWave picks a boss wave instead of a monster wave.
	/// </summary>
	[System.NonSerialized]
	public int indexWaveToFightBoss;
	/// <summary>
	/// Attack level of the current wave from the gameplay info. Magic-chest waves reuse it without
	/// recomputing.
	/// </summary>
	[System.NonSerialized]
	public int waveAttackLevel;
	[System.NonSerialized]
	public int indexStage;
	/// <summary>
	/// Written one frame after each monster wave leader is installed and before that leader starts.
	/// </summary>
	public int waveHpLevel;

	public GameObject eggItem;

	/// <summary>
	/// Stage asset loaded through Resources for the current stage. It is reset to null at the start
	/// of each stage load.
	/// </summary>
	private EndlessStageInfo currentStageInfoCatched;
	/// <summary>
	/// Per-wave lists of wave controllers for the stage. DoActionCreateWaveMonster searches it by
	/// indexWave.
	/// </summary>
	private List<WaveMonsterInfo> listWaveMonsterInfo;
	private WaveController waveBossCatched;
	private GameObject prefabBossCatched;
	/// <summary>
	/// The magic-chest and event lists are loaded once, when null, and kept across stages. The boss
	/// wave and prefab are reloaded for every stage.
	/// </summary>
	private List<WaveController> listWaveMonsterMagicChestCatched;
	private List<GameObject> listPrefabMonsterMagicChestCatched;
	private List<WaveEventInfo> listWaveEventInfoCatched;
	private List<WaveController> listWaveEventMonsterCatched;
	private List<GameObject> listPrefabEventMonsterCatched;
	/// <summary>
	/// Candidate wave patterns for this stage, filled by DoActionSetListWaveMonsterForWaveLeader
	/// and passed to the helper that builds listWaveMonsterInfo.
	/// </summary>
	private List<WaveController> listWaveMonsterCanBeCreatedInStage;
	/// <summary>
	/// The wave-leader pool and its drop-item pools are built only once for the life of this
	/// component.
	/// </summary>
	private bool hasCreatedWaveLeaderInBool;

	/// <summary>
	/// Scratch maps from prefab to the number of instances the stage needs. They are filled during
	/// a stage load, turned into pool sizes, then cleared.
	/// </summary>
	private Dictionary<WaveController, int> tempDictionaryWave;
	private Dictionary<GameObject, int> tempDictionaryMonster;
	private Dictionary<GameObject, int> tempDictionaryBulletOfEnemy;
	private Dictionary<GameObject, int> tempDictionaryEffectOfEnemy;
	private Dictionary<GameObject, int> tempDictionaryBoss;

	/// <summary>
	/// Team power captured on each Install and passed to the monster-prefab and wave-HP helpers.
	/// </summary>
	private float totalTeamPower;

	/// <summary>
	/// Acts as a boss/non-boss switch. The stored value changes only when an assignment crosses the
	/// boss boundary. For example, assigning createWaveMonster while the state is none leaves it at
	/// none. Entering the boss state fires callbackFightBoss and leaving it fires
	/// callbackFinishBoss, each after the new value is stored.
	/// </summary>
	public State currentState
	{
		get
		{
			return _currentState;
		}

		set
		{
			if (_currentState == State.createWaveBoss && value != State.createWaveBoss)
			{
				_currentState = value;
				if (GamePlayManager.instance.callbackManager != null && GamePlayManager.instance.callbackManager.callbackFinishBoss != null)
				{
					GamePlayManager.instance.callbackManager.callbackFinishBoss();
				}
			}
			else if (_currentState != State.createWaveBoss && value == State.createWaveBoss)
			{
				_currentState = value;
				if (GamePlayManager.instance.callbackManager != null && GamePlayManager.instance.callbackManager.callbackFightBoss != null)
				{
					GamePlayManager.instance.callbackManager.callbackFightBoss();
				}
			}
		}
	}

	public EndlessModeGenerator endlessModeGenerator
	{
		get { return GamePlayManager.instance.currentGamePlayInfo.endlessModeGenerator; }
	}

	public List<EndlessStageInfo> endlessStagesInfo
	{
		get { return GamePlayManager.instance.currentGamePlayInfo.endlessStagesInfo; }
	}

	public float timeScaleIncreasementPerWave
	{
		get { return GamePlayManager.instance.currentGamePlayInfo.timeScaleIncreasementPerWave; }
	}

	private WaveLeaderController currentWaveLeader
	{
		get { return GamePlayManager.instance.currentGamePlayInfo.waveLeader; }
	}
	private RandomValue numWaveToFightBoss
	{
		get { return GamePlayManager.instance.currentGamePlayInfo.numWaveToFightBoss; }
	}

	/// <summary>
	/// Falls back to the gameplay info's range on first read. A value assigned through the setter
	/// overrides it for the rest of the run.
	/// </summary>
	public RandomValue timeToSummonWaveMagicChest
	{
		get
		{
			if (_timeToSummonWaveMagicChest == null)
			{
				_timeToSummonWaveMagicChest = GamePlayManager.instance.currentGamePlayInfo.timeToSummonWaveMagicChest;
			}
			return _timeToSummonWaveMagicChest;
		}

		set { _timeToSummonWaveMagicChest = value; }
	}


	public RandomValue randomIndexMagicChestContainEgg
	{
		get { return GamePlayManager.instance.currentGamePlayInfo.randomIndexMagicChestContainEgg; }
	}

	/// <summary>
	/// Position in the magic-chest sequence whose chest carries the egg. Install picks it.
	/// </summary>
	public int indexOfMagicChestContainEgg { get; set; }
	public int indexMagicChest { get; set; }


	/// <summary>
	/// True whenever an early-drop percentage above zero was set before Install.
	/// </summary>
	public bool dropEggEarly
	{
		get
		{
			if (percentValueDropEggEarly > 0)
			{
				return true;
			}

			return false;
		}
	}

	public float percentValueDropEggEarly { get; set; }

	/// <summary>
	/// True from the start of a stage load until one frame after its pools are built.
	/// </summary>
	public bool isLoadingNewStage { get; set; }

	public float percentWeightLimitBonus { get; set; }

	/// <summary>
	/// Reading this has a side effect: each read raises weightLimitShiftRate by 0.1, up to 1. After
	/// a boss resets the rate to 0.5, the next five reads return a growing fraction of the full
	/// limit.
	/// </summary>
	public float weightLimit
	{
		get
		{
			// Worked example: densityOffset 10, pointMultiplier 2, powerExponent 1.5, divider 4,
			// indexWave 8 gives (16)^1.5 = 64, /4 = 16, +10 = 26. At a shift rate of 0.5 this
			// becomes 13.
			float _weightLimit = endlessModeGenerator.densityOffset + Mathf.Pow(indexWave * endlessModeGenerator.pointMultiplier, endlessModeGenerator.powerExponent) / endlessModeGenerator.divider;
			_weightLimit = weightLimitShiftRate * _weightLimit;

			weightLimitShiftRate += 0.1f;

			if (weightLimitShiftRate > 1)
			{
				weightLimitShiftRate = 1;
			}

			// Applies the percentage bonus. A 20% bonus turns 13 into 15.6.
			_weightLimit = _weightLimit * (1 + percentWeightLimitBonus / 100);

			return _weightLimit;
		}
	}
    #endregion

    /// <summary>
    /// Same formula as weightLimit but with the caller's wave index and shift rate. It leaves
    /// weightLimitShiftRate unchanged, so it can be called freely for previews.
    /// </summary>
    public float GetWeightLimit(int _indexWave, float _weightLimitShiftRate)
    {
        float _weightLimit = endlessModeGenerator.densityOffset + Mathf.Pow(_indexWave * endlessModeGenerator.pointMultiplier, endlessModeGenerator.powerExponent) / endlessModeGenerator.divider;
        _weightLimit = _weightLimitShiftRate * _weightLimit;

        _weightLimit = _weightLimit * (1 + percentWeightLimitBonus / 100);

        return _weightLimit;
    }

	/// <summary>
	/// Team power is refreshed on every call. All other run state is set only on the first call, so
	/// later calls do not reset waves or stages.
	/// </summary>
	public void Install()
	{
		totalTeamPower = GamePlayManager.instance.currentGamePlayInfo.GetTotalTeamPowerInWaveManager();

		if (!isInstalled)
		{
			// If the stored state was createWaveBoss, this assignment fires callbackFinishBoss.
			currentState = State.none;
			actionSummonWaveMagicChest = null;
			hasCalledActionSummonEventWave = false;
			indexWave = 0;
			saveIndexWave = indexWave;
			waveAttackLevel = 1;
			indexStage = 0;
			indexWaveToFightBoss = GetIndexWaveToFightBoss();
			// The tutorial scene puts the egg in the first magic chest.
			if (SceneManager.GetActiveScene().name.Equals("GamePlay_Tutorial") && GamePlayManager.instance != null)
			{
				indexOfMagicChestContainEgg = 0;
			}
			else
			{
				// Unity's integer Random.Range excludes its upper bound, so the +1 lets max itself
				// be drawn. A range of 3..6 yields 3, 4, 5 or 6.
				indexOfMagicChestContainEgg = Random.Range((int) randomIndexMagicChestContainEgg.min,
					(int) (randomIndexMagicChestContainEgg.max + 1));

				if (dropEggEarly)
				{
					// Moves the egg earlier by a percentage. Index 10 with 30% gives 10 - 3 = 7.
					// The value is truncated toward zero, and any result below zero is clamped to
					// 0.
					float _tmp = indexOfMagicChestContainEgg - indexOfMagicChestContainEgg * percentValueDropEggEarly / 100;
					indexOfMagicChestContainEgg = (int) _tmp;

					if (indexOfMagicChestContainEgg < 0)
					{
						indexOfMagicChestContainEgg = 0;
					}

					if (GameSetting.gameMode == GameSetting.GameMode.test)
					{
						Debug.Log("MagicChest Contain Egg appears early: " + indexOfMagicChestContainEgg + " -- " + _tmp);
					}
				}
			}
			
			// SystemInfo.systemMemorySize reports megabytes. Devices under 600 are Low, under 1100
			// are Medium, the rest High. The tier decides how aggressively pools and assets are
			// dropped between stages.
			int _totalMemoryKB = SystemInfo.systemMemorySize;
			if (GameSetting.isTestMode)
				Debug.Log("Total Memory : " + _totalMemoryKB);
			if (_totalMemoryKB < 600)
			{
				typeDevice = TypeDevice.Low;
			}
			else if (_totalMemoryKB < 1100)
			{
				typeDevice = TypeDevice.Medium;
			}
			else
			{
				typeDevice = TypeDevice.High;
			}
			
			isInstalled = true;
		}
	}

	/// <summary>
	/// Picks the boss wave relative to the current wave. The integer Random.Range excludes the max,
	/// so with min 5, max 8 and indexWave 10 the result is 15, 16 or 17.
	/// </summary>
	public int GetIndexWaveToFightBoss()
	{
		var _index = Random.Range((int) numWaveToFightBoss.min + indexWave, (int) numWaveToFightBoss.max + indexWave);
		return _index;
	}

    #region First Install StartStage

    #region Load

    /// <summary>
    /// Scales weightLimit. It starts at 1, drops to 0.5 after each boss, and climbs back by 0.1 per
    /// read.
    /// </summary>
    private float weightLimitShiftRate = 1f;
    /// <summary>
    /// Timing passed to pool preloading. Resizing loops wait 0.001 / 5 = 0.0002 s between
    /// instances.
    /// </summary>
    private float timeLoadEachObject = 0.001f;
    private int numberOfPoolObjectCanBeLoadPerTime = 5;


    /// <summary>
    /// Returns the Coroutine so callers such as the background change can yield until the stage is
    /// loaded. _isStartGame skips pool removal because nothing from an earlier stage exists yet.
    /// </summary>
    public Coroutine SetUpFirstInAStage(bool _isStartGame = false)
	{
		return StartCoroutine(DoActionSetUpFirstInAStage(_isStartGame));
	}

	private IEnumerator DoActionSetUpFirstInAStage(bool _isStartGame = false)
	{
		// Steps run in order: reset the scratch maps, optionally drop old pools, build the leader
		// pool once, count waves, count monsters and their bullets and effects, trim unused pools,
		// then create or resize each pool group.
		isLoadingNewStage = true;

		#region First Init 

		if (tempDictionaryBoss != null)
		{
			tempDictionaryBoss.Clear();
		}
		else
		{
			tempDictionaryBoss = new Dictionary<GameObject, int>();
		}

		if (tempDictionaryBulletOfEnemy != null)
		{
			tempDictionaryBulletOfEnemy.Clear();
		}
		else
		{
			tempDictionaryBulletOfEnemy = new Dictionary<GameObject, int>();
		}

		if (tempDictionaryEffectOfEnemy != null)
		{
			tempDictionaryEffectOfEnemy.Clear();
		}
		else
		{
			tempDictionaryEffectOfEnemy = new Dictionary<GameObject, int>();
		}

		if (tempDictionaryWave != null)
		{
			tempDictionaryWave.Clear();
		}
		else
		{
			tempDictionaryWave = new Dictionary<WaveController, int>();
		}

		if (tempDictionaryMonster != null)
		{
			tempDictionaryMonster.Clear();
		}
		else
		{
			tempDictionaryMonster = new Dictionary<GameObject, int>();
		}
		
		// Cleared so the stage loaders rebuild them for the new indexStage.
		listWaveMonsterCanBeCreatedInStage = null;
		waveBossCatched = null;
		prefabBossCatched = null;
		currentStageInfoCatched = null;
		listWaveMonsterInfo = null;
		#endregion

		if (!_isStartGame)
		{
			yield return StartCoroutine(DoActionRemoveAndCreateNewBool());
		}

		// The leader pool holds 3 instances. Each item a leader can drop gets its own pool of 3 in
		// the "Items" pool, created only when missing.
		if (!hasCreatedWaveLeaderInBool)
		{
			var _tmpPrefabPoolWaveLeader =
				GamePlayManager.instance.poolWavesLeader.GetPrefabPool(
					GamePlayManager.instance.currentGamePlayInfo.waveLeader.gameObject);

			if (_tmpPrefabPoolWaveLeader == null)
			{
				_tmpPrefabPoolWaveLeader =
					new PrefabPool(GamePlayManager.instance.currentGamePlayInfo.waveLeader.transform);
				_tmpPrefabPoolWaveLeader.preloadAmount = 3;

				_tmpPrefabPoolWaveLeader.preloadTime = true;
				_tmpPrefabPoolWaveLeader.preloadFrames = _tmpPrefabPoolWaveLeader.preloadAmount;

				yield return GamePlayManager.instance.poolWavesLeader.RoutineCreatePrefabPool(
					_tmpPrefabPoolWaveLeader, numberOfPoolObjectCanBeLoadPerTime, timeLoadEachObject);
				
				if (GamePlayManager.instance.currentGamePlayInfo.waveLeader.basicItemCanDrop != null)
				{
					var _tmpItemPrefab = GamePlayManager.instance.currentGamePlayInfo.waveLeader.basicItemCanDrop;
					var _tmpItem = PoolManager.Pools["Items"].GetPrefabPool(_tmpItemPrefab);

					if (_tmpItem == null)
					{
						_tmpItem = new PrefabPool(_tmpItemPrefab.transform);
						_tmpItem.preloadAmount = 3;

						_tmpItem.preloadTime = true;
						_tmpItem.preloadFrames = _tmpItem.preloadAmount;

						yield return PoolManager.Pools["Items"].RoutineCreatePrefabPool(
							_tmpItem, numberOfPoolObjectCanBeLoadPerTime, timeLoadEachObject);
					}
				}

				if (GamePlayManager.instance.currentGamePlayInfo.waveLeader.listItemCanDrop != null &&
				    GamePlayManager.instance.currentGamePlayInfo.waveLeader.listItemCanDrop.Count > 0)
				{
					for (int i = 0;
						i < GamePlayManager.instance.currentGamePlayInfo.waveLeader.listItemCanDrop.Count;
						i++)
					{
						var _tmpItemPrefab = GamePlayManager.instance.currentGamePlayInfo.waveLeader
							.listItemCanDrop[i].item;
						var _tmpItem = PoolManager.Pools["Items"].GetPrefabPool(_tmpItemPrefab);

						if (_tmpItem == null)
						{
							_tmpItem = new PrefabPool(_tmpItemPrefab.transform);
							_tmpItem.preloadAmount = 3;

							_tmpItem.preloadTime = true;
							_tmpItem.preloadFrames = _tmpItem.preloadAmount;

							yield return PoolManager.Pools["Items"].RoutineCreatePrefabPool(
								_tmpItem, numberOfPoolObjectCanBeLoadPerTime, timeLoadEachObject);
						}
					}
				}
			}

			hasCreatedWaveLeaderInBool = true;
		}

		// Wave counting must come first, because it fills listWaveMonsterInfo and
		// prefabBossCatched, which the monster count reads.
		yield return StartCoroutine(DoActionGetPoolWaveFirstInStage());

		yield return StartCoroutine(DoActionGetPoolMonsterFirstInAStage());

		// Low devices are skipped here because DoActionRemoveAndCreateNewBool has already removed
		// every pool for them.
		if (!_isStartGame && typeDevice != TypeDevice.Low)
		{
			yield return StartCoroutine(DoActionRemoveUnUsedPrefabPool());
		}

		// Creation order matches the counting: waves, monsters, bosses, then bullets and effects.
		yield return StartCoroutine(DoActionCreatePoolWaveFirstInAStage());

		yield return StartCoroutine(DoActionCreatePoolMonsterFirstInAStage());

		yield return StartCoroutine(DoActionCreatePoolBossFirstInAStage());

		yield return StartCoroutine(DoActionCreateOthersPoolFirstInAStage());

		#region Clear Object

		// The counts are needed only while the pools are being sized, so they are emptied to drop
		// their prefab references.
		if (tempDictionaryBoss != null)
		{
			tempDictionaryBoss.Clear();
		}

		if (tempDictionaryBulletOfEnemy != null)
		{
			tempDictionaryBulletOfEnemy.Clear();
		}

		if (tempDictionaryEffectOfEnemy != null)
		{
			tempDictionaryEffectOfEnemy.Clear();
		}

		if (tempDictionaryWave != null)
		{
			tempDictionaryWave.Clear();
		}

		if (tempDictionaryMonster != null)
		{
			tempDictionaryMonster.Clear();
		}
		#endregion

		yield return Yielders.EndOfFrame;

		isLoadingNewStage = false;
	}

	/// <summary>
	/// Low devices remove all five pool groups and unload unused assets after a frame. Other tiers
	/// drop only the boss pools, since each stage has its own boss. Their other pools are trimmed
	/// later against the new stage's counts.
	/// </summary>
	private IEnumerator DoActionRemoveAndCreateNewBool()
	{
		switch (typeDevice)
		{
			case TypeDevice.Low:
				GamePlayManager.instance.poolWaves.RemoveAllPrefabPool();
				GamePlayManager.instance.poolMonsters.RemoveAllPrefabPool();
				GamePlayManager.instance.poolBosses.RemoveAllPrefabPool();
				GamePlayManager.instance.poolBulletsOfEnemy.RemoveAllPrefabPool();
				GamePlayManager.instance.poolEffectsOfEnemy.RemoveAllPrefabPool();
				yield return null;

				yield return Resources.UnloadUnusedAssets();
				break;
			default:
				GamePlayManager.instance.poolBosses.RemoveAllPrefabPool();
				break;
		}

		yield return null;
	}

	/// <summary>
	/// Fills tempDictionaryWave with wave-controller counts for the stage. Each loaded list waits
	/// on its helper callback through a local flag, which is reset to false before every request.
	/// </summary>
	private IEnumerator DoActionGetPoolWaveFirstInStage()
	{
		#region Spawn MagicChest And Wave Event
		bool _loadFinished = false;
		// Loaded only when the cache is empty, so later stages reuse the first stage's chest and
		// event lists.
		if (listWaveMonsterMagicChestCatched == null ||
		    listPrefabMonsterMagicChestCatched == null)
		{
			myUtility.GetListWaveAndPrefabMonsterMagicChestInStage(
				(_listWave, _listMonster) =>
				{
					listWaveMonsterMagicChestCatched = _listWave;
					listPrefabMonsterMagicChestCatched = _listMonster;

					_loadFinished = true;
				});

			yield return new WaitUntil(() => { return _loadFinished; });
		}

		if (listWaveEventInfoCatched == null ||
			listWaveEventMonsterCatched == null ||
			listPrefabEventMonsterCatched == null)
		{
			_loadFinished = false;
			myUtility.GetListWaveEventMonsterInStage((_listWaveInfo, _listWave, _listMonster) =>
			{
				listWaveEventInfoCatched = _listWaveInfo;
				listWaveEventMonsterCatched = _listWave;
				listPrefabEventMonsterCatched = _listMonster;

				_loadFinished = true;
			});

			yield return new WaitUntil(() => { return _loadFinished; });
		}

		#endregion

		// The boss wave and boss prefab are fetched for the current indexStage on every stage
		// load.
		_loadFinished = false;
		myUtility.GetWaveAndPrefabBossInStage(indexStage, (_wave, _prefab) =>
		{
			waveBossCatched = _wave;
			prefabBossCatched = _prefab;

			_loadFinished = true;
		});
		yield return new WaitUntil(() => { return _loadFinished; });

		_loadFinished = false;
		// A result of -1 logs an error and ends this step, so the stage info and wave lists are
		// not loaded.
		int _tmpIndexStage = GamePlayManager.instance.currentGamePlayInfo.GetIndexStageFromWaveManager(indexStage);
		if (_tmpIndexStage == -1)
		{
			Debug.LogError("Get Wave Monster Error!");
			yield break;
		}

		var _loadCurrentStageInfo = Resources.LoadAsync<EndlessStageInfo>(GamePlayManager.instance.currentGamePlayInfo.pathsOfEndlessStagesInfo[_tmpIndexStage].path);
		yield return _loadCurrentStageInfo;
		currentStageInfoCatched = (EndlessStageInfo) _loadCurrentStageInfo.asset;

		// SetListWaveMonsterForWaveLeader returns null for a null stage info, in which case this
		// yield waits only one frame.
		yield return SetListWaveMonsterForWaveLeader(currentStageInfoCatched);

		// The current weightLimitShiftRate is passed in, so stage planning uses the reduced rate
		// set after a boss.
		myUtility.GetListWaveMonsterInfoInStage(indexStage, indexWave, weightLimitShiftRate, listWaveMonsterCanBeCreatedInStage, (_result) =>
		{
			listWaveMonsterInfo = _result;
			_loadFinished = true;
		});
		yield return new WaitUntil(() => { return _loadFinished; });


		_loadFinished = false;
		// The helper's result replaces tempDictionaryWave, discarding the instance cleared at the
		// start of the stage load.
		myUtility.GetListWaveMonsterFromListWaveMonsterInfo(listWaveMonsterInfo, (_result) =>
		{
			_loadFinished = true;
			tempDictionaryWave = _result;
		});
		yield return new WaitUntil(() => { return _loadFinished; });

		#region Create Wave MagicChest and Event

		// Each occurrence of a chest, event or boss wave adds one to its count. A controller
		// listed twice ends up needing two pooled instances.
		if (listWaveMonsterMagicChestCatched != null && listWaveMonsterMagicChestCatched.Count > 0)
		{
			for (int i = 0; i < listWaveMonsterMagicChestCatched.Count; i++)
			{
				if (!tempDictionaryWave.ContainsKey(listWaveMonsterMagicChestCatched[i]))
				{
					tempDictionaryWave.Add(listWaveMonsterMagicChestCatched[i], 1);
				}
				else
				{
					tempDictionaryWave[listWaveMonsterMagicChestCatched[i]]++;
				}
			}

			yield return null;
		}

		if (listWaveEventMonsterCatched != null && listWaveEventMonsterCatched.Count > 0)
		{
			for (int i = 0; i < listWaveEventMonsterCatched.Count; i++)
			{
				if (!tempDictionaryWave.ContainsKey(listWaveEventMonsterCatched[i]))
				{
					tempDictionaryWave.Add(listWaveEventMonsterCatched[i], 1);
				}
				else
				{
					tempDictionaryWave[listWaveEventMonsterCatched[i]]++;
				}
			}

			yield return null;
		}

		if (waveBossCatched != null)
		{
			if (!tempDictionaryWave.ContainsKey(waveBossCatched))
			{
				tempDictionaryWave.Add(waveBossCatched, 1);
			}
			else
			{
				tempDictionaryWave[waveBossCatched]++;
			}

			yield return null;
		}

		#endregion

		yield return null;
	}

	/// <summary>
	/// Fills tempDictionaryMonster, then expands each monster's listPrefabNeedToCreateInPool into
	/// bullet, effect and extra-enemy counts, and builds the boss map the same way.
	/// </summary>
	private IEnumerator DoActionGetPoolMonsterFirstInAStage()
	{
		bool _loadFinished = false;
		// Team power is passed so the helper can size the monster counts.
		myUtility.GetListMonsterPrefabFromListWaveMonsterInfo(listWaveMonsterInfo, totalTeamPower, (_result) =>
		{
			tempDictionaryMonster = _result;
			_loadFinished = true;
		});
		yield return new WaitUntil(() => { return _loadFinished; });

		#region Create More Monster MagicChest And Wave Event

		if (listPrefabMonsterMagicChestCatched != null && listPrefabMonsterMagicChestCatched.Count > 0)
		{
			for (int i = 0; i < listPrefabMonsterMagicChestCatched.Count; i++)
			{
				if (!tempDictionaryMonster.ContainsKey(listPrefabMonsterMagicChestCatched[i]))
				{
					tempDictionaryMonster.Add(listPrefabMonsterMagicChestCatched[i], 1);
				}
				else
				{
					tempDictionaryMonster[listPrefabMonsterMagicChestCatched[i]]++;
				}
			}

			yield return null;
		}

		if (listPrefabEventMonsterCatched != null && listPrefabEventMonsterCatched.Count > 0)
		{
			for (int i = 0; i < listPrefabEventMonsterCatched.Count; i++)
			{
				if (!tempDictionaryMonster.ContainsKey(listPrefabEventMonsterCatched[i]))
				{
					tempDictionaryMonster.Add(listPrefabEventMonsterCatched[i], 1);
				}
				else
				{
					tempDictionaryMonster[listPrefabEventMonsterCatched[i]]++;
				}
			}

			yield return null;
		}

		#endregion

		yield return null;

		#region Create Bullet and Effect And More Monster

		// Extra enemies go into a separate map because adding keys to tempDictionaryMonster while
		// it is being enumerated would throw. They are merged after the loop, so their own
		// dependency lists are not expanded.
		Dictionary<GameObject, int> _tmpListMonsterBonus = new Dictionary<GameObject, int>();

		foreach (var _monster in tempDictionaryMonster)
		{
			var _tmpController = _monster.Key.GetComponent<IEnemyController>();
			if (_tmpController != null && _tmpController.listPrefabNeedToCreateInPool != null)
			{
				for (int i = 0; i < _tmpController.listPrefabNeedToCreateInPool.Count; i++)
				{
					int _quantity = 0;

					switch (_tmpController.listPrefabNeedToCreateInPool[i].myType)
					{
						case PrefabOfNeedToCreateInPool.Type.Enemy:
							// Needs scale with how many of the owning monster are pooled. A
							// monster counted 4 times with a bullet quantity of 3 adds 12 bullets.
							_quantity = _tmpController.listPrefabNeedToCreateInPool[i].quantity * _monster.Value;
							if (!_tmpListMonsterBonus.ContainsKey(_tmpController.listPrefabNeedToCreateInPool[i].prefab))
							{
								_tmpListMonsterBonus.Add(_tmpController.listPrefabNeedToCreateInPool[i].prefab, _quantity);
							}
							else
							{
								_tmpListMonsterBonus[_tmpController.listPrefabNeedToCreateInPool[i].prefab] += _quantity;
							}
							break;
						case PrefabOfNeedToCreateInPool.Type.Bullet:
							_quantity = _tmpController.listPrefabNeedToCreateInPool[i].quantity * _monster.Value;
							if (!tempDictionaryBulletOfEnemy.ContainsKey(_tmpController.listPrefabNeedToCreateInPool[i].prefab))
							{
								tempDictionaryBulletOfEnemy.Add(_tmpController.listPrefabNeedToCreateInPool[i].prefab, _quantity);
							}
							else
							{
								tempDictionaryBulletOfEnemy[_tmpController.listPrefabNeedToCreateInPool[i].prefab] += _quantity;
							}
							break;
						case PrefabOfNeedToCreateInPool.Type.Effect:
							_quantity = _tmpController.listPrefabNeedToCreateInPool[i].quantity * _monster.Value;
							if (!tempDictionaryEffectOfEnemy.ContainsKey(_tmpController.listPrefabNeedToCreateInPool[i].prefab))
							{
								tempDictionaryEffectOfEnemy.Add(_tmpController.listPrefabNeedToCreateInPool[i].prefab, _quantity);
							}
							else
							{
								tempDictionaryEffectOfEnemy[_tmpController.listPrefabNeedToCreateInPool[i].prefab] += _quantity;
							}
							break;
						default:
							break;
					}

					yield return null;
				}
			}

			yield return null;
		}

		foreach (var _monster in _tmpListMonsterBonus)
		{
			if (!tempDictionaryMonster.ContainsKey(_monster.Key))
			{
				tempDictionaryMonster.Add(_monster.Key, _monster.Value);
			}
			else
			{
				tempDictionaryMonster[_monster.Key] += _monster.Value;
			}

			yield return null;
		}
		#endregion

		// The boss is counted once, and its dependencies are taken at their listed quantity with
		// no multiplier. Enemies it needs go into the boss map and are pooled in poolBosses.
		if (prefabBossCatched != null)
		{
			if (!tempDictionaryBoss.ContainsKey(prefabBossCatched))
			{
				tempDictionaryBoss.Add(prefabBossCatched, 1);
			}

			var _tmpBossController = prefabBossCatched.GetComponent<IEnemyController>();
			if (_tmpBossController != null && _tmpBossController.listPrefabNeedToCreateInPool != null)
			{
				for (int i = 0; i < _tmpBossController.listPrefabNeedToCreateInPool.Count; i++)
				{
					int _quantity = 0;

					switch (_tmpBossController.listPrefabNeedToCreateInPool[i].myType)
					{
						case PrefabOfNeedToCreateInPool.Type.Enemy:
							_quantity = _tmpBossController.listPrefabNeedToCreateInPool[i].quantity;
							if (!tempDictionaryBoss.ContainsKey(_tmpBossController.listPrefabNeedToCreateInPool[i]
								.prefab))
							{
								tempDictionaryBoss.Add(_tmpBossController.listPrefabNeedToCreateInPool[i].prefab,
									_quantity);
							}
							else
							{
								tempDictionaryBoss[_tmpBossController.listPrefabNeedToCreateInPool[i].prefab] +=
									_quantity;
							}

							break;
						case PrefabOfNeedToCreateInPool.Type.Bullet:
							_quantity = _tmpBossController.listPrefabNeedToCreateInPool[i].quantity;
							if (!tempDictionaryBulletOfEnemy.ContainsKey(
								_tmpBossController.listPrefabNeedToCreateInPool[i].prefab))
							{
								tempDictionaryBulletOfEnemy.Add(
									_tmpBossController.listPrefabNeedToCreateInPool[i].prefab, _quantity);
							}
							else
							{
								tempDictionaryBulletOfEnemy[
									_tmpBossController.listPrefabNeedToCreateInPool[i].prefab] += _quantity;
							}

							break;
						case PrefabOfNeedToCreateInPool.Type.Effect:
							_quantity = _tmpBossController.listPrefabNeedToCreateInPool[i].quantity;
							if (!tempDictionaryEffectOfEnemy.ContainsKey(
								_tmpBossController.listPrefabNeedToCreateInPool[i].prefab))
							{
								tempDictionaryEffectOfEnemy.Add(
									_tmpBossController.listPrefabNeedToCreateInPool[i].prefab, _quantity);
							}
							else
							{
								tempDictionaryEffectOfEnemy[
									_tmpBossController.listPrefabNeedToCreateInPool[i].prefab] += _quantity;
							}

							break;
						default:
							break;
					}

					yield return null;
				}
			}

			yield return null;
		}
	}

	/// <summary>
	/// For each counted wave: a missing pool is created with that many preloaded instances. An
	/// existing pool is grown or shrunk toward the count.
	/// </summary>
	private IEnumerator DoActionCreatePoolWaveFirstInAStage()
	{
		// Off-screen spot where extra instances are spawned before being despawned straight back
		// into the pool.
		Vector3 _posDefault = new Vector3(100, 100, 0);

		foreach (var _wave in tempDictionaryWave)
		{
			var _tmpPrefabPool =
				GamePlayManager.instance.poolWaves.GetPrefabPool(_wave.Key.gameObject);

			// preloadFrames equal to the amount lets the pool spread preloading over frames
			// instead of instantiating everything at once.
			if (_tmpPrefabPool == null)
			{
				_tmpPrefabPool = new PrefabPool(_wave.Key.transform);
				_tmpPrefabPool.preloadAmount = _wave.Value;

				_tmpPrefabPool.preloadTime = true;
				_tmpPrefabPool.preloadFrames = _tmpPrefabPool.preloadAmount;

				yield return GamePlayManager.instance.poolWaves.RoutineCreatePrefabPool(_tmpPrefabPool,
					numberOfPoolObjectCanBeLoadPerTime, timeLoadEachObject);
			}
			else
			{
				// Example: a count of 6 against a pool of 4 spawns and despawns 2 new instances. A
				// count of 2 against 4 removes up to 2 despawned ones.
				int _numItemInPrefabPool = GamePlayManager.instance.poolWaves.GetNumItemInPrefabPool(_tmpPrefabPool);

				if (_wave.Value > _numItemInPrefabPool)
				{
					int _numItemNeedToAddInPrefabPool = _wave.Value - _numItemInPrefabPool;

					for (int i = 0; i < _numItemNeedToAddInPrefabPool; i++)
					{
						Transform _tmpNewPrefab = _tmpPrefabPool.SpawnNew(_posDefault, Quaternion.identity);

						GamePlayManager.instance.poolWaves.Despawn(_tmpNewPrefab);

						yield return Yielders.Get(timeLoadEachObject / numberOfPoolObjectCanBeLoadPerTime);
					}
				}
				else if (_wave.Value < _numItemInPrefabPool)
				{
					// Only despawned instances are removed, so instances in play are left alone.
					int _numItemNeedToRemoveInPrefabPool = _numItemInPrefabPool - _wave.Value;

					for (int i = 0; i < _tmpPrefabPool.despawned.Count; i++)
					{
						GamePlayManager.instance.poolWaves.Remove(_tmpPrefabPool.despawned[i], _tmpPrefabPool);

						_numItemNeedToRemoveInPrefabPool--;
						if (_numItemNeedToRemoveInPrefabPool <= 0)
						{
							break;
						}
					}
				}
			}
		}

		yield return null;
	}

	private IEnumerator DoActionCreatePoolMonsterFirstInAStage()
	{
		Vector3 _posDefault = new Vector3(100, 100, 0);

		foreach (var _monster in tempDictionaryMonster)
		{
			var _tmpPrefabPool =
				GamePlayManager.instance.poolMonsters.GetPrefabPool(_monster.Key.gameObject);

			if (_tmpPrefabPool == null)
			{
				_tmpPrefabPool = new PrefabPool(_monster.Key.transform);
				_tmpPrefabPool.preloadAmount = _monster.Value;

				_tmpPrefabPool.preloadTime = true;
				_tmpPrefabPool.preloadFrames = _tmpPrefabPool.preloadAmount;

				yield return GamePlayManager.instance.poolMonsters.RoutineCreatePrefabPool(_tmpPrefabPool,
					numberOfPoolObjectCanBeLoadPerTime, timeLoadEachObject);
			}
			else
			{
				int _numItemInPrefabPool = GamePlayManager.instance.poolMonsters.GetNumItemInPrefabPool(_tmpPrefabPool);

				if (_monster.Value > _numItemInPrefabPool)
				{
					int _numItemNeedToAddInPrefabPool = _monster.Value - _numItemInPrefabPool;

					for (int i = 0; i < _numItemNeedToAddInPrefabPool; i++)
					{
						Transform _tmpNewPrefab = _tmpPrefabPool.SpawnNew(_posDefault, Quaternion.identity);

						GamePlayManager.instance.poolMonsters.Despawn(_tmpNewPrefab);

						yield return Yielders.Get(timeLoadEachObject / numberOfPoolObjectCanBeLoadPerTime);
					}
				}
				else if (_monster.Value < _numItemInPrefabPool)
				{
					int _numItemNeedToRemoveInPrefabPool = _numItemInPrefabPool - _monster.Value;

					for (int i = 0; i < _tmpPrefabPool.despawned.Count; i++)
					{
						GamePlayManager.instance.poolMonsters.Remove(_tmpPrefabPool.despawned[i], _tmpPrefabPool);

						_numItemNeedToRemoveInPrefabPool--;
						if (_numItemNeedToRemoveInPrefabPool <= 0)
						{
							break;
						}
					}
				}
			}
		}

		yield return null;
	}

	/// <summary>
	/// Boss pools are only created, never resized. Non-low devices have already dropped them in
	/// DoActionRemoveAndCreateNewBool, so each stage's boss pools are built anew.
	/// </summary>
	private IEnumerator DoActionCreatePoolBossFirstInAStage()
	{
		foreach (var _monster in tempDictionaryBoss)
		{
			var _tmpPrefabPool =
				GamePlayManager.instance.poolBosses.GetPrefabPool(_monster.Key.gameObject);

			if (_tmpPrefabPool == null)
			{
				_tmpPrefabPool = new PrefabPool(_monster.Key.transform);
				_tmpPrefabPool.preloadAmount = _monster.Value;

				_tmpPrefabPool.preloadTime = true;
				_tmpPrefabPool.preloadFrames = _tmpPrefabPool.preloadAmount;

				yield return GamePlayManager.instance.poolBosses.RoutineCreatePrefabPool(_tmpPrefabPool,
					numberOfPoolObjectCanBeLoadPerTime, timeLoadEachObject);
			}
		}

		yield return null;
	}

	/// <summary>
	/// Bullet and effect pools follow the same create, grow or shrink rule as waves, with each
	/// target capped at 50 instances.
	/// </summary>
	private IEnumerator DoActionCreateOthersPoolFirstInAStage()
	{
		foreach (var _bullet in tempDictionaryBulletOfEnemy)
		{
			var _tmpPrefabPool =
				GamePlayManager.instance.poolBulletsOfEnemy.GetPrefabPool(_bullet.Key.gameObject);
			int _quantity = _bullet.Value;
			if (_quantity > 50)
			{
				_quantity = 50;
			}

			if (_tmpPrefabPool == null)
			{
				_tmpPrefabPool = new PrefabPool(_bullet.Key.transform);
				_tmpPrefabPool.preloadAmount = _quantity;

				_tmpPrefabPool.preloadTime = true;
				_tmpPrefabPool.preloadFrames = _tmpPrefabPool.preloadAmount;

				yield return GamePlayManager.instance.poolBulletsOfEnemy.RoutineCreatePrefabPool(
					_tmpPrefabPool,
					numberOfPoolObjectCanBeLoadPerTime, timeLoadEachObject);
			}
			else
			{
				int _numItemInPrefabPool =
					GamePlayManager.instance.poolBulletsOfEnemy.GetNumItemInPrefabPool(_tmpPrefabPool);

				if (_quantity > _numItemInPrefabPool)
				{
					int _numItemNeedToAddInPrefabPool = _quantity - _numItemInPrefabPool;

					for (int i = 0; i < _numItemNeedToAddInPrefabPool; i++)
					{
						// Spawned with no position, unlike wave and monster instances.
						Transform _tmpNewPrefab = _tmpPrefabPool.SpawnNew();

						GamePlayManager.instance.poolBulletsOfEnemy.Despawn(_tmpNewPrefab);

						yield return Yielders.Get(timeLoadEachObject / numberOfPoolObjectCanBeLoadPerTime);
					}
				}
				else if (_quantity < _numItemInPrefabPool)
				{
					int _numItemNeedToRemoveInPrefabPool = _numItemInPrefabPool - _quantity;

					for (int i = 0; i < _tmpPrefabPool.despawned.Count; i++)
					{
						GamePlayManager.instance.poolBulletsOfEnemy.Remove(_tmpPrefabPool.despawned[i],
							_tmpPrefabPool);

						_numItemNeedToRemoveInPrefabPool--;
						if (_numItemNeedToRemoveInPrefabPool <= 0)
						{
							break;
						}
					}
				}
			}
		}

		yield return null;

		foreach (var _effect in tempDictionaryEffectOfEnemy)
		{
			var _tmpPrefabPool =
				GamePlayManager.instance.poolEffectsOfEnemy.GetPrefabPool(_effect.Key.gameObject);
			int _quantity = _effect.Value;
			if (_quantity > 50)
			{
				_quantity = 50;
			}

			if (_tmpPrefabPool == null)
			{
				_tmpPrefabPool = new PrefabPool(_effect.Key.transform);
				_tmpPrefabPool.preloadAmount = _quantity;

				_tmpPrefabPool.preloadTime = true;
				_tmpPrefabPool.preloadFrames = _tmpPrefabPool.preloadAmount;

				yield return GamePlayManager.instance.poolEffectsOfEnemy.RoutineCreatePrefabPool(_tmpPrefabPool,
					numberOfPoolObjectCanBeLoadPerTime, timeLoadEachObject);
			}
			else
			{
				int _numItemInPrefabPool =
					GamePlayManager.instance.poolEffectsOfEnemy.GetNumItemInPrefabPool(_tmpPrefabPool);

				if (_quantity > _numItemInPrefabPool)
				{
					int _numItemNeedToAddInPrefabPool = _quantity - _numItemInPrefabPool;

					for (int i = 0; i < _numItemNeedToAddInPrefabPool; i++)
					{
						Transform _tmpNewPrefab = _tmpPrefabPool.SpawnNew();

						GamePlayManager.instance.poolEffectsOfEnemy.Despawn(_tmpNewPrefab);

						yield return Yielders.Get(timeLoadEachObject / numberOfPoolObjectCanBeLoadPerTime);
					}
				}
				else if (_quantity < _numItemInPrefabPool)
				{
					int _numItemNeedToRemoveInPrefabPool = _numItemInPrefabPool - _quantity;

					for (int i = 0; i < _tmpPrefabPool.despawned.Count; i++)
					{
						GamePlayManager.instance.poolEffectsOfEnemy.Remove(_tmpPrefabPool.despawned[i],
							_tmpPrefabPool);

						_numItemNeedToRemoveInPrefabPool--;
						if (_numItemNeedToRemoveInPrefabPool <= 0)
						{
							break;
						}
					}
				}
			}
		}

		yield return null;
	}

	/// <summary>
	/// Keeps only the pools whose prefabs appear in this stage's counts and removes the rest from
	/// the wave, monster, effect and bullet groups. Pools the stage still lacks are created
	/// afterward.
	/// </summary>
	private IEnumerator DoActionRemoveUnUsedPrefabPool()
	{
		var _listPrefabPoolWaveNeedToKeep = new List<PrefabPool>();

		foreach (var _wave in tempDictionaryWave)
		{
			var _tmpPrefabPool =
				GamePlayManager.instance.poolWaves.GetPrefabPool(_wave.Key.gameObject);

			if (_tmpPrefabPool != null)
			{
				_listPrefabPoolWaveNeedToKeep.Add(_tmpPrefabPool);
			}

			yield return null;
		}

		GamePlayManager.instance.poolWaves.RemoveAllPrefabPoolExceptList(_listPrefabPoolWaveNeedToKeep);

		var _listPrefabPoolMonsterNeedToKeep = new List<PrefabPool>();

		foreach (var _monster in tempDictionaryMonster)
		{
			var _tmpPrefabPool =
				GamePlayManager.instance.poolMonsters.GetPrefabPool(_monster.Key.gameObject);

			if (_tmpPrefabPool != null)
			{
				_listPrefabPoolMonsterNeedToKeep.Add(_tmpPrefabPool);
			}

			yield return null;
		}

		GamePlayManager.instance.poolMonsters.RemoveAllPrefabPoolExceptList(_listPrefabPoolMonsterNeedToKeep);

		var _listPrefabPoolEffectNeedToKeep = new List<PrefabPool>();

		foreach (var _effect in tempDictionaryEffectOfEnemy)
		{
			var _tmpPrefabPool =
				GamePlayManager.instance.poolEffectsOfEnemy.GetPrefabPool(_effect.Key.gameObject);

			if (_tmpPrefabPool != null)
			{
				_listPrefabPoolEffectNeedToKeep.Add(_tmpPrefabPool);
			}

			yield return null;
		}

		GamePlayManager.instance.poolEffectsOfEnemy.RemoveAllPrefabPoolExceptList(_listPrefabPoolEffectNeedToKeep);

		var _listPrefabPoolBulletNeedToKeep = new List<PrefabPool>();

		foreach (var _bullet in tempDictionaryBulletOfEnemy)
		{
			var _tmpPrefabPool =
				GamePlayManager.instance.poolBulletsOfEnemy.GetPrefabPool(_bullet.Key.gameObject);

			if (_tmpPrefabPool != null)
			{
				_listPrefabPoolBulletNeedToKeep.Add(_tmpPrefabPool);
			}

			yield return null;
		}

		GamePlayManager.instance.poolBulletsOfEnemy.RemoveAllPrefabPoolExceptList(_listPrefabPoolBulletNeedToKeep);

		// Medium and High devices unload unused assets only when NeedToOptimize reports high
		// allocation. Low devices already did so in DoActionRemoveAndCreateNewBool.
		switch (typeDevice)
		{
			case TypeDevice.Low:
				break;
			case TypeDevice.Medium:
				if (NeedToOptimize())
				{
					yield return null;
					yield return Resources.UnloadUnusedAssets();
				}

				break;
			case TypeDevice.High:
				if (NeedToOptimize())
				{
					yield return null;
					yield return Resources.UnloadUnusedAssets();
				}

				break;
			default:
				break;
		}

		yield return null;
	}

	private enum TypeDevice
	{
		Low,
		Medium,
		High
	}

	private TypeDevice typeDevice;

	/// <summary>
	/// Compares the Profiler's total allocated memory, in bytes divided by MEMORY_DIVIDER to get
	/// megabytes, with one sixteenth of system memory. On a 3072 MB device the threshold is 192 MB.
	/// </summary>
	private bool NeedToOptimize()
	{
		int _totalMemoryKB = SystemInfo.systemMemorySize;
		long _memUsed = (long)Profiler.GetTotalAllocatedMemory()/MEMORY_DIVIDER;
		if (_memUsed >= _totalMemoryKB / 16)
			return true;

		return false;
	}
    /// <summary>
    /// Bytes per megabyte: 1024 * 1024.
    /// </summary>
    int MEMORY_DIVIDER = 1048576;

    /// <summary>
    /// Returns null without starting anything when no stage info is given.
    /// </summary>
    public Coroutine SetListWaveMonsterForWaveLeader(EndlessStageInfo _endlessStageInfo)
	{
		if (_endlessStageInfo == null)
		{
			return null;
		}

		return StartCoroutine(DoActionSetListWaveMonsterForWaveLeader(_endlessStageInfo));
	}

	/// <summary>
	/// Builds listWaveMonsterCanBeCreatedInStage. For each wave type it draws how many monster
	/// types to use, loads those types' MonsterTypeInfo assets, and appends every wave pattern each
	/// one lists.
	/// </summary>
	private IEnumerator DoActionSetListWaveMonsterForWaveLeader(EndlessStageInfo _endlessStageInfo)
	{
		if (listWaveMonsterCanBeCreatedInStage == null)
		{
			listWaveMonsterCanBeCreatedInStage = new List<WaveController>();
		}
		else
		{
			listWaveMonsterCanBeCreatedInStage.Clear();
		}

		List<ListWaveTypeInfo> _listWaveTypeInfo = _endlessStageInfo.listWaveTypeInfo;

		int _countListMonsterWavePatterns = 0;
		WaveController _waveController = null;

		if (_listWaveTypeInfo != null && _listWaveTypeInfo.Count > 0)
		{
			for (int k = 0; k < _listWaveTypeInfo.Count; k++)
			{
				if (_listWaveTypeInfo[k].listMonsterTypeInfo != null && _listWaveTypeInfo[k].listMonsterTypeInfo.Count > 0)
				{
					// Integer Random.Range excludes the max, so a range of 1..3 picks 1 or 2.
					int _numTypesCanBeCreated = Random.Range((int)_listWaveTypeInfo[k].numTypesCanBeCreated.min,
						(int)_listWaveTypeInfo[k].numTypesCanBeCreated.max);

					if (_numTypesCanBeCreated > 0)
					{
						// When the draw covers every type, all types are loaded without weighting.
						if (_numTypesCanBeCreated >= _listWaveTypeInfo[k].listMonsterTypeInfo.Count)
						{
							for (int i = 0; i < _listWaveTypeInfo[k].listMonsterTypeInfo.Count; i++)
							{
								var _loadMonsterTypeInfo = Resources.LoadAsync<MonsterTypeInfo>(_listWaveTypeInfo[k].listMonsterTypeInfo[i].pathOfMonsterTypeInfo);
								yield return _loadMonsterTypeInfo;
								MonsterTypeInfo _tmpMonsterTypeInfo = (MonsterTypeInfo)_loadMonsterTypeInfo.asset;

								_countListMonsterWavePatterns = _tmpMonsterTypeInfo.numMonsterWavePattern;
								for (int j = 0; j < _countListMonsterWavePatterns; j++)
								{
									var _loadWave = Resources.LoadAsync<WaveController>(_tmpMonsterTypeInfo.pathsOfMonsterWavePattern[j]);
									yield return _loadWave;
									_waveController = (WaveController)_loadWave.asset;

									listWaveMonsterCanBeCreatedInStage.Add(_waveController);
								}
							}
						}
						else
						{
							// Sum of the weights for a weighted draw. Types can be drawn more than
							// once, and each draw appends that type's patterns again.
							int _tmpTong = 0;
							for (int i = 0; i < _listWaveTypeInfo[k].listMonsterTypeInfo.Count; i++)
							{
								_tmpTong += _listWaveTypeInfo[k].listMonsterTypeInfo[i].weight;
							}

							MonsterTypeInfo _tmpMonsterTypeInfo = null;

							for (int n = 0; n < _numTypesCanBeCreated; n++)
							{
								_tmpMonsterTypeInfo = null;

								// Finds the first type whose running weight sum exceeds the roll.
								// With weights 3, 1, 2 the total is 6. A roll of 3 fails at index
								// 0 (sum 3) and picks index 1 (sum 4).
								int _rdTyLe = Random.Range(0, _tmpTong);
								for (int i = 0; i < _listWaveTypeInfo[k].listMonsterTypeInfo.Count; i++)
								{
									int _tmp = 0;
									for (int j = i; j >= 0; j--)
									{
										_tmp += _listWaveTypeInfo[k].listMonsterTypeInfo[j].weight;
									}

									if (_rdTyLe < _tmp)
									{
										var _loadMonsterTypeInfo = Resources.LoadAsync<MonsterTypeInfo>(_listWaveTypeInfo[k].listMonsterTypeInfo[i].pathOfMonsterTypeInfo);
										yield return _loadMonsterTypeInfo;
										_tmpMonsterTypeInfo = (MonsterTypeInfo)_loadMonsterTypeInfo.asset;

										break;
									}
								}

								// Stays null when nothing was picked, for example when all weights
								// are zero.
								if (_tmpMonsterTypeInfo != null)
								{
									_countListMonsterWavePatterns = _tmpMonsterTypeInfo.numMonsterWavePattern;
									for (int j = 0; j < _countListMonsterWavePatterns; j++)
									{
										var _loadWave = Resources.LoadAsync<WaveController>(_tmpMonsterTypeInfo.pathsOfMonsterWavePattern[j]);
										yield return _loadWave;
										_waveController = (WaveController)_loadWave.asset;

										listWaveMonsterCanBeCreatedInStage.Add(_waveController);
									}
								}
							}
						}
					}
				}
			}
		}

		yield return null;
	}
	#endregion
	#endregion

	#region  Controller
	/// <summary>
	/// Entry point of the wave loop, called again by each wave's completion callback. It does
	/// nothing before Install or without a mount, and defers until the mount has left the revive
	/// state.
	/// </summary>
	public void SetUpCreateWave()
	{
		if (!isInstalled)
		{
			return;
		}

		if (GamePlayManager.instance.playerManager.GetMount() == null)
		{
			return;
		}

		if (GamePlayManager.instance.playerManager.mountController.currentState == IMountController.State.waitToRevive)
		{
			StartCoroutine(DoActionWaitToPlayerRevive());
			return;
		}

		// When bosses are disabled, reaching the boss wave still enters the boss state, which
		// fires callbackFightBoss, and goes straight to the stage change with no boss spawned.
		if (GamePlayManager.instance.currentGamePlayInfo.canSummonBoss)
		{
			if (indexWave >= indexWaveToFightBoss)
			{
				SetUpCreateWaveBoss();
			}
			else
			{
				SetUpCreateWaveMonster();
			}
		}
		else
		{
			if (indexWave >= indexWaveToFightBoss)
			{
				currentState = State.createWaveBoss;
				SetUpAfterKilledBoss();
			}
			else
			{
				SetUpCreateWaveMonster();
			}
		}

		// A new chest timer starts only when none is running, so each chest is followed by a fresh
		// random delay from the next wave onward.
		if (GamePlayManager.instance.currentGamePlayInfo.canSummonMagicChest &&
			actionSummonWaveMagicChest == null)
		{
			actionSummonWaveMagicChest = DoActionSummonWaveMagicChest();
			StartCoroutine(actionSummonWaveMagicChest);
		}

		if (!hasCalledActionSummonEventWave)
		{
			if (GamePlayManager.instance.eventManager != null && GamePlayManager.instance.eventManager.haveEventSummonSpecialMonster && listWaveEventInfoCatched != null)
			{
				for (int i = 0; i < listWaveEventInfoCatched.Count; i++)
				{
					StartCoroutine(DoActionSummonWaveEventMonster(listWaveEventInfoCatched[i]));
				}
			}

			hasCalledActionSummonEventWave = true;
		}

		// Game speed grows linearly with waves. An increment of 0.02 at wave 10 gives 1.2. It is
		// applied at once only when no time-scale tween is running.
		TimeScaleManager.currenTimeScale = 1 + (indexWave * timeScaleIncreasementPerWave);
		if (TimeScaleManager.tweenTime == null)
		{
			TimeScaleManager.timeScale = TimeScaleManager.currenTimeScale;
		}
	}

	/// <summary>
	/// Polls every frame, then re-enters SetUpCreateWave, which rechecks every condition. If the
	/// mount is gone, that call returns without creating a wave.
	/// </summary>
	IEnumerator DoActionWaitToPlayerRevive()
	{
		while (GamePlayManager.instance.playerManager.GetMount() != null && GamePlayManager.instance.playerManager.mountController.currentState == IMountController.State.waitToRevive)
		{
			yield return null;
		}

		SetUpCreateWave();
	}
	#endregion

	#region Create WaveMonster

	private Coroutine SetUpCreateWaveMonster()
	{
		if (!isInstalled)
		{
			return null;
		}

		return StartCoroutine(DoActionCreateWaveMonster());
	}


	/// <summary>
	/// Leaving the boss state here fires callbackFinishBoss on the first monster wave after a stage
	/// change.
	/// </summary>
	private IEnumerator DoActionCreateWaveMonster()
	{
		currentState = State.createWaveMonster;
		indexWave++;

		List<WaveController> _listWaveController = null;

		// Takes the last entry matching this wave. The list stays null when no entry matches.
		for (var i = 0; i < listWaveMonsterInfo.Count; i++)
		{
			if (listWaveMonsterInfo[i].indexWave == indexWave)
			{
				_listWaveController = listWaveMonsterInfo[i].listWaveMonster;
			}
		}

		waveAttackLevel = GamePlayManager.instance.currentGamePlayInfo.GetWaveAttackLevelInWaveManager(indexWave);

		// Each wave is driven by a fresh leader from the "WavesLeader" pool.
		var _tmpWaveLeaderController = PoolManager.Pools["WavesLeader"]
			.Spawn(currentWaveLeader.transform).GetComponent<WaveLeaderController>();

		// Reading weightLimit here advances weightLimitShiftRate. The fourth argument is 1 divided
		// by the waves in this stage. With the boss at wave 17 and the reset at wave 10, it is
		// 1/7.
		_tmpWaveLeaderController.InstallForInstanceWaveMonster(weightLimit, waveAttackLevel,
			0.5f, 1f/(indexWaveToFightBoss - saveIndexWave),
			_listWaveController,
			() =>
			{
				SetUpCreateWave();
				return;
			});

		// Waits a frame before setting waveHpLevel and starting the leader.
		yield return null;

		waveHpLevel = GamePlayManager.instance.currentGamePlayInfo.GetWaveHpLevelInWaveManager(indexWave, totalTeamPower);
		
		_tmpWaveLeaderController.SetUpCreateWave();
	}

	#endregion

	#region CreateWaveBoss

	/// <summary>
	/// Spawns the stage's boss wave. Its completion callback runs SetUpAfterKilledBoss instead of
	/// SetUpCreateWave.
	/// </summary>
	private void SetUpCreateWaveBoss()
	{
		if (!isInstalled)
		{
			return;
		}

		if (GameSetting.gameMode == GameSetting.GameMode.test)
		{
			Debug.Log("CREATE WAVE BOSS!");
		}

		currentState = State.createWaveBoss;
		indexWave++;

		waveAttackLevel = GamePlayManager.instance.currentGamePlayInfo.GetWaveAttackLevelInWaveManager(indexWave);

		WaveLeaderController _tmpWaveLeaderController = PoolManager.Pools["WavesLeader"]
			.Spawn(currentWaveLeader.transform).GetComponent<WaveLeaderController>();

		// With no boss wave loaded for the stage, waveBossCatched is null here.
		_tmpWaveLeaderController.InstallForInstanceWaveBoss(waveAttackLevel, 2f,  waveBossCatched,
			() =>
			{
				SetUpAfterKilledBoss();
				return;
			});
		_tmpWaveLeaderController.SetUpCreateWave();
	}

	#endregion

	#region SetUpAfterKillBoss

	private Coroutine SetUpAfterKilledBoss()
	{
		return StartCoroutine(DoActionSetUpAfterKilledBoss());
	}

	/// <summary>
	/// The state stays createWaveBoss through the transition, so chest and event timers remain
	/// paused until the next monster wave starts.
	/// </summary>
	IEnumerator DoActionSetUpAfterKilledBoss()
	{
		#region Reset IndexWave

		// Reset before the new stage loads, so the stage's planning and first waves use half the
		// weight limit.
		weightLimitShiftRate = 0.5f;
		saveIndexWave = indexWave;
		indexWaveToFightBoss = GetIndexWaveToFightBoss();
		indexStage++;

		#endregion
		GamePlayManager.instance.backgroundManager.SetSpeedWhenAfterFightBoss(1.5f);
		yield return Yielders.Get(0.5f);

		if (DataAudioList.Instance.listAudioInGamePlay.throughTheCloud != null)
		{
			AudioManager.PlaySound(DataAudioList.Instance.listAudioInGamePlay.throughTheCloud, 1);
		}

		yield return Yielders.Get(0.5f);

		var _typeBg = BackgroundManager.TypeBackground.Begin;

        if (GameSetting.gamePlayMode == GameSetting.GamePlayMode.SurvivalDodging)
		{
			_typeBg = BackgroundManager.TypeBackground.SurvivalDodging;
		}


		// The background change receives SetUpFirstInAStage to load the new stage's pools
		// (indexStage is already advanced) and then RoutineSetUpForNewStageAfterKilledBoss to
		// resume waves.
		GamePlayManager.instance.backgroundManager.SetUpChangeBackground(_typeBg, () =>
		{
			return SetUpFirstInAStage();
		}, RoutineSetUpForNewStageAfterKilledBoss);

		yield return null;
	}

	private Coroutine RoutineSetUpForNewStageAfterKilledBoss()
	{
		return StartCoroutine(DoActionSetUpForNewStageAfterKilledBoss());
	}

	/// <summary>
	/// Restores the stage music, calls Show(false) on the pause button and on the boss progress bar
	/// after resetting its progress to 0, then restarts the wave loop.
	/// </summary>
	private IEnumerator DoActionSetUpForNewStageAfterKilledBoss()
	{
		AudioManager.PlayMusic(DataAudioList.Instance.listAudioInGamePlay.playback[GamePlayManager.instance.indexMusic], 1);

		AudioManager.FadeMusic(0.5f, 1f);

		yield return null;

		if (GamePlayManager.instance.btnPause != null)
		{
			GamePlayManager.instance.btnPause.Show(false);
		}

		if (GamePlayManager.instance.fightBossProgressBar != null)
		{
			GamePlayManager.instance.fightBossProgressBar.SetProgress(0, true);
			GamePlayManager.instance.fightBossProgressBar.Show(false);
		}

		SetUpCreateWave();
	}

	#endregion


	#region CreateWaveMagicChest

	/// <summary>
	/// Magic-chest waves pass a null callback, so they do not chain into another wave. They reuse
	/// the current waveAttackLevel.
	/// </summary>
	private void SetUpCreateWaveMagicChest()
	{
		if (!isInstalled)
		{
			return;
		}

		if (GameSetting.gameMode == GameSetting.GameMode.test)
		{
			Debug.Log("CREATE WAVE MAGIC CHEST!");
		}

		WaveLeaderController _tmpWaveLeaderController = PoolManager.Pools["WavesLeader"]
			.Spawn(currentWaveLeader.transform).GetComponent<WaveLeaderController>();

		_tmpWaveLeaderController.InstallForWaveMagicChest(
			listWaveMonsterMagicChestCatched, waveAttackLevel, null);
		_tmpWaveLeaderController.SetUpCreateWave();
	}

	/// <summary>
	/// The random delay counts only fixed steps outside the boss state. Ending the game stops the
	/// timer and clears its handle.
	/// </summary>
	IEnumerator DoActionSummonWaveMagicChest()
	{
		float _timeSummon = Random.Range(timeToSummonWaveMagicChest.min, timeToSummonWaveMagicChest.max);
		float _tmpTime = 0;

		while (_tmpTime < _timeSummon)
		{
			yield return Yielders.FixedUpdate;

			if (GamePlayManager.instance.currentState == GamePlayManager.State.endgame)
			{
				actionSummonWaveMagicChest = null;
				yield break;
			}

			if (currentState != State.createWaveBoss)
			{
				_tmpTime += Time.fixedDeltaTime;
			}
		}

		SetUpCreateWaveMagicChest();

		actionSummonWaveMagicChest = null;
	}
	#endregion

	#region CreateWaveEventMonster

	/// <summary>
	/// Recomputes attack level for the current wave without advancing indexWave. The null callback
	/// keeps event waves out of the main chain.
	/// </summary>
	private void SetUpCreateWaveEventMonster(WaveController _waveController)
	{
		if (!isInstalled)
		{
			return;
		}

		if (GameSetting.gameMode == GameSetting.GameMode.test)
		{
			Debug.Log(">>>> CREATE WAVE EVENT MONSTER!");
		}

		waveAttackLevel = GamePlayManager.instance.currentGamePlayInfo.GetWaveAttackLevelInWaveManager(indexWave);

		WaveLeaderController _tmpWaveLeaderController = PoolManager.Pools["WavesLeader"]
			.Spawn(currentWaveLeader.transform).GetComponent<WaveLeaderController>();

		_tmpWaveLeaderController.InstallForWaveEventMonster(_waveController, waveAttackLevel, null);
		_tmpWaveLeaderController.SetUpCreateWave();
	}

	/// <summary>
	/// Each event has its own timer. Its delay counts only outside the boss state, and the timer
	/// stops if the game ends first.
	/// </summary>
	IEnumerator DoActionSummonWaveEventMonster(WaveEventInfo _tmpWaveEventInfo)
	{
		float _tmpTime = 0;
		while (_tmpTime < _tmpWaveEventInfo.timeSummon)
		{
			yield return Yielders.FixedUpdate;

			if (GamePlayManager.instance.currentState == GamePlayManager.State.endgame)
			{
				yield break;
			}

			if (currentState != State.createWaveBoss)
			{
				_tmpTime += Time.fixedDeltaTime;
			}
		}

		SetUpCreateWaveEventMonster(_tmpWaveEventInfo.currentWaveController);
	}

	#endregion

	#region GetTotalTeamPower

	/// <summary>
	/// Estimates team DPS from the mount, its equipment and skills, and up to two pets. It reads
	/// only DataManager data and gives a result independent of gameplay state.
	/// </summary>
	float GetTotalTeamPower()
	{
		float _tmpTotalDps = 0;

		//MOUNT DPS
		var _mountDetail = DataManager.Instance.mountData.currentMountDetail;
		var _petDetail1 = DataManager.Instance.petData.currentPetOnLeftDetail;
		var _petDetail2 = DataManager.Instance.petData.currentPetOnRightDetail;
		int _equipmentEquipmentQuantity = 0; //equipment currently equipped
		int _equipmentSubstatsQuantity = 0; //substats of equipment currently equipped
		EquipmentItemData _equipmentWeapon = _mountDetail.weaponData;
		EquipmentItemData _equipmentClothes = _mountDetail.clothesData;
		EquipmentItemData _equipmentJewelry = _mountDetail.jewelryData;
		if (_equipmentWeapon != null)
		{
			_equipmentEquipmentQuantity++;
			_equipmentSubstatsQuantity += _equipmentWeapon.substats.Count;
		}

		if (_equipmentClothes != null)
		{
			_equipmentEquipmentQuantity++;
			_equipmentSubstatsQuantity += _equipmentClothes.substats.Count;
		}

		if (_equipmentJewelry != null)
		{
			_equipmentEquipmentQuantity++;
			_equipmentSubstatsQuantity += _equipmentJewelry.substats.Count;
		}

		// Each mount level adds (levelEvolution + 3) * 10 to a base of 1000. Level 11 at evolution
		// 2 gives 1000 + 10 * 5 * 10 = 1500.
		int _percentPerPointByEvolution = _mountDetail.levelEvolution + 3;
		float _dps = 1000f + (_mountDetail.level - 1) * _percentPerPointByEvolution * 10f;
		float _subPercentByActives = 0, _subPercentByPassives = 0;
		// Each unlocked passive adds 5% per level, so level 2 adds 0.10. Each unlocked active adds
		// 3% per level.
		for (int i = 0; i < _mountDetail.passiveSkills.Count; i++)
		{
			var _passiveSkilldetail = _mountDetail.passiveSkills[i];
			if(_passiveSkilldetail.unLocked)
				_subPercentByPassives += 0.05f + (_passiveSkilldetail.level - 1) * 0.05f;
		}

		for (int i = 0; i < _mountDetail.activeSkills.Count; i++)
		{
			var _activeSkillDetail = _mountDetail.activeSkills[i];
			if(_activeSkillDetail.unLocked)
				_subPercentByActives += _activeSkillDetail.level * 0.03f;
		}

		// Each equipped piece adds 5% and each substat 2.5%. With one level-2 passive, one level-3
		// active, two pieces and three substats, 1500 * (1 + 0.10 + 0.09 + 0.10 + 0.075) = 2047.5.
		_subPercentByActives += _equipmentEquipmentQuantity * 0.05f;
		_subPercentByActives += _equipmentSubstatsQuantity * 0.025f;
		_tmpTotalDps += _dps * (1f + _subPercentByActives + _subPercentByPassives);

		if (GameSetting.gameMode == GameSetting.GameMode.test)
		{
			Debug.Log("Mount DPS:" + _dps * (1f + _subPercentByActives + _subPercentByPassives));
		}

		//PET DPS
		List<PetDetail> _petDetails = new List<PetDetail>();
		if (_petDetail1 != null)
			_petDetails.Add(_petDetail1);
		if (_petDetail2 != null)
			_petDetails.Add(_petDetail2);
		foreach (var _petDetail in _petDetails)
		{
			// Pets start at 300 plus 15 per level, and each unlocked passive adds 16.5% per level.
			// A level-5 pet with one level-1 passive gives 360 * 1.165 = 419.4.
			float _dpsPet = 300f + (_petDetail.level - 1) * 15f;
			float _subPercentByPassivesPet = 0;
			for (int i = 0; i < _petDetail.passiveSkills.Count; i++)
			{
				var _passiveSkillDetail = _petDetail.passiveSkills[i];
				if(_passiveSkillDetail.unLocked)
				_subPercentByPassivesPet += 0.165f + (_passiveSkillDetail.level - 1) * 0.165f;
			}

			_tmpTotalDps += _dpsPet * (1f + _subPercentByPassivesPet);

			if (GameSetting.gameMode == GameSetting.GameMode.test)
			{
				Debug.Log("Pet DPS:" + _dpsPet * (1f + _subPercentByPassivesPet));
			}
		}

		if (GameSetting.gameMode == GameSetting.GameMode.test)
		{
			Debug.Log("Total DPS:" + _tmpTotalDps);
		}

		return _tmpTotalDps;
	}

	#endregion
}
