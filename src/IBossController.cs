/*
 * Base for boss enemies that also act as wave steps. Install scales hp and score from a level,
 * hides the boss and blocks damage. Run shows the boss, resets hp and starts a watcher that allows
 * damage once the boss enters the camera area. Damage updates a lost-hp rate and a phase. Death
 * runs in stages: SetUpDie freezes the boss and sets its pooled underlings to die, Die plays an
 * explosion burst and then hands over to the base death handling, and DestroyEnemy despawns the
 * underlings and the boss and fires OnFinished once. Underlings come from the same PoolManager
 * pool, "Bosses".
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;
using I2.Loc;
using System;

public class IBossController : IEnemyController, IWaveController
{
    /// <summary>
    /// Fraction of hp added per hp level: 0.01 with hp level 50 gives hpMax = base × 1.5. Spawn
    /// hands the same rate to targetable underlings.
    /// </summary>
    [Range(0,1)]
    public float            rateOfHpPerLevel            = 0.01f;

    public override bool isBoss { get { return true; } }
    public string myName { get { return LocalizationManager.GetTermTranslation(myNameTerm); } }
    public string myNameTerm;

    /// <summary>
    /// Zero means unset; Install then uses the level passed in for attack and the wave manager's hp
    /// level for hp.
    /// </summary>
    [SerializeField]        protected int               customAtkLevel;
    [SerializeField]        protected int               customHpLevel;
    protected float hpLostRate;
    protected float hpMax;
    /// <summary>
    /// Starts at 1 and is recomputed by TakeDamage whenever damage gets past invincibility.
    /// </summary>
    protected int phase = 1;
    protected Transform transformPlayer;

    public Rigidbody2D body;
    public GameObject               prefabSmallExplosion;
    private int[]                   originalBodyPartsSortingLayerOrder;
    public Action<IWaveController>  onFinished;
    /// <summary>
    /// Holds the running death sequence; StartDie checks it so the sequence cannot start twice
    /// while it is running.
    /// </summary>
    public CoroutineController      behaviorDie;

    public Action<IWaveController> OnFinished { get { return onFinished; } set { onFinished = value; } }

    /// <summary>
    /// Turns the slow percent into a multiplier: a 30 percent slow gives 0.7, so deltaTime and
    /// fixedDeltaTime shrink and timed behaviour stretches.
    /// </summary>
    protected float speedScale { get { return (100f - totalPercentSlowSpeed) / 100f; } }
    protected float deltaTime { get { return Time.deltaTime * speedScale; } }
    protected float fixedDeltaTime { get { return Time.fixedDeltaTime * speedScale; } }

    protected void OnSpawned()
    {

    }
    protected void OnDespawned()
    {
        // PoolManager sends OnDespawned when the instance goes back to the pool, so Reset runs
        // before the object is reused.
        Reset();
    }
    public Coroutine StartWaitForSeconds(float duration)
    {
        return StartCoroutine(WaitForSeconds(duration));
    }
    /// <summary>
    /// Waits in slowed time: timer grows by deltaTime, so 2 seconds under a 30 percent slow take
    /// about 2 / 0.7 ≈ 2.9 real seconds. A positive duration always lasts at least one frame; zero
    /// or a negative value returns at once.
    /// </summary>
    public IEnumerator WaitForSeconds(float duration)
    {
        float timer = 0f;
        while (timer < duration)
        {
            yield return null;
            timer += deltaTime;
        }
    }
    public virtual void Install(int level, int index)
    {
        transformPlayer = GamePlayManager.instance.playerManager.GetMount().transform;
        isInstalled = true;
        canBeDamaged = false;
        hp = baseHp;
        // Kept hidden until Run; canBeDamaged stays false until CheckForCanBeDamaged sees the boss
        // on screen.
        gameObject.SetActive(false);

        if (customAtkLevel != 0)
        {
            atkLevel = customAtkLevel;
        }
        else
        {
            atkLevel = level;
        }
        if (customHpLevel != 0)
        {
            hpLevel = customHpLevel;
        }
        else
        {
            hpLevel = GamePlayManager.instance.waveManager.waveHpLevel;
        }
        // Example: base hp 1000, rate 0.01 and hp level 20 give hpMax 1200. The score bonus grows
        // at half that rate, so a base of 100 becomes round(100 × 1.1) = 110.
        hpMax = GetBaseHp * (1 + rateOfHpPerLevel * hpLevel);
        hp = hpMax;
        scoreBonus = Mathf.RoundToInt(baseScoreBonus * (1 + hpLevel * rateOfHpPerLevel / 2f));
    }
    public T Spawn<T>(T prefab, bool isTargetable = true) where T : IBossUnderlingController
    {
        // Clones come out of the "Bosses" pool inactive, and the caller has to activate them, for
        // example through the underling's Run.
        T clone = PoolManager.Pools["Bosses"].Spawn(prefab.transform).GetComponent<T>();
        clone.gameObject.SetActive(false);

        // Only targetable clones are registered with the enemy container and receive this boss's
        // hp rate; others keep whatever rate they already hold.
        if (isTargetable)
        {
            GamePlayManager.instance.enemyContainer.AddEnemy(clone.gameObject);

            clone.rateOfHpPerLevel = rateOfHpPerLevel;
        }

        return clone;
    }
    public void Despawn<T>(T clone) where T : IEnemyController
    {
        if (clone != null)
        {
            GamePlayManager.instance.enemyContainer.RemoveEnemy(clone.gameObject);

            PoolManager.Pools["Bosses"].Despawn(clone.transform);
        }
    }
    public void DespawnAll<T>(T prefab) where T : IEnemyController
    {
        // Returns quietly when this prefab has never been pooled in "Bosses".
        PrefabPool pool = PoolManager.Pools["Bosses"].GetPrefabPool(prefab.transform);
        if (pool == null)
        {
            return;
        }
        var listSpawned = pool.spawned;
        if (listSpawned != null)
        {
            // Unregisters an instance from the enemy container before returning it to the pool.
            for (int i = 0; i < listSpawned.Count; i++)
            {
                GamePlayManager.instance.enemyContainer.RemoveEnemy(listSpawned[i].gameObject);

                PoolManager.Pools["Bosses"].Despawn(listSpawned[i]);
            }
        }
    }
    public void SetUpDieAll<T>(T prefab) where T : IEnemyController
    {
        PrefabPool pool = PoolManager.Pools["Bosses"].GetPrefabPool(prefab.transform);
        if (pool == null)
        {
            return;
        }
        var listSpawned = pool.spawned;
        if (listSpawned != null)
        {
            for (int i = 0; i < listSpawned.Count; i++)
            {
                // Starts the death of listed instances of this prefab without despawning them;
                // DestroyEnemy despawns them later.
                listSpawned[i].GetComponent<IEnemyController>().SetUpDie();
            }
        }
    }
    public override void Awake()
    {
        base.Awake();
        // Hidden from the start; only Run makes the boss active.
        gameObject.SetActive(false);
    }
    public override void SetStatusEffect(IBulletInfo _bulletInfo)
    {
        // Each effect rolls separately. Random.Range(0, 100) gives 0 to 99, so a chance of 25
        // passes on 25 of 100 values, 0 never passes and 100 always does.
        if (_bulletInfo.canSlowEnemy)
        {
            int rand = UnityEngine.Random.Range(0, 100);
            if (rand < _bulletInfo.valueDetail.slowChance)
            {
                SetUpSlow(_bulletInfo.valueDetail.timeSlow, GetActuallyPercentSpeedSlow(_bulletInfo.valueDetail.percentSpeedSlow));
            }
        }
        if (_bulletInfo.canPoisonedEnemy)
        {
            int rand = UnityEngine.Random.Range(0, 100);
            if (rand < _bulletInfo.valueDetail.poisonChance)
            {
                SetUpPoison(_bulletInfo.valueDetail.timePoison, GetActuallyDamagedByPoison(_bulletInfo.valueDetail.damagePoison));
            }
        }
        if (_bulletInfo.canBurnEnemy)
        {
            int rand = UnityEngine.Random.Range(0, 100);
            if (rand < _bulletInfo.valueDetail.burnChance)
            {
                SetUpBurned(_bulletInfo.valueDetail.timeBurn, GetActuallyPercentDamageBonusWhenBeBurned(_bulletInfo.valueDetail.percentDamageBonusWhenBurn));
            }
        }
    }
    public override void CallEventHit(IBulletInfo _bulletInfo)
    {
        // Hit listeners receive the tag "boss" together with this object and the bullet info.
        if (GamePlayManager.instance.callbackManager != null && GamePlayManager.instance.callbackManager.callbackHitEnemy != null)
        {
            GamePlayManager.instance.callbackManager.callbackHitEnemy("boss", gameObject, _bulletInfo);
        }
    }
    public override void PlaySoundWhenDie()
    {
        AudioManager.PlaySound(DataAudioList.Instance.listAudioInGamePlay.bossDie, 1.0f);
    }
    public float Percent
    {
        get
        {
            return 1 - (hp / (hpMax * 2));
        }
    }
    public override void TakeDamage(float _hpLost)
    {
        // An invincible boss ignores the damage completely, including the phase update.
        if (isInvincible)
        {
            return;
        }
        base.TakeDamage(_hpLost);
        hpLostRate = 1 - (hp / hpMax);
        // Phase follows lost hp in thirds: 20% lost gives ceil(0.6) = 1, 50% lost gives ceil(1.5)
        // = 2, 80% lost gives ceil(2.4) = 3, and with nothing lost it is 0.
        phase = Mathf.CeilToInt(hpLostRate * 3);
    }
    protected void SetHeathBarValue(float value)
    {
        GamePlayManager.instance.bossHealthBar.SetCurrentHp(value, false);
    }
    IEnumerator CheckForCanBeDamaged()
    {
        while (true)
        {
            yield return null;
            // Polls once per frame, starting a frame after Run. The boss must be strictly inside a
            // box of Constant.sizeOfSceneGamePlay centred on the main camera. Once inside, damage
            // is allowed and the loop ends; nothing here turns it back off.
            var myPos = transform.position;
            var camPos = Camera.main.transform.position;
            var sizeOfCam = Constant.sizeOfSceneGamePlay;

            if (myPos.x > camPos.x - sizeOfCam.x / 2 && myPos.x < camPos.x + sizeOfCam.x / 2 && myPos.y > camPos.y - sizeOfCam.y / 2 && myPos.y < camPos.y + sizeOfCam.y / 2)
            {
                canBeDamaged = true;
                break;
            }

        }
    }
    /// <summary>
    /// Installs the health bar at once and ends without waiting.
    /// </summary>
    protected IEnumerator CheckShowBossHealthBar()
    {
        InstallBossHeatlthBar();
        yield break;
    }
    protected void InstallBossHeatlthBar()
    {
        // Uses the current hp, so hp must already be set; the bar starts from that value.
        GamePlayManager.instance.bossHealthBar.ResetData();
        GamePlayManager.instance.bossHealthBar.Install(hp);
        GamePlayManager.instance.bossHealthBar.Show(false);
    }
    public virtual void Run()
    {
        // Without a mount, Run does nothing and the boss stays hidden and undamageable.
        if (GamePlayManager.instance.playerManager.GetMount() == null)
        {
            return;
        }
        transformPlayer = GamePlayManager.instance.playerManager.GetMount().transform;
        // Any damage taken before Run is undone here.
        hp = hpMax;
        gameObject.SetActive(true);
        StartCoroutine(CheckForCanBeDamaged());
    }
    public override void SetUpDie()
    {
        // Order: the boss is frozen first, then its pooled underling types are set to die, and
        // only then does the explosion sequence start.
        ClearAllStatusEffect();

        if (body != null)
        {
            body.Sleep();
        }

        if (myAnimator != null)
        {
            myAnimator.enabled = false;
        }

        // listPrefabNeedToCreateInPool names the prefabs this boss pools; only prefabs that carry
        // an IEnemyController are set to die.
        for (int i = 0; i < listPrefabNeedToCreateInPool.Count; i++)
        {
            IEnemyController tempController = listPrefabNeedToCreateInPool[i].prefab.GetComponent<IEnemyController>();
            if (tempController != null)
            {
                SetUpDieAll(tempController);
            }
        }
        StartDie();
    }
    public virtual void Retreat()
    {

    }
    public override void CallEventDie()
    {
        base.CallEventDie();
        GamePlayManager.instance.collectionInfo.numBossesKilled++;
    }
    public override void DestroyEnemy()
    {
        if (GamePlayManager.instance.callbackManager != null && GamePlayManager.instance.callbackManager.callbackDestroyEnemy != null)
        {
            GamePlayManager.instance.callbackManager.callbackDestroyEnemy("boss", gameObject);
        }
        GamePlayManager.instance.bossHealthBar.Hide(true);
        if (GamePlayManager.instance.btnPause != null)
        {
            GamePlayManager.instance.btnPause.Hide(true);
        }

        // Underlings are despawned before the boss, so none stay registered after it leaves.
        for (int i = 0; i < listPrefabNeedToCreateInPool.Count; i++)
        {
            IEnemyController tempController = listPrefabNeedToCreateInPool[i].prefab.GetComponent<IEnemyController>();
            if (tempController != null)
            {
                DespawnAll(tempController);
            }
        }

        base.DestroyEnemy();

        // Cleared after the call, so a second DestroyEnemy does not report the wave step finished
        // again.
        if (OnFinished != null)
        {
            OnFinished(this);
            OnFinished = null;
        }
        // The boss goes back to the "Bosses" pool and leaves the enemy container, like its
        // underlings.
        Despawn(this);
    }
    public override void DropItemWhenDie()
    {
        base.DropItemWhenDie();

        // When a word-collect event is active, a word item also drops at the boss position,
        // flagged as a boss drop.
        if (GamePlayManager.instance.eventManager != null && GamePlayManager.instance.eventManager.haveEventCollectWord)
        {
            GamePlayManager.instance.eventManager.wordEventManager.CreateItemWordEvent(transform.position, isBoss);
        }
    }
    public Coroutine StartDie()
    {
        // A new death starts only when none is running, and StopAllCoroutines first ends the
        // attack and watcher coroutines on this component. While a death is running, the call
        // returns null.
        if (behaviorDie == null || behaviorDie.isStop)
        {
            StopAllCoroutines();
            return StartCoroutine(behaviorDie = new CoroutineController(Die()));
        }
        else
        {
            return null;
        }
    }
    public IEnumerator Die()
    {
        // With 1.4 s and 0.05 s, the explosion fires about 28 bursts over roughly 1.4 seconds
        // before the base death handling begins.
        yield return StartExplode(transform, 1.4f, 0.05f);

        base.SetUpDie();

        // The coroutine, and so behaviorDie, stays running until state is no longer die.
        yield return new WaitUntil(() => state != State.die);
    }
    public Coroutine StartExplode(Transform targetTransform, float explodeDuration, float explodeDelay)
    {
        return StartCoroutine(Explode(targetTransform, explodeDuration, explodeDelay));
    }
    public IEnumerator Explode(Transform targetTransform, float explodeDuration, float explodeDelay)
    {
        // t advances by explodeDelay / explodeDuration per burst, so explodeDelay must be positive
        // or the loop never ends. Each burst lands at a random point within 2 units of the target,
        // and the position is read again every burst, so the bursts follow a moving target.
        for (float t = 0; t < 1; )
        {
            t += explodeDelay / explodeDuration;

            Vector3 explodePosition = targetTransform.position + (Vector3)UnityEngine.Random.insideUnitCircle * 2.0f;

            AudioManager.PlaySound(DataAudioList.Instance.listAudioInGamePlay.monsterDie, 1.0f);
            GamePlayManager.instance.effectManager.CreateEffect(prefabSmallExplosion, explodePosition, null);

            // The wait uses explodeDelay directly, not the slowed deltaTime.
            yield return Yielders.Get(explodeDelay);
        }
    }
}
