/*
 * Runs one player mount during gameplay: it installs the mount from its level and gun data, moves
 * it through a small state machine, and reacts to hits, pickups and skills. Install must run
 * first, because it sets isInstalled, wires the Action callbacks that turn state events into
 * gunController calls, and begins pool preloading; InstallGun, skill and equipment installs are
 * then called on top of it. Timed effects (super gun, double score, slow shooting) each keep a
 * countdown field that a coroutine lowers by one fixed step at a time, and a stored IEnumerator
 * marks the effect as running, so a repeat pickup only refreshes the countdown. Damage comes in
 * through trigger and particle collisions and passes the immortal, state and shield checks before
 * hp is lowered. SetUpDie then decides between summoning an interchange mount, calling a partner,
 * asking for a revive, or ending the game.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PathologicalGames;
using Debug = UnityEngine.Debug;
using UnityEngine.SceneManagement;


public class IMountController : ICharacterController
{
    /// <summary>
    /// States of the mount. SetUpIntro moves none to intro, SetUpFly moves to fly, SetUpSkill moves
    /// fly to skill and the skill's onFinished moves it back, HideAndWaitToRevive enters
    /// waitToRevive, and SetUpDie or ForceToDie enter die.
    /// </summary>
    public enum State
    {
        none,
        intro,
        fly,
        skill,
        die,
        waitToRevive,
        win,
    }
    /// <summary>
    /// Not serialized, so it starts at the first member, none. Install sets none again, and
    /// SetUpRevive resets to none so that SetUpIntro will accept it.
    /// </summary>
    [NonSerialized]
    public State currentState;

    public MountMovermentController movermentController;

    public Animator myAnimator;

    public Bound bound;

    public List<SpriteRenderer> myBodyPartRenderers;

    /// <summary>
    /// Alpha of each body renderer, captured in Awake and index-aligned with myBodyPartRenderers.
    /// The blink tweens restore these values when they finish.
    /// </summary>
    List<float> saveAlphaBodyPartRenderers;

    public EffectOfPcPlayer effects;

    public AuraOfPcPlayer aura;

    /// <summary>
    /// Supplies the base durations for the super gun, double score and slow-shot effects before any
    /// percent bonus is added.
    /// </summary>
    public TimeDurationOfMountState timeDurationOfState;

    public GameObject slotPetOnLeft;

    public GameObject slotPetOnRight;

    public IGunController gunController;

    public Collider2D myMainCollider;

    /// <summary>
    /// Added to the item manager's colliderNeedToCheck list once per Install, together with
    /// myMagnetAura.
    /// </summary>
    public MyCollider2D myVirtualCollider;

    public MyCollider2D myMagnetAura;

    [Header("Additional Gun Detail")]
    public AdditionalGunLauncher additionalGunLauncher;

    [Header("Skill Launcher Detail")]
    public QuadeviaSkillLauncher skillLauncher;

    [Header("Explosion When Revive")]
    public ExplosionLauncherController explosionReviveLauncher;

    [Header("Parameter Bonus Detail")]
    public CharactorParameterBonus parameterBonus;

    // TMP PROPERTY...
    protected float tmpTimeShotSuperGun;

    /// <summary>
    /// Seconds of double score left. A value above zero means the effect is active. The coroutine
    /// counts it down and sets it to exactly 0 at the end.
    /// </summary>
    protected float tmpTimeUseDoubleScore;

    /// <summary>
    /// Seconds of slow shooting left. Each SetUpShotSlowly sets it back to
    /// timeDurationOfState.timeShotSlowly, even while the effect is running.
    /// </summary>
    protected float currentTimeShotSlowly;

    /// <summary>
    /// True while slow shooting is active. ResetStatus clears it, which also makes the
    /// DoActionShotSlowly loop exit on its next fixed step.
    /// </summary>
    protected bool hasShotSlowly;

    /// <summary>
    /// Guards the silent callbacks so that onBeginSilent and onFinishSilent each fire only on a
    /// real change, not once per gas collider entered or left.
    /// </summary>
    protected bool isSilent;

    /// <summary>
    /// While true, SetUpHit, OnParticleCollision and SetUpDie return at once. The blink helpers set
    /// it and clear it when their alpha tween completes. InstallForPartner,
    /// InstallForMountInterChange and HideAndWaitToRevive also set it.
    /// </summary>
    protected bool immortal;

    /// <summary>
    /// Set only by Install(MountDetail) before it calls the level overload. InstallActiveSkill,
    /// InstallPassiveSkill, the equipment installs and the level-up damage update all do nothing
    /// when it is null.
    /// </summary>
    protected MountDetail mountDetail;

    protected GunInfo gunInfo;

    /// <summary>
    /// Handles for the timer coroutines. A non-null value means the timer is running.
    /// HideAndWaitToRevive nulls them after StopAllCoroutines, because stopped coroutines never
    /// reach their own cleanup lines.
    /// </summary>
    protected IEnumerator actionShotSlowly;

    protected IEnumerator actionUseSuperShot;

    protected IEnumerator actionUseDoubleScore;

    IEnumerator actionForceTouchToUseActiveSkill;

    // SO MANY CALLBACK!
    [NonSerialized]
    public Action onBreakShield;
    [NonSerialized]
    public Action onFirstTouch;
    /// <summary>
    /// Fired at the end of InstallGun. The handler added in InitAllCallback reads
    /// gunController.basicDamage, so it must run after that value is final.
    /// </summary>
    [NonSerialized]
    public Action onInstallGun;
    /// <summary>
    /// All of these are multicast delegates. InitAllCallback adds handlers with +=, so calling it
    /// more than once would run every handler more than once. Install calls it behind its
    /// isInstalled guard.
    /// </summary>
    [NonSerialized]
    public Action onShot;
    [NonSerialized]
    public Action onBeginSilent;
    [NonSerialized]
    public Action onFinishSilent;
    [NonSerialized]
    public Action onBeginShotSlowly;
    [NonSerialized]
    public Action onFinishShotSlowly;
    [NonSerialized]
    public Action onBeginUseSuperGun;
    [NonSerialized]
    public Action onFinishUseSuperGun;
    [NonSerialized]
    public Action onHideAndWaitToRevive;
    [NonSerialized]
    public Action onRevive;
    [NonSerialized]
    public Action onDestroy;
    [NonSerialized]
    public Action onCollectItemLevelUp;

    protected ParticleCollisionEvent[] collisionEvents;




    // --------------- PROPERTY ---------------

    public bool isPartner { get; set; }

    /// <summary>
    /// Set by InstallForMountInterChange before Install runs. It gates
    /// SetBeforeAppearingForMountInterChange and picks the hp branch in Install.
    /// </summary>
    public bool isMountInterChange { get; set; }

    /// <summary>
    /// Level passed to the gun. It starts at the install level and rises by one for each collected
    /// level-up item, up to maxItemLevelUpCanCollect items.
    /// </summary>
    public int currentLvOfMount
    {
        get; set;
    }
    /// <summary>
    /// Copy of the level given at install time. Level-up items change only currentLvOfMount, not
    /// this copy.
    /// </summary>
    public int saveCurrentLvOfMount
    {
        get; set;
    }

    /// <summary>
    /// Level-up items taken this run. GetItemLevelUp ignores pickups once this reaches
    /// maxItemLevelUpCanCollect, which Install copies from mountDetail.myInfo.
    /// </summary>
    public int itemLevelUpCollected { get; set; }
    public int maxItemLevelUpCanCollect { get; set; }

    /// <summary>
    /// Base duration plus a percent bonus. For example, a base of 10 and a bonus of 50 give 10 + 10
    /// * 50 / 100 = 15 seconds. A bonus of 0 leaves the base unchanged.
    /// </summary>
    public float currentTimeShotSuperGun
    {
        get
        {
            return timeDurationOfState.basicTimeShotSuperGun + timeDurationOfState.basicTimeShotSuperGun * parameterBonus.percentTimeUseSuperGunBonus / 100;
        }
    }
    /// <summary>
    /// True while the super-gun countdown is above zero. It becomes false once DoActionSuperGunShot
    /// or HideAndWaitToRevive sets the countdown to 0.
    /// </summary>
    public bool isUsingSuperGun
    {
        get
        {
            return (tmpTimeShotSuperGun > 0);
        }
    }

    /// <summary>
    /// Same formula as the super gun. For example, a base of 8 and a bonus of 25 give 8 + 8 * 25 /
    /// 100 = 10 seconds.
    /// </summary>
    public float currentTimeUseDoubleScore
    {
        get
        {
            return timeDurationOfState.basicTimeUseDoubleScore + timeDurationOfState.basicTimeUseDoubleScore * parameterBonus.percentTimeUseDoubleScoreBonus / 100;
        }
    }
    public bool isUsingDoubleScore
    {
        get
        {
            return (tmpTimeUseDoubleScore > 0);
        }
    }

    /// <summary>
    /// Turned on by SetUpFly. Turned off by SetUpDie, ForceToDie and HideAndWaitToRevive.
    /// </summary>
    public bool canTouch { get; set; }

    /// <summary>
    /// When set, silent gas, SetUpShotSlowly and enemy bubbles have no effect. Ordinary damage
    /// still applies.
    /// </summary>
    public bool isImmune { get; set; }

    /// <summary>
    /// Created on the first AddToMyListPet call, so it stays null for a mount without pets.
    /// SetUpAfterUsingSpecialSkill checks it for null.
    /// </summary>
    public List<IPetController> myPets { get; set; }



    // --------------- BASIC MONO ---------------




    protected void Awake()
    {
        // Alphas are saved here, before any blink tween can change them, so that
        // LoadAlphaOfBodyPartRenderers restores the authored values.
        if (myBodyPartRenderers != null && myBodyPartRenderers.Count > 0)
        {
            saveAlphaBodyPartRenderers = new List<float>();
            for (int i = 0; i < myBodyPartRenderers.Count; i++)
            {
                saveAlphaBodyPartRenderers.Add(myBodyPartRenderers[i].color.a);
            }
        }        
        // Auras are built once per object, and baseHp starts from the serialized hp. Install later
        // replaces both hp and baseHp.
        LoadAura();        
        baseHp = hp;
    }

    /// <summary>
    /// For each of the three auras that has a prefab, this creates an instance as a child at the
    /// configured local position, caches its AuraController and disables it. An aura without a
    /// prefab keeps a null controller, and every later use checks for that null.
    /// </summary>
    private void LoadAura()
    {
        if (aura.shotSlowlyAuraInfo.auraPrefab != null)
        {
            aura.shotSlowlyAura = Instantiate(aura.shotSlowlyAuraInfo.auraPrefab);
            aura.shotSlowlyAura.transform.SetParent(transform);
            aura.shotSlowlyAura.transform.localPosition = aura.shotSlowlyAuraInfo.positionLocal;
            aura.shotSlowlyAuraController = aura.shotSlowlyAura.GetComponent<AuraController>();
            aura.shotSlowlyAuraController.SetDisable();
        }

        if (aura.superShotAuraInfo.auraPrefab != null)
        {
            aura.superShotAura = Instantiate(aura.superShotAuraInfo.auraPrefab);
            aura.superShotAura.transform.SetParent(transform);
            aura.superShotAura.transform.localPosition = aura.superShotAuraInfo.positionLocal;
            aura.superShotAuraController = aura.superShotAura.GetComponent<AuraController>();
            aura.superShotAuraController.SetDisable();
        }

        if (aura.doubleScoreAuraInfo.auraPrefab != null)
        {
            aura.doubleScoreAura = Instantiate(aura.doubleScoreAuraInfo.auraPrefab);
            aura.doubleScoreAura.transform.SetParent(transform);
            aura.doubleScoreAura.transform.localPosition = aura.doubleScoreAuraInfo.positionLocal;
            aura.doubleScoreAuraController = aura.doubleScoreAura.GetComponent<AuraController>();
            aura.doubleScoreAuraController.SetDisable();
        }
    }

    /// <summary>
    /// Restores the saved alphas only when both lists are non-empty and the same length. In any
    /// other case it changes nothing. Each blink tween's completion handler calls it.
    /// </summary>
    protected void LoadAlphaOfBodyPartRenderers()
    {
        if (saveAlphaBodyPartRenderers != null && saveAlphaBodyPartRenderers.Count > 0 && myBodyPartRenderers != null && myBodyPartRenderers.Count > 0
            && saveAlphaBodyPartRenderers.Count == myBodyPartRenderers.Count)
        {
            for (int i = 0; i < saveAlphaBodyPartRenderers.Count; i++)
            {
                Color _tmpColor = myBodyPartRenderers[i].color;
                _tmpColor.a = saveAlphaBodyPartRenderers[i];
                myBodyPartRenderers[i].color = _tmpColor;
            }
        }
    }

    /// <summary>
    /// Disables whichever of the three aura controllers were created. HideAndWaitToRevive uses it
    /// to clear visuals after stopping the timers that would have hidden them.
    /// </summary>
    private void ResetAura()
    {        
        if (aura.shotSlowlyAuraController != null)
        {
            aura.shotSlowlyAuraController.SetDisable();
        }
        if (aura.superShotAuraController != null)
        {
            aura.superShotAuraController.SetDisable();
        }
        if (aura.doubleScoreAuraController != null)
        {
            aura.doubleScoreAuraController.SetDisable();
        }
    }


    // --------------- ACTIVE STATE FOR PLAYER ---------------




    public void SetCanTouch(bool _enable)
    {
        canTouch = _enable;
    }

    public void SetImmortal(bool _flag)
    {
        immortal = _flag;
    }

    /// <summary>
    /// Adds straight to hp with no upper limit here. Hp can rise above baseHp.
    /// </summary>
    public void SetHpBonusFromConsumableItem(int _hpBonus)
    {
        hp += _hpBonus;
    }

    /// <summary>
    /// Stores the detail and hands its level and gun info to the other overload. Once isInstalled
    /// is true, both overloads ignore further calls.
    /// </summary>
    public virtual void Install(MountDetail _mountDetail)
    {
        if (!isInstalled)
        {
            mountDetail = _mountDetail;
            Install(mountDetail.level, mountDetail.myInfo.gunInfo);
        }
    }

    /// <summary>
    /// Sets up the mount once. It resets state, level, the level-up counter and bonuses, then sets
    /// hp, wires callbacks and starts pool preloading. mountDetail must already be set, because its
    /// myInfo is read. Passing a null _gunInfo keeps any gunInfo set earlier.
    /// </summary>
    public virtual void Install(int _level, GunInfo _gunInfo = null)
    {
        if (!isInstalled)
        {
            if (GameSetting.gameMode == GameSetting.GameMode.test)
            {
                Debug.Log("INSTALL PLAYER! - level: " + _level);
            }
            

            currentState = State.none;

            currentLvOfMount = _level;
            saveCurrentLvOfMount = currentLvOfMount;

            itemLevelUpCollected = 0;
            maxItemLevelUpCanCollect = mountDetail.myInfo.maxItemLevelUpCanCollect;

            if (_gunInfo != null)
            {
                gunInfo = _gunInfo;
            }

            // Bonuses are cleared here so that the skill and equipment installs called after
            // Install build parameterBonus from zero.
            parameterBonus.ResetData();


            GamePlayManager.instance.itemManager.colliderNeedToCheck.Add(myVirtualCollider);
            GamePlayManager.instance.itemManager.colliderNeedToCheck.Add(myMagnetAura);

            hasShotSlowly = false;

            immortal = false;

            // The main mount takes its hp from the current gameplay info. A partner or interchange
            // mount enters with 1 hp, so a single unshielded hit sends it to SetUpDie.
            if (!isPartner)
            {
                hp = GamePlayManager.instance.currentGamePlayInfo.myHp;                
            }
            else
            {
                if (isMountInterChange)
                {
                    hp = 1;
                }
                else
                {
                    hp = 1;            // added partner becomes active and hp = 1
                }
            }			
            // baseHp records the hp the mount starts with after install, replacing the value set
            // in Awake.
            baseHp = hp;

            
            // Callbacks are wired before isInstalled becomes true. Preloading runs as a coroutine,
            // so Install returns before the pools are filled.
            InitAllCallback();

            CreatePrefabInPoolFirst();

            isInstalled = true;
        }
    }

    /// <summary>
    /// Creates the list on first use and appends. It does not check for duplicates or null pets.
    /// </summary>
    public void AddToMyListPet(IPetController _pet)
    {
        if (myPets == null)
        {
            myPets = new List<IPetController>();
        }

        myPets.Add(_pet);
    }

    /// <summary>
    /// isPartner must be set before Install so that the hp = 1 branch is taken. SetImmortal comes
    /// after Install because Install sets immortal to false.
    /// </summary>
    public virtual void InstallForPartner(MountDetail _mountDetail)
    {
        isPartner = true;

        Install(_mountDetail);

        SetImmortal(true);
    }

    /// <summary>
    /// Does nothing unless the mount is installed and is a partner. Otherwise it places the mount
    /// at the player start position and shows its hp on the mount health bar, if there is one.
    /// </summary>
    public void SetBeforeAppearingForPartner()
    {
        if (!isInstalled)
        {
            return;
        }

        if (!isPartner)
        {
            return;
        }

        transform.position = GamePlayManager.instance.playerManager.startPos;        
        if(GamePlayManager.instance.mountHealthBar !=null)
        {            
            GamePlayManager.instance.mountHealthBar.SetHp((int)hp);
        }        
    }

    /// <summary>
    /// Same order as InstallForPartner: flag first, then Install, then immortal, which Install
    /// would otherwise have cleared.
    /// </summary>
    public virtual void InstallForMountInterChange(MountDetail _mountDetail)
    {
        isMountInterChange = true;

        Install(_mountDetail);

        SetImmortal(true);
    }

    /// <summary>
    /// Only an installed interchange mount is moved to the start position and has its hp shown on
    /// the health bar.
    /// </summary>
    public void SetBeforeAppearingForMountInterChange()
    {
        if (!isInstalled)
        {
            return;
        }

        if (!isMountInterChange)
        {
            return;
        }

        transform.position = GamePlayManager.instance.playerManager.startPos;
        if (GamePlayManager.instance.mountHealthBar != null)
        {
            GamePlayManager.instance.mountHealthBar.SetHp((int)hp);
        }
    }

    /// <summary>
    /// Adds one handler per event that maps mount events onto gunController calls. The super-gun
    /// and hide handlers cast gunController to GunParticleController.
    /// </summary>
    public void InitAllCallback()
    {
        // On each level-up item: raise the level, reinstall the gun at that level and, when
        // mountDetail exists, recompute attack power from MountData. The result is written into
        // the current bullet level entry; for example, currentLevelOfBullet 2 writes index 1.
        // SetInfoAgain then applies it.
        onCollectItemLevelUp += () =>
        {
            currentLvOfMount++;
            gunController.InstallAgain(gameObject,currentLvOfMount);
            if (mountDetail != null)
            {
                float _basicDamage = MountData.GetAtkPowerOfMountAtLevel(mountDetail, currentLvOfMount, mountDetail.levelEvolution);
                gunController.gunValueDetail.gunsLevelDetail[gunController.currentLevelOfBullet - 1].damage = _basicDamage;
                gunController.basicDamage = _basicDamage;
                gunController.SetInfoAgain();
            }
            if (GameSetting.gameMode == GameSetting.GameMode.test)
            {
                Debug.Log("Mount Level Up: " + currentLvOfMount + " --- Damage: " + gunController.currentDamageOfBullet);
            }
        };

        // Installs the revive explosion at level 1 with ten times the gun's basic damage; for
        // example, a basic damage of 30 gives 300. If the "BulletsOfPlayer" pool has no prefab
        // pool for its bullet yet, one is created with one instance preloaded.
        onInstallGun += () =>
        {
            if (explosionReviveLauncher != null)
            {
                explosionReviveLauncher.Install(gameObject, 1);
                explosionReviveLauncher.basicDamage = gunController.basicDamage * 10;
                explosionReviveLauncher.gunValueDetail.gunsLevelDetail[0].damage = explosionReviveLauncher.basicDamage;
                explosionReviveLauncher.SetInfoAgain();
                PrefabPool _tmpExplosionPrefabPool = PoolManager.Pools["BulletsOfPlayer"].GetPrefabPool(explosionReviveLauncher.gunValueDetail.gunsLevelDetail[explosionReviveLauncher.currentLevelOfBullet - 1].bulletPrefab);
                if (_tmpExplosionPrefabPool == null)
                {
                    _tmpExplosionPrefabPool = new PathologicalGames.PrefabPool(explosionReviveLauncher.gunValueDetail.gunsLevelDetail[explosionReviveLauncher.currentLevelOfBullet - 1].bulletPrefab.transform);
                    _tmpExplosionPrefabPool.preloadAmount = 1;
                    PoolManager.Pools["BulletsOfPlayer"].CreatePrefabPool(_tmpExplosionPrefabPool);
                }
            }            
        };

        // Fired by SetUpFly when the mount enters fly, which starts the gun shooting.
        onShot += () =>
        {
            gunController.SetUpShot();
        };

        // The super gun shoots from two guns, and the finish handler returns to one.
        onBeginUseSuperGun += () =>
        {
            ((GunParticleController)gunController).SetUpShotWithNumGun(2);
        };

        onFinishUseSuperGun += () =>
        {
            ((GunParticleController)gunController).SetUpShotWithNumGun(1);
        };

        // Silence pauses the gun instead of stopping it, so the finish handler can resume it.
        onBeginSilent += () =>
        {
            gunController.PauseShot();
        };

        onFinishSilent += () =>
        {
            gunController.ResumeShot();
        };

        // Slow shooting halves both the fire tempo and the bullet speed scale. The finish handler
        // restores both to normal.
        onBeginShotSlowly += () =>
        {
            gunController.SetUpTempoShotInfo(0.5f);
            gunController.SetUpSpeedScaleOfBulletInfo(0.5f);
        };

        onFinishShotSlowly += () =>
        {
            gunController.SetTempoShotNormal();
            gunController.SetSpeedScaleOfBulletNormal();
        };


        // Before a mount hides, its gun is returned to one gun, normal tempo and normal speed, and
        // then stopped. Clearing myFinger drops any touch that was driving the movement.
        onHideAndWaitToRevive += () =>
        {            
            ((GunParticleController)gunController).SetUpShotWithNumGun(1);            
            gunController.SetTempoShotNormal();
            gunController.SetSpeedScaleOfBulletNormal();
            gunController.SetUpStopShot();            
            movermentController.myFinger = null;
        };        
    }

    /// <summary>
    /// Needs Install first. Element and bonuses are passed to the gun before gunController.Install.
    /// Damage then comes from mountDetail and status-effect bonuses are copied when their chance is
    /// above zero. SetInfoAgain runs only if one of these changed anything. onInstallGun fires last
    /// so it sees the final basic damage.
    /// </summary>
    public virtual void InstallGun()
    {
        if (!isInstalled)
        {
            return;
        }

        // CHUYEN THUOC TINH GUN CUA MOUNT CHO GUN MAY BAN DAN
        gunController.currentElementOfBullet = element;
        gunController.SetParameterBonusFromHost(parameterBonus);
        gunController.Install(gameObject, currentLvOfMount, gunInfo);

        bool _needInfoAgain = false;
        if(mountDetail!= null)
        {
            gunController.basicDamage = mountDetail.currentAtkPower;
            _needInfoAgain = true;
        }


        // Each status effect is copied onto the gun only when its bonus chance is positive. A zero
        // chance leaves the gun's own values in place.
        if (gunController.parameterBonus.freezeStatusEffectBonus.basicSlowChance > 0)
        {
            gunController.basicSlowChance = gunController.parameterBonus.freezeStatusEffectBonus.basicSlowChance;
            gunController.basicPercentSpeedSlow = gunController.parameterBonus.freezeStatusEffectBonus.basicPercentSpeedSlow;
            gunController.basicTimeSlow = gunController.parameterBonus.freezeStatusEffectBonus.basicTimeSlow;
            _needInfoAgain = true;
        }
        if (gunController.parameterBonus.burnStatusEffectBonus.basicBurnChance > 0)
        {
            gunController.basicBurnChance = gunController.parameterBonus.burnStatusEffectBonus.basicBurnChance;
            gunController.basicPercentDamageBonusWhenBurn = gunController.parameterBonus.burnStatusEffectBonus.basicPercentDamageBonusWhenBurn;
            gunController.basicTimeBurn = gunController.parameterBonus.burnStatusEffectBonus.basicTimeBurn;
            _needInfoAgain = true;
        }
        if (gunController.parameterBonus.poisonStatusEffectBonus.basicPoisonChance > 0)
        {
            gunController.gunValueDetail.poisonStatusEffect.typeDamaged = gunController.parameterBonus.poisonStatusEffectBonus.typeDamaged;
            gunController.basicPoisonChance = gunController.parameterBonus.poisonStatusEffectBonus.basicPoisonChance;
            gunController.basicTimePoison = gunController.parameterBonus.poisonStatusEffectBonus.basicTimePoison;
            gunController.basicDamagePoison = gunController.parameterBonus.poisonStatusEffectBonus.basicDamagePoison;
            _needInfoAgain = true;
        }

        if(_needInfoAgain)
        {
            gunController.SetInfoAgain();
        }

        if (onInstallGun != null)
        {
            onInstallGun();
        }
    }

    /// <summary>
    /// Each active skill adds its bonuses to parameterBonus and attaches to this mount. This should
    /// run before InstallGun so the gun receives the bonuses.
    /// </summary>
    public virtual void InstallActiveSkill()
    {
        if (mountDetail == null || mountDetail.activeSkills == null)
        {
            return;
        }
        for (int i = 0; i < mountDetail.activeSkills.Count; i++)
        {
            mountDetail.activeSkills[i].InstallToHost(parameterBonus, this);         
        }
    }

    /// <summary>
    /// Same as the active skills, for the passive skill list. It does nothing if mountDetail or the
    /// list is null.
    /// </summary>
    public virtual void InstallPassiveSkill()
    {
        if (mountDetail == null || mountDetail.passiveSkills == null)
        {
            return;
        }
        for (int i = 0; i < mountDetail.passiveSkills.Count; i++)
        {
            mountDetail.passiveSkills[i].InstallToHost(parameterBonus, this);
        }
    }

    /// <summary>
    /// Installs each equipment slot of mountDetail that is not null into parameterBonus.
    /// </summary>
    public virtual void InstallEquipment()
    {
        if (mountDetail == null)
        {
            return;
        }
        if (mountDetail.weaponData != null)
        {
            mountDetail.weaponData.InstallToHost(parameterBonus, this);
        }
        if (mountDetail.clothesData != null)
        {
            mountDetail.clothesData.InstallToHost(parameterBonus, this);
        }
        if (mountDetail.jewelryData != null)
        {
            mountDetail.jewelryData.InstallToHost(parameterBonus, this);
        }
    }

    /// <summary>
    /// Takes equipment from the caller instead of from mountDetail, yet it still returns early when
    /// mountDetail is null. Null items are skipped.
    /// </summary>
    public virtual void InstallEquipmentForPartner(EquipmentItemData _weapon, EquipmentItemData _hat, EquipmentItemData _jewel)
    {
        if (mountDetail == null)
        {
            return;
        }
        if (_weapon != null)
        {
            _weapon.InstallToHost(parameterBonus, this);
        }
        if (_hat != null)
        {
            _hat.InstallToHost(parameterBonus, this);
        }
        if (_jewel != null)
        {
            _jewel.InstallToHost(parameterBonus, this);
        }
    }
    
    /// <summary>
    /// Returns null when there is nothing to preload. Otherwise it returns the running coroutine,
    /// so a caller can yield on it.
    /// </summary>
    public Coroutine CreatePrefabInPoolFirst()
    {
        if (listPrefabNeedToCreateInPool == null || listPrefabNeedToCreateInPool.Count == 0)
        {
            return null;
        }
        return StartCoroutine(DoActionCreatePrefabInPoolFirst());
    }

    /// <summary>
    /// Works through each requested prefab, maps its type to a pool name and skips unknown types. A
    /// new prefab pool preloads one instance per frame, and the coroutine waits quantity / 60
    /// seconds; for example, 30 instances take 0.5 s. An existing pool is grown by spawning and
    /// despawning each extra instance, with 1/60 s between them.
    /// </summary>
    IEnumerator DoActionCreatePrefabInPoolFirst()
    {
        string _poolName = string.Empty;
        PrefabPool _tmpPrefabPool = null;
        for (int i = 0; i < listPrefabNeedToCreateInPool.Count; i++)
        {
            _poolName = string.Empty;
            switch (listPrefabNeedToCreateInPool[i].myType)
            {
                case PrefabOfNeedToCreateInPool.Type.Bullet:
                    _poolName = "BulletsOfPlayer";
                    break;
                case PrefabOfNeedToCreateInPool.Type.Effect:
                    _poolName = "Effects";
                    break;
                case PrefabOfNeedToCreateInPool.Type.Explosion:
                    _poolName = "Explosions";
                    break;
            }
            if (!string.IsNullOrEmpty(_poolName))
            {
                GameObject _tmpGameObject = listPrefabNeedToCreateInPool[i].prefab;
                _tmpPrefabPool = PoolManager.Pools[_poolName].GetPrefabPool(_tmpGameObject);
                if (_tmpPrefabPool == null)
                {
                    _tmpPrefabPool = new PrefabPool(_tmpGameObject.transform);
                    _tmpPrefabPool.preloadAmount = listPrefabNeedToCreateInPool[i].quantity;
                    _tmpPrefabPool.preloadTime = true;
                    _tmpPrefabPool.preloadFrames = _tmpPrefabPool.preloadAmount;
                    PoolManager.Pools[_poolName].CreatePrefabPool(_tmpPrefabPool);
                    yield return new WaitForSeconds(_tmpPrefabPool.preloadAmount * 1.0f / 60);
                }
                else
                {
                    _tmpPrefabPool.preloadAmount += listPrefabNeedToCreateInPool[i].quantity;
                    for (int j = 0; j < listPrefabNeedToCreateInPool[i].quantity; j++)
                    {
                        // Each extra instance is spawned away from the play area at (100, 100, 0)
                        // and despawned at once, so it is already in the pool when gameplay asks
                        // for it.
                        Transform _tmpNewPrefab = _tmpPrefabPool.SpawnNew(new Vector3(100, 100, 0), Quaternion.identity);
                        PoolManager.Pools[_poolName].Despawn(_tmpNewPrefab);
                        yield return new WaitForSeconds(1.0f / 60);
                    }
                }
            }
        }
        yield return null;
    }

    /// <summary>
    /// Runs only when the mount is installed and its state is none; die and skill are also rejected
    /// explicitly. It tweens y to -3 over 1 second with easeOutBack and calls _onFinished when the
    /// tween completes. The state stays intro, immune to hits, until something calls SetUpFly.
    /// </summary>
    public virtual void SetUpIntro(Action _onFinished = null)
    {
        if (!isInstalled)
        {
            return;
        }

        if (currentState == State.die)
        {            
            return;
        }
        if (currentState == State.skill)
        {
            return;
        }

        if (currentState == State.none)
        {
            if (GameSetting.gameMode == GameSetting.GameMode.test)
            {
                Debug.Log("INTRO!");
            }
            currentState = State.intro;            
            LeanTween.moveY(gameObject, -3f, 1f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
            {
                if (_onFinished != null)
                {
                    _onFinished();
                }
            });            
        }
    }

    /// <summary>
    /// Enters fly from any state except die, skill or fly itself. It fires onShot to start shooting
    /// and enables touch. A repeat call while already flying does nothing.
    /// </summary>
    public virtual void SetUpFly()
    {
        if (!isInstalled)
        {
            return;
        }

        if (currentState == State.die)
        {            
            return;
        }
        if (currentState == State.skill)
        {
            return;
        }

        if (currentState != State.fly)
        {
            if (GameSetting.gameMode == GameSetting.GameMode.test)
            {
                Debug.Log("FLY!");
            }
            currentState = State.fly;
            if (onShot != null)
            {
                onShot();
            }
                        
            canTouch = true;
        }        
    }

    /// <summary>
    /// Only a partner uses this. It resets and shows the partner time bar for _time seconds, then
    /// starts the countdown that removes the partner.
    /// </summary>
    public Coroutine SetUpPartnerAutoDestroy(float _time)
    {
        if (!isPartner)
        {
            return null;
        }
        if (GamePlayManager.instance.timePartnerActiveBar != null)
        {
            GamePlayManager.instance.timePartnerActiveBar.ResetData();
            GamePlayManager.instance.timePartnerActiveBar.Install(_time);
            GamePlayManager.instance.timePartnerActiveBar.Show();
        }
        return StartCoroutine(DoActionPartnerAutoDestroy(_time));
    }

    /// <summary>
    /// Counts fixed steps until _time has passed; for example, 10 s at a 0.02 s fixed step is about
    /// 500 steps, with the bar updated at each step. Immortal is cleared first, because SetUpDie
    /// returns early while it is set.
    /// </summary>
    IEnumerator DoActionPartnerAutoDestroy(float _time)
    {
        float timeCount = 0;
        while (timeCount < _time)
        {
            yield return Yielders.FixedUpdate;
            timeCount += Time.fixedDeltaTime;
            if (GamePlayManager.instance.timePartnerActiveBar != null)
            {
                GamePlayManager.instance.timePartnerActiveBar.SetCurrentValue(_time - timeCount);
            }
        }
        if (GamePlayManager.instance.timePartnerActiveBar != null)
        {
            GamePlayManager.instance.timePartnerActiveBar.Hide();
        }
        SetImmortal(false);
        SetUpDie();
    }


    /// <summary>
    /// "SilentGas" silences the mount unless it is immune. Every other tag is passed to SetUpHit,
    /// which checks for the enemy, bullet and explosion tags.
    /// </summary>
    public virtual void OnEventTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("SilentGas"))
        {
            if (!isImmune)
            {
                SetUpSilent();
            }
        }else
        {
            SetUpHit(other);
        }
    }

    /// <summary>
    /// Leaving silent gas ends the silence. It is not checked against isImmune, so the silence
    /// still ends if the mount became immune in the meantime.
    /// </summary>
    public virtual void OnEventTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("SilentGas"))
        {
            SetUpFinishSilent();
        }
    }

    /// <summary>
    /// Ignored while immortal, in intro or dead. Enemy, enemy bullet and explosion contact can each
    /// be absorbed by the shield. In the tutorial scene with keepCharactorAlive, a hit only blinks.
    /// Otherwise it costs 1 hp, and the mount blinks only if it survived. The shared tail then
    /// updates the hp display and checks for death.
    /// </summary>
    public virtual void SetUpHit(Collider2D other)
    {
        if (immortal)
        {
            return;
        }

        if (currentState == State.intro)
        {
            return;
        }

        if (currentState == State.die)
        {
            return;
        }

        if (other.CompareTag("Enemy"))
        {
            if (!CanProtectedByShield())
            {                
                if (SceneManager.GetActiveScene().name.Equals("GamePlay_Tutorial")
                    && GamePlayManager.instance != null && ((TutorialInGameManager)GamePlayManager.instance).keepCharactorAlive)
                {
                    SetImmortalAndEffectWhenHit();
                }
                else
                {
                    TakeDamage(1);
                    if (hp > 0)
                    {                        
                        SetImmortalAndEffectWhenHit();
                    }
                }
            }
            if(effects.effHitPrefab != null)
            {
                GamePlayManager.instance.effectManager.CreateEffect(effects.effHitPrefab, transform.position);
            }
        }
        else if (other.CompareTag("BulletOfEnemy"))
        {
            // The bullet's collider sits on a child, so its BulletInfo and BulletController are
            // read from the parent object.
            GameObject _tmpBullet = other.transform.parent.gameObject;
            BulletInfo _bulletInfo = _tmpBullet.GetComponent<BulletInfo>();
            BulletController _bulletController = _tmpBullet.gameObject.GetComponent<BulletController>();
            if (_bulletInfo != null)
            {
                if (!CanProtectedByShield())
                {
                    // A bubble does no damage: it takes hold of the mount and starts slow shooting
                    // when its join finishes. The return skips the tail of this method, including
                    // self-destruction of the bullet. An immune mount also returns here.
                    if (_bulletInfo.style == BulletInfo.BulletStyle.bubble)
                    {
                        if (isImmune)
                        {
                            return;
                        }
                        BubbleController _tmpBubbleController = _tmpBullet.gameObject.GetComponent<BubbleController>();
                        _tmpBubbleController.SetUpJoin(gameObject, () =>
                        {
                            SetUpShotSlowly();
                        });
                        return;
                    }
                    else
                    {
                        if (effects.effHitPrefab != null)
                        {
                            GamePlayManager.instance.effectManager.CreateEffect(effects.effHitPrefab, _tmpBullet.transform.position);
                        }
                        if (SceneManager.GetActiveScene().name.Equals("GamePlay_Tutorial")
                            && GamePlayManager.instance != null && ((TutorialInGameManager)GamePlayManager.instance).keepCharactorAlive)
                        {
                            SetImmortalAndEffectWhenHit();
                        }
                        else
                        {
                            TakeDamage(1);
                            if (hp > 0)
                            {                                
                                SetImmortalAndEffectWhenHit();
                            }
                        }
                    }
                }
                // The bullet destroys itself whether the shield absorbed it or it dealt damage. If
                // the parent has no BulletInfo, nothing at all happens to the bullet.
                _bulletController.SelfDestruction();
            }
        }
        else if (other.CompareTag("Explosion"))
        {
            if (!CanProtectedByShield())
            {
                if (SceneManager.GetActiveScene().name.Equals("GamePlay_Tutorial")
                    && GamePlayManager.instance != null && ((TutorialInGameManager)GamePlayManager.instance).keepCharactorAlive)
                {
                    SetImmortalAndEffectWhenHit();
                }
                else
                {
                    TakeDamage(1);
                    if (hp > 0)
                    {                        
                        SetImmortalAndEffectWhenHit();
                    }
                }
            }
            if(effects.effHitPrefab != null)
            {
                GamePlayManager.instance.effectManager.CreateEffect(effects.effHitPrefab, transform.position);
            }            
        }

        // Runs after every tag that got past the guards, including hits that did no damage. At 1
        // hp the player manager callback fires again on each such hit. At 0 or less, SetUpDie
        // decides what happens next.
        if (GamePlayManager.instance.mountHealthBar != null)
        {
            GamePlayManager.instance.mountHealthBar.SetHp((int)hp);
        }
        if (hp == 1)
        {
            if (GamePlayManager.instance.playerManager.callbackWhenHpMountIsOne != null)
            {
                GamePlayManager.instance.playerManager.callbackWhenHpMountIsOne();
            }
        }

        if (hp <= 0)
        {
            SetUpDie();
        }
    }
        

    /// <summary>
    /// Particle hits use the same guards and damage rules as SetUpHit, but enemy and enemy-bullet
    /// particles share one branch. The hit effect is spawned only for the enemy tag, and bubbles
    /// get no special handling.
    /// </summary>
    public virtual void OnParticleCollision(GameObject other)
    {
        if (immortal)
        {
            return;
        }

        if (currentState == State.intro)
        {
            return;
        }

        if (currentState == State.die)
        {
            return;
        }

        if (other.CompareTag("BulletOfEnemy") || other.CompareTag("Enemy"))
        {
            if (!CanProtectedByShield())
            {                
                if (SceneManager.GetActiveScene().name.Equals("GamePlay_Tutorial")
                    && GamePlayManager.instance != null && ((TutorialInGameManager)GamePlayManager.instance).keepCharactorAlive)
                {
                    SetImmortalAndEffectWhenHit();
                }
                else
                {
                    TakeDamage(1);
                    if (hp > 0)
                    {                        
                        SetImmortalAndEffectWhenHit();
                    }
                }
            }
            if (other.CompareTag("Enemy"))
            {
                if (effects.effHitPrefab != null)
                {
                    GamePlayManager.instance.effectManager.CreateEffect(effects.effHitPrefab, transform.position);
                }
            }
        }

        if (GamePlayManager.instance.mountHealthBar != null)
        {
            GamePlayManager.instance.mountHealthBar.SetHp((int)hp);
        }
        if (hp == 1)
        {
            if (GamePlayManager.instance.playerManager.callbackWhenHpMountIsOne != null)
            {
                GamePlayManager.instance.playerManager.callbackWhenHpMountIsOne();
            }
        }

        if (hp <= 0)
        {
            SetUpDie();
        }
    }

    /// <summary>
    /// Runs only when the mount is not already immortal, so overlapping hits cannot restart it. It
    /// plays the hit sound, shakes the camera if allowed and shows the hit panel. Each body part
    /// ping-pongs to alpha 0.4 in 0.2 s legs with 3 loops, and each tween's completion clears
    /// immortal and restores the alphas.
    /// </summary>
    public void SetImmortalAndEffectWhenHit()
    {
        if (!immortal)
        {
            immortal = true;
            AudioManager.PlaySound(DataAudioList.Instance.listAudioInGamePlay.playerHit, 1.0f);
            if (shakeCameraInfo.canShake)
            {
                GamePlayManager.instance.shakeController.SetUpShakeWorldPoint(shakeCameraInfo.timeShake, shakeCameraInfo.shakeIntensity);
            }
            if (GamePlayManager.instance.panelPlayerHit != null)
            {
                if (!GamePlayManager.instance.panelPlayerHit.activeSelf)
                {
                    GamePlayManager.instance.panelPlayerHit.SetActive(true);
                }
            }
            if (myBodyPartRenderers != null && myBodyPartRenderers.Count > 0)
            {
                for (int i = 0; i < myBodyPartRenderers.Count; i++)
                {
                    LeanTween.alpha(myBodyPartRenderers[i].gameObject, 0.4f, 0.2f).setLoopPingPong(3).setOnComplete(() =>
                    {
                        immortal = false;
                        LoadAlphaOfBodyPartRenderers();
                    });
                }
            }
        }
    }
    /// <summary>
    /// Unlike the hit version, this sets immortal without checking it first and plays no sound or
    /// shake. It blinks for 11 ping-pong loops, so the mount stays untouchable for longer.
    /// </summary>
    public void SetImmortalAndEffect()
    {
        immortal = true;        
        if (myBodyPartRenderers != null && myBodyPartRenderers.Count > 0)
        {
            for (int i = 0; i < myBodyPartRenderers.Count; i++)
            {
                LeanTween.alpha(myBodyPartRenderers[i].gameObject, 0.4f, 0.2f).setLoopPingPong(11).setOnComplete(() =>
                {
                    immortal = false;
                    LoadAlphaOfBodyPartRenderers();
                });
            }
        }
    }

    /// <summary>
    /// Ignored when already dead or immortal. If an interchange mount can be summoned, it plays the
    /// death effects and calls it in. A dying partner ends its team, then offers a revive or ends
    /// the game, and destroys itself. A main mount with an uncalled partner hides and calls the
    /// partner. Otherwise the main mount hides for a revive offer if one is possible, or dies and
    /// ends the game.
    /// </summary>
    public virtual void SetUpDie()
    {
        if (currentState == State.die)
        {
            return;
        }

        if (immortal)
        {
            return;
        }

        AudioManager.PlaySound(DataAudioList.Instance.listAudioInGamePlay.playerHit, 1.0f);

        if (GamePlayManager.instance.playerManager.canSummonMountInterChange)
        {
            if (effects.effDiePrefab != null)
            {
                GamePlayManager.instance.effectManager.CreateEffect(effects.effDiePrefab, transform.position);
            }

            AudioManager.PlaySound(DataAudioList.Instance.listAudioInGamePlay.playerDie, 1.0f);

            if (shakeCameraInfo.canShake)
            {
                GamePlayManager.instance.shakeController.SetUpShakeWorldPoint(shakeCameraInfo.timeShake, shakeCameraInfo.shakeIntensity);
            }

            GamePlayManager.instance.playerManager.SetUpCallMountInterChange();
        }
        else
        {
            if (isPartner)
            {
                if (GamePlayManager.instance.timePartnerActiveBar != null)
                {
                    GamePlayManager.instance.timePartnerActiveBar.Hide();
                }

                if (effects.effDiePrefab != null)
                {
                    GamePlayManager.instance.effectManager.CreateEffect(effects.effDiePrefab, transform.position);
                }

                AudioManager.PlaySound(DataAudioList.Instance.listAudioInGamePlay.playerDie, 1.0f);

                if (shakeCameraInfo.canShake)
                {
                    GamePlayManager.instance.shakeController.SetUpShakeWorldPoint(shakeCameraInfo.timeShake, shakeCameraInfo.shakeIntensity);
                }

                currentState = State.die;
                canTouch = false;

                GamePlayManager.instance.playerManager.SetUpCallBackCurrentTeam();

                if (GamePlayManager.instance.currentGamePlayInfo.canRevive && GamePlayManager.instance.panelAskForRevive != null
                    && GamePlayManager.instance.panelAskForRevive.CanRevive())
                {
                    GamePlayManager.instance.panelAskForRevive.Show();
                }
                else
                {
                    GamePlayManager.instance.SetUpEndGame(false);
                }

                

                SelfDestruction();
            }
            else
            {
                // The partner is called only once per run (hasCalledPartner). The mount hides
                // first, which places it at the start position, and is then moved to y = -100 so
                // that it is out of sight while the partner plays.
                if (GamePlayManager.instance.playerManager.havePartner && !GamePlayManager.instance.playerManager.hasCalledPartner)
                {
                    HideAndWaitToRevive();                    
                    Vector3 _tmpVector = transform.position;
                    _tmpVector.y = -100;
                    transform.position = _tmpVector;                    

                    GamePlayManager.instance.playerManager.SetUpCallPartnerTeam();
                }
                else
                {
                    // The revive panel is offered only if the run allows revives and the panel
                    // exists and agrees. HideAndWaitToRevive is called without a time, so the
                    // mount waits until SetUpRevive is called from outside.
                    if (GamePlayManager.instance.currentGamePlayInfo.canRevive && GamePlayManager.instance.panelAskForRevive != null
                    && GamePlayManager.instance.panelAskForRevive.CanRevive())
                    {
                        HideAndWaitToRevive();                        
                        GamePlayManager.instance.panelAskForRevive.Show();
                    }
                    else
                    {
                        if (effects.effDiePrefab != null)
                        {
                            GamePlayManager.instance.effectManager.CreateEffect(effects.effDiePrefab, transform.position);
                        }

                        AudioManager.PlaySound(DataAudioList.Instance.listAudioInGamePlay.playerDie, 1.0f);

                        if (shakeCameraInfo.canShake)
                        {
                            GamePlayManager.instance.shakeController.SetUpShakeWorldPoint(shakeCameraInfo.timeShake, shakeCameraInfo.shakeIntensity);
                        }               

                        currentState = State.die;
                        canTouch = false;
                        
                        SelfDestruction();
                        GamePlayManager.instance.SetUpEndGame(false);
                        
                    }                    
                }
            }
        }
        
    }

    /// <summary>
    /// Kills the mount without the immortal, partner or revive checks and ends the game. The death
    /// effect, sound and shake are skipped in waitToRevive, because HideAndWaitToRevive already
    /// played them.
    /// </summary>
    public void ForceToDie()
    {
        if (currentState == State.die)
        {
            return;
        }

        if (currentState != State.waitToRevive)
        {
            if (effects.effDiePrefab != null)
            {
                GamePlayManager.instance.effectManager.CreateEffect(effects.effDiePrefab, transform.position);
            }
            AudioManager.PlaySound(DataAudioList.Instance.listAudioInGamePlay.playerDie, 1.0f);
            if (shakeCameraInfo.canShake)
            {
                GamePlayManager.instance.shakeController.SetUpShakeWorldPoint(shakeCameraInfo.timeShake, shakeCameraInfo.shakeIntensity);
            }
        }
                        
        currentState = State.die;
        canTouch = false;
        SelfDestruction();
        GamePlayManager.instance.SetUpEndGame(false);
    }


    // --------------- LET'S USE ITEM ---------------


    // SUPER SHOT
    [ContextMenu("Get Super Shot Item")]
    public virtual void GetItemSuperShot()
    {
        // Every pickup resets the countdown to the full bonus duration. Only the first one, while
        // no coroutine runs, fires onBeginUseSuperGun, shows the aura and starts the coroutine.
        // For example, a second pickup with 3 s left raises it back to 15 s without starting a
        // second gun switch.
        if (!isInstalled)
        {
            return;
        }

        if (GameSetting.gameMode == GameSetting.GameMode.test)
        {
            Debug.Log("Get Super Shot");
        }
        tmpTimeShotSuperGun = currentTimeShotSuperGun;        
        if (actionUseSuperShot == null)
        {
            if (onBeginUseSuperGun != null)
            {
                onBeginUseSuperGun();
            }
            if (aura.superShotAuraController != null)
            {
                aura.superShotAuraController.SetVisible();
            }
            actionUseSuperShot = DoActionSuperGunShot();
            StartCoroutine(actionUseSuperShot);
        }
    }

    /// <summary>
    /// Counts down one fixed step at a time, clamps to 0, hides the aura, fires onFinishUseSuperGun
    /// and clears the handle so the next pickup starts again.
    /// </summary>
    IEnumerator DoActionSuperGunShot()
    {        
        while (tmpTimeShotSuperGun > 0)
        {
            yield return Yielders.FixedUpdate;
            tmpTimeShotSuperGun -= Time.fixedDeltaTime;            
        }        
        tmpTimeShotSuperGun = 0;
        if (aura.superShotAuraController != null)
        {
            aura.superShotAuraController.SetDisable();
        }
        if (onFinishUseSuperGun != null)
        {
            onFinishUseSuperGun();
        }
        actionUseSuperShot = null;
    }

    // QUADEVIA SPECIAL SKILL
    [ContextMenu("Get SpecialSkill Item")]
    public virtual void GetItemQuadeviaSpecialSkill()
    {
        // Does nothing on the mount itself. It only forwards the pickup to the callback manager's
        // special-skill callback, if that callback is set.
        if (GamePlayManager.instance.callbackManager != null && GamePlayManager.instance.callbackManager.callbackGetSpecialSkillItem != null)
        {
            GamePlayManager.instance.callbackManager.callbackGetSpecialSkillItem();
        }
    }

    // DOUBLE SCORE
    [ContextMenu("Get Double Score Item")]
    public virtual void GetItemDoubleScore()
    {
        if (!isInstalled)
        {
            return;
        }

        if (GameSetting.gameMode == GameSetting.GameMode.test)
        {
            Debug.Log("Get Double Score");
        }
        // Same refresh rule as the super shot: each pickup restores the full duration, and only
        // the first one shows the aura and starts the countdown. No begin or finish callback is
        // fired for double score.
        tmpTimeUseDoubleScore = currentTimeUseDoubleScore;
        if (actionUseDoubleScore == null)
        {
            if (aura.doubleScoreAuraController != null)
            {
                aura.doubleScoreAuraController.SetVisible();
            }
            actionUseDoubleScore = DoActionUseDoubleScore();
            StartCoroutine(actionUseDoubleScore);

        }
    }

    /// <summary>
    /// When time runs out, the countdown is clamped to 0, the aura is hidden and the handle is
    /// cleared for the next pickup.
    /// </summary>
    IEnumerator DoActionUseDoubleScore()
    {
        while (tmpTimeUseDoubleScore > 0)
        {
            yield return Yielders.FixedUpdate;
            tmpTimeUseDoubleScore -= Time.fixedDeltaTime;
        }        
        tmpTimeUseDoubleScore = 0;
        if (aura.doubleScoreAuraController != null)
        {
            aura.doubleScoreAuraController.Hide();
        }
        actionUseDoubleScore = null;
    }

    // LEVEL UP
    [ContextMenu("Get Level Up")]
    public virtual void GetItemLevelUp()
    {
        if (!isInstalled)
        {
            return;
        }

        // Pickups beyond the cap are ignored without side effects; for example, with a cap of 3
        // the fourth item changes nothing. Each accepted item fires onCollectItemLevelUp, which
        // raises the level.
        if (itemLevelUpCollected >= maxItemLevelUpCanCollect)
        {
            return;
        }

        itemLevelUpCollected += 1;

        if (onCollectItemLevelUp != null)
        {
            onCollectItemLevelUp();
        }
    }


    // --------------- OTHER FUNCTION ---------------


    public void SetImmune(bool _flag)
    {
        isImmune = _flag;
    }

    /// <summary>
    /// Ignored when not installed, immune, dead, in skill or waiting to revive. Otherwise it fires
    /// onBeginSilent only on the change from not silent to silent, which pauses the gun.
    /// </summary>
    [ContextMenu("Test Silent")]
    public virtual void SetUpSilent()
    {
        if (!isInstalled)
        {
            return;
        }

        if (isImmune)
        {
            return;
        }

        if (currentState == State.die)
        {
            return;
        }

        if (currentState == State.skill)
        {
            return;
        }

        if (currentState == State.waitToRevive)
        {
            return;
        }

        if (!isSilent)
        {
            isSilent = true;
            if (onBeginSilent != null)
            {
                onBeginSilent();
            }
        }
    }

    /// <summary>
    /// Resumes the gun only if the mount was silent. During skill, death or waitToRevive it returns
    /// early. SetUpAfterUsingSpecialSkill calls it after setting the state back to fly so that it
    /// is not blocked.
    /// </summary>
    [ContextMenu("Test Finish Silent")]
    public virtual void SetUpFinishSilent()
    {
        if (!isInstalled)
        {
            return;
        }

        if (currentState == State.die)
        {
            return;
        }

        if (currentState == State.skill)
        {
            return;
        }

        if (currentState == State.waitToRevive)
        {
            return;
        }

        if (isSilent)
        {
            isSilent = false;
            if (onFinishSilent != null)
            {
                onFinishSilent();
            }
        }
    }

    /// <summary>
    /// Uses the same guards as silence. Each call resets the countdown, but the aura,
    /// onBeginShotSlowly and the coroutine start only when slow shooting is not already active.
    /// </summary>
    [ContextMenu("Test Set Up Shot Slowly")]
    public void SetUpShotSlowly()
    {
        if (!isInstalled)
        {
            return;
        }

        if (isImmune)
        {
            return;
        }

        if (currentState == State.die)
        {
            return;
        }

        if (currentState == State.skill)
        {
            return;
        }

        if (currentState == State.waitToRevive)
        {
            return;
        }

        currentTimeShotSlowly = timeDurationOfState.timeShotSlowly;
        if (!hasShotSlowly)
        {            
            if (aura.shotSlowlyAuraController != null)
            {
                aura.shotSlowlyAuraController.SetVisible();
            }
            if (onBeginShotSlowly != null)
            {
                onBeginShotSlowly();
            }
            hasShotSlowly = true;
            actionShotSlowly = DoActionShotSlowly();
            StartCoroutine(actionShotSlowly);
        }
    }

    /// <summary>
    /// The loop ends when the countdown runs out or when hasShotSlowly is cleared elsewhere.
    /// SetUpStopShotSlowly then finishes, and does nothing if the flag was already cleared.
    /// </summary>
    IEnumerator DoActionShotSlowly()
    {
        while (hasShotSlowly && currentTimeShotSlowly > 0)
        {
            yield return Yielders.FixedUpdate;
            currentTimeShotSlowly -= Time.fixedDeltaTime;            
        }
        currentTimeShotSlowly = 0;
        SetUpStopShotSlowly();
        actionShotSlowly = null;
    }

    /// <summary>
    /// Hides the aura and fires onFinishShotSlowly only while slow shooting is active, so calling
    /// it again has no effect.
    /// </summary>
    public void SetUpStopShotSlowly()
    {
        if (hasShotSlowly)
        {
            if (aura.shotSlowlyAuraController != null)
            {
                aura.shotSlowlyAuraController.Hide();
            }
            if (onFinishShotSlowly != null)
            {
                onFinishShotSlowly();
            }
            hasShotSlowly = false;
        }        
    }

    /// <summary>
    /// Enters waitToRevive once. It stops invokes and all coroutines, which also stops timers,
    /// preloading and a partner countdown. It then clears touch and status, sets immortal, zeroes
    /// every timer, plays the death effects, moves the mount to the start position and fires
    /// onHideAndWaitToRevive. A negative time, the default, waits for an outside SetUpRevive call.
    /// </summary>
    public void HideAndWaitToRevive(float _timeWaitToRevive = -1)
    {
        if (!isInstalled)
        {
            return;
        }

        if (currentState != State.waitToRevive)
        {
            currentState = State.waitToRevive;
            
            CancelInvoke();
            StopAllCoroutines();

            canTouch = false;
            immortal = true;            
            ResetStatus();
            ResetAura();

            tmpTimeShotSuperGun = 0;            
            // These handles are nulled by hand because StopAllCoroutines ended their coroutines
            // before the lines that would clear them.
            actionUseSuperShot = null;

            tmpTimeUseDoubleScore = 0;            
            actionUseDoubleScore = null;

            currentTimeShotSlowly = 0;
            actionShotSlowly = null;

            if (effects.effDiePrefab != null)
            {
                GamePlayManager.instance.effectManager.CreateEffect(effects.effDiePrefab, transform.position);
            }

            AudioManager.PlaySound(DataAudioList.Instance.listAudioInGamePlay.playerDie, 1.0f);

            if (shakeCameraInfo.canShake)
            {
                GamePlayManager.instance.shakeController.SetUpShakeWorldPoint(shakeCameraInfo.timeShake, shakeCameraInfo.shakeIntensity);
            }

            transform.position = GamePlayManager.instance.playerManager.startPos;

            if (onHideAndWaitToRevive != null)
            {
                onHideAndWaitToRevive();
            }

            if (_timeWaitToRevive >= 0)
            {
                StartCoroutine(DoActionWaitAndRevive(_timeWaitToRevive));
            }
        }        
    }

    /// <summary>
    /// Waits the given seconds in fixed steps and then revives. A time of 0 revives after one fixed
    /// step.
    /// </summary>
    IEnumerator DoActionWaitAndRevive(float _timeWaitToRevive)
    {
        float _currentTimeWait = 0;
        while (_currentTimeWait < _timeWaitToRevive)
        {
            yield return Yielders.FixedUpdate;
            _currentTimeWait += Time.fixedDeltaTime;
        }
        SetUpRevive();
    }

    /// <summary>
    /// Resets the state to none so SetUpIntro will run. It places the mount at the start position
    /// and fires the revive explosion after 0.5 s. After the intro tween it sets hp to 1, blinks
    /// for 11 loops (whose completion clears the immortal set while hidden), enters fly and fires
    /// onRevive.
    /// </summary>
    public virtual void SetUpRevive()
    {
        if (!isInstalled)
        {
            return;
        }

        currentState = State.none;
        transform.position = GamePlayManager.instance.playerManager.startPos;
        SetUpExplodeWhenRevive(0.5f);        
        SetUpIntro(new Action(() =>
        {            
            hp = 1;
            if(GamePlayManager.instance.mountHealthBar != null)
            {
                GamePlayManager.instance.mountHealthBar.SetHp((int)hp);
            }    
            if (myBodyPartRenderers != null && myBodyPartRenderers.Count > 0)
            {
                for (int i = 0; i < myBodyPartRenderers.Count; i++)
                {
                    LeanTween.alpha(myBodyPartRenderers[i].gameObject, 0.4f, 0.2f).setLoopPingPong(11).setOnComplete(() =>
                    {
                        immortal = false;
                        LoadAlphaOfBodyPartRenderers();
                    });
                }
            }                                    
            SetUpFly();
            if (onRevive != null)
            {
                onRevive();
            }
        }));
    }

    /// <summary>
    /// A skill can start only while installed and flying, so intro, skill, waitToRevive and die all
    /// refuse it.
    /// </summary>
    public bool CanBeSetUpSkill()
    {
        if (!isInstalled)
        {
            return false;
        }

        if (currentState != State.fly)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Uses the first active skill, in this order: blazingClaw, windSlashs, frostBlast, triBlast,
    /// lovelyKiss, psychoStorm, superCrunch, fireWhale, alchemyBang, marchOfTheSheeps. It shows
    /// that skill's aura, dims the background and fires it. The onFinished set here puts the state
    /// back to fly before SetUpAfterUsingSpecialSkill, hides the aura, undims and reports to the
    /// callback manager.
    /// </summary>
    public virtual void SetUpSkill()
    {
        if (!CanBeSetUpSkill())
        {
            return;
        }

        currentState = State.skill;

        if (skillLauncher.blazingClaw.isActive)
        {
            skillLauncher.blazingClaw.aura.SetActive(true);
            skillLauncher.blazingClaw.controller.onFinished = () =>
            {
                currentState = State.fly;
                SetUpAfterUsingSpecialSkill();
                skillLauncher.blazingClaw.aura.SetActive(false);
                GamePlayManager.instance.backgroundManager.UnDimBG();
                if (GamePlayManager.instance.callbackManager != null && GamePlayManager.instance.callbackManager.callbackActiveSkillFinished != null)
                {
                    GamePlayManager.instance.callbackManager.callbackActiveSkillFinished();
                }
            };
            GamePlayManager.instance.backgroundManager.DimBG();
            skillLauncher.blazingClaw.controller.SetUpShot();
        }else if (skillLauncher.windSlashs.isActive)
        {
            skillLauncher.windSlashs.aura.SetActive(true);
            skillLauncher.windSlashs.controller.onFinished = () =>
            {
                currentState = State.fly;
                SetUpAfterUsingSpecialSkill();
                skillLauncher.windSlashs.aura.SetActive(false);
                GamePlayManager.instance.backgroundManager.UnDimBG();
                if (GamePlayManager.instance.callbackManager != null && GamePlayManager.instance.callbackManager.callbackActiveSkillFinished != null)
                {
                    GamePlayManager.instance.callbackManager.callbackActiveSkillFinished();
                }
            };
            GamePlayManager.instance.backgroundManager.DimBG();
            skillLauncher.windSlashs.controller.SetUpShot();
        }
        else if (skillLauncher.frostBlast.isActive)
        {
            skillLauncher.frostBlast.aura.SetActive(true);
            skillLauncher.frostBlast.controller.onFinished = () =>
            {
                currentState = State.fly;
                SetUpAfterUsingSpecialSkill();
                skillLauncher.frostBlast.aura.SetActive(false);
                GamePlayManager.instance.backgroundManager.UnDimBG();
                if (GamePlayManager.instance.callbackManager != null && GamePlayManager.instance.callbackManager.callbackActiveSkillFinished != null)
                {
                    GamePlayManager.instance.callbackManager.callbackActiveSkillFinished();
                }
            };
            GamePlayManager.instance.backgroundManager.DimBG();
            skillLauncher.frostBlast.controller.SetUpShot();
        }
        else if (skillLauncher.triBlast.isActive)
        {
            skillLauncher.triBlast.aura.SetActive(true);
            skillLauncher.triBlast.controller.onFinished = () =>
            {
                currentState = State.fly;
                SetUpAfterUsingSpecialSkill();
                skillLauncher.triBlast.aura.SetActive(false);
                GamePlayManager.instance.backgroundManager.UnDimBG();
                if (GamePlayManager.instance.callbackManager != null && GamePlayManager.instance.callbackManager.callbackActiveSkillFinished != null)
                {
                    GamePlayManager.instance.callbackManager.callbackActiveSkillFinished();
                }
            };
            GamePlayManager.instance.backgroundManager.DimBG();
            skillLauncher.triBlast.controller.SetUpShot();
        }
        else if (skillLauncher.lovelyKiss.isActive)
        {
            skillLauncher.lovelyKiss.aura.SetActive(true);
            skillLauncher.lovelyKiss.controller.onFinished = () =>
            {
                currentState = State.fly;
                SetUpAfterUsingSpecialSkill();
                skillLauncher.lovelyKiss.aura.SetActive(false);
                GamePlayManager.instance.backgroundManager.UnDimBG();
                if (GamePlayManager.instance.callbackManager != null && GamePlayManager.instance.callbackManager.callbackActiveSkillFinished != null)
                {
                    GamePlayManager.instance.callbackManager.callbackActiveSkillFinished();
                }
            };
            GamePlayManager.instance.backgroundManager.DimBG();
            skillLauncher.lovelyKiss.controller.SetUpShot();
        }
        else if (skillLauncher.psychoStorm.isActive)
        {
            skillLauncher.psychoStorm.aura.SetActive(true);
            skillLauncher.psychoStorm.controller.onFinished = () =>
            {
                currentState = State.fly;
                SetUpAfterUsingSpecialSkill();
                skillLauncher.psychoStorm.aura.SetActive(false);
                GamePlayManager.instance.backgroundManager.UnDimBG();
                if (GamePlayManager.instance.callbackManager != null && GamePlayManager.instance.callbackManager.callbackActiveSkillFinished != null)
                {
                    GamePlayManager.instance.callbackManager.callbackActiveSkillFinished();
                }
            };
            GamePlayManager.instance.backgroundManager.DimBG();
            skillLauncher.psychoStorm.controller.SetUpShot();
        }
        else if (skillLauncher.superCrunch.isActive)
        {
            skillLauncher.superCrunch.aura.SetActive(true);
            skillLauncher.superCrunch.controller.onFinished = () =>
            {
                currentState = State.fly;
                SetUpAfterUsingSpecialSkill();
                skillLauncher.superCrunch.aura.SetActive(false);
                GamePlayManager.instance.backgroundManager.UnDimBG();
                if (GamePlayManager.instance.callbackManager != null && GamePlayManager.instance.callbackManager.callbackActiveSkillFinished != null)
                {
                    GamePlayManager.instance.callbackManager.callbackActiveSkillFinished();
                }
            };
            GamePlayManager.instance.backgroundManager.DimBG();
            skillLauncher.superCrunch.controller.SetUpShot();
        }
        else if (skillLauncher.fireWhale.isActive)
        {
            skillLauncher.fireWhale.aura.SetActive(true);
            skillLauncher.fireWhale.controller.onFinished = () =>
            {
                currentState = State.fly;
                SetUpAfterUsingSpecialSkill();
                skillLauncher.fireWhale.aura.SetActive(false);
                GamePlayManager.instance.backgroundManager.UnDimBG();
                if (GamePlayManager.instance.callbackManager != null && GamePlayManager.instance.callbackManager.callbackActiveSkillFinished != null)
                {
                    GamePlayManager.instance.callbackManager.callbackActiveSkillFinished();
                }
            };
            GamePlayManager.instance.backgroundManager.DimBG();
            skillLauncher.fireWhale.controller.SetUpShot();
        }
        else if (skillLauncher.alchemyBang.isActive)
        {
            skillLauncher.alchemyBang.aura.SetActive(true);
            skillLauncher.alchemyBang.controller.onFinished = () =>
            {
                currentState = State.fly;
                SetUpAfterUsingSpecialSkill();
                skillLauncher.alchemyBang.aura.SetActive(false);
                GamePlayManager.instance.backgroundManager.UnDimBG();
                if (GamePlayManager.instance.callbackManager != null && GamePlayManager.instance.callbackManager.callbackActiveSkillFinished != null)
                {
                    GamePlayManager.instance.callbackManager.callbackActiveSkillFinished();
                }
            };
            GamePlayManager.instance.backgroundManager.DimBG();
            skillLauncher.alchemyBang.controller.SetUpShot();
        }
        else if (skillLauncher.marchOfTheSheeps.isActive)
        {
            skillLauncher.marchOfTheSheeps.aura.SetActive(true);
            skillLauncher.marchOfTheSheeps.controller.onFinished = () =>
            {
                currentState = State.fly;
                SetUpAfterUsingSpecialSkill();
                skillLauncher.marchOfTheSheeps.aura.SetActive(false);
                GamePlayManager.instance.backgroundManager.UnDimBG();
                if (GamePlayManager.instance.callbackManager != null && GamePlayManager.instance.callbackManager.callbackActiveSkillFinished != null)
                {
                    GamePlayManager.instance.callbackManager.callbackActiveSkillFinished();
                }
            };
            GamePlayManager.instance.backgroundManager.DimBG();
            skillLauncher.marchOfTheSheeps.controller.SetUpShot();
        }
    }

    /// <summary>
    /// Ends silence on the mount and on each non-null pet. Silent gas cannot be cleared while in
    /// skill state, so it is cleared here after the skill.
    /// </summary>
    public void SetUpAfterUsingSpecialSkill()
    {
        if (!isInstalled)
        {
            return;
        }

        SetUpFinishSilent();
        if (myPets != null && myPets.Count > 0)
        {
            foreach (IPetController _petController in myPets)
            {
                if (_petController != null)
                {
                    _petController.SetUpFinishSilent();
                }
            }
        }
    }

    /// <summary>
    /// Fires the revive explosion launcher after the given delay, if one is assigned. The launcher
    /// was set up by the onInstallGun handler.
    /// </summary>
    public void SetUpExplodeWhenRevive(float _timeDelay)
    {
        if (explosionReviveLauncher != null)
        {
            ((IGunController)explosionReviveLauncher).SetUpShot(_timeDelay);
        }
    }

    /// <summary>
    /// Clears only the flags. Gun tempo and auras are reset elsewhere, by the onHideAndWaitToRevive
    /// handler and ResetAura.
    /// </summary>
    public virtual void ResetStatus()
    {
        isSilent = false;
        hasShotSlowly = false;
    }

    /// <summary>
    /// Has side effects. When the golden fleece skill is active and its controller is ready, it
    /// starts the hit blink (which makes the mount immortal), fires the revive explosion, fires
    /// onBreakShield and returns true so the caller skips the damage. Otherwise it returns false
    /// and changes nothing.
    /// </summary>
    public bool CanProtectedByShield()
    {
        if (skillLauncher.goldenFleece.isActive)
        {
            if (((SkillGoldenFleeceController)skillLauncher.goldenFleece.controller).isReady)
            {
                SetImmortalAndEffectWhenHit();
                if (explosionReviveLauncher != null)
                {
                    explosionReviveLauncher.SetUpShot();
                }
                if (onBreakShield != null)
                {
                    onBreakShield();
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// onDestroy fires before Destroy, so listeners still see the object intact. Unity carries out
    /// the Destroy at the end of the frame.
    /// </summary>
    public virtual void SelfDestruction()
    {
        if (onDestroy != null)
        {
            onDestroy();
        }
        Destroy(gameObject);
    }
}
