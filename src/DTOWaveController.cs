/*
 * Runs a timed wave: it installs a time-sorted list of monster entries, either all at once or
 * spread over frames, and on Run releases each entry once its scheduled time has passed. A flagged
 * entry can hold the schedule until a child finishes. Child waves from the "Waves" pool are
 * installed recursively through InstallMe and scheduled like monsters, since the class itself
 * implements IWaveController. When the finished count reaches the scheduled count, the wave
 * notifies its parent and despawns or deactivates. Install or InstallMe must run before Run,
 * because scheduling and Retreat read lists those methods create.
 */
using PathologicalGames;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WaveController : MonoBehaviour, IWaveController
{
    //=============================
    //Endless
    [SerializeField]
    [Header("Endless Mode")]
    private float weight;

    [SerializeField]
    private float appearanceRate;

    public float Weight
    {
        get
        {
            return weight;
        }
    }

    public float AppearanceRate
    {
        get
        {
            return appearanceRate;
        }
    }

    [SerializeField]
    private int numberOfConcurrentWave = 10;

    public int NumberOfConcurrentWave
    {
        get
        {
            return numberOfConcurrentWave;
        }
    }

    [SerializeField]
    private int level = 1;

    public int Level
    {
        get
        {
            return level;
        }
    }

    /// <summary>
    /// A parent wave's SpawnMonster assigns its OnRunningMonsterFinished here; SelfDestroy invokes
    /// it once and then clears it.
    /// </summary>
    Action<IWaveController> onFinished;
    public Action<IWaveController> OnFinished
    {
        get
        {
            return onFinished;
        }
        set
        {
            onFinished = value;
        }
    }
    //=============================
    //Story
    public float SelfDestructionTime;
    [Header("Story Mode")]
    public ActivatorController activator;
    public Action<WaveController> OnActivatorBecomeVisible;

    public bool waitUntilFinish;

    [Header("All Mode")]
    public WaveType waveType;
    public List<WaveContainer> monsters;

    public bool linkNextMonster;

    public TransformsPositionRandomizer positionRandomizer;
    /// <summary>
    /// This is the schedule built during install, in time order; SpawnMonster walks it by index.
    /// </summary>
    protected List<SpawnedMonster> spawnedMonsters;

    /// <summary>
    /// This is set when a waitUntilThisWaveFinish entry starts and cleared when any child finishes,
    /// not necessarily that entry.
    /// </summary>
    private bool isPaused;

    protected List<IWaveController> runningMonsters;
    protected List<IWaveController> finishedMonsters;
    string _bossName;
    public string bossName
    {
        get
        {
            return _bossName;
        }
    }
    ICharacterController.Element _elementOfBoss;
    public ICharacterController.Element elementOfBoss
    {
        get
        {
            return _elementOfBoss;
        }
    }
    void Awake()
    {
        if (activator != null)
        {
            // The lambda reads OnActivatorBecomeVisible when it fires, so subscribers added after
            // Awake are still called.
            activator.onBecameVisible = () =>
            {
                if (OnActivatorBecomeVisible != null)
                {
                    OnActivatorBecomeVisible(this);
                }
            };
        }
    }
    public virtual void Install(int level, int index)
    {
        // The lists are cleared rather than replaced, so a pooled controller can be reinstalled
        // without keeping the previous run's children.
        if (spawnedMonsters == null)
        {
            spawnedMonsters = new List<SpawnedMonster>();
        }
        else
        {
            spawnedMonsters.Clear();
        }

        if (runningMonsters == null)
        {
            runningMonsters = new List<IWaveController>();
        }
        else
        {
            runningMonsters.Clear();
        }

        if (finishedMonsters == null)
        {
            finishedMonsters = new List<IWaveController>();
        }
        else
        {
            finishedMonsters.Clear();
        }

        activator.gameObject.SetActive(true);
        _bossName = string.Empty;
        _elementOfBoss = ICharacterController.Element.unknown;
        if (monsters != null)
        {
            // List.Sort is not stable, so entries with equal times may change their relative
            // order.
            monsters.Sort((a, b) => a.time.CompareTo(b.time));

            IMonsterController lastMonster = null;
            for (int i = 0; i < monsters.Count; i++)
            {
                Transform monsterGo = monsters[i].CreateMonster();


                // For example, with index 2 and i 3, a "Monsters" entry gets 230, while any other
                // pool gets (2+3)*10 = 50.
                int sortinOrder = 0;
                if (monsters[i].prefabPoolName.Equals("Monsters"))
                {
                    sortinOrder = index * 100 + i * 10;
                }
                else {
                    sortinOrder = ( index + i) * 10;
                }

                IWaveController monster = monsters[i].InstallMonster(level, sortinOrder, monsterGo.gameObject);
                spawnedMonsters.Add(new SpawnedMonster(monsters[i].time, monster, monsters[i].waitUntilThisWaveFinish));

                if (linkNextMonster)
                {
                    // If a child is not an IMonsterController, the cast yields null, so the
                    // previous monster is linked to null and the chain restarts at the next entry.
                    IMonsterController _monster = monster as IMonsterController;
                    if (lastMonster != null)
                    {
                        lastMonster.SetNextMonster(_monster);
                    }
                    lastMonster = _monster;
                }

                // When several boss entries exist, the last one in time order supplies the name
                // and element.
                if (monsters[i].prefabPoolName.Equals("Bosses"))
                {
                    IBossController _bossController = monsterGo.GetComponent<IBossController>();
                    _bossName = _bossController.myName;
                    _elementOfBoss = _bossController.element;
                }
            }
        }
    }
    /// <summary>
    /// It returns the coroutine so a caller, such as a parent wave, can yield until the whole
    /// install has finished.
    /// </summary>
    public Coroutine InstallMe(int level, int index)
    {
        return StartCoroutine(DoActionInstallMe(level, index));
    }
    IEnumerator DoActionInstallMe(int level,int index)
    {
        if (spawnedMonsters == null)
        {
            spawnedMonsters = new List<SpawnedMonster>();
        }
        else
        {
            spawnedMonsters.Clear();
        }

        if (runningMonsters == null)
        {
            runningMonsters = new List<IWaveController>();
        }
        else
        {
            runningMonsters.Clear();
        }

        if (finishedMonsters == null)
        {
            finishedMonsters = new List<IWaveController>();
        }
        else
        {
            finishedMonsters.Clear();
        }

        activator.gameObject.SetActive(true);
        _bossName = string.Empty;
        _elementOfBoss = ICharacterController.Element.unknown;
        if (monsters != null)
        {
            monsters.Sort((a, b) => a.time.CompareTo(b.time));

            IMonsterController lastMonster = null;
            for (int i = 0; i < monsters.Count; i++)
            {
                Transform monsterGo = monsters[i].CreateMonster();

                // Yielding after each creation spreads the instantiation work over frames.
                yield return null;

                int sortinOrder = 0;
                if (monsters[i].prefabPoolName.Equals("Monsters"))
                {
                    sortinOrder = index * 100 + i * 10;
                }
                else {
                    sortinOrder = (index + i) * 10;
                }
                // A nested wave receives this entry's sorting order as its index, so its own
                // orders build on the parent's. For example, a parent order of 30 gives a child
                // "Monsters" entry at j=1 an order of 30*100+10 = 3010.
                if (monsters[i].prefabPoolName.Equals("Waves"))
                {
                    monsterGo.gameObject.SetActive(true);
                    WaveController _waveController = monsterGo.GetComponent<WaveController>();
                    // An overideLevel of -1 or less means the parent's level is used.
                    if (monsters[i].overideLevel > -1)
                    {
                        yield return _waveController.InstallMe(monsters[i].overideLevel, sortinOrder);
                    }
                    else
                    {
                        yield return _waveController.InstallMe(level, sortinOrder);
                    }


                    spawnedMonsters.Add(new SpawnedMonster(monsters[i].time, _waveController, monsters[i].waitUntilThisWaveFinish));
                    // The child stays inactive until its own Run activates it.
                    monsterGo.gameObject.SetActive(false);
                }
                else
                {
                    IWaveController monster = monsters[i].InstallMonster(level, sortinOrder, monsterGo.gameObject);
                    yield return null;
                    spawnedMonsters.Add(new SpawnedMonster(monsters[i].time, monster, monsters[i].waitUntilThisWaveFinish));

                    if (linkNextMonster)
                    {
                        IMonsterController _monster = monster as IMonsterController;
                        if (lastMonster != null)
                        {
                            lastMonster.SetNextMonster(_monster);
                        }
                        lastMonster = _monster;
                    }

                    if (monsters[i].prefabPoolName.Equals("Bosses"))
                    {
                        IBossController _bossController = monsterGo.GetComponent<IBossController>();
                        yield return null;
                        _bossName = _bossController.myName;
                        _elementOfBoss = _bossController.element;
                    }
                }
            }
        }
        yield return null;
    }

    public virtual void Run()
    {
        gameObject.SetActive(true);
        // Hiding the activator here, while Install showed it, keeps the wave from being triggered
        // again while it runs.
        activator.gameObject.SetActive(false);
        if (positionRandomizer != null)
        {
            positionRandomizer.Run();
        }

        StartCoroutine(SpawnMonster());

        if (SelfDestructionTime > 0)
        {
            if (waveType == WaveType.Normal || waveType == WaveType.Shot || waveType== WaveType.Tank)
            {
                StartCoroutine(DoActionDelayToReTreat(SelfDestructionTime));
            }
        }
    }
    IEnumerator DoActionDelayToReTreat(float _time)
    {
        yield return Yielders.Get(_time);
        Retreat();
    }
    public virtual void Retreat()
    {
        for (int i = 0; i < runningMonsters.Count; i++)
        {
            runningMonsters[i].Retreat();
        }
    }

    IEnumerator SpawnMonster()
    {
		// Starting the clock at 0.001 lets entries timed at 0 pass the strict less-than check on
		// the first pass.
		yield return Yielders.Get(0.1f);

        float timeSinceStart = 0.001f;
        int monsterIndex = 0;
        while (monsterIndex <= (spawnedMonsters.Count - 1))
        {
            // While paused, the clock stops, so only entries whose time is already below it can
            // still start.
            if (!isPaused)
            {
                timeSinceStart += Time.deltaTime;
            }

            if (spawnedMonsters[monsterIndex].time < timeSinceStart)
            {
                // The callback is wired before Run, so a child that finishes immediately still
                // reports back.
                spawnedMonsters[monsterIndex].monster.OnFinished = OnRunningMonsterFinished;
                spawnedMonsters[monsterIndex].monster.Run();
                runningMonsters.Add(spawnedMonsters[monsterIndex].monster);

                if (spawnedMonsters[monsterIndex].waitUntilThisWaveFinish)
                {
                    isPaused = true;
                }

                monsterIndex++;
            }
            else
            {
                yield return null;
            }
        }
    }

    void OnRunningMonsterFinished(IWaveController monster)
    {
        // Completion is detected by count: the wave ends when finishedMonsters holds as many
        // entries as the schedule.
        isPaused = false;
        runningMonsters.Remove(monster);
        finishedMonsters.Add(monster);

        if (finishedMonsters.Count == spawnedMonsters.Count)
        {
            SelfDestroy();
        }
    }

    void SelfDestroy()
    {

        // Stopping coroutines also halts any pending retreat timer and the scheduler.
        CancelInvoke();
        StopAllCoroutines();
        if (OnFinished != null)
        {
            OnFinished(this);
            // Clearing the callback keeps a repeated call from notifying the parent twice.
            OnFinished = null;
        }

        // An inactive object means it was already despawned or hidden, so the method logs and
        // returns.
        if (!this.gameObject.activeSelf)
        {
            Debug.LogError("SelfDestroy was called Multiple Time, Please Check This");
            return;
        }
        // Pooled instances go back to the "Waves" pool; scene-placed ones are only deactivated.
        if (spawnedFromPool)
        {
            PoolManager.Pools["Waves"].Despawn(gameObject.transform);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
    bool spawnedFromPool;
    /// <summary>
    /// The flag is set here and never reset, so once spawned, the instance is always despawned
    /// through the pool.
    /// </summary>
    void OnSpawned()
    {
        spawnedFromPool = true;
    }
}
/// <summary>
/// Pairs a wave with a concurrency count, and is serializable so it can be set in the inspector.
/// </summary>
[System.Serializable]
public class WaveCanSummon
{
    public WaveController waveController;
    public int numberOfConcurrentWave;
    public WaveCanSummon( WaveController _waveController, int _numberOfConcurrentWave)
    {
        waveController = _waveController;
        numberOfConcurrentWave = _numberOfConcurrentWave;
    }
}
[Serializable]
public class BossStageInfo
{
    public List<string> pathsWaveBoss;
    List<WaveController> _listWaveBoss;

    /// <summary>
    /// Returns 0 when no path list is assigned.
    /// </summary>
    public int countWaveBoss
    {
        get
        {
            if (pathsWaveBoss != null)
            {
                return pathsWaveBoss.Count;
            }
            return 0;
        }
    }
    /// <summary>
    /// This loads the asset on every call without caching, and an out-of-range index throws.
    /// </summary>
    public WaveController GetWaveBossByIndex(int _index)
    {
        return Constant.GetAssest<WaveController>(pathsWaveBoss[_index]);
    }
    public List<WaveController> listWaveBoss
    {
        get
        {
            // An empty cache is rebuilt, so if every path fails to load, each access retries all
            // of them.
            if (_listWaveBoss == null ||_listWaveBoss.Count == 0)
            {
                _listWaveBoss = new List<WaveController>();
                WaveController _boss = null;
                for (int i = 0; i < pathsWaveBoss.Count; i++)
                {
                    _boss = Constant.GetAssest<WaveController>(pathsWaveBoss[i]);
                    // Paths that load nothing are skipped, so list positions may not match
                    // pathsWaveBoss indices.
                    if (_boss != null)
                    {
                        _listWaveBoss.Add(_boss);
                    }
                }
            }
            return _listWaveBoss;
        }
    }
}

/// <summary>
/// Holds a list of waves with an index; nothing in this code reads indexWave.
/// </summary>
[Serializable]
public class WaveMonsterInfo
{
    public List<WaveController> listWaveMonster;

    public int indexWave;
}
