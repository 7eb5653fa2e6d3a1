/*
 * Coroutine helpers that preview what a stage will spawn, reading the assigned WaveManager and the
 * GamePlayManager singleton. One routine rolls a random list of WaveControllers for each wave up
 * to the boss wave. Two others turn that list into counts of waves and of monster prefabs, keeping
 * the largest count seen in any single wave. Further routines gather magic-chest, event and boss
 * waves. Each routine delivers its result through a callback after a final one-frame yield, so
 * callers read results there and not from the returned Coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UtilityForWaveManager : MonoBehaviour {
	public WaveManager waveManager;

	/// <summary>
	/// Real time at which the current time slice began, shared by Start1FrameTest and
	/// Check1FrameElapsed.
	/// </summary>
	private float lastTime;
	/// <summary>
	/// Slice length in seconds (about 4.2 ms) that Check1FrameElapsed lets pass before telling the
	/// caller to yield.
	/// </summary>
	private float tick = 0.004166667f;

	#region get Info to Test
	/// <summary>
	/// Runs on this component, so the coroutine stops if this GameObject is deactivated or
	/// destroyed before the callback fires.
	/// </summary>
	public Coroutine GetListWaveMonsterInfoInStage(
		int _indexStage,
		int _indexWave,
		float _weightLimitShiftRate,
		List<WaveController> _listWaveMonsterCanBeCreated,
		System.Action<List<WaveMonsterInfo>> _result)
	{
		return StartCoroutine(DoActionGetListWaveMonsterInfoInStage(_indexStage, _indexWave, _weightLimitShiftRate, _listWaveMonsterCanBeCreated, _result));
	}

	private IEnumerator DoActionGetListWaveMonsterInfoInStage(
		int _indexStage,
		int _indexWave,
		float _weightLimitShiftRate,
		List<WaveController> _listWaveMonsterCanBeCreated,
		System.Action<List<WaveMonsterInfo>> _result)
	{
		List<WaveMonsterInfo> _listWaveMonsterInfo = new List<WaveMonsterInfo>();

		int _indexWaveToFightBoss = waveManager.indexWaveToFightBoss;
		int _startIndexWave = _indexWave;
		float _startWeightLimitShiftRate = _weightLimitShiftRate;

		int _totalWave = _indexWaveToFightBoss - _startIndexWave;

		// Covers each wave after _indexWave up to and including indexWaveToFightBoss. For example,
		// _indexWave 3 with boss index 6 gives entries for waves 4, 5 and 6, and there are none
		// when _indexWave is already at or past the boss index.
		while(_startIndexWave < _indexWaveToFightBoss) {
			_startIndexWave += 1;
			// The limit uses the rate from before the increment, so a start rate of 0.8 gives 0.8,
			// 0.9, 1.0, 1.0 for successive waves, capped at 1.
			float _weightLimit = waveManager.GetWeightLimit(_startIndexWave, _startWeightLimitShiftRate);
			_startWeightLimitShiftRate += 0.1f;
			if(_startWeightLimitShiftRate > 1f) {
				_startWeightLimitShiftRate = 1f;
			}

			List<WaveCanSummon> _listWaveCanSummon = new List<WaveCanSummon>();
			WaveCanSummon _tmpWaveCanSummon = null;
			// Candidates are the waves whose Weight fits under this wave's limit, each carrying
			// its own int copy of NumberOfConcurrentWave as its remaining picks.
			for(int i = 0; i < _listWaveMonsterCanBeCreated.Count; i++) {
				if(_listWaveMonsterCanBeCreated[i].Weight <= _weightLimit) {
					_tmpWaveCanSummon = new WaveCanSummon(_listWaveMonsterCanBeCreated[i], _listWaveMonsterCanBeCreated[i].NumberOfConcurrentWave);
					_listWaveCanSummon.Add(_tmpWaveCanSummon);
				}
			}

			// The working list shrinks as candidates run out of picks or stop fitting. It holds
			// the same WaveCanSummon objects as _listWaveCanSummon, so decrements made here show
			// there too.
			List<WaveCanSummon> _saveListWaveCanSummon = new List<WaveCanSummon>();
			for(int i = 0; i < _listWaveCanSummon.Count; i++) {
				_saveListWaveCanSummon.Add(_listWaveCanSummon[i]);
			}
			

			float _tmpCurrentDensity = 0;
			int _numberOfTankWave = 0;
			int _indexPattern = 0;
			List<int> _saveIndexWaveCanSummon = new List<int>();

			// Each pick adds its Weight to the running density, and the loop ends once every
			// leftover candidate has used up its picks or is heavier than the limit minus the
			// density.
			while(_saveListWaveCanSummon.Count > 0) {
				_indexPattern = 0;
				float _tmpTotalWeight = 0f;
				for(int i = 0; i < _saveListWaveCanSummon.Count; i++) {
					_tmpTotalWeight += _saveListWaveCanSummon[i].waveController.AppearanceRate;
				}
				// Roulette selection weighted by AppearanceRate: with rates 2, 3 and 5 (total 10),
				// a roll of 4 passes the running sum 2, stops at 5 and picks index 1.
				float _rdTyLe = Random.Range(0, _tmpTotalWeight);
				for(int i = 0; i < _saveListWaveCanSummon.Count; i++) {
					float _tmp = 0f;
					for(int j = i; j >= 0; j--) {
						_tmp += _saveListWaveCanSummon[j].waveController.AppearanceRate;
					}
					if(_rdTyLe < _tmp) {
						_indexPattern = i;
						break;
					}
				}

				// Records the position in the full candidate list, because positions in the
				// working list change as entries are removed.
				_saveIndexWaveCanSummon.Add(_listWaveCanSummon.IndexOf(_saveListWaveCanSummon[_indexPattern])) ;

				_tmpCurrentDensity += _saveListWaveCanSummon[_indexPattern].waveController.Weight;
				_saveListWaveCanSummon[_indexPattern].numberOfConcurrentWave -= 1;
				if(_saveListWaveCanSummon[_indexPattern].numberOfConcurrentWave <= 0) {
					_saveListWaveCanSummon.RemoveAt(_indexPattern);
				}
				// Drops candidates that no longer fit. With limit 10 and weights 4 and 7, picking
				// 7 leaves 3, so both are removed and the wave gets one entry. The i-- stops the
				// loop from skipping the element that shifts into the removed slot.
				for(int i = 0; i < _saveListWaveCanSummon.Count; i++) {
					if(_saveListWaveCanSummon[i].waveController.Weight > (_weightLimit - _tmpCurrentDensity)) {
						_saveListWaveCanSummon.RemoveAt(i);
						i--;
					}
				}
			}

			// Rebuilds the picks as WaveController references, in the order rolled and with
			// repeats.
			WaveMonsterInfo _tmpWaveMonsterInfo = new WaveMonsterInfo();
			_tmpWaveMonsterInfo.indexWave = _startIndexWave;
			_tmpWaveMonsterInfo.listWaveMonster = new List<WaveController>();
			for(int i = 0; i < _saveIndexWaveCanSummon.Count; i++) {
				_indexPattern = _saveIndexWaveCanSummon[i];
				_tmpWaveMonsterInfo.listWaveMonster.Add(_listWaveCanSummon[_indexPattern].waveController);
			}
			
			_listWaveMonsterInfo.Add(_tmpWaveMonsterInfo);
		}
		// All rolling happens in the first frame, and this single yield only defers the callback
		// to the next frame.
		yield return null;

		if(_result != null) {
			_result(_listWaveMonsterInfo);
		}
	}

	/// <summary>
	/// Counts, for each WaveController, the highest number of copies used within any single wave of
	/// the list; a null list yields an empty dictionary.
	/// </summary>
	public Coroutine GetListWaveMonsterFromListWaveMonsterInfo(
		List<WaveMonsterInfo> _listWaveMonsterInfo,
		System.Action<Dictionary<WaveController, int>> _result)
	{
		return StartCoroutine(DoActionGetListWaveMonsterFromListWaveMonsterInfo(_listWaveMonsterInfo, _result));
	}

	private IEnumerator DoActionGetListWaveMonsterFromListWaveMonsterInfo(
		List<WaveMonsterInfo> _listWaveMonsterInfo,
		System.Action<Dictionary<WaveController, int>> _result)
	{
		Dictionary<WaveController, int> _dictionaryWave = new Dictionary<WaveController, int>();

		if(_listWaveMonsterInfo != null) {
			for(int i = 0; i < _listWaveMonsterInfo.Count; i++) {
				Dictionary<WaveController, int> _dictionarySubWave = new Dictionary<WaveController, int>();

				for(int j = 0; j < _listWaveMonsterInfo[i].listWaveMonster.Count; j++) {
					WaveController _tmpWave = _listWaveMonsterInfo[i].listWaveMonster[j];
					if(!_dictionarySubWave.ContainsKey(_tmpWave)) {
						_dictionarySubWave.Add(_tmpWave, 1);
					} else {
						_dictionarySubWave[_tmpWave] += 1;
					}

					// Expands one level of nesting: entries pooled as "Waves" whose prefab has a
					// WaveController are counted once per occurrence of the parent, and deeper
					// nesting is not followed.
					for(int k = 0; k < _tmpWave.monsters.Count; k++) {
						if(_tmpWave.monsters[k].prefabPoolName.Equals("Waves")) {
							WaveController _tmpSubWaveController = _tmpWave.monsters[k].prefab.GetComponent<WaveController>();
							if(_tmpSubWaveController != null) {
								if(!_dictionarySubWave.ContainsKey(_tmpSubWaveController)) {
									_dictionarySubWave.Add(_tmpSubWaveController, 1);
								} else {
									_dictionarySubWave[_tmpSubWaveController] += 1;
								}
							}
						}
					}
				}

				// Merges by maximum, not sum: a wave used 2 times in wave 4 and 3 times in wave 5
				// ends with 3.
				foreach (KeyValuePair<WaveController, int> _wave in _dictionarySubWave) {
					if(!_dictionaryWave.ContainsKey(_wave.Key)) {
						_dictionaryWave.Add(_wave.Key, _wave.Value);
					} else if(_dictionaryWave[_wave.Key] < _wave.Value) {
						_dictionaryWave[_wave.Key] = _wave.Value;
					}
				}
			}
		}

		yield return null;

		if(_result != null) {
			_result(_dictionaryWave);
		}
	}

	/// <summary>
	/// Counts monster prefabs per wave, resolving each holder at that wave's HP level for
	/// _totalTeamPower, and spreads the work across frames.
	/// </summary>
	public Coroutine GetListMonsterPrefabFromListWaveMonsterInfo(
		List<WaveMonsterInfo> _listWaveMonsterInfo,
		float _totalTeamPower,
		System.Action<Dictionary<GameObject, int>> _result)
	{
		return StartCoroutine(DoActionGetListMonsterPrefabFromListWaveMonsterInfo(_listWaveMonsterInfo, _totalTeamPower, _result));
	}

	private void Start1FrameTest() {
		lastTime = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Returns true and restarts the slice once more than tick seconds of real time have passed.
	/// Every caller shares lastTime, so a call from outside also restarts the slice.
	/// </summary>
	public bool Check1FrameElapsed() {
		if(Time.realtimeSinceStartup - lastTime > tick) {
			lastTime = Time.realtimeSinceStartup;
			return true;
		}
		return false;
	}

	private IEnumerator DoActionGetListMonsterPrefabFromListWaveMonsterInfo(
		List<WaveMonsterInfo> _listWaveMonsterInfo,
		float _totalTeamPower,
		System.Action<Dictionary<GameObject, int>> _result)
	{
		Dictionary<GameObject, int> _dictionaryMonster = new Dictionary<GameObject, int>();

		if(_listWaveMonsterInfo != null) {
			int _waveHpLevel = 0;

			for(int i = 0; i < _listWaveMonsterInfo.Count; i++) {
				// The HP level depends on both the wave index and _totalTeamPower, so one holder
				// prefab can resolve to different monster prefabs in different waves.
				_waveHpLevel = GamePlayManager.instance.currentGamePlayInfo.GetWaveHpLevelInWaveManager(_listWaveMonsterInfo[i].indexWave, _totalTeamPower);

				Dictionary<GameObject, int> _dictionarySubMonster = new Dictionary<GameObject, int>();
				Start1FrameTest();

				for(int j = 0; j < _listWaveMonsterInfo[i].listWaveMonster.Count; j++) {
					for(int m = 0; m < _listWaveMonsterInfo[i].listWaveMonster[j].monsters.Count; m++) {
						if(_listWaveMonsterInfo[i].listWaveMonster[j].monsters[m].prefabPoolName.Equals("Monsters")) {
							GameObject _prefab = _listWaveMonsterInfo[i].listWaveMonster[j].monsters[m].prefab;

							MonsterHolderController _tmpMonsterHolderController = _prefab.GetComponent<MonsterHolderController>();
							// Yields whenever the slice has run out, before the holder lookup; the
							// nested-wave branch below checks only after a holder lookup.
							if(Check1FrameElapsed()) {yield return null;}
							if(_tmpMonsterHolderController != null) {
								_prefab = _tmpMonsterHolderController.GetPrefabMonster(_waveHpLevel);
							}

							if(!_dictionarySubMonster.ContainsKey(_prefab)) {
								_dictionarySubMonster.Add(_prefab, 1);
							} else {
								_dictionarySubMonster[_prefab] += 1;
							}
						} else if(_listWaveMonsterInfo[i].listWaveMonster[j].monsters[m].prefabPoolName.Equals("Waves")) {
							WaveController _subWaveController = _listWaveMonsterInfo[i].listWaveMonster[j].monsters[m].prefab.GetComponent<WaveController>();
							if(_subWaveController != null) {
								for(int n = 0; n < _subWaveController.monsters.Count; n++) {
									if(_subWaveController.monsters[n].prefabPoolName.Equals("Monsters")) {
										GameObject _subPrefab = _subWaveController.monsters[n].prefab;

										MonsterHolderController _tmpSubMonsterHolderController = _subPrefab.GetComponent<MonsterHolderController>();
										if(_tmpSubMonsterHolderController != null) {
											_subPrefab = _tmpSubMonsterHolderController.GetPrefabMonster(_waveHpLevel);
											if(Check1FrameElapsed()) {yield return null;}
										}

										if(!_dictionarySubMonster.ContainsKey(_subPrefab)) {
											_dictionarySubMonster.Add(_subPrefab, 1);
										} else {
											_dictionarySubMonster[_subPrefab] += 1;
										}
									} else if(GameSetting.isTestMode) {
										Debug.LogError("SetUp Tao lao: " + _listWaveMonsterInfo[i].listWaveMonster[j].name);
									}
								}
							} else if(GameSetting.isTestMode) {
								Debug.LogError("Xem Lai phan nay >>>>>>>>>> " + _listWaveMonsterInfo[i].listWaveMonster[j].name + " ---- " + _listWaveMonsterInfo[i].listWaveMonster[j].monsters[m]);
							}
						}
					}
				}

				// Uses the same max merge, so a prefab needed 4 times in one wave and 2 in another
				// ends with 4.
				foreach (KeyValuePair<GameObject, int> _monster in _dictionarySubMonster) {
					if(!_dictionaryMonster.ContainsKey(_monster.Key)) {
						_dictionaryMonster.Add(_monster.Key, _monster.Value);
					} else if(_dictionaryMonster[_monster.Key] < _monster.Value) {
						_dictionaryMonster[_monster.Key] = _monster.Value;
					}
				}
			}
		}

		yield return null;

		if(_result != null) {
			_result(_dictionaryMonster);
		}
	}

	/// <summary>
	/// Both lists stay empty when canSummonMagicChest is false.
	/// </summary>
	public Coroutine GetListWaveAndPrefabMonsterMagicChestInStage(
		System.Action<List<WaveController>, List<GameObject>> _result)
	{
		return StartCoroutine(DoActionGetListWaveMonsterMagicChestInStage(_result));
	}

	private IEnumerator DoActionGetListWaveMonsterMagicChestInStage(
		System.Action<List<WaveController>, List<GameObject>> _result)
	{
		List<WaveController> _listWave = new List<WaveController>();
		List<GameObject> _listMonster = new List<GameObject>();

		if(GamePlayManager.instance.currentGamePlayInfo.canSummonMagicChest) {
			int _countWave = GamePlayManager.instance.currentGamePlayInfo.numWaveMagicChest;
			// Each load request is awaited before the next starts, so waves load one after another
			// in path order.
			for(int i = 0; i < _countWave; i++) {
				ResourceRequest _loadWave = Resources.LoadAsync<WaveController>(GamePlayManager.instance.currentGamePlayInfo.pathsWaveMagicChest[i]);
				yield return _loadWave;
				_listWave.Add((WaveController)_loadWave.asset);
			}

			// Prefabs are taken as stored, without MonsterHolderController resolution, and repeats
			// within or across waves are kept.
			for(int i = 0; i < _listWave.Count; i++) {
				for(int j = 0; j < _listWave[i].monsters.Count; j++) {
					if(_listWave[i].monsters[j].prefabPoolName.Equals("Monsters")) {
						GameObject _prefab = _listWave[i].monsters[j].prefab;
						_listMonster.Add(_prefab);
					}
				}
			}
		}

		yield return null;

		if(_result != null) {
			_result(_listWave, _listMonster);
		}
	}

	/// <summary>
	/// Returns the summonable event wave infos, their WaveControllers at matching indices, and the
	/// prefabs of all their "Monsters" entries.
	/// </summary>
	public Coroutine GetListWaveEventMonsterInStage(
		System.Action<List<WaveEventInfo>, List<WaveController>, List<GameObject>> _result)
	{
		return StartCoroutine(DoActionGetListWaveEventMonsterInStage(_result));
	}

	private IEnumerator DoActionGetListWaveEventMonsterInStage(
		System.Action<List<WaveEventInfo>, List<WaveController>, List<GameObject>> _result)
	{
		List<WaveEventInfo> _listWaveInfo = new List<WaveEventInfo>();
		List<WaveController> _listWave = new List<WaveController>();
		List<GameObject> _listMonster = new List<GameObject>();

		WaveEventInfo _waveInfo = null;
		WaveController _waveController = null;
		GameObject _prefabMonster = null;

		// Without an event manager reporting a special-monster summon event, the callback receives
		// three empty lists.
		if(GamePlayManager.instance.eventManager != null && GamePlayManager.instance.eventManager.haveEventSummonSpecialMonster) {
			for(int i = 0; i < GamePlayManager.instance.eventManager.eventSummonSpecialMonsterManager.listWaveEventMonster.Count; i++) {
				if(GamePlayManager.instance.eventManager.eventSummonSpecialMonsterManager.listWaveEventMonster[i].canSummon) {
					_waveInfo = GamePlayManager.instance.eventManager.eventSummonSpecialMonsterManager.listWaveEventMonster[i];
					_waveController = _waveInfo.currentWaveController;

					// Yields one frame for each summonable event wave before recording it.
					yield return null;

					_listWaveInfo.Add(_waveInfo);
					_listWave.Add(_waveController);

					for(int j = 0; j < _waveController.monsters.Count; j++) {
						if(_waveController.monsters[j].prefabPoolName.Equals("Monsters")) {
							_prefabMonster = _waveController.monsters[j].prefab;
							_listMonster.Add(_prefabMonster);
						}
					}
				}
			}
		}

		yield return null;

		if(_result != null) {
			_result(_listWaveInfo, _listWave, _listMonster);
		}
	}

	/// <summary>
	/// Both results are null when bosses cannot be summoned or no boss info exists.
	/// </summary>
	public Coroutine GetWaveAndPrefabBossInStage(
		int _indexStage,
		System.Action<WaveController, GameObject> _result)
	{
		return StartCoroutine(DoActionGetWaveAndPrefabBossInStage(_indexStage, _result));
	}

	private IEnumerator DoActionGetWaveAndPrefabBossInStage(
		int _indexStage,
		System.Action<WaveController, GameObject> _result)
	{
		WaveController _wave = null;
		GameObject _prefab = null;

		if(GamePlayManager.instance.currentGamePlayInfo.canSummonBoss) {
			List<BossStageInfo> _bossStageInfo = GamePlayManager.instance.currentGamePlayInfo.bossStageInfo;
			if(_bossStageInfo != null && _bossStageInfo.Count > 0) {
				// Stage indices wrap around the boss table: with 3 entries, stage 7 uses entry 1.
				int _indexStageBoss = _indexStage % _bossStageInfo.Count;

				// Integer Random.Range excludes its upper bound, so the index runs from 0 to
				// countWaveBoss - 1; countWaveBoss must not exceed the length of pathsWaveBoss.
				int _tmpIndexBoss = Random.Range(0, _bossStageInfo[_indexStageBoss].countWaveBoss);
				ResourceRequest _loadWaveBoss = Resources.LoadAsync<WaveController>(_bossStageInfo[_indexStageBoss].pathsWaveBoss[_tmpIndexBoss]);
				yield return _loadWaveBoss;
				_wave = (WaveController)_loadWaveBoss.asset;
				_prefab = _wave.monsters[0].prefab;
			}
		}

		yield return null;

		if(_result != null) {
			_result(_wave, _prefab);
		}
	}
	#endregion
}
