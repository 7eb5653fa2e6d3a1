/*
 * Runs one group of enemy waves from a pooled leader object, which is configured once, starts
 * summoning when asked, and despawns itself when the group is done. One of the Install methods
 * first sets the pattern type and builds listWaveCanSummon, plus an ordered queue of indices for
 * monster patterns. SetUpCreateWave then starts the coroutine for that pattern. The coroutine
 * spawns each wave from the "Waves" pool, runs it and counts it in waveSummoned. Each wave's
 * OnFinished callback counts completions. Once every summoned wave has finished and nothing is
 * left to summon, SetUpFinish waits, invokes onFinished and returns this object to the
 * "WavesLeader" pool, where OnDespawned clears it for reuse.
 */
using PathologicalGames;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;

public class WaveLeaderController : MonoBehaviour
{
    /// <summary>
    /// Guards the lifecycle: SetUpCreateWave starts a coroutine only when the state is not yet
    /// createWave, and SetUpFinish acts only once, before the state becomes finish.
    /// </summary>
    public enum State
    {
        none = 0,
        createWave,
        finish,
    }

    /// <summary>
    /// Chooses both the list builder branch in SetUpListWaveCanSummon and the coroutine that
    /// SetUpCreateWave starts.
    /// </summary>
    public enum TypePattern
    {
        monster = 0,
        magicChest,
        boss,
        eventMonster,
    }

    State currentState;
    TypePattern currentTypePattern;


    /// <summary>
    /// Seconds waited between spawns in the monster, magic chest and event loops; the boss
    /// coroutine spawns once and ignores it.
    /// </summary>
    public float timeDelaySummonNextWave;
    [Header("Create Item Before Finish")]
    public GameObject basicItemCanDrop;
    /// <summary>
    /// Items scattered above the view after the last queued monster wave spawns, with a count drawn
    /// from numItemCanDrop.
    /// </summary>
    public List<ItemTypeDrop> listItemCanDrop;
    public RandomValue numItemCanDrop;
    public float timeDelayToCreateItemAtLastPatern;

    /// <summary>
    /// Candidate waves for the current pattern; the boss, magic chest and event coroutines remove
    /// entries as they spawn them, so an empty list means nothing is left to summon.
    /// </summary>
    List<WaveCanSummon> listWaveCanSummon;
    /// <summary>
    /// Spawn order for monster patterns as indices into listWaveCanSummon; an index may repeat when
    /// a wave allows several concurrent copies.
    /// </summary>
    List<int> saveIndexWaveCanSummon;
    /// <summary>
    /// dPercent is the share of totalPercent added to the boss progress bar per spawned monster
    /// wave.
    /// </summary>
    float dPercent, totalPercent;

    List<WaveController> listWaveMonster { get; set; }
    List<WaveController> listWaveMagicChest { get; set; }
    /// <summary>
    /// Read live from the current gameplay info on each access, so the boss branch always uses the
    /// active stage data.
    /// </summary>
    List<BossStageInfo> bossStageInfo
    {
        get
        {
            return GamePlayManager.instance.currentGamePlayInfo.bossStageInfo;
        }
    }

    public Action onFinished;

    [NonSerialized]
    public float lifeTimeBonus;

    /// <summary>
    /// Each Install method runs only while this is false, so a second install is ignored until
    /// OnDespawned resets it.
    /// </summary>
    bool isInstalled;

    int atkLvWave;
    /// <summary>
    /// Finish is reached when numWaveFinished catches up with waveSummoned and the pattern's queue
    /// is empty.
    /// </summary>
    int waveSummoned, numWaveFinished;

    /// <summary>
    /// currentDensity sums the Weight of spawned monster waves, and weightLimit caps the total
    /// weight the planned queue may hold.
    /// </summary>
    float weightLimit, currentDensity;

    /// <summary>
    /// Called on despawn so the pooled object can take a fresh Install; the counters and queues are
    /// reset by the Install methods themselves.
    /// </summary>
    void ResetData()
    {
        currentState = State.none;

        if (listWaveCanSummon == null)
        {
            listWaveCanSummon = new List<WaveCanSummon>();
        }
        else
        {
            listWaveCanSummon.Clear();
        }
        onFinished = null;

        isInstalled = false;
    }

