/*
 * Base Unity gun component that turns the per-level table in gunValueDetail and the bonuses in
 * parameterBonus into the live combat numbers a bullet uses. It also hooks the gun into gameplay
 * event callbacks that raise or clear temporary bonuses. Each basic* property reads its table
 * value once and caches it in a field that holds 999 until loaded, and each current* property adds
 * parameterBonus on top of that. Event handlers and two coroutines write the _tmp*, combo and
 * berserk fields of parameterBonus, then call SetInfoAgain or SetTempoShotAgain so subclasses can
 * refresh. Install, SetUpShot and the other empty virtuals are filled in by subclasses, and
 * ResetData restores the caches, drops every subscription and clears parameterBonus.
 */
using UnityEngine;
using System.Collections;

public class IGunController : MonoBehaviour
{
    /// <summary>
    /// Kind of gun. The base typeGun property always reports normal, so a subclass must override
    /// typeGun to report any other kind.
    /// </summary>
    public enum TypeGun
    {
        normal = 0,
        particle,
        butt,
        spray,
        slash,
    }

    /// <summary>
    /// Firing state, kept in state and exposed through the virtual currentState, which a subclass
    /// may override.
    /// </summary>
    public enum State
    {
        none = 0,
        shot,
    }

    /// <summary>
    /// Bullet size multiplier. It is hidden from the Inspector but is still a public field that
    /// Unity serializes.
    /// </summary>
    [HideInInspector] public float bulletScale = 1;
    public virtual TypeGun typeGun
    {
        get
        {
            return TypeGun.normal;
        }
    }
    /// <summary>
    /// Bullet size ratio, where 1 is the normal size. SetSpeedScaleOfBulletNormal puts it back to
    /// 1.
    /// </summary>
    public float speedOfBulletScale{ get; set; }
    /// <summary>
    /// Fire-rate ratio, where 1 is normal, below 1 is slower and above 1 is faster.
    /// SetTempoShotNormal puts it back to 1.
    /// </summary>
    public float tempoShot{ get; set; }
    protected State state;
    public bool canShot;
    public GunValueDetail gunValueDetail;
    public GunParameterBonus parameterBonus;
    /// <summary>
    /// Gate for every basic* getter: until it is true, they return fallback values instead of table
    /// values. InstallAgain and SetLevelUp clear it before they call Install.
    /// </summary>
    protected bool isInstalled;

    /// <summary>
    /// One-based level. The table lookups use currentLevelOfBullet - 1 as the index into
    /// gunValueDetail.gunsLevelDetail.
    /// </summary>
    protected int levelOfBullet;

    /// <summary>
    /// Shooter that owns this gun; the callbacks compare event shooters and bullet owners against
    /// it. NonSerialized keeps Unity from saving it with the object, and ResetData sets it to null.
    /// </summary>
    [System.NonSerialized] public GameObject whoShot;

    public bool canSwitchElementBullet;
    public ColorElementBullet colorElementBullet;

    /// <summary>
    /// Starts at Element.other, which currentElementOfBullet treats as not yet chosen and replaces
    /// with the table element on first read.
    /// </summary>
    protected ICharacterController.Element _currentElementOfBullet = ICharacterController.Element.other;

    /// <summary>
    /// Makes SetCheckCallBackForGun subscribe only once. ResetData clears it so that the next call
    /// subscribes again.
    /// </summary>
    protected bool hasSetCheckCallBackForGun;

    public virtual int currentLevelOfBullet
    {
        get
        {
            return levelOfBullet;
        }
        set
        {
            levelOfBullet = value;
        }
    }

    public virtual State currentState
    {
        get
        {
            return state;
        }

        set
        {
            state = value;
        }
    }

    /// <summary>
    /// Cache for basicDamage, where the value 999 means not loaded, and ResetData puts it back to
    /// 999. Every other _basic* field below follows the same rule.
    /// </summary>
    protected float _basicDamage = 999;

    public virtual float basicDamage
    {
        get
        {
            if (!isInstalled)
                return 100000;

            // The level must fall inside the table. With three entries only levels 1 to 3 pass:
            // level 1 reads index 0, and level 4 would need index 3. Any failure logs the level
            // and the table size, then returns the 100000 fallback without caching it.
            if (gunValueDetail == null || gunValueDetail.gunsLevelDetail == null || gunValueDetail.gunsLevelDetail.Count == 0 || currentLevelOfBullet - 1 < 0 || currentLevelOfBullet - 1 >= gunValueDetail.gunsLevelDetail.Count)
            {
                Debug.Log(currentLevelOfBullet + " -- " + (gunValueDetail == null || gunValueDetail.gunsLevelDetail == null ? 0 : gunValueDetail.gunsLevelDetail.Count));
                return 100000;
            }

            // The table is read only while the cache still holds 999. Once loaded, the field is
            // returned as it is, whatever the level, until ResetData or the setter changes it.
            if (_basicDamage == 999)
            {
                _basicDamage = gunValueDetail.gunsLevelDetail[currentLevelOfBullet - 1].damage;
            }

            return _basicDamage;
        }

        // Writing overrides the cached value. Writing 999 makes the next read load from the table
        // again.
        set
        {
            _basicDamage = value;
        }
    }

    /// <summary>
    /// Adds the flat bonus, then a percent share on a scale where 100000 equals the whole base.
    /// Example: base 200, flat 10 and summed percent terms of 50000 give 200 + 10 + 200 * 50000 /
    /// 100000 = 310. The summed terms include the boss-fight and combo totals written by the
    /// callbacks below, so this value changes during play.
    /// </summary>
    public virtual float currentDamageOfBullet
    {
        get
        {

            float totalDamage = basicDamage;

            totalDamage += parameterBonus.damageBonus;

            totalDamage += basicDamage * (parameterBonus.percentDamageBonus + parameterBonus._tmpTotalDamageBonusWhenFightBoss + parameterBonus.comboStrikeValueDetail.totalPercentDamageBonus + parameterBonus.percentDamageBonusFromPowerUp) / 100000;
            return totalDamage;
        }
    }

    /// <summary>
    /// Same 999 cache scheme as _basicDamage, but every failure falls back to 0 instead of 100000.
    /// </summary>
    protected float _basicArmorPierceDamage = 999;

    public virtual float basicArmorPierceDamage
    {
        get
        {
            if (!isInstalled)
                return 0;

            // Same bounds rule as basicDamage, without the log line.
            if (gunValueDetail == null || gunValueDetail.gunsLevelDetail == null || gunValueDetail.gunsLevelDetail.Count == 0 || currentLevelOfBullet - 1 < 0 || currentLevelOfBullet - 1 >= gunValueDetail.gunsLevelDetail.Count)
            {
                return 0;
            }

            if (_basicArmorPierceDamage == 999)
            {
                _basicArmorPierceDamage = gunValueDetail.gunsLevelDetail[currentLevelOfBullet - 1].armorPierceDamage;
            }

            return _basicArmorPierceDamage;
        }

        set
        {
            _basicArmorPierceDamage = value;
        }
    }

