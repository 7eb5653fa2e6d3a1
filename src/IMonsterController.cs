/*
 * Drives a wave monster through its lifecycle. Install scales HP and score by the wave's HP level
 * and offsets sorting order by slot index. Run activates the monster and waits until it is inside
 * the camera area before it can be damaged. DestroyEnemy fires callbacks, notifies the wave
 * through OnFinished, and returns the monster to the pool or deactivates it. Freeze, knock-back
 * and gravity each keep one coroutine or tween in a field, so repeat calls extend or replace the
 * effect rather than stacking it. Run and the effect setters return early while isInstalled is
 * false, so Install must come first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IMonsterController : IEnemyController, IWaveController
{
    [Serializable]
    public class EffectFreezeInfo
    {
        public GameObject prefab;
        public Vector3 size = Vector3.one;
    }

    /// <summary>
    /// Fractions added per level. HP grows by rateOfHpPerLevel for each HP level. Move and shot
    /// speed grow by their rates for each level above 1.
    /// </summary>
    [Range(0, 1)]
    public float rateOfHpPerLevel = 0.01f;
    [Range(0, 1)]
    public float rateOfMoveSpeedPerLevel = 0.005f;
    [Range(0, 1)]
    public float rateOfShotSpeedPerLevel = 0.01f;

    public EffectFreezeInfo effFreezeInfo;

    /// <summary>
    /// Set from hp in Awake and recomputed from the base HP on every Install.
    /// </summary>
    [NonSerialized]
    public float maxHp;

    protected int index;
    protected IMonsterController nextMonster;
    protected IEnumerator actionDelayToDie;

    /// <summary>
    /// Captured in Awake, one entry per body-part renderer, with 0 for a null entry.
    /// SetSortingOrder offsets from these originals, so repeated installs do not add up.
    /// </summary>
    private List<int> originalSortingOrders;
    /// <summary>
    /// Set by OnSpawned. It decides whether DestroyEnemy despawns the monster to the pool or only
    /// deactivates it.
    /// </summary>
    private bool spawnedFromPool;

    private Action<IWaveController> onFinished;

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

    public override void Awake()
    {
        base.Awake();
        maxHp = hp;

        originalSortingOrders = new List<int>();
        if (myBodyPartRenderers != null)
        {
            for (int i = 0; i < myBodyPartRenderers.Count; i++)
            {
                originalSortingOrders.Add(myBodyPartRenderers[i] != null ? myBodyPartRenderers[i].sortingOrder : 0);
            }
        }
    }

    public virtual void Install(int level, int index)
    {
        this.index = index;
        atkLevel = level;
        // HP level comes from the wave manager. The level argument only sets the attack level.
        hpLevel = GamePlayManager.instance.waveManager.waveHpLevel;

        // Example with rate 0.01 and HP level 50: base HP 100 gives maxHp 100 * 1.5 = 150. Score
        // grows at half that rate, so a base bonus of 20 becomes round(20 * 1.25) = 25.
        maxHp = GetBaseHp * (1 + rateOfHpPerLevel * hpLevel);
        hp = maxHp;
        scoreBonus = Mathf.RoundToInt(baseScoreBonus * (1 + hpLevel * rateOfHpPerLevel / 2f));

        // Resets per-use state so a pooled monster starts fresh. It cannot be damaged until Run
        // sees it on screen, it has no chained monster, and it has no pending delayed death.
        state = State.none;
        canBeDamaged = false;
        nextMonster = null;
        actionDelayToDie = null;

        // The slot index is added to every body part's order, so a monster installed with a higher
        // index draws over one with a lower index.
        SetSortingOrder(index);

        isInstalled = true;
    }

    protected void SetSortingOrder(int _index)
    {
        // Both lists are null before Awake, and then nothing changes.
        if (myBodyPartRenderers == null || originalSortingOrders == null)
        {
            return;
        }

        // Bounded by both lists, so renderers beyond those captured in Awake keep their current
        // order.
        for (int i = 0; i < myBodyPartRenderers.Count && i < originalSortingOrders.Count; i++)
        {
            if (myBodyPartRenderers[i] != null)
            {
                myBodyPartRenderers[i].sortingOrder = originalSortingOrders[i] + _index;
            }
        }
    }

    public virtual void Run()
    {
        if (!isInstalled)
        {
            return;
        }

        state = State.attack;
        gameObject.SetActive(true);
        // Damage stays disabled until this coroutine finds the monster inside the camera area.
        StartCoroutine(CheckForCanBeDamaged());
    }

    /// <summary>
    /// Once per frame, starting the frame after Run, checks whether the position lies strictly
    /// inside a rectangle of Constant.sizeOfSceneGamePlay centred on the main camera. The first
    /// match enables damage and ends the loop. If the monster dies first, the loop ends with damage
    /// still off.
    /// </summary>
    IEnumerator CheckForCanBeDamaged()
    {
        while (state != State.die)
        {
            yield return null;
            Vector3 myPos = transform.position;
            Vector3 camPos = Camera.main.transform.position;
            Vector2 sizeOfCam = Constant.sizeOfSceneGamePlay;

            if (myPos.x > camPos.x - sizeOfCam.x / 2 && myPos.x < camPos.x + sizeOfCam.x / 2 && myPos.y > camPos.y - sizeOfCam.y / 2 && myPos.y < camPos.y + sizeOfCam.y / 2)
            {
                canBeDamaged = true;
                break;
            }
        }
    }

    public virtual void Retreat()
    {
        // A dying monster keeps its state; any other state switches to retreat.
        if (state == State.die)
        {
            return;
        }

        state = State.retreat;
    }

    /// <summary>
    /// Empty hooks for subclasses. Knock-back and gravity call them to stop and restart movement.
    /// </summary>
    public virtual void PauseMoving()
    {
    }

    public virtual void ResumeMoving()
    {
    }

    public void SetNextMonster(IMonsterController _nextMonster)
    {
        nextMonster = _nextMonster;
    }

    /// <summary>
    /// Level 1 or below gives 1. For example, level 11 at rate 0.005 gives 1.05.
    /// </summary>
    public float GetMoveSpeedRatioForLevel(int _level)
    {
        return 1f + rateOfMoveSpeedPerLevel * Mathf.Max(0, _level - 1);
    }

    /// <summary>
    /// Same formula with the shot rate: level 11 at 0.01 gives 1.1.
    /// </summary>
    public float GetShotRateSpeedRatioForLevel(int _level)
    {
        return 1f + rateOfShotSpeedPerLevel * Mathf.Max(0, _level - 1);
    }

    /// <summary>
    /// Multiplies the gun's bullet speed in place by the move-speed ratio, so calls compound. Two
    /// calls at 1.05 give 1.1025 times the starting speed.
    /// </summary>
    public void ChangeSpeedForGunBaseOnLevel(GunController _gun, int _level)
    {
        if (_gun == null)
        {
            return;
        }

        _gun.speedOfBullet = _gun.speedOfBullet * GetMoveSpeedRatioForLevel(_level);
    }

    /// <summary>
    /// Only the first call schedules death. Later calls while one is pending are ignored, so the
    /// earliest delay wins.
    /// </summary>
    public virtual void SetUpDelayDie(float _time)
    {
        if (actionDelayToDie == null)
        {
            actionDelayToDie = DoActionDelayToDie(_time);
            StartCoroutine(actionDelayToDie);
        }
    }

    IEnumerator DoActionDelayToDie(float _time)
    {
        // Cleared before SetUpDie so a later SetUpDelayDie is accepted again.
        yield return Yielders.Get(_time);
        actionDelayToDie = null;
        SetUpDie();
    }

    #region Freeze

    public override void SetUpFreeze(float time)
    {
        if (!isInstalled)
        {
            return;
        }

        if (state == State.die)
        {
            return;
        }

        // Freeze time only extends and never shortens: a 2 s freeze with 3 s remaining keeps 3 s.
        if (timeFreeze < time)
        {
            timeFreeze = time;
        }

        // A blue tint at half flash marks the frozen state, and the animator stops at speed 0.
        currentColor = Color.blue;
        currentflashAmount = 0.5f;
        ResetPiecesOfBody();

        if (myAnimator != null)
        {
            myAnimator.speed = 0;
        }

        // Creates at most one aura per freeze. It is hooked to callbackDie so that death removes
        // it, and FinishFreeze unhooks it.
        if (effectFreeze == null && effFreezeInfo != null && effFreezeInfo.prefab != null)
        {
            GameObject _effect = GamePlayManager.instance.effectManager.CreateEffectPoolOfEnemy(effFreezeInfo.prefab, transform.position, transform);
            if (_effect != null)
            {
                effectFreeze = _effect.GetComponent<EffectFreezeAuraController>();
                if (effectFreeze != null)
                {
                    effectFreeze.Install(time, effFreezeInfo.size);
                    callbackDie += effectFreeze.ForcedToDisappear;
                }
            }
        }

        // A single countdown coroutine runs; later calls only extend timeFreeze above.
        if (actionFreeze == null)
        {
            actionFreeze = DoActionFreeze();
            StartCoroutine(actionFreeze);
        }
    }

    /// <summary>
    /// Counts down in fixed steps. For example, 0.5 s at 0.02 s per step takes 25 steps before
    /// FinishFreeze runs.
    /// </summary>
    IEnumerator DoActionFreeze()
    {
        while (timeFreeze > 0)
        {
            yield return Yielders.FixedUpdate;
            timeFreeze -= Time.fixedDeltaTime;
        }

        actionFreeze = null;
        FinishFreeze();
    }

    public override void FinishFreeze()
    {
        // Zeroing the timer means that, when this is called directly, a running countdown also
        // ends after its next step and calls FinishFreeze once more.
        timeFreeze = 0;

        if (effectFreeze != null)
        {
            callbackDie -= effectFreeze.ForcedToDisappear;
            effectFreeze.ForcedToDisappear();
            effectFreeze = null;
        }

        // Aura cleanup runs even for uninstalled or dead monsters; the look restore below does
        // not.
        if (!isInstalled || state == State.die)
        {
            return;
        }

        if (myAnimator != null)
        {
            // Restores animator speed scaled by (100 - totalPercentSlowSpeed) / 100 so any active
            // slow still applies.
            myAnimator.speed = animatorSpeed * ((100 - totalPercentSlowSpeed) / 100);
        }

        // The tint falls back by priority: slow, then burn, then poison, otherwise white with no
        // flash.
        if (isSlow)
        {
            currentColor = Color.blue;
            currentflashAmount = 0.5f;
        }
        else if (isBurned)
        {
            currentColor = Color.red;
            currentflashAmount = 0.5f;
        }
        else if (isPoisoned)
        {
            currentColor = Color.green;
            currentflashAmount = 0.5f;
        }
        else
        {
            currentColor = Color.white;
            currentflashAmount = 0;
        }
        ResetPiecesOfBody();
    }

    #endregion

    #region Knock back

    public override void SetUpKnockBack(float _time, Vector2 _knockBackRange)
    {
        // The range is a world offset added to the current position.
        MoveByKnockBack(_time, transform.position + new Vector3(_knockBackRange.x, _knockBackRange.y, 0f));
    }

    /// <summary>
    /// Pushes along the compass's rotated up axis. Without a bullet or a compass, nothing happens.
    /// </summary>
    public override void SetUpKnockBack(float _time, float _knockBackDistance, IBulletInfo _bulletOfOtherInfo)
    {
        if (_bulletOfOtherInfo == null || _bulletOfOtherInfo.myCompass == null)
        {
            return;
        }

        Vector3 _destination = transform.position + _bulletOfOtherInfo.myCompass.transform.rotation * new Vector3(0f, _knockBackDistance, 0f);
        MoveByKnockBack(_time, _destination);
    }

    void MoveByKnockBack(float _time, Vector3 _destination)
    {
        if (!isInstalled)
        {
            return;
        }

        if (state == State.die)
        {
            return;
        }

        // A monster being pulled by gravity ignores knock-back.
        if (isGravitated)
        {
            return;
        }

        // A running tween is cancelled and replaced. Only a push that arrives with no tween
        // running starts the watcher coroutine.
        bool _isFirstTime = false;
        if (knockBackTween != null)
        {
            LeanTween.cancel(gameObject, knockBackTween.uniqueId);
        }
        else
        {
            _isFirstTime = true;
        }

        knockBackTween = LeanTween.move(gameObject, _destination, _time).setEase(LeanTweenType.easeOutQuart)
            .setOnComplete(() =>
            {
                knockBackTween = null;
            });

        if (_isFirstTime)
        {
            StartCoroutine(DoActionCheckKnockBack());
        }
    }

    /// <summary>
    /// Keeps movement paused while isKnockBack holds, then resumes it only if the monster is still
    /// installed and alive.
    /// </summary>
    protected IEnumerator DoActionCheckKnockBack()
    {
        PauseMoving();

        while (isKnockBack)
        {
            yield return null;
        }

        if (isInstalled && state != State.die)
        {
            ResumeMoving();
        }
    }

    #endregion

    #region Gravitated

    public override void SetUpGravitated(GravityInfo _gravityInfo)
    {
        if (!isInstalled || state == State.die || _gravityInfo == null || !_gravityInfo.canMagnet)
        {
            return;
        }

        // The first pull cancels any knock-back tween and pauses movement. Further calls while a
        // pull runs are ignored.
        if (actionGravitated == null)
        {
            if (knockBackTween != null)
            {
                LeanTween.cancel(gameObject, knockBackTween.uniqueId);
                knockBackTween = null;
            }

            PauseMoving();
            actionGravitated = DoActionGravitated(_gravityInfo);
            StartCoroutine(actionGravitated);
        }
    }

    /// <summary>
    /// Moves toward the centre at speedMagnet * fixedDeltaTime per step, keeping its own z. It
    /// stops when magnet is off, the centre is gone or the monster dies. For example, speed 5 at
    /// 0.02 s moves 0.1 per step.
    /// </summary>
    IEnumerator DoActionGravitated(GravityInfo _gravityInfo)
    {
        while (_gravityInfo.canMagnet && _gravityInfo.center != null && state != State.die)
        {
            yield return Yielders.FixedUpdate;
            Vector3 _pos = transform.position;
            Vector3 _target = _gravityInfo.center.position;
            _target.z = _pos.z;
            transform.position = Vector3.MoveTowards(_pos, _target, _gravityInfo.speedMagnet * Time.fixedDeltaTime);
        }

        actionGravitated = null;
        FinishGravitated();
    }

    public override void FinishGravitated()
    {
        if (isInstalled && state != State.die)
        {
            ResumeMoving();
        }
    }

    #endregion

    /// <summary>
    /// Reports the hit to the global hit callback, tagged as monster, when one is registered.
    /// </summary>
    public override void CallEventHit(IBulletInfo _bulletInfo)
    {
        if (GamePlayManager.instance.callbackManager != null && GamePlayManager.instance.callbackManager.callbackHitEnemy != null)
        {
            GamePlayManager.instance.callbackManager.callbackHitEnemy("monster", gameObject, _bulletInfo);
        }
    }

    public override void PlaySoundWhenDie()
    {
        AudioManager.PlaySound(DataAudioList.Instance.listAudioInGamePlay.monsterDie, 1.0f);
    }

    /// <summary>
    /// Order of steps: global destroy callback, base teardown, wave notification, container
    /// removal, reset, then pool return or deactivation.
    /// </summary>
    public override void DestroyEnemy()
    {
        if (!isInstalled)
        {
            return;
        }

        if (GamePlayManager.instance.callbackManager != null && GamePlayManager.instance.callbackManager.callbackDestroyEnemy != null)
        {
            GamePlayManager.instance.callbackManager.callbackDestroyEnemy("monster", gameObject);
        }

        base.DestroyEnemy();

        // OnFinished is cleared before it is invoked, so the handler runs at most once even if it
        // re-enters DestroyEnemy.
        if (OnFinished != null)
        {
            Action<IWaveController> _onFinished = OnFinished;
            OnFinished = null;
            _onFinished(this);
        }

        GamePlayManager.instance.enemyContainer.RemoveEnemy(gameObject);

        Reset();
        nextMonster = null;

        // Pool-made instances go back to poolMonsters; others are only deactivated.
        if (spawnedFromPool && GamePlayManager.instance.poolMonsters != null)
        {
            GamePlayManager.instance.poolMonsters.Despawn(transform);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Sets the flag that makes DestroyEnemy despawn this instance instead of deactivating it.
    /// </summary>
    void OnSpawned()
    {
        spawnedFromPool = true;
    }
}