    /// <summary>
    /// Sets up a single given wave to be spawned once; no weight filter and no random pick apply.
    /// </summary>
    public void InstallForWaveEventMonster(WaveController _waveController, int _lvWave, Action _onFinished = null)
    {
        if (!isInstalled)
        {
            currentState = State.none;
            currentTypePattern = TypePattern.eventMonster;
            atkLvWave = _lvWave;

            // A negative bonus makes DoActionFinish wait only one frame before calling onFinished.
            lifeTimeBonus = -1f;

            if (listWaveCanSummon == null)
            {
                listWaveCanSummon = new List<WaveCanSummon>();
            }
            else
            {
                listWaveCanSummon.Clear();
            }

            WaveCanSummon _waveCanSummon = new WaveCanSummon(_waveController, 1);
            listWaveCanSummon.Add(_waveCanSummon);

            waveSummoned = 0;
            numWaveFinished = 0;

            onFinished = _onFinished;

            isInstalled = true;
        }
    }

    /// <summary>
    /// Picks one wave at random from the given magic chest list to be spawned once.
    /// </summary>
    public void InstallForWaveMagicChest(List<WaveController> _lisWaveMonsterMagicChest, int _lvWave, Action _onFinished = null)
    {
        if (!isInstalled)
        {
            currentState = State.none;
            currentTypePattern = TypePattern.magicChest;
            atkLvWave = _lvWave;

            lifeTimeBonus = -1f;

            // The copy must come first because the magicChest branch of SetUpListWaveCanSummon
            // draws from listWaveMagicChest.
            SetListWaveMonsterMagicChestAgain(_lisWaveMonsterMagicChest);
            SetUpListWaveCanSummon();

            waveSummoned = 0;
            numWaveFinished = 0;

            onFinished = _onFinished;

            isInstalled = true;
        }
    }

    /// <summary>
    /// Draws one boss wave for the current stage through SetUpListWaveCanSummon.
    /// </summary>
    public void InstallForWaveBoss(int _lvWave, float _lifeTimeBonus, Action _onFinished = null)
    {
        if (!isInstalled)
        {
            currentState = State.none;
            currentTypePattern = TypePattern.boss;
            atkLvWave = _lvWave;

            lifeTimeBonus = _lifeTimeBonus;

            SetUpListWaveCanSummon();

            waveSummoned = 0;
            numWaveFinished = 0;

            onFinished = _onFinished;

            isInstalled = true;
        }
    }

    /// <summary>
    /// Uses the given boss wave directly instead of drawing one from bossStageInfo.
    /// </summary>
    public void InstallForInstanceWaveBoss(int _lvWave, float _lifeTimeBonus, WaveController _waveController, Action _onFinished = null)
    {
        if (!isInstalled)
        {
            currentState = State.none;
            currentTypePattern = TypePattern.boss;
            atkLvWave = _lvWave;

            lifeTimeBonus = _lifeTimeBonus;

            if (listWaveCanSummon == null)
            {
                listWaveCanSummon = new List<WaveCanSummon>();
            }
            else
            {
                listWaveCanSummon.Clear();
            }

            WaveCanSummon _waveCanSummon = new WaveCanSummon(_waveController, 1);
            listWaveCanSummon.Add(_waveCanSummon);

            waveSummoned = 0;
            numWaveFinished = 0;

            onFinished = _onFinished;

            isInstalled = true;
        }
    }