    /// <summary>
    /// Passes the base through with no bonuses added.
    /// </summary>
    public virtual float currentArmorPierceDamage
    {
        get
        {
            return basicArmorPierceDamage;
        }
    }

    protected float _basicCriticalChance = 999;

    /// <summary>
    /// Critical chance comes from a single gunValueDetail value, not from the per-level table, so
    /// the bullet level plays no part here.
    /// </summary>
    public virtual float basicCriticalChance
    {
        get
        {
            if (!isInstalled)
                return 100000;

            if (gunValueDetail == null)
            {
                return 100000;
            }

            if (_basicCriticalChance == 999)
            {
                _basicCriticalChance = gunValueDetail.criticalChance;
            }

            return _basicCriticalChance;
        }

        set
        {
            _basicCriticalChance = value;
        }
    }

    /// <summary>
    /// Plain sum of the base and four flat bonuses: the configured critical bonus, the shot-miss
    /// streak total, the boss-fight total and the mount-stand-still total. Example: 10 + 5 + 30 + 0
    /// + 0 = 45. No cap is applied here.
    /// </summary>
    public virtual float currentCriticalChance
    {
        get
        {
            float _total = basicCriticalChance;
            _total += parameterBonus.criticalChanceBonus;

            _total += parameterBonus._tmpTotalCriticalChanceBonusWhenShootMiss;
            _total += parameterBonus._tmpTotalCriticalChanceBonusWhenFightBoss;
            _total += parameterBonus._tmpTotalCriticalBonusWhenMountStandStill;
            return _total;
        }
    }

    protected float _basicFreezingChance = 999;

    /// <summary>
    /// The freeze, slow, poison and burn bases all read the current* fields of the matching
    /// status-effect object in gunValueDetail. Each falls back to 0 and caches with 999 like
    /// basicDamage.
    /// </summary>
    public virtual float basicFreezingChance
    {
        get
        {
            if (!isInstalled)
                return 0;

            if (gunValueDetail == null)
            {
                return 0;
            }

            if (_basicFreezingChance == 999)
            {
                _basicFreezingChance = gunValueDetail.freezeStatusEffect.currentFreezingChance;
            }

            return _basicFreezingChance;
        }

        set
        {
            _basicFreezingChance = value;
        }
    }

    public virtual float currentFreezingChance
    {
        get
        {
            return basicFreezingChance;
        }
    }

    protected float _basicTimeFreezing = 999;

    public virtual float basicTimeFreezing
    {
        get
        {
            if (!isInstalled)
                return 0;

            if (gunValueDetail == null)
            {
                return 0;
            }

            if (_basicTimeFreezing == 999)
            {
                _basicTimeFreezing = gunValueDetail.freezeStatusEffect.currentTimeFreezing;
            }

            return _basicTimeFreezing;
        }

        set
        {
            _basicTimeFreezing = value;
        }
    }

    public virtual float currentTimeFreezing
    {
        get
        {
            // Duration grows by a percentage on a scale of 100, not 100000: base 4 with
            // percentStatusEffectTimeBonus 25 gives 4 + 4 * 25 / 100 = 5. A base of 0 stays 0, so
            // the bonus never lengthens an effect the gun lacks.
            float _totalTime = basicTimeFreezing;
            if (basicTimeFreezing > 0)
            {
                _totalTime += basicTimeFreezing * parameterBonus.percentStatusEffectTimeBonus / 100;
            }

            return _totalTime;
        }
    }

    protected float _basicSlowChance = 999;

    public virtual float basicSlowChance
    {
        get
        {
            if (!isInstalled)
                return 0;

            if (gunValueDetail == null)
            {
                return 0;
            }

            if (_basicSlowChance == 999)
            {
                _basicSlowChance = gunValueDetail.freezeStatusEffect.currentSlowChance;
            }

            return _basicSlowChance;
        }

        set
        {
            _basicSlowChance = value;
        }
    }

    public virtual float currentSlowChance
    {
        get
        {
            // Flat chance bonuses apply only when the gun has some base slow chance. Base 20 with
            // appear bonus 10 and a miss-before total of 15 gives 45, while base 0 stays 0. The
            // miss-before total grows with each miss by this shooter and returns to 0 on a hit.
            float _totalRate = basicSlowChance;
            if (basicSlowChance > 0)
            {
                _totalRate += parameterBonus.percentStatusEffectAppearBonus;
                _totalRate += parameterBonus._tmpTotalPercentStatusEffectAppearBonusWhenMissBefore;
            }

            return _totalRate;
        }
    }

    protected float _basicTimeSlow = 999;

    public virtual float basicTimeSlow
    {
        get
        {
            if (!isInstalled)
                return 0;

            if (gunValueDetail == null)
            {
                return 0;
            }

            if (_basicTimeSlow == 999)
            {
                _basicTimeSlow = gunValueDetail.freezeStatusEffect.currentTimeSlow;
            }

            return _basicTimeSlow;
        }

        set
        {
            _basicTimeSlow = value;
        }
    }

    public virtual float currentTimeSlow
    {
        get
        {
            // Same duration formula as currentTimeFreezing, on a scale of 100.
            float _totalTime = basicTimeSlow;
            if (basicTimeSlow > 0)
            {
                _totalTime += basicTimeSlow * parameterBonus.percentStatusEffectTimeBonus / 100;
            }
            return _totalTime;
        }
    }

    protected float _basicPercentSpeedSlow = 999;

    public virtual float basicPercentSpeedSlow
    {
        get
        {
            if (!isInstalled)
                return 0;

            if (gunValueDetail == null)
            {
                return 0;
            }

            if (_basicPercentSpeedSlow == 999)
            {
                _basicPercentSpeedSlow = gunValueDetail.freezeStatusEffect.currentPercentSpeedSlow;
            }

            return _basicPercentSpeedSlow;
        }

        set
        {
            _basicPercentSpeedSlow = value;
        }
    }

    /// <summary>
    /// The slow percentage is passed through with no bonuses.
    /// </summary>
    public virtual float currentPercentSpeedSlow
    {
        get
        {
            return basicPercentSpeedSlow;
        }
    }


    protected float _basicPoisonChance = 999;

    public virtual float basicPoisonChance
    {
        get
        {
            if (!isInstalled)
                return 0;

            if (gunValueDetail == null)
            {
                return 0;
            }

            if (_basicPoisonChance == 999)
            {
                _basicPoisonChance = gunValueDetail.poisonStatusEffect.currentPoisonChance;
            }

            return _basicPoisonChance;
        }

        set
        {
            _basicPoisonChance = value;
        }
    }

    public virtual float currentPoisonChance
    {
        get
        {
            // Same gated flat addition as currentSlowChance.
            float _totalRate = basicPoisonChance;
            if (basicPoisonChance > 0)
            {
                _totalRate += parameterBonus.percentStatusEffectAppearBonus;
                _totalRate += parameterBonus._tmpTotalPercentStatusEffectAppearBonusWhenMissBefore;
            }
            return _totalRate;
        }
    }

    protected float _basicTimePoison = 999;

