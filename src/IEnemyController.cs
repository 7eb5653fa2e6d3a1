/*
 * Shared enemy behaviour: it turns bullet, particle and pet hits into damage and rolls status
 * effects (slow, freeze, poison, burn, knockback) against the enemy's resistances. It tints the
 * renderers to show the current effect and runs the death sequence of drops, score and callbacks.
 * Hits come in through OnEventTriggerEnter2D, OnParticleCollision or SetUpHitByPet, pass through
 * SetUpHit to SetDamaged, which rolls effects and then calls the inherited TakeDamage. Any path
 * that leaves hp at or below zero calls SetUpDie. Effects are coroutines that add to running
 * totals and subtract their own share when they expire, and Reset stops them all and rebuilds
 * those totals.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class IEnemyController : ICharacterController
{
    /// <summary>
    /// Main behaviour state; die is set once by SetUpDie and makes the SetUp and Finish methods
    /// here return early.
    /// </summary>
    public enum State
    {
        none,
        attack,
        retreat,
        die
    }

    /// <summary>
    /// Secondary state; hit marks the short flash started by a hit, so further hits do not restart
    /// the flash until DoActionHit clears it.
    /// </summary>
    public enum SubState
    {
        none,
        hit
    }

    /// <summary>
    /// Numeric ids: regular monsters start at 11, bosses at 1001, and event monsters at 2001.
    /// flying has no explicit number, so it takes the value after Boss10, which is 1011.
    /// AddScoreBonus shows no score popup for Unknown.
    /// </summary>
    public enum TypeEnemy
    {
        Unknown,
        Monster_MagicChest = 1,
        Monster_01 = 11,
        Monster_02 = 12,
        Monster_03 = 13,
        Monster_04 = 14,
        Monster_05 = 15,
        Monster_06 = 16,
        Monster_07 = 17,
        Monster_08 = 18,
        Monster_09 = 19,
        Monster_10 = 20,
        Monster_11 = 21,
        Monster_12 = 22,
        Monster_13 = 23,
        Monster_14 = 24,
        Monster_15 = 25,
        Monster_16 = 26,
        Monster_17 = 27,
        Monster_18 = 28,
        Monster_19 = 29,
        Monster_20 = 30,
        Monster_21 = 31,
        Monster_22 = 32,
        Monster_23 = 33,
        Monster_24 = 34,
        Monster_25 = 35,
        Monster_26 = 36,
        Monster_27 = 37,
        Monster_28 = 38,
        Monster_29 = 39,
        Monster_30 = 40,
        Monster_31 = 41,
        Monster_32 = 42,
        Monster_33 = 43,
        Monster_34 = 44,
        Monster_35 = 45,
        Monster_36 = 46,
        Monster_37 = 47,
        Monster_38 = 48,
        Monster_39 = 49,
        Monster_40 = 50,
        Monster_41 = 51,
        Monster_42 = 52,
        Monster_43 = 53,
        Monster_44 = 54,
        Monster_45 = 55,
        Monster_46 = 56,
        Monster_47 = 57,
        Monster_48 = 58,
        Monster_49 = 59,
        Boss01 = 1001,
        Boss02 = 1002,
        Boss03 = 1003,
        Boss04 = 1004,
        Boss05 = 1005,
        Boss06 = 1006,
        Boss07 = 1007,
        Boss08 = 1008,
        Boss09 = 1009,
        Boss10 = 1010,
        flying,

        //Event Monster
        EventMonster_01 = 2001,
    }

    /// <summary>
    /// Not serialized, so every instance starts at none, and Reset sets it back.
    /// </summary>
    [NonSerialized] public State state;
    [NonSerialized] public SubState subState;

    /// <summary>
    /// Derived enemies override this; the base value Unknown suppresses the score popup in
    /// AddScoreBonus.
    /// </summary>
    public virtual TypeEnemy typeEnemy => TypeEnemy.Unknown;
    public Animator myAnimator;
    /// <summary>
    /// Every renderer listed here gets the flash colour and amount through the shared property
    /// block, and GetPiecesOfBody collects its material.
    /// </summary>
    public List<Renderer> myBodyPartRenderers;
    /// <summary>
    /// Base animator speed that slows and resets multiply; Reset restores it to 1.
    /// </summary>
    protected float animatorSpeed = 1f;

    /// <summary>
    /// Chance from 0 to 1 that DropItemWhenDie drops anything at all; zero disables drops.
    /// </summary>
    [Header("Item Drop Info")]
    [Range(0, 1)]
    public float itemDropRate;

    public List<ItemTypeDrop> listItemCanDrop;
    /// <summary>
    /// min and max bound the number of dropped items; DropItemWhenDie casts both to int.
    /// </summary>
    public RandomValue numItemCanDrop;

    [Header("Resistance Detail")] public ResistanceDetail resistanceDetail;

    /// <summary>
    /// Anchor for hit effects from skill colliders and explosions; when null, those hits spawn no
    /// anchored effect.
    /// </summary>
    [Space(20)]
    public Transform transformDefaultToAddEffHit;
    public GameObject effDiePrefab;

    public int scoreBonus;
    /// <summary>
    /// Copy of the inspector score taken in Awake.
    /// </summary>
    protected int baseScoreBonus;

    public virtual bool isBoss => false;

    /// <summary>
    /// Checked by SetDamaged and OnEventTriggerEnter2D. Reset sets it false, so it must be set true
    /// again before the enemy can take damage.
    /// </summary>
    public bool canBeDamaged { get; set; }
    /// <summary>
    /// When true, hits neither flash nor deal damage, though bullets still play their effects and
    /// may destroy themselves.
    /// </summary>
    public bool isInvincible { get; set; }

    /// <summary>
    /// Filled lazily by GetPiecesOfBody with per-renderer material instances, which OnDestroy
    /// destroys.
    /// </summary>
    protected List<Material> piecesOfBodyMaterial;

    /// <summary>
    /// Current tint and flash strength that ResetPiecesOfBody pushes to every renderer: white and 0
    /// normally, or 0.5 with blue for slow or freeze, red for burn, green for poison.
    /// </summary>
    protected Color currentColor = Color.white;
    protected float currentflashAmount;

    /// <summary>
    /// Invoked once by CallEventDie and then cleared; ClearAllStatusEffect unsubscribes the freeze
    /// aura from it.
    /// </summary>
    public Action callbackDie;

    /// <summary>
    /// Running coroutines, kept so they can be stopped. A non-null actionPoison means the poison
    /// tick loop is running, and it must not be started twice.
    /// </summary>
    protected IEnumerator actionFreeze;
    protected IEnumerator actionPoison;
    protected IEnumerator actionGravitated;

    /// <summary>
    /// True while a knockback tween is stored; ClearAllStatusEffect and Reset cancel it by its
    /// uniqueId.
    /// </summary>
    protected bool isKnockBack
    {
        get
        {
            if (knockBackTween != null)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// True while a gravity coroutine reference is held; this class only ever assigns it null.
    /// </summary>
    protected bool isGravitated
    {
        get
        {
            if (actionGravitated != null)
            {
                return true;
            }

            return false;
        }
    }

    protected LTDescr knockBackTween;
    protected List<CommandDamagedByPoisonGas> commandsDamagedByPoisonGas;

    protected EffectFreezeAuraController effectFreeze;

    /// <summary>
    /// Reused buffer for per-renderer overrides. It is created in Awake, so ResetPiecesOfBody and
    /// the hit flashes need Awake to have run.
    /// </summary>
    private MaterialPropertyBlock _propBlock;

    /// <summary>
    /// Remaining freeze time; any positive value counts as frozen and stops the slow code from
    /// changing the animator speed.
    /// </summary>
    protected float timeFreeze;

    /// <summary>
    /// Raw combined slow percent; the property below clamps what callers read.
    /// </summary>
    [SerializeField] protected float _totalPercentSlowSpeed;

    /// <summary>
    /// Reads are clamped to 0..90, so the animator never drops below 10 percent speed. Writes store
    /// the raw value, but anything under 0.1 snaps to zero so float leftovers after removals do not
    /// count as a slow.
    /// </summary>
    protected float totalPercentSlowSpeed
    {
        get
        {
            if (_totalPercentSlowSpeed > 90)
            {
                return 90;
            }

            if (_totalPercentSlowSpeed < 0)
            {
                return 0;
            }

            return _totalPercentSlowSpeed;
        }
        set
        {
            _totalPercentSlowSpeed = value;
            if (_totalPercentSlowSpeed < 0.1f)
            {
                _totalPercentSlowSpeed = 0;
            }
        }
    }

    protected bool isSlow
    {
        get
        {
            if (totalPercentSlowSpeed > 0)
            {
                return true;
            }

            return false;
        }
    }


    protected bool isFreeze
    {
        get
        {
            if (timeFreeze > 0)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Percent of each active slow, in the order applied; FinishSlow rebuilds the total from it
    /// after removing one entry.
    /// </summary>
    protected List<float> stackPercentSlowSpeed;


    /// <summary>
    /// Sum of per-tick damage from every active poison; each source adds its amount and subtracts
    /// it when it expires.
    /// </summary>
    protected float _totalDamagedByPoison;

    /// <summary>
    /// Reads never go below 0; writes under 0.1, negative leftovers included, become 0, which ends
    /// the tick loop.
    /// </summary>
    protected float totalDamagedByPoison
    {
        get
        {
            if (_totalDamagedByPoison < 0)
            {
                return 0;
            }

            return _totalDamagedByPoison;
        }
        set
        {
            _totalDamagedByPoison = value;
            if (_totalDamagedByPoison < 0.1f)
            {
                _totalDamagedByPoison = 0;
            }
        }
    }

    protected bool isPoisoned
    {
        get
        {
            if (totalDamagedByPoison > 0)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Burn bonuses add linearly, unlike slows, which stack on the remaining speed.
    /// </summary>
    protected float _totalPercentDamageBonusByBurned;

    /// <summary>
    /// Reads are clamped to 0..20, so burns add at most 20 percent to damage however many stack;
    /// writes under 0.1 snap to zero.
    /// </summary>
    protected float totalPercentDamageBonusByBurned
    {
        get
        {
            if (_totalPercentDamageBonusByBurned > 20)
            {
                return 20;
            }

            if (_totalPercentDamageBonusByBurned < 0)
            {
                return 0;
            }

            return _totalPercentDamageBonusByBurned;
        }
        set
        {
            _totalPercentDamageBonusByBurned = value;
            if (_totalPercentDamageBonusByBurned < 0.1f)
            {
                _totalPercentDamageBonusByBurned = 0;
            }
        }
    }

    protected bool isBurned
    {
        get
        {
            if (totalPercentDamageBonusByBurned > 0)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// hpLevel is passed to the item manager when items drop.
    /// </summary>
    protected int atkLevel;
    protected int hpLevel;

    /// <summary>
    /// Captures hp as baseHp and the inspector score, and creates the property block that every
    /// tint call needs.
    /// </summary>
    public virtual void Awake()
    {
        baseHp = hp;
        baseScoreBonus = scoreBonus;
        _propBlock = new MaterialPropertyBlock();
    }

    /// <summary>
    /// Returns the enemy to a neutral state. Stopping every coroutine and invoke means pending
    /// slow, poison and burn timers never call their Finish methods, so the totals those timers
    /// would have reduced are zeroed here instead.
    /// </summary>
    public virtual void Reset()
    {
        StopAllCoroutines();
        CancelInvoke();
        // The colour is set to white first because ResetPiecesOfBody pushes whatever values are
        // current.
        ResetBodyColor();
        ResetPiecesOfBody();
        animatorSpeed = 1;
        state = State.none;
        subState = SubState.none;

        // While uninstalled, every SetUp and Finish method here returns immediately.
        isInstalled = false;
        canBeDamaged = false;
        isInvincible = false;

        actionFreeze = actionPoison = actionGravitated = null;
        // The tween is cancelled by id on this GameObject before the reference is dropped;
        // otherwise it would keep moving the enemy after the reset.
        if (knockBackTween != null)
        {
            LeanTween.cancel(gameObject, knockBackTween.uniqueId);
        }

        knockBackTween = null;

        // The setters store these zeros exactly, and the new lists drop any entries left by the
        // stopped timers.
        totalPercentSlowSpeed = 0f;
        stackPercentSlowSpeed = new List<float>();

        timeFreeze = 0;
        totalDamagedByPoison = 0;
        commandsDamagedByPoisonGas = new List<CommandDamagedByPoisonGas>();
        totalPercentDamageBonusByBurned = 0f;

        if (myAnimator != null)
        {
            myAnimator.speed = 1 * animatorSpeed;
        }

        shakeCameraInfo.canShake = true;
        callbackDie = null;
    }

    /// <summary>
    /// Destroys the material instances created by GetPiecesOfBody.
    /// </summary>
    public virtual void OnDestroy()
    {
        if (piecesOfBodyMaterial != null)
        {
            for (int i = 0; i < piecesOfBodyMaterial.Count; i++)
            {
                Destroy(piecesOfBodyMaterial[i]);
            }
            piecesOfBodyMaterial = null;
        }
    }

    /// <summary>
    /// Reading Renderer.material gives each renderer its own material instance, so the list is
    /// built once and cached. An empty renderer list gives an empty result.
    /// </summary>
    protected List<Material> GetPiecesOfBody()
    {
        if (piecesOfBodyMaterial == null)
        {
            piecesOfBodyMaterial = new List<Material>();
            for (int i = 0; i < myBodyPartRenderers.Count; i++)
            {
                piecesOfBodyMaterial.Add(myBodyPartRenderers[i].material);
            }
        }

        return piecesOfBodyMaterial;
    }

    /// <summary>
    /// Applies currentColor and currentflashAmount to every body renderer. GetPropertyBlock is read
    /// first so the renderer's other overrides are kept. Callers set the two fields and then call
    /// this.
    /// </summary>
    protected void ResetPiecesOfBody()
    {
        for (int i = 0; i < myBodyPartRenderers.Count; i++)
        {
            myBodyPartRenderers[i].GetPropertyBlock(_propBlock);
            _propBlock.SetColor("_FlashColor", currentColor);
            _propBlock.SetFloat("_FlashAmount", currentflashAmount);
            myBodyPartRenderers[i].SetPropertyBlock(_propBlock);
        }
    }

    /// <summary>
    /// Ends a hit flash: after _time seconds it clears the hit substate and reapplies the current
    /// status tint, replacing the 0.2 flash amount set by the hit.
    /// </summary>
    public virtual IEnumerator DoActionHit(float _time)
    {
        yield return Yielders.Get(_time);
        subState = SubState.none;
        ResetPiecesOfBody();
    }

    /// <summary>
    /// Cold resistance clamped to 0..100, used as a percent reduction of freeze chance and slow
    /// strength.
    /// </summary>
    public float currentColdResistance
    {
        get
        {
            {
                if (resistanceDetail.coldResistance < 0)
                {
                    return 0;
                }

                if (resistanceDetail.coldResistance > 100)
                {
                    return 100;
                }

                return resistanceDetail.coldResistance;
            }
        }

    }

    protected void ResetBodyColor()
    {
        currentColor = Color.white;
        currentflashAmount = 0;
    }

    /// <summary>
    /// Starts a timed slow and does nothing after death or while uninstalled. Only the first slow
    /// or freeze turns the body blue; later ones keep the existing tint. SetStatusEffect passes a
    /// percent already reduced by resistance.
    /// </summary>
    public virtual void SetUpSlow(float _time, float _percentSpeedSlow)
    {
        if (!isInstalled)
        {
            return;
        }
        
        if (state == State.die)
        {
            return;
        }
        
        if (!isFreeze && !isSlow)
        {
            currentColor = Color.blue;
            currentflashAmount = 0.5f;
            ResetPiecesOfBody();
        }

        StartCoroutine(
            DoActionWaitForSlow(_time, _percentSpeedSlow)
        );
    }

    /// <summary>
    /// Slows stack on the remaining speed. From 0, a 50 slow gives 50; a second 50 adds
    /// (100-50)*50/100 = 25, for 75, so the animator runs at 25 percent. Reads of the total are
    /// still capped at 90.
    /// </summary>
    IEnumerator DoActionWaitForSlow(float _time, float _percentSpeedSlow)
    {
        float _tmpPecentSpeedSlowBonus = (100 - totalPercentSlowSpeed) * _percentSpeedSlow / 100;
        totalPercentSlowSpeed += _tmpPecentSpeedSlowBonus;
        if (stackPercentSlowSpeed == null)
        {
            stackPercentSlowSpeed = new List<float>();
        }
        // The requested percent is stored, not the computed bonus, so FinishSlow can find and
        // remove it.
        stackPercentSlowSpeed.Add(_percentSpeedSlow);

        // While frozen, the slow code leaves the animator speed alone.
        if (!isFreeze && myAnimator != null)
        {
            myAnimator.speed = animatorSpeed * ((100 - totalPercentSlowSpeed) / 100);
        }

        yield return Yielders.Get(_time);
        FinishSlow(_percentSpeedSlow);
    }

    /// <summary>
    /// Called when one slow expires. It does not subtract. It removes the first entry equal to this
    /// percent and re-stacks the rest in order, so with a stack of [50, 50] one removal leaves 50.
    /// </summary>
    public virtual void FinishSlow(float _percentSpeedSlow)
    {
        if (!isInstalled)
        {
            return;
        }
            
        if (state == State.die)
        {
            return;
        }

        // Rebuilding from zero makes the result independent of which slow expired first.
        totalPercentSlowSpeed = 0;
        if (stackPercentSlowSpeed != null)
        {
            stackPercentSlowSpeed.Remove(_percentSpeedSlow);
            for (int i = 0; i < stackPercentSlowSpeed.Count; i++)
            {
                totalPercentSlowSpeed += (100 - totalPercentSlowSpeed) * stackPercentSlowSpeed[i] / 100;
            }
        }

        if (!isFreeze && myAnimator != null)
        {
            myAnimator.speed = animatorSpeed * ((100 - totalPercentSlowSpeed) / 100);
        }

        // Once no slow remains, the tint falls back in the order burn, then poison, then white;
        // freeze is not checked here.
        if (!isSlow)
        {
            if (isBurned)
            {
                currentColor = Color.red;
                currentflashAmount = 0.5f;
                ResetPiecesOfBody();
            }
            else if (isPoisoned)
            {
                currentColor = Color.green;
                currentflashAmount = 0.5f;
                ResetPiecesOfBody();
            }
            else
            {
                currentColor = Color.white;
                currentflashAmount = 0;
                ResetPiecesOfBody();
            }
        }
    }

    /// <summary>
    /// Scales a chance by cold resistance: 40 against 25 resistance gives 40*75/100 = 30, and 100
    /// resistance gives 0.
    /// </summary>
    public float GetActuallyFreezingChance(float _freezingChance)
    {
        float _actuallyFreezingChance = _freezingChance * (100 - currentColdResistance) / 100;
        return _actuallyFreezingChance;
    }

    /// <summary>
    /// Same scaling for slow strength: a 60 percent slow against 50 resistance becomes 30.
    /// </summary>
    public float GetActuallyPercentSpeedSlow(float _percentSpeedSlow)
    {
        float _actuallyPercentSpeedSlow = _percentSpeedSlow * (100 - currentColdResistance) / 100;
        return _actuallyPercentSpeedSlow;
    }

    /// <summary>
    /// Empty in this class. Knockback, freeze and gravity calls made here have no effect unless a
    /// subclass overrides these hooks.
    /// </summary>
    public virtual void SetUpKnockBack(float _time, Vector2 _knockBackRange)
    {
    }

    public virtual void SetUpKnockBack(float _time, float _knockBackDistance, IBulletInfo _bulletOfOtherInfo)
    {
    }

    public virtual void SetUpFreeze(float time)
    {
    }

    public virtual void FinishFreeze()
    {
    }

    /// <summary>
    /// Poison resistance clamped to 0..100.
    /// </summary>
    public float currentPoisonResistance
    {
        get
        {
            if (resistanceDetail.poisonResistance < 0)
            {
                return 0;
            }

            if (resistanceDetail.poisonResistance > 100)
            {
                return 100;
            }

            return resistanceDetail.poisonResistance;
        }
    }

    /// <summary>
    /// Starts a timed poison dealing _damagePoison per tick. Each call adds its amount to the
    /// running total, starts the tick loop if none is running, and schedules its own subtraction
    /// after _timePoison seconds. Overlapping poisons therefore stack: 3 and 5 deal 8 per tick
    /// until the first one ends.
    /// </summary>
    public virtual void SetUpPoison(float _timePoison, float _damagePoison)
    {
        if (!isInstalled)
        {
            return;
        }

        if (state == State.die)
        {
            return;
        }
            
        if (currentColor != Color.green)
        {
            currentColor = Color.green;
            currentflashAmount = 0.5f;
            ResetPiecesOfBody();
        }

        // Additive: the tick loop deals the whole sum every 0.1 seconds.
        totalDamagedByPoison += _damagePoison;
        if (actionPoison == null)
        {
            actionPoison = DoActionDamagedByPoison();
            StartCoroutine(actionPoison);
        }

        StartCoroutine(DoActionWaitForPoisonFinish(_timePoison, _damagePoison));
    }

    /// <summary>
    /// Tick loop: every 0.1 seconds it deals the whole current poison total, and calls SetUpDie and
    /// stops when hp reaches zero. When the total reaches zero it clears itself and restores the
    /// tint in the order slow or freeze, then burn, then white.
    /// </summary>
    IEnumerator DoActionDamagedByPoison()
    {
        while (totalDamagedByPoison > 0)
        {
            yield return Yielders.Get(0.1f);
            
            // This damage is not scaled by the burn bonus or by armor, unlike SetDamaged.
            TakeDamage(totalDamagedByPoison);
            if (hp <= 0)
            {
                SetUpDie();
                yield break;
            }
        }

        // Clearing the reference lets the next SetUpPoison start a new loop.
        actionPoison = null;
        totalDamagedByPoison = 0;
        if (isFreeze || isSlow)
        {
            currentColor = Color.blue;
            currentflashAmount = 0.5f;
            ResetPiecesOfBody();
        }
        else if (isBurned)
        {
            currentColor = Color.red;
            currentflashAmount = 0.5f;
            ResetPiecesOfBody();
        }
        else
        {
            currentColor = Color.white;
            currentflashAmount = 0;
            ResetPiecesOfBody();
        }

        yield return null;
    }

    IEnumerator DoActionWaitForPoisonFinish(float _timePoison, float _damagePoison)
    {
        yield return Yielders.Get(_timePoison);
        FinishPoison(_damagePoison);
    }

    /// <summary>
    /// Poison from a gas cloud. If a live command for the same gas object already exists, the call
    /// only tells that command to refill its timer and adds no damage, so standing in one cloud
    /// counts once.
    /// </summary>
    public virtual void SetUpPoison(PoisonGasController _toxicSmoke, float _timePoison, float _damagePoison)
    {
        if (!isInstalled)
        {
            return;
        }
        
        if (state == State.die)
        {
            return;
        }

        if (commandsDamagedByPoisonGas == null)
        {
            commandsDamagedByPoisonGas = new List<CommandDamagedByPoisonGas>();
        }

        for (int i = 0; i < commandsDamagedByPoisonGas.Count; i++)
        {
            // canCheck turns false once the gas has finished, so commands from a finished cloud
            // never match.
            if (commandsDamagedByPoisonGas[i] != null && commandsDamagedByPoisonGas[i].canCheck && commandsDamagedByPoisonGas[i].poisonGas.gameObject.Equals(_toxicSmoke.gameObject))
            {
                commandsDamagedByPoisonGas[i].isResetTimePoison = true;
                return;
            }
        }

        if (currentColor != Color.green)
        {
            currentColor = Color.green;
            currentflashAmount = 0.5f;
            ResetPiecesOfBody();
        }

        totalDamagedByPoison += _damagePoison;
        if (actionPoison == null)
        {
            actionPoison = DoActionDamagedByPoison();
            StartCoroutine(actionPoison);
        }

        StartCoroutine(DoActionWaitForPoisonFinish(_toxicSmoke, _timePoison, _damagePoison));
    }

    /// <summary>
    /// Registers a command for this gas and waits for it. While the enemy stays in the gas the
    /// timer keeps refilling, so the poison lasts until the enemy has been out of the gas for
    /// _timePoison seconds; then its damage share is removed.
    /// </summary>
    IEnumerator DoActionWaitForPoisonFinish(PoisonGasController _toxicSmoke, float _timePoison, float _damagePoison)
    {
        if (commandsDamagedByPoisonGas == null)
        {
            commandsDamagedByPoisonGas = new List<CommandDamagedByPoisonGas>();
        }

        CommandDamagedByPoisonGas _tmpCommand = new CommandDamagedByPoisonGas(_toxicSmoke, _timePoison);
        commandsDamagedByPoisonGas.Add(_tmpCommand);
        yield return StartCoroutine(_tmpCommand.DoActionWaitForPoisonFinish());
        commandsDamagedByPoisonGas.Remove(_tmpCommand);

        FinishPoison(_damagePoison);
    }

    /// <summary>
    /// Called when the enemy leaves a gas cloud: the matching command stops refilling and starts
    /// counting down.
    /// </summary>
    public virtual void SetUpOutOfPoisonGas(PoisonGasController _toxicSmoke)
    {
        if (!isInstalled)
        {
            return;
        }
        
        if (state == State.die)
        {
            return;
        }

        if (commandsDamagedByPoisonGas == null)
        {
            return;
        }

        for (int i = 0; i < commandsDamagedByPoisonGas.Count; i++)
        {
            if (commandsDamagedByPoisonGas[i] != null && commandsDamagedByPoisonGas[i].canCheck && commandsDamagedByPoisonGas[i].poisonGas.gameObject.Equals(_toxicSmoke.gameObject))
            {
                commandsDamagedByPoisonGas[i].isResetTimePoison = false;
                return;
            }
        }
    }

    /// <summary>
    /// Removes one source's share. The setter snaps small or negative leftovers to zero, which ends
    /// the tick loop at its next check.
    /// </summary>
    public virtual void FinishPoison(float _damagePoison)
    {
        if (!isInstalled)
        {
            return;
        }
            
        if (state == State.die)
        {
            return;
        }

        totalDamagedByPoison -= _damagePoison;
    }

    /// <summary>
    /// Scales poison damage by resistance: 10 damage against 30 resistance gives 7.
    /// </summary>
    public float GetActuallyDamagedByPoison(float _damgedByPoison)
    {
        float _actuallyDamagedByPoison = _damgedByPoison * (100 - currentPoisonResistance) / 100;
        return _actuallyDamagedByPoison;
    }

    /// <summary>
    /// Burn resistance clamped to 0..100.
    /// </summary>
    public float currentBurnedResistance
    {
        get
        {
            if (resistanceDetail.burnedResistance < 0)
            {
                return 0;
            }

            if (resistanceDetail.burnedResistance > 100)
            {
                return 100;
            }

            return resistanceDetail.burnedResistance;
        }
    }

    /// <summary>
    /// Adds a burn bonus percent for _timeBurned seconds. Because reads cap at 20, stacking past
    /// the cap keeps the capped bonus in place for longer.
    /// </summary>
    public virtual void SetUpBurned(float _timeBurned, float _percentDamageBonusWhenBeBurned)
    {
        if (!isInstalled)
        {
            return;
        }
        
        if (state == State.die)
        {
            return;
        }

        if (currentColor != Color.red)
        {
            currentColor = Color.red;
            currentflashAmount = 0.5f;
            ResetPiecesOfBody();
        }

        totalPercentDamageBonusByBurned += _percentDamageBonusWhenBeBurned;
        StartCoroutine(DoActionWaitForBeBurned(_timeBurned, _percentDamageBonusWhenBeBurned));
    }

    IEnumerator DoActionWaitForBeBurned(float _timeBurned, float _percentDamageBonusByBurned)
    {
        yield return Yielders.Get(_timeBurned);
        FinishBurned(_percentDamageBonusByBurned);
    }

    /// <summary>
    /// Subtracts this burn's share. When no burn remains, the tint falls back to blue for freeze or
    /// slow, then green for poison, otherwise white.
    /// </summary>
    public virtual void FinishBurned(float _percentDamageBonusWhenBeBurned)
    {
        if (!isInstalled)
        {
            return;
        }
            
        if (state == State.die)
        {
            return;
        }

        totalPercentDamageBonusByBurned -= _percentDamageBonusWhenBeBurned;
        if (!isBurned)
        {
            if (isFreeze || isSlow)
            {
                currentColor = Color.blue;
                currentflashAmount = 0.5f;
                ResetPiecesOfBody();
            }
            else if (isPoisoned)
            {
                currentColor = Color.green;
                currentflashAmount = 0.5f;
                ResetPiecesOfBody();
            }
            else
            {
                currentColor = Color.white;
                currentflashAmount = 0;
                ResetPiecesOfBody();
            }
        }
    }

    /// <summary>
    /// Scales the burn bonus: 20 percent against 50 resistance gives 10.
    /// </summary>
    public float GetActuallyPercentDamageBonusWhenBeBurned(float _percentDamageBonusWhenBeBurned)
    {
        float _actuallyPercentDamageBonusWhenBeBurned = _percentDamageBonusWhenBeBurned * (100 - currentBurnedResistance) / 100;
        return _actuallyPercentDamageBonusWhenBeBurned;
    }

    public virtual void SetUpGravitated(GravityInfo _gravityInfo)
    {
    }

    public virtual void FinishGravitated()
    {
    }

    /// <summary>
    /// Trigger entry point. While the enemy can be damaged, poison gas and electrified bullets are
    /// ignored here, and dark hole auras apply gravity. Everything else goes to SetUpHit, including
    /// those tags when canBeDamaged is false.
    /// </summary>
    public virtual void OnEventTriggerEnter2D(Collider2D other)
    {
        if (canBeDamaged && other.CompareTag("PoisonGas"))
        {
            return;
        }

        if (canBeDamaged && other.CompareTag("DarkHoleAura"))
        {
            // The aura collider's parent holds the dark hole data.
            DarkHoleController _tmpDarkHole = other.transform.parent.GetComponent<DarkHoleController>();
            if (_tmpDarkHole != null)
            {
                SetUpGravitated(_tmpDarkHole.gravityInfo);
            }
            return;
        }
        
        if (canBeDamaged && other.CompareTag("ElectrifiedBullet"))
        {
            return;
        }

        SetUpHit(other);
    }

    /// <summary>
    /// Handles a hit from a collider. Untagged colliders are ignored, pet colliders go to
    /// SetUpHitByPet, and nothing happens if the parent has no BulletInfo.
    /// </summary>
    public virtual void SetUpHit(Collider2D _bodyOfCollider)
    {
        if (!isInstalled)
        {
            return;
        }
        
        if (state == State.die)
        {
            return;
        }

        if (_bodyOfCollider.CompareTag("Untagged"))
        {
            return;
        }

        if (_bodyOfCollider.CompareTag("Pet"))
        {
            SetUpHitByPet(_bodyOfCollider);
            return;
        }

        // The bullet's data lives on the parent of the collider that touched the enemy.
        GameObject _bulletObj = _bodyOfCollider.transform.parent.gameObject;
        BulletInfo _bulletInfo = _bulletObj.GetComponent<BulletInfo>();
        if (_bulletInfo != null)
        {
            // Exploding bullets deal damage here only when damagedBeforeExploding is set. Either
            // way the bullet plays its hit and explode effects and destroys itself.
            if (_bulletInfo.canExplode)
            {
                if (_bulletInfo.damagedBeforeExploding)
                {
                    SetDamaged(_bulletInfo);
                }
                _bulletInfo.AddEffectHit(null);
                _bulletInfo.AddEffectExplode(null);
                _bulletObj.gameObject.GetComponent<BulletController>().SelfDestruction();

                return;
            }

            // Flashes at 0.2 for 0.05 seconds; the hit substate stops another flash from starting
            // until DoActionHit ends this one.
            if (!isInvincible && subState != SubState.hit)
            {
                subState = SubState.hit;
                for (int i = 0; i < myBodyPartRenderers.Count; i++)
                {
                    myBodyPartRenderers[i].GetPropertyBlock(_propBlock);
                    _propBlock.SetFloat("_FlashAmount", 0.2f);
                    myBodyPartRenderers[i].SetPropertyBlock(_propBlock);
                }

                StartCoroutine(DoActionHit(0.05f));
            }

            // Damage is applied before the style checks, so hp is already reduced when the death
            // checks below run.
            SetDamaged(_bulletInfo);
            CallEventHit(_bulletInfo);

            // Colliders tagged Explosion skip the bullet handling below and only place the effect
            // at the default anchor.
            if (!_bodyOfCollider.CompareTag("Explosion"))
            {
                // Lightning and slash hits disable only the collider object that touched the
                // enemy, not the bullet, then return after the death check.
                if (_bulletInfo.style == BulletInfo.BulletStyle.lightning
                    || _bulletInfo.style == BulletInfo.BulletStyle.slash)
                {
                    _bulletInfo.AddEffectHit(_bodyOfCollider.transform);
                    _bodyOfCollider.gameObject.SetActive(false);

                    if (hp <= 0)
                    {
                        SetUpDie();
                    }

                    return;
                }

                // Electrified bullets play their hit effect and are left in place.
                if (_bulletInfo.style == BulletInfo.BulletStyle.electrified)
                {
                    _bulletInfo.AddEffectHit(null);

                    if (hp <= 0)
                    {
                        SetUpDie();
                    }

                    return;
                }
                else if (_bodyOfCollider.CompareTag("Skill"))
                {
                    if (transformDefaultToAddEffHit != null)
                    {
                        _bulletInfo.AddEffectHit(transformDefaultToAddEffHit);
                    }
                }
                else
                {
                    _bulletInfo.AddEffectHit(null);
                }

                // The bullet's callbackHit receives this enemy. Bullets that cannot penetrate then
                // destroy themselves; penetrating ones carry on.
                BulletController _tmpBulletController = _bulletObj.gameObject.GetComponent<BulletController>();
                if (_tmpBulletController != null)
                {
                    if (_tmpBulletController.callbackHit != null)
                    {
                        _tmpBulletController.callbackHit(gameObject);
                    }

                    if (!_bulletInfo.canPenetrated)
                    {
                        _tmpBulletController.SelfDestruction();
                    }
                }
            }
            else if (transformDefaultToAddEffHit != null)
            {
                _bulletInfo.AddEffectHit(transformDefaultToAddEffHit);
            }

            if (hp <= 0)
            {
                SetUpDie();
            }
        }
    }

    /// <summary>
    /// Buffer reused across particle collisions; it starts at 16 entries and only grows.
    /// </summary>
    protected ParticleCollisionEvent[] collisionEvents;
    /// <summary>
    /// Last good hit point in the enemy's local space, used in place of intersections that land too
    /// far away.
    /// </summary>
    protected Vector3 lastPosLocalOfHit = Vector3.zero;

    /// <summary>
    /// Particle hits: reads every collision event of the bullet's particle system against this
    /// object and treats each as a separate hit. Poison gas particles and systems without a
    /// BulletParticleInfo are ignored.
    /// </summary>
    public virtual void OnParticleCollision(GameObject other)
    {
        if (!gameObject.activeSelf)
        {
            return;
        }

        if (other.CompareTag("PoisonGas"))
        {
            return;
        }

        BulletParticleInfo _bulletInfo = other.GetComponent<BulletParticleInfo>();
        if (_bulletInfo == null)
        {
            return;
        }

        if (collisionEvents == null)
        {
            collisionEvents = new ParticleCollisionEvent[16];
            lastPosLocalOfHit = Vector3.zero;
        }
        // Grows the buffer to the size the particle system reports, so GetCollisionEvents can
        // return every event.
        int _count = _bulletInfo.myParticleSystem.GetSafeCollisionEventSize();
        if (collisionEvents.Length < _count)
        {
            collisionEvents = new ParticleCollisionEvent[_count];
        }

        int numCollisionEvents = _bulletInfo.myParticleSystem.GetCollisionEvents(gameObject, collisionEvents);
        if (numCollisionEvents > 0)
        {
            for (int i = 0; i < numCollisionEvents; i++)
            {
                bool isHitFixed = false;
                Vector3 _posGetHit = collisionEvents[i].intersection;
                // An intersection more than 2 units from the enemy is replaced by the last good
                // local hit point, converted back to world space. Only points within range are
                // remembered, so a stray event never becomes the fallback.
                if (Vector2.Distance(transform.position, _posGetHit) > 2)
                {
                    _posGetHit = transform.TransformPoint(lastPosLocalOfHit);
                    isHitFixed = true;
                }
                SetUpHit(_bulletInfo, _posGetHit);
                if (!isHitFixed)
                {
                    lastPosLocalOfHit = transform.InverseTransformPoint(_posGetHit);
                }
            }
        }
    }

    /// <summary>
    /// Particle version of SetUpHit. It plays the hit sound even for exploding bullets and spawns
    /// explosions at the hit point; other bullets flash, damage, fire CallEventHit and check for
    /// death.
    /// </summary>
    public virtual void SetUpHit(BulletParticleInfo _bulletInfo, Vector3 _posOfHit)
    {
        if (!isInstalled)
        {
            return;
        }
        
        if (state == State.die)
        {
            return;
        }

        AudioManager.PlaySound(DataAudioList.Instance.listAudioInGamePlay.hit, 1f);

        if (_bulletInfo.canExplode)
        {
            if (_bulletInfo.damagedBeforeExploding)
            {
                SetDamaged(_bulletInfo, _posOfHit);
            }
            _bulletInfo.AddEffectExplode(_posOfHit);

            return;
        }

        if (!isInvincible && subState != SubState.hit)
        {
            subState = SubState.hit;
            for (int i = 0; i < myBodyPartRenderers.Count; i++)
            {
                myBodyPartRenderers[i].GetPropertyBlock(_propBlock);
                _propBlock.SetFloat("_FlashAmount", 0.2f);
                myBodyPartRenderers[i].SetPropertyBlock(_propBlock);
            }

            StartCoroutine(DoActionHit(0.05f));
        }

        SetDamaged(_bulletInfo, _posOfHit);
        CallEventHit(_bulletInfo);

        if (hp <= 0)
        {
            SetUpDie();
        }
    }

    /// <summary>
    /// Pet contact. While the pet reports canMakeDamage, it uses the BulletInfo on the pet's
    /// GameObject for damage and effects. That BulletInfo is used without a null check, so the pet
    /// must carry one.
    /// </summary>
    public virtual void SetUpHitByPet(Collider2D _bodyOfCollider)
    {
        if (!isInstalled)
        {
            return;
        }
        
        if (state == State.die)
        {
            return;
        }

        if (_bodyOfCollider.CompareTag("Untagged"))
        {
            return;
        }

        if (_bodyOfCollider.CompareTag("Pet"))
        {
            IPetController _tmpPet = _bodyOfCollider.transform.parent.GetComponent<IPetController>();
            if (_tmpPet != null)
            {
                if (_tmpPet.canMakeDamage)
                {
                    if (!isInvincible && subState != SubState.hit)
                    {
                        subState = SubState.hit;
                        for (int i = 0; i < myBodyPartRenderers.Count; i++)
                        {
                            myBodyPartRenderers[i].GetPropertyBlock(_propBlock);
                            _propBlock.SetFloat("_FlashAmount", 0.2f);
                            myBodyPartRenderers[i].SetPropertyBlock(_propBlock);
                        }

                        StartCoroutine(DoActionHit(0.05f));
                    }

                    BulletInfo _bulletInfo = _tmpPet.gameObject.GetComponent<BulletInfo>();
                    
                    _bulletInfo.AddEffectHit(null);

                    SetDamaged(_bulletInfo);
                    CallEventHit(_bulletInfo);

                    if (hp <= 0)
                    {
                        SetUpDie();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Empty in this class; called after each damaging hit with the bullet that caused it.
    /// </summary>
    public virtual void CallEventHit(IBulletInfo _bulletInfo)
    {
    }

    /// <summary>
    /// Fires callbackDie once and clears it so it cannot fire again, then counts the kill.
    /// </summary>
    public virtual void CallEventDie()
    {
        if (callbackDie != null)
        {
            callbackDie();
            callbackDie = null;
        }

        GamePlayManager.instance.collectionInfo.numEnemiesKilled += 1;
    }

    /// <summary>
    /// Damage from a collider bullet. Low hp means below 30 percent of base hp and is passed into
    /// the bullet's damage formula. Effects are rolled first unless damagedBeforeExploding is set,
    /// so a new slow, burn or poison already counts for this hit. Armored enemies take armor-pierce
    /// damage. Burn raises the result: 100 damage with 15 percent burn deals 115.
    /// </summary>
    public virtual void SetDamaged(BulletInfo _bulletInfo)
    {
        if (canBeDamaged && !isInvincible)
        {
            bool _isLowHp = false;
            if ((hp / GetBaseHp) < 0.3f)
            {
                _isLowHp = true;
            }
            if (!_bulletInfo.damagedBeforeExploding)
            {
                SetStatusEffect(_bulletInfo);
            }

            float _takenDamage = 0;

            if(hasArmor)
            {
                _takenDamage = _bulletInfo.GetArmorPierceDamage(element, transform, isFreeze, isSlow, isPoisoned, isBurned, _isLowHp);
                TakeDamage(_takenDamage + _takenDamage * totalPercentDamageBonusByBurned / 100);
            }
            else
            {
                _takenDamage = _bulletInfo.GetTotalDamage(element, transform, false, isFreeze, isSlow, isPoisoned, isBurned, _isLowHp);
                TakeDamage(_takenDamage + _takenDamage * totalPercentDamageBonusByBurned / 100);
            }
        }
    }

    /// <summary>
    /// Same as the collider version, but the damage formulas get the hit position instead of the
    /// transform.
    /// </summary>
    public virtual void SetDamaged(BulletParticleInfo _bulletInfo, Vector3 _posOfHit)
    {
        if (canBeDamaged && !isInvincible)
        {
            bool _isLowHp = false;
            if ((hp / GetBaseHp) < 0.3f)
            {
                _isLowHp = true;
            }

            if (!_bulletInfo.damagedBeforeExploding)
            {
                SetStatusEffect(_bulletInfo);
            }

            float _takenDamage = 0;

            if(hasArmor)
            {
                _takenDamage = _bulletInfo.GetArmorPierceDamage(element, _posOfHit, isFreeze, isSlow, isPoisoned, isBurned, _isLowHp);
                TakeDamage(_takenDamage + _takenDamage * totalPercentDamageBonusByBurned / 100);
            }
            else
            {
                _takenDamage = _bulletInfo.GetTotalDamage(element, _posOfHit, false, isFreeze, isSlow, isPoisoned, isBurned, _isLowHp);
                TakeDamage(_takenDamage + _takenDamage * totalPercentDamageBonusByBurned / 100);
            }
        }
    }

    /// <summary>
    /// Rolls each effect on its own. Integer darts from 0 to 99 pass when below the chance, so a
    /// chance of 30 succeeds 30 times in 100.
    /// </summary>
    public virtual void SetStatusEffect(IBulletInfo _bulletInfo)
    {
        if (_bulletInfo.canSlowEnemy)
        {
            int _dart = UnityEngine.Random.Range(0, 100);
            if (_dart < _bulletInfo.valueDetail.slowChance)
            {
                // Freeze is tried only after a successful slow roll. Its chance is freezingChance
                // scaled by slowChance/100 and then by cold resistance, rolled as a float.
                if (_bulletInfo.canFreezeEnemy)
                {
                    float _randomFreezingChance = UnityEngine.Random.Range(0, 100f);
                    if (_randomFreezingChance < (GetActuallyFreezingChance(_bulletInfo.valueDetail.freezingChance * _bulletInfo.valueDetail.slowChance / 100)))
                    {
                        SetUpFreeze(_bulletInfo.valueDetail.timeFreezing);
                    }
                }

                // The slow still applies after the freeze roll, reduced by cold resistance.
                SetUpSlow(_bulletInfo.valueDetail.timeSlow, GetActuallyPercentSpeedSlow(_bulletInfo.valueDetail.percentSpeedSlow));
            }
        }
        else if (_bulletInfo.canFreezeEnemy)
        {
            // Bullets that freeze without slowing use the same combined chance with an integer
            // dart: freezing 50, slow chance 40 and no resistance give 20.
            int _dart = UnityEngine.Random.Range(0, 100);
            if (_dart < GetActuallyFreezingChance(_bulletInfo.valueDetail.freezingChance * _bulletInfo.valueDetail.slowChance / 100))
            {
                SetUpFreeze(
                    _bulletInfo.valueDetail.timeFreezing
                );
            }
        }

        // Poison damage and the burn bonus are reduced by resistance before they are applied.
        if (_bulletInfo.canPoisonedEnemy)
        {
            int _dart = UnityEngine.Random.Range(0, 100);
            if (_dart < _bulletInfo.valueDetail.poisonChance)
            {
                SetUpPoison(
                    _bulletInfo.valueDetail.timePoison,
                    GetActuallyDamagedByPoison(_bulletInfo.valueDetail.damagePoison)
                );
            }
        }

        if (_bulletInfo.canBurnEnemy)
        {
            int _dart = UnityEngine.Random.Range(0, 100);
            if (_dart < _bulletInfo.valueDetail.burnChance)
            {
                SetUpBurned(
                    _bulletInfo.valueDetail.timeBurn,
                    GetActuallyPercentDamageBonusWhenBeBurned(_bulletInfo.valueDetail.percentDamageBonusWhenBurn)
                );
            }
        }

        // Knockback uses the three-argument hook and is not reduced by any resistance.
        if (_bulletInfo.canKnockBack)
        {
            int _dart = UnityEngine.Random.Range(0, 100);
            if (_dart < _bulletInfo.valueDetail.knockBackInfo.knockBackChance)
            {
                SetUpKnockBack(
                    _bulletInfo.valueDetail.knockBackInfo.timeKnockBack,
                    _bulletInfo.valueDetail.knockBackInfo.knockBackRange,
                    _bulletInfo
                );
            }
        }
    }

    /// <summary>
    /// Clears every active effect without waiting for timers. Slow, poison and burn timers still
    /// pending later find the totals at zero, and their Finish calls leave them at zero through the
    /// setters.
    /// </summary>
    public void ClearAllStatusEffect()
    {
        if (isFreeze)
        {
            timeFreeze = 0;
            if(effectFreeze != null)
            {
                // Unsubscribes the freeze aura from callbackDie so the death callback no longer
                // forces it to disappear.
                callbackDie -= effectFreeze.ForcedToDisappear;
                effectFreeze = null;
            }
            if (actionFreeze != null)
            {
                StopCoroutine(actionFreeze);
            }

            actionFreeze = null;
        }

        if (isSlow)
        {
            totalPercentSlowSpeed = 0;
            // A null stack is allowed: DoActionWaitForSlow recreates it and FinishSlow skips it.
            stackPercentSlowSpeed = null;
        }

        if (isBurned)
        {
            totalPercentDamageBonusByBurned = 0;
        }

        if (isPoisoned)
        {
            totalDamagedByPoison = 0;
            if (actionPoison != null)
            {
                StopCoroutine(actionPoison);
            }

            actionPoison = null;
        }

        if (isKnockBack)
        {
            if (knockBackTween != null)
            {
                LeanTween.cancel(gameObject, knockBackTween.uniqueId);
                knockBackTween = null;
            }
        }

        if (myAnimator != null)
        {
            myAnimator.speed = 1 * animatorSpeed;
        }

        currentColor = Color.white;
        currentflashAmount = 0;
        ResetPiecesOfBody();
    }

    /// <summary>
    /// Starts the death sequence only once. Inactive or uninstalled enemies are ignored, and
    /// setting state to die first makes later calls and the SetUp and Finish methods return early.
    /// </summary>
    public virtual void SetUpDie()
    {
        if (gameObject == null || !gameObject.activeSelf)
        {
            return;
        }
        
        if (!isInstalled)
        {
            return;
        }
        
        if (state != State.die)
        {
            state = State.die;
            StartCoroutine(DoActionDie());
        }
    }

    /// <summary>
    /// Death order: sound and drops at once, the death effect one frame later, then after another
    /// frame the camera shake, score, CallEventDie, the manager's enemy-death callback and finally
    /// DestroyEnemy.
    /// </summary>
    IEnumerator DoActionDie()
    {
        PlaySoundWhenDie();
        DropItemWhenDie();

        yield return null;

        if (effDiePrefab != null)
        {
            // Spawned at the enemy's position, without a parent.
            GamePlayManager.instance.effectManager.CreateEffect(effDiePrefab, transform.position, null);
        }

        yield return null;

        // shakeCameraInfo is inherited; Reset sets canShake back to true.
        if (shakeCameraInfo.canShake)
        {
            GamePlayManager.instance.shakeController.SetUpShakeWorldPoint(shakeCameraInfo.timeShake, shakeCameraInfo.shakeIntensity);
        }

        AddScoreBonus();
        CallEventDie();

        if (GamePlayManager.instance.callbackManager != null && GamePlayManager.instance.callbackManager.callbackEnemyDie != null)
        {
            GamePlayManager.instance.callbackManager.callbackEnemyDie();
        }

        DestroyEnemy();
    }

    /// <summary>
    /// Rolls itemDropRate, then picks a count with the integer Random.Range, which excludes the
    /// upper bound: min 1 and max 3 give 1 or 2, and equal bounds give that value.
    /// </summary>
    public virtual void DropItemWhenDie()
    {
        if ((itemDropRate > 0) && (UnityEngine.Random.Range(0.0f, 1.0f) <= itemDropRate))
        {
            if (listItemCanDrop != null && listItemCanDrop.Count > 0)
            {
                if (numItemCanDrop.max >= numItemCanDrop.min)
                {
                    int _numItemToDrop = UnityEngine.Random.Range((int)numItemCanDrop.min, (int)numItemCanDrop.max);

                    if (isBoss)
                    {
                        //Check Bonus Gold Item from event
                        if (GamePlayManager.instance.eventManager != null && GamePlayManager.instance.eventManager.myData != null)
                        {
                            if (GamePlayManager.instance.eventManager.myData.percentNumGoldItemDropBonusFromBoss > 0)
                            {
                                // Bosses add an event bonus rounded up: 4 items with a 50 percent
                                // bonus add 2, for 6.
                                int _numItemBonus = Mathf.CeilToInt(_numItemToDrop * GamePlayManager.instance.eventManager.myData.percentNumGoldItemDropBonusFromBoss / 100);
                                _numItemToDrop += _numItemBonus;
                            }
                        }
                    }

                    // A count of one uses CreateItem, larger counts use CreateItems, and zero
                    // drops nothing.
                    if (_numItemToDrop == 1)
                    {
                        GamePlayManager.instance.itemManager.CreateItem(listItemCanDrop, transform.position, Vector3.zero, hpLevel);
                    }
                    else if (_numItemToDrop > 1)
                    {
                        GamePlayManager.instance.itemManager.CreateItems(listItemCanDrop, _numItemToDrop, transform.position, hpLevel, null, null);
                    }
                }
            }
        }
    }

    public virtual void PlaySoundWhenDie()
    {
    }

    /// <summary>
    /// Adds scoreBonus times the double-score factor times the distance multiplier from
    /// CheckDistanceToMount. The factor is 2 while the mount uses double score, else 1. Example: 10
    /// points, double score and distance 3 add 60.
    /// </summary>
    public virtual void AddScoreBonus()
    {
        int _scoreBonus = scoreBonus;
        int _multiple = 1;
        int _multipleByDistance = GamePlayManager.instance.checkBonusScoreInfo.CheckDistanceToMount(isBoss, typeEnemy, transform.position);           
        int _multipleValue = 0;

        if (GamePlayManager.instance.playerManager.mountController != null)
        {
            if (GamePlayManager.instance.playerManager.mountController.isUsingDoubleScore)
            {
                _multiple = 2;
            }
        }
        _multipleValue = _multiple * _multipleByDistance;
        _scoreBonus = scoreBonus * _multipleValue;

        CollectionInfo collectionInfo = GamePlayManager.instance.collectionInfo;

        collectionInfo.score += _scoreBonus;

        // The score has already been added above; this only skips the popup.
        if ((typeEnemy == TypeEnemy.Unknown) || (isBoss))
        {
            return;
        }

        if (_scoreBonus > 0)
        {
            if (_multipleValue > 1)
            {
                // The popup shows the unmultiplied scoreBonus, with the combined multiplier in
                // smaller text below, such as +10 and x6.
                GamePlayManager.instance.floatingTextManager.CreateFloatingText(transform.position, "+" + scoreBonus + "\n<size=70%><#7CFF23FF>x" + _multipleValue + "</color></size>");
            }
            else
            {
                GamePlayManager.instance.floatingTextManager.CreateFloatingText(transform.position, "+" + scoreBonus);
            }
        }
    }

    /// <summary>
    /// Empty in this class; DoActionDie calls it last.
    /// </summary>
    public virtual void DestroyEnemy()
    {
    }

    /// <summary>
    /// Timer for poison from one gas cloud. While isResetTimePoison is true the timer refills every
    /// physics step; once the flag is cleared it counts down by fixedDeltaTime until it reaches
    /// zero.
    /// </summary>
    public class CommandDamagedByPoisonGas
    {
        public PoisonGasController poisonGas;
        public float timePoison;
        public bool canCheck;
        public bool isResetTimePoison;

        public CommandDamagedByPoisonGas(PoisonGasController _poisonGas, float _timePoison)
        {
            poisonGas = _poisonGas;
            canCheck = true;
            isResetTimePoison = true;
            // When the gas finishes, the command stops matching new calls and starts counting
            // down.
            poisonGas.onFinished += () =>
            {
                canCheck = false;
                isResetTimePoison = false;
                poisonGas = null;
            };
            timePoison = _timePoison;
        }

        /// <summary>
        /// Example: with 2 seconds saved, leaving the gas gives about 2 seconds of countdown, and
        /// re-entering before zero sets the flag and refills the timer to 2.
        /// </summary>
        public IEnumerator DoActionWaitForPoisonFinish()
        {
            float _saveTimePoison = timePoison;
            while (timePoison > 0)
            {
                yield return Yielders.FixedUpdate;
                if (isResetTimePoison)
                {
                    timePoison = _saveTimePoison;
                }
                else
                {
                    timePoison -= Time.fixedDeltaTime;
                }
            }
            yield return null;
        }
    }
}