    /// <summary>
    /// Plans the whole monster queue up front by a weighted random draw that stops once no
    /// candidate fits the remaining weight budget.
    /// </summary>
    public void InstallForWaveMonster(float _weightLimit, int _lvWave, float _lifeTimeBonus, float _totalPercent, List<WaveController> _listWaveMonster, Action _onFinished = null)
    {
        if (!isInstalled)
        {
            currentState = State.none;
            currentTypePattern = TypePattern.monster;
            weightLimit = _weightLimit;
            currentDensity = 0f;
            atkLvWave = _lvWave;
            lifeTimeBonus = _lifeTimeBonus;

            totalPercent = _totalPercent;

            // With a null list, the list kept from an earlier install is reused.
            if (_listWaveMonster != null)
            {
                SetListWaveMonsterAgain(_listWaveMonster);
            }

            SetUpListWaveCanSummon();

            // Working copy for the draw; the copy can be shrunk without losing candidates from
            // listWaveCanSummon.
            List<WaveCanSummon> _tmpWaveCanSummon = new List<WaveCanSummon>();
            for (int i = 0; i < listWaveCanSummon.Count; i++)
            {
                _tmpWaveCanSummon.Add(listWaveCanSummon[i]);
            }

            saveIndexWaveCanSummon = new List<int>();

            float _tmpCurrentDensity = currentDensity;

            // Each pass adds one index to the queue; the loop ends when every candidate is used up
            // or too heavy.
            while (_tmpWaveCanSummon.Count > 0)
            {
                int _index = 0;

                float _sumAppearanceRate = 0f;
                for (int i2 = 0; i2 < _tmpWaveCanSummon.Count; i2++)
                {
                    _sumAppearanceRate += _tmpWaveCanSummon[i2].waveController.AppearanceRate;
                }

                // Cumulative pick: with rates 2, 3 and 5 the sum is 10, and a value of 4.2 passes
                // 2 but falls under 2+3=5, so index 1 is chosen; if no running sum exceeds the
                // value, index 0 stays.
                float _randomValue = UnityEngine.Random.Range(0f, _sumAppearanceRate);
                for (int i2 = 0; i2 < _tmpWaveCanSummon.Count; i2++)
                {
                    float _sumAppearanceRate2 = 0f;

                    for (int i3 = i2; i3 >= 0; i3--)
                    {
                        _sumAppearanceRate2 += _tmpWaveCanSummon[i3].waveController.AppearanceRate;
                    }

                    if (_randomValue < _sumAppearanceRate2)
                    {
                        _index = i2;
                        break;
                    }
                }

                // The index recorded is the position in listWaveCanSummon, not in the shrinking
                // copy, because the spawn coroutine reads listWaveCanSummon.
                saveIndexWaveCanSummon.Add(listWaveCanSummon.IndexOf(_tmpWaveCanSummon[_index]));
                _tmpCurrentDensity += _tmpWaveCanSummon[_index].waveController.Weight;

                // Lowers the entry's remaining allowed copies; an entry leaves the draw when none
                // remain.
                _tmpWaveCanSummon[_index].numberOfConcurrentWave--;

                if (_tmpWaveCanSummon[_index].numberOfConcurrentWave <= 0)
                {
                    _tmpWaveCanSummon.RemoveAt(_index);
                }

                // Budget prune: with a limit of 10, wave A of weight 4 allowing 2 copies and wave
                // B of weight 3, picking A then B gives density 7, leaving 3, so A's second copy
                // is dropped and the queue is A, B.
                for (int i = 0; i < _tmpWaveCanSummon.Count; i++)
                {
                    if (_tmpWaveCanSummon[i].waveController.Weight > weightLimit - _tmpCurrentDensity)
                    {
                        _tmpWaveCanSummon.RemoveAt(i);
                        i--;
                    }
                }
            }

            // Each queued wave advances the progress bar equally; for example, 30 spread over 6
            // waves gives 5 per spawn.
            dPercent = totalPercent / saveIndexWaveCanSummon.Count;

            waveSummoned = 0;
            numWaveFinished = 0;

            onFinished = _onFinished;

            isInstalled = true;
        }
    }