    public virtual float basicTimePoison
    {
        get
        {
            if (!isInstalled)
                return 0;

            if (gunValueDetail == null)
            {
                return 0;
            }

            if (_basicTimePoison == 999)
            {
                _basicTimePoison = gunValueDetail.poisonStatusEffect.currentTimePoison;
            }

            return _basicTimePoison;
        }

        set
        {
            _basicTimePoison = value;
        }
    }

    public virtual float currentTimePoison
    {
        get
        {
            // Same duration formula as currentTimeFreezing.
            float _totalTime = basicTimePoison;
            if (basicTimePoison > 0)
            {
                _totalTime += basicTimePoison * parameterBonus.percentStatusEffectTimeBonus / 100;
            }
            return _totalTime;
        }
    }

    protected float _basicDamagePoison = 999;

    public virtual float basicDamagePoison
    {
        get
        {
            if (!isInstalled)
                return 0;

            if (gunValueDetail == null)
            {
                return 0;
            }

            if (_basicDamagePoison == 999)
            {
                _basicDamagePoison = gunValueDetail.poisonStatusEffect.currentDamagePoison;
            }

            return _basicDamagePoison;
        }

        set
        {
            _basicDamagePoison = value;
        }
    }

    public virtual float currentDamagePoison
    {
        get
        {
            // For the percentDamageOfHost poison type, tick damage is a share of the live bullet
            // damage. The rate is read straight from gunValueDetail, bypassing the cache and the
            // setter: bullet damage 310 with currentDamagePoison 10 gives 31. Any other type
            // returns the cached flat basicDamagePoison.
            if (gunValueDetail != null && gunValueDetail.poisonStatusEffect.typeDamaged == PoisonStatusEffectInfo.TypeDamaged.percentDamageOfHost)
            {
                return currentDamageOfBullet * gunValueDetail.poisonStatusEffect.currentDamagePoison / 100;
            }

            return basicDamagePoison;
        }
    }

    protected float _basicBurnChance = 999;

    public virtual float basicBurnChance
    {
        get
        {
            if (!isInstalled)
                return 0;

            if (gunValueDetail == null)
            {
                return 0;
            }

            if (_basicBurnChance == 999)
            {
                _basicBurnChance = gunValueDetail.burnStatusEffect.currentBurnChance;
            }

            return _basicBurnChance;
        }

        set
        {
            _basicBurnChance = value;
        }
    }

    public virtual float currentBurnChance
    {
        get
        {
            // Same gated flat addition as currentSlowChance.
            float _totalRate = basicBurnChance;
            if (basicBurnChance > 0)
            {
                _totalRate += parameterBonus.percentStatusEffectAppearBonus;
                _totalRate += parameterBonus._tmpTotalPercentStatusEffectAppearBonusWhenMissBefore;
            }
            return _totalRate;
        }
    }

    protected float _basicTimeBurn = 999;

    public virtual float basicTimeBurn
    {
        get
        {
            if (!isInstalled)
                return 0;

            if (gunValueDetail == null)
            {
                return 0;
            }

            if (_basicTimeBurn == 999)
            {
                _basicTimeBurn = gunValueDetail.burnStatusEffect.currentTimeBurn;
            }

            return _basicTimeBurn;
        }

        set
        {
            _basicTimeBurn = value;
        }
    }

    public virtual float currentTimeBurn
    {
        get
        {
            // Same duration formula as currentTimeFreezing.
            float _totalTime = basicTimeBurn;
            if (basicTimeBurn > 0)
            {
                _totalTime += basicTimeBurn * parameterBonus.percentStatusEffectTimeBonus / 100;
            }
            return _totalTime;
        }
    }

    protected float _basicPercentDamageBonusWhenBurn = 999;

    public virtual float basicPercentDamageBonusWhenBurn
    {
        get
        {
            if (!isInstalled)
                return 0;

            if (gunValueDetail == null)
            {
                return 0;
            }

            if (_basicPercentDamageBonusWhenBurn == 999)
            {
                _basicPercentDamageBonusWhenBurn = gunValueDetail.burnStatusEffect.currentPercentDamageBonusWhenBurn;
            }

            return _basicPercentDamageBonusWhenBurn;
        }

        set
        {
            _basicPercentDamageBonusWhenBurn = value;
        }
    }

    public virtual float currentPercentDamageBonusWhenBurn
    {
        get
        {
            // The burn damage bonus is passed through with no bonuses.
            return basicPercentDamageBonusWhenBurn;
        }
    }


    public virtual KnockBackInfo currentKnockBackInfo
    {
        get
        {
            // Returns a newly constructed KnockBackInfo when the gun is uninstalled or has no
            // data, so callers always get a value.
            if (!isInstalled || gunValueDetail == null)
            {
                return new KnockBackInfo();
            }

            return gunValueDetail.knockBackInfo;
        }
    }


    protected float _basicAttackSpeed = 999;

    /// <summary>
    /// Attack speed base. When uninstalled or without data it falls back to 1000, not 0.
    /// </summary>
    public virtual float basicAttackSpeed
    {
        get
        {
            if (!isInstalled)
                return 1000;

            if (gunValueDetail == null)
            {
                return 1000;
            }

            if (_basicAttackSpeed == 999)
            {
                _basicAttackSpeed = gunValueDetail.atkSpeed;
            }

            return _basicAttackSpeed;
        }

        set
        {
            _basicAttackSpeed = value;
        }
    }

    public virtual float currentAttackSpeed
    {
        get
        {
            // Flat bonuses are added first, then a percent share on the 100000 scale that includes
            // the berserk total. Base 2 with no flat bonus and percent terms of 50000 gives 2 + 2
            // * 50000 / 100000 = 3, which timeDelayToShot turns into 1 / 3.
            float _total = basicAttackSpeed;
            _total += parameterBonus.atkSpeedBonus;
            _total += parameterBonus._tmpTotalAtkSpeedBonusWhenHpMountIsOne;
            _total += basicAttackSpeed * (parameterBonus.percentAtkSpeedBonus + parameterBonus.berserkValueDetail.totalpercentAtkSpeedBonus) / 100000;
            return _total;
        }
    }

    /// <summary>
    /// Delay between shots as the reciprocal of currentAttackSpeed: a speed of 4 gives 0.25. It
    /// returns 0 when uninstalled, without data, or at speed 0, which also keeps the division from
    /// running on zero.
    /// </summary>
    public float timeDelayToShot
    {
        get
        {
            if (!isInstalled || gunValueDetail == null || currentAttackSpeed == 0)
            {
                return 0;
            }

            return 1 / currentAttackSpeed;
        }
    }

    public virtual float currentRangeShot { get; set; }

    public virtual float currentSpeedOfBullet { get; set; }

    /// <summary>
    /// Lazily adopts gunValueDetail.element while the field still holds Element.other. Setting
    /// other again brings that fallback back on the next read, and without gunValueDetail the
    /// getter returns other.
    /// </summary>
    public virtual ICharacterController.Element currentElementOfBullet
    {
        get
        {
            if (_currentElementOfBullet == ICharacterController.Element.other && gunValueDetail != null)
            {
                _currentElementOfBullet = gunValueDetail.element;
            }

            return _currentElementOfBullet;
        }

        set
        {
            // Stores the new element, then calls SetInfoAgain so subclasses can refresh bullets
            // for it.
            _currentElementOfBullet = value;
            SetInfoAgain();
        }
    }

    //(tạm) Dùng để check xem đã check shot miss trước đó chưa
    public bool hasCheckedShotMiss { get; set; }


    //Set info
    public virtual void Install(GameObject _whoShot, int _lvBullet, GunInfo _gunInfo = null)
    {
    }

    /// <summary>
    /// Forces a fresh Install for a new shooter or level by clearing isInstalled first. No GunInfo
    /// is passed, so Install gets its default of null.
    /// </summary>
    public void InstallAgain(GameObject _whoShot, int _lvBullet)
    {
        isInstalled = false;
        Install(_whoShot, _lvBullet);
    }

    /// <summary>
    /// Refresh hook called after every bonus change in this class; the base does nothing.
    /// </summary>
    public virtual void SetInfoAgain()
    {

    }

    /// <summary>
    /// Only an installed gun levels up: the level rises by one and Install runs again with the same
    /// shooter. Calling it before any Install has no effect.
    /// </summary>
    public virtual void SetLevelUp()
    {
        if (!isInstalled)
        {
            return;
        }

        currentLevelOfBullet++;
        isInstalled = false;
        Install(whoShot, currentLevelOfBullet); ;
    }

    /// <summary>
    /// Puts the gun back to its defaults for reuse. Every cache returns to 999 so that the next
    /// read reloads it, the shooter and the subscription flag are cleared, all event handlers and
    /// the stand-still coroutine are dropped, and parameterBonus clears its own data.
    /// </summary>
    public virtual void ResetData()
    {
        _basicDamage = 999;
        _basicAttackSpeed = 999;
        _basicCriticalChance = 999;
        _basicArmorPierceDamage = 999;
        _basicFreezingChance = 999;
        _basicTimeFreezing = 999;
        _basicSlowChance = 999;
        _basicTimeSlow = 999;
        _basicPercentSpeedSlow = 999;
        _basicPoisonChance = 999;
        _basicTimePoison = 999;
        _basicDamagePoison = 999;
        _basicBurnChance = 999;
        _basicTimeBurn = 999;
        _basicPercentDamageBonusWhenBurn = 999;
        hasCheckedShotMiss = false;

        whoShot = null;
        hasSetCheckCallBackForGun = false;

        // Each removal goes through GamePlayManager.instance.callbackManager and returns early
        // only when callbackManager is null.
        RemoveCallbackCheckShotMiss();
        RemoveCallbackCheckIncreaseWhenShotSameTarget();
        RemoveCallbackCheckIncreaseWhenBerserk();
        RemoveCallbackCheckIncreaseStatusEffectRateWhenMissBefore();
        RemoveCallbackCheckIncreaseParameterWhenFightBoss();
        RemoveActionIncreaseWhenMountStandStill();

        parameterBonus.ResetData();
    }

    /// <summary>
    /// Starts the delayed shot and returns its Coroutine, so the caller can pass it to
    /// StopCoroutine before it fires.
    /// </summary>
    public Coroutine SetUpShot(float _timeWaitToStartShot)
    {
        return StartCoroutine(DoActionWaitAndShot(_timeWaitToStartShot));
    }

    IEnumerator DoActionWaitAndShot(float _timeWaitToStartShot)
    {
        // Waits in fixed-update steps, adding Time.fixedDeltaTime after each one: a wait of 0.1
        // with a 0.02 step takes 5 steps. With a wait of 0 or less, the loop is skipped and
        // SetUpShot runs inside the StartCoroutine call itself.
        float _tmpTime = 0;
        while (_tmpTime < _timeWaitToStartShot)
        {
            yield return Yielders.FixedUpdate;
            _tmpTime += Time.fixedDeltaTime;
        }

        // Skips the shot if the object was deactivated during the wait.
        if (gameObject != null && gameObject.activeSelf)
        {
            SetUpShot();
        }
    }

    /// <summary>
    /// Subclass hook that starts firing; the base does nothing.
    /// </summary>
    public virtual void SetUpShot()
    {
    }

    public virtual void SetUpStopShot()
    {
    }

    public virtual void PauseShot()
    {
    }

    public virtual void ResumeShot()
    {
    }

    //For player
    public virtual void SetStyleAuraOfBullet(int _indexStyle)
    {
    }

    public virtual void RefreshCurrentBullet()
    {
    }


    // TEMPO SHOT //

    // Tăng tempo shot hoặc làm chậm tốc độ bắn
    //1 là bình thường, < 1 là tempo shot bị làm chậm (tốc độ bắn thấp hơn), > 1 là tempo shot tăng (tốc độ bắn cao hơn)
    public virtual void SetUpTempoShotInfo(float _ratio)
    {
    }

    /// <summary>
    /// Hook where a subclass reapplies tempoShot and attack speed. The berserk code calls it
    /// instead of SetInfoAgain.
    /// </summary>
    public virtual void SetTempoShotAgain()
    {
    }

    /// <summary>
    /// Restores the normal fire rate by setting tempoShot to 1 before asking the subclass to
    /// reapply it.
    /// </summary>
    public void SetTempoShotNormal()
    {
        tempoShot = 1;
        SetTempoShotAgain();
    }


    // SPEED SCALE OF BULLET //

    // Tăng độ to của đạn
    //1 là bình thường, < 1 là đạn nhỏ (mới scale đc gun combo, khi shoot sai targethoặc characterController trúng đòn lại sẽ reset lại sizeScale về 1), > 1 là đạn to
    public virtual void SetUpSpeedScaleOfBulletInfo(float _ratio)
    {
    }

    public virtual void SetSpeedScaleOfBulletAgain()
    {
    }

    /// <summary>
    /// Same pattern for bullet size: set the ratio to 1, then ask the subclass to reapply it.
    /// </summary>
    public void SetSpeedScaleOfBulletNormal()
    {
        speedOfBulletScale = 1;
        SetSpeedScaleOfBulletAgain();
    }


    // INCREASE PARAMETER //

    public void SetParameterBonus(GunParameterBonus _parameterBonus)
    {
        // Replaces the bonus object as a whole, including any _tmp totals it carries.
        parameterBonus = _parameterBonus;
    }