    /// <summary>
    /// Queues every given wave once in list order, with no weight filter and no random draw.
    /// </summary>
    public void InstallForInstanceWaveMonster(float _weightLimit, int _lvWave, float _lifeTimeBonus, float _totalPercent, List<WaveController> _listWaveMonster, Action _onFinished = null)
    {
        if (!isInstalled)
        {
            currentState = State.none;
            currentTypePattern = TypePattern.monster;
            weightLimit = _weightLimit;
            currentDensity = 0f;
            atkLvWave = _lvWave;
            lifeTimeBonus = _lifeTimeBonus;

            totalPercent = _totalPercent;

            if (_listWaveMonster != null)
            {
                SetListWaveMonsterAgain(_listWaveMonster);
            }

            if (listWaveCanSummon == null)
            {
                listWaveCanSummon = new List<WaveCanSummon>();
            }
            else
            {
                listWaveCanSummon.Clear();
            }

            WaveCanSummon _waveCanSummon = null;

            for (int i = 0; i < listWaveMonster.Count; i++)
            {
                // NumberOfConcurrentWave is stored but does not add repeat indices here.
                _waveCanSummon = new WaveCanSummon(listWaveMonster[i], listWaveMonster[i].NumberOfConcurrentWave);
                listWaveCanSummon.Add(_waveCanSummon);
            }

            saveIndexWaveCanSummon = new List<int>();
            for (int i = 0; i < listWaveCanSummon.Count; i++)
            {
                saveIndexWaveCanSummon.Add(i);
            }

            dPercent = totalPercent / saveIndexWaveCanSummon.Count;

            waveSummoned = 0;
            numWaveFinished = 0;

            onFinished = _onFinished;

            isInstalled = true;
        }
    }

    /// <summary>
    /// Copies into a new list, so later changes to the caller's list do not alter the candidates.
    /// </summary>
    void SetListWaveMonsterAgain(List<WaveController> _listWaveMonster)
    {
        if (_listWaveMonster == null) return;

        listWaveMonster = new List<WaveController>();
        for (int i = 0; i < _listWaveMonster.Count; i++)
        {
            listWaveMonster.Add(_listWaveMonster[i]);
        }
    }

    void SetListWaveMonsterMagicChestAgain(List<WaveController> _listWaveMonsterMagicChest)
    {
        if (_listWaveMonsterMagicChest == null) return;

        listWaveMagicChest = new List<WaveController>();
        for (int i = 0; i < _listWaveMonsterMagicChest.Count; i++)
        {
            listWaveMagicChest.Add(_listWaveMonsterMagicChest[i]);
        }
    }

    /// <summary>
    /// Rebuilds the candidate list for currentTypePattern.
    /// </summary>
    void SetUpListWaveCanSummon()
    {
        if (listWaveCanSummon == null)
        {
            listWaveCanSummon = new List<WaveCanSummon>();
        }
        else
        {
            listWaveCanSummon.Clear();
        }

        WaveCanSummon _waveCanSummon = null;
        switch (currentTypePattern)
        {
            case TypePattern.boss:
                {
                    // The stage index wraps over the configured boss stages; stage 7 with 3
                    // entries uses entry 1.
                    int bossPositionInStageInfo = GamePlayManager.instance.waveManager.indexStage % bossStageInfo.Count;

                    int _index = UnityEngine.Random.Range(0, bossStageInfo[bossPositionInStageInfo].listWaveBoss.Count);

                    _waveCanSummon = new WaveCanSummon(bossStageInfo[bossPositionInStageInfo].listWaveBoss[_index], 1);
                    listWaveCanSummon.Add(_waveCanSummon);
                }
                break;

            case TypePattern.monster:
                {
                    for (int i = 0; i < listWaveMonster.Count; i++)
                    {
                        // Waves heavier than the whole budget can never fit, so they are skipped.
                        if (listWaveMonster[i].Weight <= weightLimit)
                        {
                            _waveCanSummon = new WaveCanSummon(listWaveMonster[i], listWaveMonster[i].NumberOfConcurrentWave);
                            listWaveCanSummon.Add(_waveCanSummon);
                        }
                    }
                }
                break;

            case TypePattern.magicChest:
                {
                    int _index = UnityEngine.Random.Range(0, listWaveMagicChest.Count);

                    _waveCanSummon = new WaveCanSummon(listWaveMagicChest[_index], 1);
                    listWaveCanSummon.Add(_waveCanSummon);
                }
                break;
        }
    }