    public void SetParameterBonusFromHost(CharactorParameterBonus _parameterBonus)
    {
        // Copies each configured bonus from the host into the existing parameterBonus, which must
        // already be assigned. Runtime totals are not copied, such as the _tmp* fields, the combo
        // lastTarget and total, and the berserk state and kill count. SetCheckCallBackForGun reads
        // these configured values to decide which checks to subscribe.
        parameterBonus.percentAtkSpeedBonus = _parameterBonus.percentAtkSpeedBonus;
        parameterBonus.damageBonus = _parameterBonus.damageBonus;
        parameterBonus.criticalChanceBonus = _parameterBonus.criticalChanceBonus;
        parameterBonus.percentDamageBonus = _parameterBonus.percentDamageBonus;
        parameterBonus.atkSpeedBonus = _parameterBonus.atkSpeedBonus;
        parameterBonus.percentStatusEffectAppearBonus = _parameterBonus.percentStatusEffectAppearBonus;
        parameterBonus.percentStatusEffectTimeBonus = _parameterBonus.percentStatusEffectTimeBonus;
        parameterBonus.percentStatusEffectAppearBonusWhenMissBefore = _parameterBonus.percentStatusEffectAppearBonusWhenMissBefore;
        parameterBonus.criticalChanceBonusWhenShootMiss = _parameterBonus.criticalChanceBonusWhenShootMiss;
        parameterBonus.criticalChanceBonusWhenFightBoss = _parameterBonus.criticalChanceBonusWhenFightBoss;
        parameterBonus.percentDamageBonusWhenFightBoss = _parameterBonus.percentDamageBonusWhenFightBoss;
        parameterBonus.percentDamageBonusWhenEnemyHasElementalAbuse = _parameterBonus.percentDamageBonusWhenEnemyHasElementalAbuse;
        parameterBonus.percentDamageBonusWhenEnemyIsUnbenefitcal = _parameterBonus.percentDamageBonusWhenEnemyIsUnbenefitcal;
        parameterBonus.percentDamageBonusWhenEnemyIsWeak = _parameterBonus.percentDamageBonusWhenEnemyIsWeak;
        parameterBonus.percentDamageBonusWhenEnemyClose = _parameterBonus.percentDamageBonusWhenEnemyClose;
        parameterBonus.criticalBonusWhenMountStandStill = _parameterBonus.criticalBonusWhenMountStandStill;
        parameterBonus.comboStrikeValueDetail.percentDamageBonus = _parameterBonus.comboStrikeValueDetail.percentDamageBonus;
        parameterBonus.comboStrikeValueDetail.limitPercentDamageBonus = _parameterBonus.comboStrikeValueDetail.limitPercentDamageBonus;
        parameterBonus.berserkValueDetail.percentAtkSpeedBonus = _parameterBonus.berserkValueDetail.percentAtkSpeedBonus;
        parameterBonus.berserkValueDetail.timeDuration = _parameterBonus.berserkValueDetail.timeDuration;
        parameterBonus.percentDamageBonusVsFireMonster = _parameterBonus.percentDamageBonusVsFireMonster;
        parameterBonus.percentDamageBonusVsWaterMonster = _parameterBonus.percentDamageBonusVsWaterMonster;
        parameterBonus.percentDamageBonusVsWoodMonster = _parameterBonus.percentDamageBonusVsWoodMonster;
        parameterBonus.criticalChanceBonusVsFireMonster = _parameterBonus.criticalChanceBonusVsFireMonster;
        parameterBonus.criticalChanceBonusVsWaterMonster = _parameterBonus.criticalChanceBonusVsWaterMonster;
        parameterBonus.criticalChanceBonusVsWoodMonster = _parameterBonus.criticalChanceBonusVsWoodMonster;

        // The three status-effect bonus objects are assigned directly rather than copied field by
        // field.
        parameterBonus.freezeStatusEffectBonus = _parameterBonus.freezeStatusEffectBonus;
        parameterBonus.poisonStatusEffectBonus = _parameterBonus.poisonStatusEffectBonus;
        parameterBonus.burnStatusEffectBonus = _parameterBonus.burnStatusEffectBonus;
    }


    // CHECK CALLBACK FOR GUN //

    // INCREASE CRITICAL RATE WHEN SHOOT MISS IN A ROW //

    //kiểm tra callback khi bắn
    protected void SetCheckCallBackForGun()
    {
        // Runs once between ResetData calls; later calls return at once, even if the bonuses have
        // changed since.
        if (hasSetCheckCallBackForGun)
            return;

        hasSetCheckCallBackForGun = true;

        // Each check is subscribed here only when its configured bonus is above 0.
        if (parameterBonus.criticalChanceBonusWhenShootMiss > 0)
        {
            CheckShotMiss();
        }

        if (parameterBonus.criticalChanceBonusWhenFightBoss > 0 || parameterBonus.percentDamageBonusWhenFightBoss > 0)
        {
            CheckIncreaseParameterWhenFightBoss();
        }

        if (parameterBonus.comboStrikeValueDetail.percentDamageBonus > 0)
        {
            CheckIncreaseWhenShotSameTarget();
        }

        if (parameterBonus.criticalBonusWhenMountStandStill > 0)
        {
            CheckIncreaseWhenMountStandStill();
        }

        if (parameterBonus.berserkValueDetail.percentAtkSpeedBonus > 0)
        {
            CheckIncreaseWhenBerserk();
        }

        if (parameterBonus.percentStatusEffectAppearBonusWhenMissBefore > 0)
        {
            CheckIncreaseStatusEffectRateWhenMissBefore();
        }
    }

    //Hàm check shot miss
    public void CheckShotMiss()
    {
        // Subscribes only in the GamePlay or GamePlay_Tutorial scene, with a manager present and a
        // shot-miss wall set; otherwise the gun gets no miss tracking. Each call adds another pair
        // of handlers, so SetCheckCallBackForGun's flag is what keeps it to one pair.
        if (!(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("GamePlay") || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("GamePlay_Tutorial")) || GamePlayManager.instance == null)
            return;

        if (GamePlayManager.instance.wallCheckShotMiss == null)
            return;

        hasCheckedShotMiss = true;
        GamePlayManager.instance.callbackManager.callbackShotMiss += DoActionCheckShotMiss;
        GamePlayManager.instance.callbackManager.callbackHitEnemy += DoActionCheckHit;
    }

    /// <summary>
    /// Handles a miss: when the shooter that missed is this gun's whoShot, the streak total grows
    /// by criticalChanceBonusWhenShootMiss and stops at 100. With a bonus of 30 the total goes 30,
    /// 60, 90, then 120 is clamped to 100; further misses change nothing.
    /// </summary>
    void DoActionCheckShotMiss(GameObject _whoShot)
    {
        try
        {
            // A destroyed gun removes its miss tracking and zeroes the streak, so the object stops
            // reacting to events.
            if (gameObject == null)
            {
                hasCheckedShotMiss = false;
                RemoveCallbackCheckShotMiss();
                parameterBonus._tmpTotalCriticalChanceBonusWhenShootMiss = 0;
                SetInfoAgain();
                return;
            }
            // An inactive gun ignores the event but stays subscribed.
            if (!gameObject.activeSelf)
                return;
            if (whoShot != null && _whoShot != null && _whoShot.Equals(whoShot) && parameterBonus._tmpTotalCriticalChanceBonusWhenShootMiss < 100)
            {
                parameterBonus._tmpTotalCriticalChanceBonusWhenShootMiss += parameterBonus.criticalChanceBonusWhenShootMiss;
                if (parameterBonus._tmpTotalCriticalChanceBonusWhenShootMiss >= 100)
                {
                    parameterBonus._tmpTotalCriticalChanceBonusWhenShootMiss = 100;
                }
                SetInfoAgain();
            }
        }
        catch
        {
            // Any exception turns this tracking off: both handlers are removed and the streak
            // resets, so a failing handler does not run again on every event.
            Debug.LogError("DoActionCheckShotMiss had trouble!");
            hasCheckedShotMiss = false;
            RemoveCallbackCheckShotMiss();
            parameterBonus._tmpTotalCriticalChanceBonusWhenShootMiss = 0;
            SetInfoAgain();
        }
    }

    /// <summary>
    /// Handles a hit: it resets the miss streak only when the bullet came from this gun object and
    /// the same shooter, so hits from other guns leave it alone.
    /// </summary>
    void DoActionCheckHit(string _strTarget, GameObject _target, IBulletInfo _bulletInfo)
    {
        try
        {
            if (gameObject == null)
            {
                hasCheckedShotMiss = false;
                RemoveCallbackCheckShotMiss();
                parameterBonus._tmpTotalCriticalChanceBonusWhenShootMiss = 0;
                SetInfoAgain();
                return;
            }

            if (!gameObject.activeSelf)
                return;

            if (_bulletInfo == null)
                return;

            if (_bulletInfo.whichGun == null || !_bulletInfo.whichGun.Equals(gameObject))
                return;

            if (whoShot == null || _bulletInfo.whoShot == null || !_bulletInfo.whoShot.Equals(whoShot))
                return;

            parameterBonus._tmpTotalCriticalChanceBonusWhenShootMiss = 0;
            SetInfoAgain();
        }
        catch
        {
            Debug.LogError("DoActionCheckHit had trouble!");
            hasCheckedShotMiss = false;
            RemoveCallbackCheckShotMiss();
            parameterBonus._tmpTotalCriticalChanceBonusWhenShootMiss = 0;
            SetInfoAgain();
        }
    }

    /// <summary>
    /// Removes both miss handlers; removing a delegate that was never added leaves the event
    /// unchanged.
    /// </summary>
    void RemoveCallbackCheckShotMiss()
    {
        if (GamePlayManager.instance.callbackManager == null)
            return;

        GamePlayManager.instance.callbackManager.callbackShotMiss -= DoActionCheckShotMiss;
        GamePlayManager.instance.callbackManager.callbackHitEnemy -= DoActionCheckHit;
    }


    // INCREASE CRITICAL RATE WHEN FIGHT BOSS //

    public void CheckIncreaseParameterWhenFightBoss()
    {
        // Same scene and manager gate as CheckShotMiss, without the wall check. Both the
        // boss-start and boss-finish events are subscribed.
        if (!(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("GamePlay") || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("GamePlay_Tutorial")) || GamePlayManager.instance == null)
            return;

        GamePlayManager.instance.callbackManager.callbackFightBoss += DoActionIncreaseParameterWhenFightBoss;
        GamePlayManager.instance.callbackManager.callbackFinishBoss += DoActionDecreaseParameterWhenFightBoss;
    }

    void DoActionIncreaseParameterWhenFightBoss()
    {
        try
        {
            if (gameObject == null)
            {
                RemoveCallbackCheckIncreaseParameterWhenFightBoss();
                parameterBonus._tmpTotalCriticalChanceBonusWhenFightBoss = 0;
                parameterBonus._tmpTotalDamageBonusWhenFightBoss = 0;
                SetInfoAgain();
                return;
            }

            if (!gameObject.activeSelf)
                return;


            // At boss start the temporary totals are set to the configured values, not added to
            // them, so repeated boss events do not stack.
            parameterBonus._tmpTotalCriticalChanceBonusWhenFightBoss = parameterBonus.criticalChanceBonusWhenFightBoss;
            parameterBonus._tmpTotalDamageBonusWhenFightBoss = parameterBonus.percentDamageBonusWhenFightBoss;
            SetInfoAgain();
        }
        catch
        {
            Debug.LogError("DoActionIncreaseParameterWhenFightBoss had trouble!");
            RemoveCallbackCheckIncreaseParameterWhenFightBoss();
            parameterBonus._tmpTotalCriticalChanceBonusWhenFightBoss = 0;
            parameterBonus._tmpTotalDamageBonusWhenFightBoss = 0;
            SetInfoAgain();
        }
    }

    void DoActionDecreaseParameterWhenFightBoss()
    {
        try
        {
            if (gameObject == null)
            {
                RemoveCallbackCheckIncreaseParameterWhenFightBoss();
                parameterBonus._tmpTotalCriticalChanceBonusWhenFightBoss = 0;
                parameterBonus._tmpTotalDamageBonusWhenFightBoss = 0;
                SetInfoAgain();
                return;
            }

            if (!gameObject.activeSelf)
                return;
            // At boss end both totals return to 0 and the bullets are refreshed.
            parameterBonus._tmpTotalCriticalChanceBonusWhenFightBoss = 0;
            parameterBonus._tmpTotalDamageBonusWhenFightBoss = 0;
            SetInfoAgain();
        }
        catch
        {
            Debug.LogError("DoActionDecreaseParameterWhenFightBoss had trouble!");
            RemoveCallbackCheckIncreaseParameterWhenFightBoss();
            parameterBonus._tmpTotalCriticalChanceBonusWhenFightBoss = 0;
            parameterBonus._tmpTotalDamageBonusWhenFightBoss = 0;
            SetInfoAgain();
        }
    }

    void RemoveCallbackCheckIncreaseParameterWhenFightBoss()
    {
        if (GamePlayManager.instance.callbackManager == null)
            return;

        GamePlayManager.instance.callbackManager.callbackFightBoss -= DoActionIncreaseParameterWhenFightBoss;
        GamePlayManager.instance.callbackManager.callbackFinishBoss -= DoActionDecreaseParameterWhenFightBoss;
    }


    // INCREASE PERCENT DAMAGE WHEN SHOT THE SAME TARGET //
    public void CheckIncreaseWhenShotSameTarget()
    {
        if (!(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("GamePlay") || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("GamePlay_Tutorial")) || GamePlayManager.instance == null)
            return;

        // Subscribes the combo counter to enemy hits and to enemy destruction.
        GamePlayManager.instance.callbackManager.callbackHitEnemy += DoActionIncreaseWhenShotSameTarget;
        GamePlayManager.instance.callbackManager.callbackDestroyEnemy += DoActionDecreaseWhenShotNotSameTarget;
    }