    /// <summary>
    /// Returns without changing state when there is no mount, so a later call can still start
    /// summoning.
    /// </summary>
    public void SetUpCreateWave()
    {
        if (!isInstalled) return;

        if (GamePlayManager.instance.playerManager.GetMount() == null) return;

        // An installed leader with no candidates can never finish through its waves, so it removes
        // itself.
        if (listWaveCanSummon == null || listWaveCanSummon.Count == 0)
        {
            Debug.LogError("listWaveCanSummon is Null >> Auto Destroy!");
            SelfDestruction();
            return;
        }

        // Prevents a second summoning coroutine while one is already running.
        if (currentState != State.createWave)
        {
            currentState = State.createWave;

            switch (currentTypePattern)
            {
                case TypePattern.boss:
                    StartCoroutine(DoActionCreatePatternWaveBoss());
                    break;
                case TypePattern.monster:
                    StartCoroutine(DoActionCreatePatternWaveMonster());
                    break;
                case TypePattern.magicChest:
                    StartCoroutine(DoActionCreatePatternWaveMagicChest());
                    break;
                case TypePattern.eventMonster:
                    StartCoroutine(DoActionCreatePatternWaveEventMonster());
                    break;
            }
        }
    }

    /// <summary>
    /// Spawns the single boss wave behind a warning sequence, with gameplay UI hidden until the
    /// warning closes.
    /// </summary>
    IEnumerator DoActionCreatePatternWaveBoss()
    {
        if (GamePlayManager.instance.btnPause != null)
        {
            GamePlayManager.instance.btnPause.Hide(true);
        }
        if (GamePlayManager.instance.fightBossProgressBar != null)
        {
            GamePlayManager.instance.fightBossProgressBar.Hide(true);
        }
        GamePlayManager.instance.collectObject.Hide(true);
        GamePlayManager.instance.mountHealthBar.Hide(true);
        if (GamePlayManager.instance.btnSkill != null)
        {
            GamePlayManager.instance.btnSkill.Hide(true);
        }

        GamePlayManager.instance.backgroundManager.SetSpeedWhenFightBoss(1f);

        if (currentState == State.createWave && listWaveCanSummon != null && listWaveCanSummon.Count > 0)
        {
            if (GamePlayManager.instance.playerManager.GetMount() == null) yield break;

            // The boss list holds exactly one entry, so the first one is always used.
            int indexPattern = 0;

            WaveController wController = PoolManager.Pools["Waves"].Spawn(listWaveCanSummon[indexPattern].waveController.transform).GetComponent<WaveController>();
            // The wave is installed before the warning shows because the warning reads the boss's
            // element and name from it.
            yield return wController.InstallMe(atkLvWave, waveSummoned);

            // Fades the current music out, plays the warning and arrival sounds, then starts a
            // random boss track and fades it in over about 2.5 seconds before the warning hides.
            AudioManager.FadeMusic(1f, 0f);

            AudioManager.PlaySound(DataAudioList.Instance.listAudioInGamePlay.bossWarning, 1f);
            GamePlayManager.instance.bossWarning.Show(wController.elementOfBoss, wController.bossName, GamePlayManager.instance.waveManager.waveHpLevel);

            yield return new WaitForSeconds(0.5f);

            AudioManager.PlaySound(DataAudioList.Instance.listAudioInGamePlay.bossComing, 1f);

            yield return new WaitForSeconds(1f);

            int indexMusic = UnityEngine.Random.Range(0, DataAudioList.Instance.listPlaybackFightBoss.Count);
            AudioManager.PlayMusic(DataAudioList.Instance.listPlaybackFightBoss[indexMusic], 1f);
            AudioManager.FadeMusic(2f, 1f);

            yield return new WaitForSeconds(1.5f);
            yield return GamePlayManager.instance.bossWarning.Hide();

            if (GamePlayManager.instance.btnPause != null)
            {
                GamePlayManager.instance.btnPause.Show();
            }
            GamePlayManager.instance.collectObject.Show();
            GamePlayManager.instance.mountHealthBar.Show();
            if (GamePlayManager.instance.btnSkill != null)
            {
                GamePlayManager.instance.btnSkill.Show();
            }

            wController.Run();

            // The callback is attached after Run, so it counts only completions reported after
            // this point.
            wController.OnFinished = (obj) =>
            {
                numWaveFinished++;
                if (numWaveFinished >= waveSummoned)
                {
                    if (listWaveCanSummon == null || listWaveCanSummon.Count == 0)
                    {
                        if (GameSetting.gameMode == GameSetting.GameMode.test)
                        {
                            Debug.Log("Finish Wave Boss Leader!");
                        }

                        SetUpFinish();
                    }
                }
            };

            waveSummoned++;

            // Emptying the list marks that nothing remains to summon, which the callback requires
            // before finishing.
            listWaveCanSummon.RemoveAt(indexPattern);
        }

        yield return null;
    }