    /// <summary>
    /// Builds a combo on repeated hits. A hit from this gun and shooter on the same target as last
    /// time adds percentDamageBonus, up to limitPercentDamageBonus. A hit on another target makes
    /// it the new lastTarget and sets the total back to 0. With a bonus of 10000 and a limit of
    /// 30000, hits on one target give totals 0, 10000, 20000, 30000, 30000.
    /// </summary>
    void DoActionIncreaseWhenShotSameTarget(string _typeTarget, GameObject _target, IBulletInfo _bulletInfo)
    {
        try
        {
            if (gameObject == null)
            {
                RemoveCallbackCheckIncreaseWhenShotSameTarget();
                parameterBonus.comboStrikeValueDetail.lastTarget = null;
                parameterBonus.comboStrikeValueDetail.totalPercentDamageBonus = 0;
                SetInfoAgain();
                return;
            }

            if (!gameObject.activeSelf)
                return;

            if (_bulletInfo == null)
                return;

            if (_bulletInfo.whichGun == null || !_bulletInfo.whichGun.Equals(gameObject))
                return;

            if (whoShot == null || _bulletInfo.whoShot == null || !_bulletInfo.whoShot.Equals(whoShot))
                return;

            // A null target or no lastTarget always takes the reset branch.
            if (parameterBonus.comboStrikeValueDetail.lastTarget != null && _target != null && parameterBonus.comboStrikeValueDetail.lastTarget.Equals(_target))
            {

                parameterBonus.comboStrikeValueDetail.totalPercentDamageBonus += parameterBonus.comboStrikeValueDetail.percentDamageBonus;
                if (parameterBonus.comboStrikeValueDetail.totalPercentDamageBonus >= parameterBonus.comboStrikeValueDetail.limitPercentDamageBonus)
                {
                    parameterBonus.comboStrikeValueDetail.totalPercentDamageBonus = parameterBonus.comboStrikeValueDetail.limitPercentDamageBonus;
                }

                SetInfoAgain();

            }
            else
            {
                parameterBonus.comboStrikeValueDetail.lastTarget = _target;

                //Reset value
                parameterBonus.comboStrikeValueDetail.totalPercentDamageBonus = 0;
                SetInfoAgain();
            }
        }
        catch
        {
            Debug.LogError("DoActionIncreaseWhenShotSameTarget had trouble!");
            RemoveCallbackCheckIncreaseWhenShotSameTarget();
            parameterBonus.comboStrikeValueDetail.lastTarget = null;
            parameterBonus.comboStrikeValueDetail.totalPercentDamageBonus = 0;
            SetInfoAgain();
        }

    }

    /// <summary>
    /// When the comboed enemy is destroyed, the combo ends: lastTarget goes to null and the total
    /// to 0. The destruction of any other enemy is ignored.
    /// </summary>
    void DoActionDecreaseWhenShotNotSameTarget(string _typeTarget, GameObject _target)
    {
        try
        {
            if (gameObject == null)
            {
                RemoveCallbackCheckIncreaseWhenShotSameTarget();
                parameterBonus.comboStrikeValueDetail.lastTarget = null;
                parameterBonus.comboStrikeValueDetail.totalPercentDamageBonus = 0;
                SetInfoAgain();
                return;
            }

            if (!gameObject.activeSelf)
                return;

            if (parameterBonus.comboStrikeValueDetail.lastTarget != null && _target != null && parameterBonus.comboStrikeValueDetail.lastTarget.Equals(_target))
            {
                //Set lastTarget null for reset combo
                parameterBonus.comboStrikeValueDetail.lastTarget = null;

                //Reset value
                parameterBonus.comboStrikeValueDetail.totalPercentDamageBonus = 0;
                SetInfoAgain();
            }
        }
        catch
        {
            Debug.LogError("DoActionDecreaseWhenShotNotSameTarget had trouble!");
            RemoveCallbackCheckIncreaseWhenShotSameTarget();
            parameterBonus.comboStrikeValueDetail.lastTarget = null;
            parameterBonus.comboStrikeValueDetail.totalPercentDamageBonus = 0;
            SetInfoAgain();
        }
    }

    public void RemoveCallbackCheckIncreaseWhenShotSameTarget()
    {
        if (GamePlayManager.instance.callbackManager == null)
            return;

        GamePlayManager.instance.callbackManager.callbackHitEnemy -= DoActionIncreaseWhenShotSameTarget;
        GamePlayManager.instance.callbackManager.callbackDestroyEnemy -= DoActionDecreaseWhenShotNotSameTarget;
    }


    // INCREASE PARAMETER WHEN MOUNT STAND STILL //

    public void CheckIncreaseWhenMountStandStill()
    {
        if (!(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("GamePlay") || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("GamePlay_Tutorial")) || GamePlayManager.instance == null)
            return;

        // Starts at most one stand-still loop. The field stays set while the loop runs and is
        // cleared when it ends, so a later call can start a new one.
        if (actionCheckIncreaseWhenMountStandStill == null)
        {
            actionCheckIncreaseWhenMountStandStill = DoActionIncreaseWhenMountStandStill();
            StartCoroutine(actionCheckIncreaseWhenMountStandStill);
        }
    }

    IEnumerator actionCheckIncreaseWhenMountStandStill;
    /// <summary>
    /// Every 0.7 seconds while the shooter's mount is in the fly state, compares its position with
    /// the last sample. Moving 0.05 units or less grants criticalBonusWhenMountStandStill once, and
    /// moving further removes it once. The _isStandStill flag keeps SetInfoAgain from running on
    /// every unchanged sample.
    /// </summary>
    IEnumerator DoActionIncreaseWhenMountStandStill()
    {
        // Without a shooter, or without an IMountController on it, the coroutine ends at once and
        // clears its handle.
        if (whoShot == null)
        {
            actionCheckIncreaseWhenMountStandStill = null;
            yield break;
        }

        var _mountController = whoShot.GetComponent<IMountController>();
        if (_mountController == null)
        {
            actionCheckIncreaseWhenMountStandStill = null;
            yield break;
        }
        var _lastPos = _mountController.transform.position;
        var _currentPos = _mountController.transform.position;

        var _isStandStill = false;

        while (_mountController != null)
        {
            if (gameObject == null || _mountController == null)
                break;

            yield return Yielders.Get(0.7f);

            // While the gun is inactive, samples are skipped but the loop keeps polling.
            if (!gameObject.activeSelf)
                continue;

            if (_mountController == null)
                break;

            if (_mountController.currentState == IMountController.State.fly)
            {
                _currentPos = _mountController.transform.position;

                if (Vector2.Distance(_currentPos, _lastPos) <= 0.05f)
                {
                    if (!_isStandStill)
                    {
                        parameterBonus._tmpTotalCriticalBonusWhenMountStandStill = parameterBonus.criticalBonusWhenMountStandStill;
                        SetInfoAgain();
                        _isStandStill = true;
                    }
                }
                else
                {
                    if (_isStandStill)
                    {
                        parameterBonus._tmpTotalCriticalBonusWhenMountStandStill = 0;
                        SetInfoAgain();
                        _isStandStill = false;
                    }
                }

                // Outside the fly state no sample is taken, so _lastPos keeps the position from
                // the last fly sample.
                _lastPos = _mountController.transform.position;
            }
        }

        // Clearing the handle here lets CheckIncreaseWhenMountStandStill start the loop again
        // later.
        actionCheckIncreaseWhenMountStandStill = null;
    }

    public void RemoveActionIncreaseWhenMountStandStill()
    {
        // Stops the running loop if there is one. Any stand-still total it has set is left as it
        // is.
        if (actionCheckIncreaseWhenMountStandStill != null)
        {
            StopCoroutine(actionCheckIncreaseWhenMountStandStill);
        }

        actionCheckIncreaseWhenMountStandStill = null;
    }


    // INCREASE PARAMETER WHEN BERSERK //

    public void CheckIncreaseWhenBerserk()
    {
        if (!(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("GamePlay") || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("GamePlay_Tutorial")) || GamePlayManager.instance == null)
            return;

        // Berserk counts enemy deaths from any source, since callbackEnemyDie carries no shooter
        // or bullet.
        GamePlayManager.instance.callbackManager.callbackEnemyDie += DoActionIncreaseWhenBerserk;
    }

    /// <summary>
    /// Counts kills only while the gun is not berserk. The 30th kill resets the count to 0 and
    /// starts berserk, so the next berserk needs 30 kills after the current one ends.
    /// </summary>
    void DoActionIncreaseWhenBerserk()
    {
        try
        {
            if (gameObject == null)
            {
                RemoveCallbackCheckIncreaseWhenBerserk();

                parameterBonus.berserkValueDetail.isBerserk = false;
                parameterBonus.berserkValueDetail.totalpercentAtkSpeedBonus = 0;
                SetTempoShotAgain();
                return;
            }

            if (!gameObject.activeSelf)
                return;

            if (parameterBonus.berserkValueDetail.isBerserk)
                return;

            parameterBonus.berserkValueDetail.totalEnemyKilled += 1;
            if (parameterBonus.berserkValueDetail.totalEnemyKilled >= 30)
            {
                parameterBonus.berserkValueDetail.totalEnemyKilled = 0;

                StartCoroutine(DoActionBerserk());
            }
        }
        catch
        {
            Debug.LogError("DoActionIncreaseWhenBerserk had trouble!");
            RemoveCallbackCheckIncreaseWhenBerserk();
        }
    }

    /// <summary>
    /// Sets the berserk attack-speed total for the wait given by timeDuration, then clears it.
    /// SetTempoShotAgain runs at both ends so the subclass reapplies the changed attack speed.
    /// </summary>
    IEnumerator DoActionBerserk()
    {
        parameterBonus.berserkValueDetail.isBerserk = true;
        parameterBonus.berserkValueDetail.totalpercentAtkSpeedBonus = parameterBonus.berserkValueDetail.percentAtkSpeedBonus;
        SetTempoShotAgain();

        yield return Yielders.Get(parameterBonus.berserkValueDetail.timeDuration);


        parameterBonus.berserkValueDetail.isBerserk = false;
        parameterBonus.berserkValueDetail.totalpercentAtkSpeedBonus = 0;
        SetTempoShotAgain();
    }

    public void RemoveCallbackCheckIncreaseWhenBerserk()
    {
        if (GamePlayManager.instance.callbackManager == null)
            return;

        GamePlayManager.instance.callbackManager.callbackEnemyDie -= DoActionIncreaseWhenBerserk;
    }


    // INCREASE PARAMETER WHEN MISS BEFORE //
    public void CheckIncreaseStatusEffectRateWhenMissBefore()
    {
        // Same gates as CheckShotMiss, and it also sets hasCheckedShotMiss.
        if (!(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("GamePlay") || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("GamePlay_Tutorial")) || GamePlayManager.instance == null)
            return;

        if (GamePlayManager.instance.wallCheckShotMiss == null)
            return;

        hasCheckedShotMiss = true;
        GamePlayManager.instance.callbackManager.callbackShotMiss += DoActionCheckIncreaseStatusEffectRateWhenMissBefore;
        GamePlayManager.instance.callbackManager.callbackHitEnemy += DoActionCheckDescreaseStatusEffectRateWhenHitBefore;
    }

    /// <summary>
    /// Each miss by this shooter adds percentStatusEffectAppearBonusWhenMissBefore with no cap.
    /// With 5 per miss, three misses give 15, which currentSlowChance, currentPoisonChance and
    /// currentBurnChance add only when their base chance is above 0.
    /// </summary>
    void DoActionCheckIncreaseStatusEffectRateWhenMissBefore(GameObject _whoShot)
    {
        try
        {
            if (gameObject == null)
            {
                RemoveCallbackCheckIncreaseStatusEffectRateWhenMissBefore();
                parameterBonus._tmpTotalPercentStatusEffectAppearBonusWhenMissBefore = 0;
                hasCheckedShotMiss = false;
                SetInfoAgain();
                return;
            }
            if (!gameObject.activeSelf)
                return;

            if (whoShot != null && _whoShot.Equals(whoShot))
            {
                parameterBonus._tmpTotalPercentStatusEffectAppearBonusWhenMissBefore += parameterBonus.percentStatusEffectAppearBonusWhenMissBefore;
                SetInfoAgain();
            }
        }
        catch
        {
            Debug.LogError("DoActionCheckIncreaseStatusEffectRateWhenMissBefore had trouble!");
            RemoveCallbackCheckIncreaseStatusEffectRateWhenMissBefore();
            parameterBonus._tmpTotalPercentStatusEffectAppearBonusWhenMissBefore = 0;
            hasCheckedShotMiss = false;
            SetInfoAgain();
        }
    }

    /// <summary>
    /// A hit from this gun object and the same shooter sets the miss-before total back to 0.
    /// </summary>
    void DoActionCheckDescreaseStatusEffectRateWhenHitBefore(string _strTarget, GameObject _target, IBulletInfo _bulletInfo)
    {
        try
        {
            if (gameObject == null)
            {
                RemoveCallbackCheckIncreaseStatusEffectRateWhenMissBefore();
                parameterBonus._tmpTotalPercentStatusEffectAppearBonusWhenMissBefore = 0;
                hasCheckedShotMiss = false;
                SetInfoAgain();
                return;
            }
            if (!gameObject.activeSelf)
                return;

            if (_bulletInfo == null)
                return;

            if (_bulletInfo.whichGun == null || !_bulletInfo.whichGun.Equals(gameObject))
                return;

            if (whoShot == null || _bulletInfo.whoShot == null || !_bulletInfo.whoShot.Equals(whoShot))
                return;

            parameterBonus._tmpTotalPercentStatusEffectAppearBonusWhenMissBefore = 0;
            SetInfoAgain();
        }
        catch
        {
            Debug.LogError("DoActionCheckDescreaseStatusEffectRateWhenHitBefore had trouble!");
            RemoveCallbackCheckIncreaseStatusEffectRateWhenMissBefore();
            parameterBonus._tmpTotalPercentStatusEffectAppearBonusWhenMissBefore = 0;
            hasCheckedShotMiss = false;
            SetInfoAgain();
        }
    }

    /// <summary>
    /// Removes both handlers of the miss-before tracking.
    /// </summary>
    void RemoveCallbackCheckIncreaseStatusEffectRateWhenMissBefore()
    {
        if (GamePlayManager.instance.callbackManager == null)
            return;

        GamePlayManager.instance.callbackManager.callbackShotMiss -= DoActionCheckIncreaseStatusEffectRateWhenMissBefore;
        GamePlayManager.instance.callbackManager.callbackHitEnemy -= DoActionCheckDescreaseStatusEffectRateWhenHitBefore;
    }
}