    /// <summary>
    /// Walks the planned queue from the front, spawning one wave per pass with
    /// timeDelaySummonNextWave seconds between spawns.
    /// </summary>
    IEnumerator DoActionCreatePatternWaveMonster()
    {
        while (currentState == State.createWave && saveIndexWaveCanSummon != null && saveIndexWaveCanSummon.Count > 0)
        {
            if (GamePlayManager.instance.playerManager.GetMount() == null) yield break;

            // The queue holds indices into listWaveCanSummon, so the same entry can be spawned
            // more than once.
            int indexPattern = saveIndexWaveCanSummon[0];

            WaveController wController = PoolManager.Pools["Waves"].Spawn(listWaveCanSummon[indexPattern].waveController.transform).GetComponent<WaveController>();

            yield return wController.InstallMe(atkLvWave, waveSummoned);

            wController.Run();

            wController.OnFinished = (obj) =>
            {
                numWaveFinished++;
                if (numWaveFinished >= waveSummoned)
                {
                    // A wave that finishes early while later ones are still queued does not end
                    // the leader.
                    if (saveIndexWaveCanSummon == null || saveIndexWaveCanSummon.Count == 0)
                    {
                        if (GameSetting.gameMode == GameSetting.GameMode.test)
                        {
                            Debug.Log("Finish Wave Monster Leader!");
                        }

                        SetUpFinish();
                    }
                }
            };

            waveSummoned++;

            currentDensity += listWaveCanSummon[indexPattern].waveController.Weight;

            // The index leaves the queue only after spawning, so a break on a missing mount keeps
            // it queued.
            saveIndexWaveCanSummon.RemoveAt(0);

            if (GamePlayManager.instance.fightBossProgressBar != null)
            {
                GamePlayManager.instance.fightBossProgressBar.AddProgress(dPercent);
            }

            // The last spawn schedules the reward drops, delayed by
            // timeDelayToCreateItemAtLastPatern.
            if (saveIndexWaveCanSummon.Count == 0)
            {
                if (listItemCanDrop != null && listItemCanDrop.Count > 0)
                {
                    Vector3 posCreateItem = Camera.main.transform.position;
                    // Places items above the top of the visible scene: the camera height plus half
                    // the scene height plus 1.5.
                    posCreateItem.y += Constant.sizeOfSceneGamePlay.y / 2f + 1.5f;

                    // Unity's int Range excludes the upper bound, so min 2 and max 5 yield 2 to 4
                    // items.
                    int numItemDrop = UnityEngine.Random.Range((int)numItemCanDrop.min, (int)numItemCanDrop.max);

                    GamePlayManager.instance.itemManager.CreateItemsAfterTimeDelay(
                        listItemCanDrop,
                        numItemDrop,
                        posCreateItem,
                        1,
                        timeDelayToCreateItemAtLastPatern,
                        new RandomValue(-2f, 2f),
                        new RandomValue(-3f, 3f)
                    );
                }

                if (basicItemCanDrop != null)
                {
                    Vector3 posCreateItem = Camera.main.transform.position;
                    posCreateItem.y += Constant.sizeOfSceneGamePlay.y / 2f + 0.5f;

                    GamePlayManager.instance.itemManager.CreateItemAfterTimeDelay(
                        basicItemCanDrop,
                        posCreateItem,
                        1,
                        timeDelayToCreateItemAtLastPatern,
                        new RandomValue(-2f, 2f)
                    );
                }

            }

            yield return Yielders.Get(timeDelaySummonNextWave);
        }

        yield return null;
    }

    /// <summary>
    /// Spawns the candidates in random order, removing each one it spawns, until the list is empty.
    /// </summary>
    IEnumerator DoActionCreatePatternWaveMagicChest()
    {
        while (currentState == State.createWave && listWaveCanSummon != null && listWaveCanSummon.Count > 0)
        {
            if (GamePlayManager.instance.playerManager.GetMount() == null) yield break;

            int indexPattern = UnityEngine.Random.Range(0, listWaveCanSummon.Count);

            WaveController wController = PoolManager.Pools["Waves"].Spawn(listWaveCanSummon[indexPattern].waveController.transform).GetComponent<WaveController>();

            // Passes a fixed 10 as the second install argument where the monster and boss patterns
            // pass waveSummoned.
            yield return wController.InstallMe(atkLvWave, 10);

            wController.Run();

            wController.OnFinished = (obj) =>
            {
                numWaveFinished++;

                if (numWaveFinished >= waveSummoned)
                {
                    if (listWaveCanSummon == null || listWaveCanSummon.Count == 0)
                    {
                        if (GameSetting.gameMode == GameSetting.GameMode.test)
                        {
                            Debug.Log("Finish Wave MagicChest Leader!");
                        }

                        SetUpFinish();
                    }
                }
            };

            waveSummoned++;

            listWaveCanSummon.RemoveAt(indexPattern);

            yield return Yielders.Get(timeDelaySummonNextWave);
        }

        yield return null;
    }

    /// <summary>
    /// Works like the magic chest loop, spawning random remaining entries until none are left.
    /// </summary>
    IEnumerator DoActionCreatePatternWaveEventMonster()
    {
        while (currentState == State.createWave && listWaveCanSummon != null && listWaveCanSummon.Count > 0)
        {
            if (GamePlayManager.instance.playerManager.GetMount() == null) yield break;

            int indexPattern = UnityEngine.Random.Range(0, listWaveCanSummon.Count);

            WaveController wController = PoolManager.Pools["Waves"].Spawn(listWaveCanSummon[indexPattern].waveController.transform).GetComponent<WaveController>();

            yield return wController.InstallMe(atkLvWave, 10);

            wController.Run();

            wController.OnFinished = (obj) =>
            {
                numWaveFinished++;

                if (numWaveFinished >= waveSummoned)
                {
                    if (listWaveCanSummon == null || listWaveCanSummon.Count == 0)
                    {
                        if (GameSetting.gameMode == GameSetting.GameMode.test)
                        {
                            Debug.Log("Finish Wave Event Leader!");
                        }

                        SetUpFinish();
                    }
                }
            };

            waveSummoned++;

            listWaveCanSummon.RemoveAt(indexPattern);

            yield return Yielders.Get(timeDelaySummonNextWave);
        }

        yield return null;
    }

    /// <summary>
    /// The state check makes repeated calls, such as from several wave callbacks, harmless.
    /// </summary>
    public void SetUpFinish()
    {
        if (!isInstalled) return;

        if (currentState != State.finish)
        {
            currentState = State.finish;

            // Stops any summoning loop so no new waves spawn once finishing has begun.
            StopAllCoroutines();
            StartCoroutine(DoActionFinish());
        }
    }

    IEnumerator DoActionFinish()
    {
        if (currentState != State.finish) yield break;

        // Gives the player lifeTimeBonus seconds before the completion callback fires.
        if (lifeTimeBonus > 0f)
        {
            yield return Yielders.Get(lifeTimeBonus);

        }
        else
        {
            yield return null;
        }

        if (onFinished != null)
            onFinished();

        // Despawning triggers OnDespawned, which clears onFinished, so the callback is invoked
        // first.
        SelfDestruction();
    }

    public void SelfDestruction()
    {
        // An inactive object is treated as already despawned, which prevents a second despawn.
        if (!gameObject.activeSelf) return;

        PoolManager.Pools["WavesLeader"].Despawn(gameObject.transform);
    }

    void OnSpawned()
    {
    }

    /// <summary>
    /// Resets the state so the pooled instance can be installed again.
    /// </summary>
    void OnDespawned()
    {
        ResetData();
    }
}
