/*
 * Tracks one passive skill owned by a pet or a mount: its type, level, level cap, unlock evolution
 * level and unlocked flag, plus the host identity used to find its info asset. The info is
 * resolved lazily through GameInformation and then cached, and the level-indexed lookups depend on
 * it. Unlock goes through CanUnlock, and Upgrade spends the mount's soul stones to raise the
 * level. InstallToHost, only in the gameplay scenes and only when the skill is unlocked, adds the
 * skill's per-level values to a bonus block or spawns its skill object on a mount.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[System.Serializable]
public class PassiveSkillDetail {
    public enum UnlockPassiveSkillStatus { 
        Already,
        NotEnoughLevel,
        Successful,
        Unknown
    }
    public enum UpgradePassiveSkillStatus {
        NotBeUnlocked,
        NotEnoughSoulStone,
        NotEnoughDiamond,
        MaxLevel,
        Successful,
        Unknown
    }
    public enum TypeHost {
        pet,
        mount
    }

    /// <summary>
    /// Chooses how myInfo is resolved and which host-specific branches apply; the default value is
    /// the first member, pet.
    /// </summary>
    public TypeHost typeHost;

    // ========== MAIN VARIABLES ========== //
    public IPassiveSkillInfo.Type myType;
    /// <summary>
    /// Read by myInfo only in the mount branch, to find the owning mount's info.
    /// </summary>
    public IMountInfo.MountType mountType;
    public string petID;
    /// <summary>
    /// Set only by the web-service constructor; it is an auto-property, so Unity serialization does
    /// not store it.
    /// </summary>
    public int myIndex {
        get;
        set;
    }

    // ========== CORE VARIABLES ========== //
    // Current Level ( index + 1 )
    public int level;
    // Max Level
    public int levelMax;
    // the level of evolution that this passive skill can be unlocked ( mount only )
    public int levelCanBeUnlocked; 
    /// <summary>
    /// Gates InstallToHost, Upgrade and CanLevelUp. The mount and pet info constructors start it
    /// false; the web-service constructor starts it true.
    /// </summary>
    public bool unLocked;



    // ========== MIRROR INSPECTOR VARIABLES ========== //
    [System.NonSerialized]
    private IPassiveSkillInfo _myInfo;
    /// <summary>
    /// Soul stone cost indexed by the current level: a level-1 skill pays 10 to reach level 2, and
    /// a level-4 skill pays 100.
    /// </summary>
    private int[] _numSoulStonesNeedToUpdragePassiveSkill = new int[] { 0, 10, 20, 50, 100 };

    public int numSoulStonesNeedToUpdgradePassiveSkill {
        get {
            // A level below 0 or of 5 and above falls outside this five-entry table and yields -1.
            if ( level < 0 || level >= _numSoulStonesNeedToUpdragePassiveSkill.Length ) {
                return -1;
            }
            return _numSoulStonesNeedToUpdragePassiveSkill[ level ];
        }
    }

    public IPassiveSkillInfo myInfo {
        get {
            // On first read, the info is resolved and cached. For a mount, the mount's skill list
            // is scanned and the first entry with the same type is taken; for a pet,
            // GameInformation is asked by type. If nothing matches, the field stays null and the
            // lookup runs again on the next read.
            if ( _myInfo == null ) {
                switch ( typeHost ) {
                    case TypeHost.mount:
                        IMountInfo mountInfo = GameInformation.instance.GetMountInfo ( mountType );
                        if ( mountInfo != null ) {
                            for ( int i = 0; i < mountInfo.passiveSkill.skillsInfo.Count; i++ ) {
                                IPassiveSkillInfo skillInfo = mountInfo.passiveSkill.skillsInfo[ i ].info;
                                if ( myType == skillInfo.myType ) {
                                    _myInfo = skillInfo;
                                    break;
                                }
                            }
                        }
                    break;
                    case TypeHost.pet:
                        _myInfo = GameInformation.instance.GetPetPassiveSkillInfo ( myType );
                    break;
                }
            }
            return _myInfo;
        }
        set {
            // Setting replaces the cache, so later reads skip the lookup.
            _myInfo = value;
        }
    }

    public PassiveSkillDetail () {

    }

    /// <summary>
    /// Builds a locked mount skill at level 1. myType is read from the given info, so that info
    /// must not be null.
    /// </summary>
    public PassiveSkillDetail ( IMountInfo _mountInfo, IPassiveSkillInfo _myInfo, int _levelCanBeUnlocked ) {
        typeHost = TypeHost.mount;
        // The setter fills the cache, so the read on the next line returns this info without a
        // lookup.
        myInfo = _myInfo;
        myType = myInfo.myType;
        level = 1;
        levelCanBeUnlocked = _levelCanBeUnlocked;
        levelMax = _myInfo.levelMax;
        mountType = _mountInfo.mountType;
        unLocked = false;
    }
    /// <summary>
    /// Same as the mount constructor, but the host is the pet named by _petId.
    /// </summary>
    public PassiveSkillDetail ( string _petId, IPassiveSkillInfo _myInfo, int _levelCanBeUnlocked ) {
        typeHost = TypeHost.pet;
        myInfo = _myInfo;
        myType = myInfo.myType;
        level = 1;
        levelCanBeUnlocked = _levelCanBeUnlocked;
        levelMax = _myInfo.levelMax;
        petID = _petId;
        unLocked = false;
    }
    /// <summary>
    /// Builds an already-unlocked pet skill from a web-service record. Type and level come from the
    /// record, the info is fetched by type, and the unlock level is fixed at 1.
    /// </summary>
    public PassiveSkillDetail ( string _petId, MonsterTrainer.WSPassiveSkillDetail _WSPassiveSkillDetail, int _myIndex ) {
        typeHost = TypeHost.pet;

        myType = _WSPassiveSkillDetail.type;
        myInfo = GameInformation.instance.GetPetPassiveSkillInfo ( myType );
        level = _WSPassiveSkillDetail.level;
        levelCanBeUnlocked = 1;
        // Requires GameInformation to know this pet skill type, since levelMax is read from the
        // fetched info.
        levelMax = myInfo.levelMax;
        petID = _petId;
        myIndex = _myIndex;

        unLocked = true;
    }

    /// <summary>
    /// Applies this skill's effect for its current level. It returns without doing anything outside
    /// the GamePlay and GamePlay_Tutorial scenes, when there is no GamePlayManager instance, or
    /// while the skill is locked.
    /// </summary>
    public void InstallToHost ( CharactorParameterBonus _parameterBonus, ICharacterController _host ) {
        if ( !( SceneManager.GetActiveScene ().name.Equals ( "GamePlay" ) || SceneManager.GetActiveScene ().name.Equals ( "GamePlay_Tutorial" ) ) || GamePlayManager.instance == null || !unLocked ) {
            return;
        }

        // Each case casts myInfo to its concrete info type and reads levelInfo[level - 1], so
        // level must lie between 1 and that list's count; level 3 reads the third entry. Values
        // are added with +=, so each call stacks onto whatever the block already holds.
        switch ( myType ) {
            case IPassiveSkillInfo.Type.Sharpshooter:
                _parameterBonus.criticalChanceBonus += ( ( SkillSharpshooterInfo ) myInfo ).levelInfo[level-1].criticalBonus;
            break;
            case IPassiveSkillInfo.Type.Leadership:
                // The pet damage buff is applied only when a mount carries the skill.
                if ( typeHost == TypeHost.mount ) {
                    _parameterBonus.percentDamageBonusBuffToPet += ( ( SkillLeadershipInfo ) myInfo ).levelInfo[ level - 1 ].percentDamageBonusToPet;
                }
            break;
        case IPassiveSkillInfo.Type.EagleEyes:
            _parameterBonus.criticalChanceBonusWhenShootMiss += ( ( SkillEagleEyesInfo ) myInfo ).levelInfo[ level - 1 ].criticalBonus;
            break;
        case IPassiveSkillInfo.Type.BossSharpshooter:
            _parameterBonus.criticalChanceBonusWhenFightBoss += ( ( SkillBossSharpshooterInfo ) myInfo ).levelInfo[ level - 1 ].criticalBonus;
            break;
        case IPassiveSkillInfo.Type.SwiftHands:
            _parameterBonus.percentAtkSpeedBonus += ( ( SkillSwiftHandsInfo ) myInfo ).levelInfo[ level - 1 ].percentAtkSpeedBonus;
            break;
        case IPassiveSkillInfo.Type.ExploitTheUnbenefitcal:
            _parameterBonus.percentDamageBonusWhenEnemyIsUnbenefitcal += ( ( SkillExploitTheUnbenefitcalInfo ) myInfo ).levelInfo[ level - 1 ].percentDamageBonus;
            break;
        case IPassiveSkillInfo.Type.ExploitTheWeak:
            _parameterBonus.percentDamageBonusWhenEnemyIsWeak += ( ( SkillExploitTheWeakInfo ) myInfo ).levelInfo[ level - 1 ].percentDamageBonus;
            break;
        case IPassiveSkillInfo.Type.ElementalAbuse:
            _parameterBonus.percentDamageBonusWhenEnemyHasElementalAbuse += ( ( SkillElementalAbuseInfo ) myInfo ).levelInfo[ level - 1 ].percentDamageBonus;
            break;
        case IPassiveSkillInfo.Type.GreatAmmunition:
            _parameterBonus.percentDamageBonus += ( ( SkillGreatAmmunitionInfo ) myInfo ).levelInfo[ level - 1 ].percentDamageBonus;
            break;
        case IPassiveSkillInfo.Type.BossFighter:
            _parameterBonus.percentDamageBonusWhenFightBoss += ( ( SkillBossFighterInfo ) myInfo ).levelInfo[ level - 1 ].percentDamageBonus;
            break;
        case IPassiveSkillInfo.Type.ComboStrike:
            _parameterBonus.comboStrikeValueDetail.percentDamageBonus += ( ( SkillComboStrikeInfo ) myInfo ).levelInfo[ level - 1 ].percentDamageBonus;
            _parameterBonus.comboStrikeValueDetail.limitPercentDamageBonus += ( ( SkillComboStrikeInfo ) myInfo ).levelInfo[ level - 1 ].limitPercentDamageBonus;
            break;
        case IPassiveSkillInfo.Type.SteadyAim:
            _parameterBonus.criticalBonusWhenMountStandStill += ( ( SkillSteadyAimInfo ) myInfo ).levelInfo[ level - 1 ].criticalBonus;
            break;
        case IPassiveSkillInfo.Type.Berserk:
            _parameterBonus.berserkValueDetail.percentAtkSpeedBonus += ( ( SkillBerserkInfo ) myInfo ).levelInfo[ level - 1 ].percentAtkSpeedBonus;
            _parameterBonus.berserkValueDetail.timeDuration += ( ( SkillBerserkInfo ) myInfo ).levelInfo[ level - 1 ].timeDuration;
            break;
        case IPassiveSkillInfo.Type.CloseCombat:
            _parameterBonus.percentDamageBonusWhenEnemyClose += ( ( SkillCloseCombatInfo ) myInfo ).levelInfo[ level - 1 ].percentDamageBonus;
            break;
        case IPassiveSkillInfo.Type.Fireball:
            // Skill objects apply only to mounts. The host is cast to IMountController, the
            // fireball object is created under the host's transform, and then its controller is
            // initialised with this info, the mount and the current level.
            if ( typeHost == TypeHost.mount ) {
                ( ( IMountController ) _host ).skillLauncher.fireball.Create ( _host.transform );
                ( ( SkillFireBallController ) ( ( IMountController ) _host ).skillLauncher.fireball.controller ).InitFirst ( ( SkillFireballInfo ) myInfo, ( IMountController ) _host, level );
            }
            break;
        case IPassiveSkillInfo.Type.HomingLeaves:
            // Same create-then-initialise pattern as Fireball, using the homing leaves slot of the
            // launcher.
            if ( typeHost == TypeHost.mount ) {
                ( ( IMountController ) _host ).skillLauncher.homingLeaves.Create ( _host.transform );
                ( ( SkillHomingLeavesController ) ( ( IMountController ) _host ).skillLauncher.homingLeaves.controller ).InitFirst ( ( SkillHomingLeavesInfo ) myInfo, ( IMountController ) _host, level );
            }
            break;
        case IPassiveSkillInfo.Type.DiagonalIce:
            if ( typeHost == TypeHost.mount ) {
                ( ( IMountController ) _host ).skillLauncher.diagonalIce.Create ( _host.transform );
                ( ( SkillDiagonalIceController ) ( ( IMountController ) _host ).skillLauncher.diagonalIce.controller ).InitFirst ( ( SkillDiagonalIceInfo ) myInfo, ( IMountController ) _host, level );
            }
            break;
        case IPassiveSkillInfo.Type.WanderingSouls:
            if ( typeHost == TypeHost.mount ) {
                ( ( IMountController ) _host ).skillLauncher.wanderingSoul.Create ( _host.transform );
                ( ( WanderingSoulsController ) ( ( IMountController ) _host ).skillLauncher.wanderingSoul.controller ).InitFirst ( ( SkillWanderingSoulsInfo ) myInfo, ( IMountController ) _host, level );
            }
            break;
        case IPassiveSkillInfo.Type.BodyDivision:
            if ( typeHost == TypeHost.mount ) {
                ( ( IMountController ) _host ).skillLauncher.bodyDivision.Create ( _host.transform );
                ( ( SkillBodyDivisionController ) ( ( IMountController ) _host ).skillLauncher.bodyDivision.controller ).InitFirst ( ( SkillBodyDivisionInfo ) myInfo, ( IMountController ) _host, level );
            }
            break;
        case IPassiveSkillInfo.Type.Alchemy:
            _parameterBonus.percentGoldCollectedBonus += ( ( SkillAlchemyInfo ) myInfo ).levelInfo[ level - 1 ].percentGoldCollectedBonus;
            break;
        case IPassiveSkillInfo.Type.QuickLearner:
                // Instead of a one-time bonus, subscribes a handler to the mount's item level-up
                // event. Each time the event fires, the power-up damage bonus is added to both the
                // mount's and its gun's bonus blocks, and the gun reloads its info. The handler
                // reads level when it fires, so later upgrades change later increments.
                if ( typeHost == TypeHost.mount ) {
                    ( ( IMountController ) _host ).onCollectItemLevelUp += () => {
                        ( ( IMountController ) _host ).parameterBonus.percentDamageBonusFromPowerUp
                            += ( ( SkillQuickLearnerInfo ) myInfo ).levelInfo[ level - 1 ].percentDamageFromPowerUpBonus;
                        ( ( IMountController ) _host ).gunController.parameterBonus.percentDamageBonusFromPowerUp
                            += ( ( SkillQuickLearnerInfo ) myInfo ).levelInfo[ level - 1 ].percentDamageFromPowerUpBonus;
                        ( ( IMountController ) _host ).gunController.SetInfoAgain ();
                    };
                }
            break;
        case IPassiveSkillInfo.Type.ElementSwitch:
                if ( typeHost == TypeHost.mount ) {
                    ( ( IMountController ) _host ).skillLauncher.elementSwitch.Create ( _host.transform );
                    ( ( SkillElementSwitchController ) ( ( IMountController ) _host ).skillLauncher.elementSwitch.controller ).InitFirst ( ( SkillElementSwitchInfo ) myInfo, ( IMountController ) _host, level );
                }
            break;
        case IPassiveSkillInfo.Type.Medalist:
            _parameterBonus.percentScoreCollectedBonus += ( ( SkillMedalistInfo ) myInfo ).levelInfo[ level - 1 ].percentScoreCollectedBonus;
            break;
        case IPassiveSkillInfo.Type.TormentBoost:
            _parameterBonus.percentStatusEffectAppearBonus += ( ( SkillTormentBoostInfo ) myInfo ).levelInfo[ level - 1 ].percentStatusEffectAppearBonus;
            break;
        case IPassiveSkillInfo.Type.TormentReimburser:
            _parameterBonus.percentStatusEffectAppearBonusWhenMissBefore += ( ( SkillTormentReimburserInfo ) myInfo ).levelInfo[ level - 1 ].percentStatusEffectAppearBonusWhenMissBefore;
            break;
        case IPassiveSkillInfo.Type.TormentExtender:
            _parameterBonus.percentStatusEffectTimeBonus += ( ( SkillTormentExtenderInfo ) myInfo ).levelInfo[ level - 1 ].percentTimeDurationBonus;
            break;
        case IPassiveSkillInfo.Type.Hastener:
                // Cooldown reduction applies only to pet hosts.
                if ( typeHost == TypeHost.pet ) {
                    _parameterBonus.percentCooldownDescrease += ( ( SkillHastenerInfo ) myInfo ).levelInfo[ level - 1 ].percentCooldownDescrease;
                }
            break;
        case IPassiveSkillInfo.Type.InspiringCompanion:
            // The pet experience bonus applies only when a mount carries the skill.
            if ( typeHost == TypeHost.mount ) {
                _parameterBonus.percentExpBonusToPet += ( ( SkillInspiringCompanionInfo ) myInfo ).levelInfo[ level - 1 ].percentExpBonusToPet;
            }
            break;
             case IPassiveSkillInfo.Type.TheGoldenFleece:
                // Same create-then-initialise pattern as Fireball, using the golden fleece slot.
                if ( typeHost == TypeHost.mount ) {
                    ( ( IMountController ) _host ).skillLauncher.goldenFleece.Create ( _host.transform );
                    ( ( SkillGoldenFleeceController ) ( ( IMountController ) _host ).skillLauncher.goldenFleece.controller ).InitFirst ( ( SkillTheGoldenFleeceInfo ) myInfo, ( IMountController ) _host, level );
                }
            break;
        }
    }

    /// <summary>
    /// Returns the info's main value for the current level, or null when no info resolves. It calls
    /// the single-argument overload, which the base class answers with null.
    /// </summary>
    public PassiveSkillValueDetailInfo ShowValueDetail () {
        if ( myInfo != null ) {
            return myInfo.GetMainValueDetail ( level );
        }
        return null;
    }

    /// <summary>
    /// Sets the flag without checking the info or the evolution level.
    /// </summary>
    public void ForcedUnlock () {
        unLocked = true;
    }

    /// <summary>
    /// Runs CanUnlock at once and sets unLocked only on Successful. The callback receives the same
    /// status, so Already and NotEnoughLevel leave the flag as it is.
    /// </summary>
    public void Unlock ( int _levelEvolution, System.Action<UnlockPassiveSkillStatus> _result = null ) {
        CanUnlock ( _levelEvolution, ( UnlockPassiveSkillStatus _checkResult ) => {
            if ( _checkResult == UnlockPassiveSkillStatus.Successful ) {
                unLocked = true;
            }

            if ( _result != null ) {
                _result ( _checkResult );
            }
        } );
    }

    /// <summary>
    /// Checks run in this order: missing info gives Unknown, an unlocked skill gives Already, an
    /// evolution level at or above levelCanBeUnlocked gives Successful, and anything else gives
    /// NotEnoughLevel. With levelCanBeUnlocked 3, evolution 3 succeeds and evolution 2 reports
    /// NotEnoughLevel. The return value is true only for Successful.
    /// </summary>
    public bool CanUnlock ( int _levelEvolution, System.Action<UnlockPassiveSkillStatus> _result = null ) {
        if ( myInfo == null ) {
            if ( _result != null ) {
                _result ( UnlockPassiveSkillStatus.Unknown );
            }
            return false;
        }

        if ( unLocked ) {
            if ( _result != null ) {
                _result ( UnlockPassiveSkillStatus.Already );
            }
            return false;
        }

        if ( _levelEvolution >= levelCanBeUnlocked ) {
            if ( _result != null ) {
                _result ( UnlockPassiveSkillStatus.Successful );
            }
            return true;
        }

        if ( _result != null ) {
            _result ( UnlockPassiveSkillStatus.NotEnoughLevel );
        }
        return false;
    }


    /// <summary>
    /// Only mount skills can be upgraded here. Checks run in this order: pet host, missing info,
    /// locked, max level, then cost. Each failure reports its status through the callback and
    /// changes nothing.
    /// </summary>
    public void Upgrade ( MountDetail _mountDetail, System.Action<UpgradePassiveSkillStatus> _result ) {
        if (typeHost == TypeHost.pet ) {
            if ( _result != null ) {
                _result ( UpgradePassiveSkillStatus.Unknown );
            }
            return;
        }

        if ( myInfo == null ) {
            if ( _result != null ) {
                _result ( UpgradePassiveSkillStatus.Unknown );
            }
            return;
        }

        if ( !unLocked ) {
            if ( _result != null ) {
                _result ( UpgradePassiveSkillStatus.NotBeUnlocked );
            }
            return;
        }

        if ( IsMaxLevel () ) {
            if ( _result != null ) {
                _result ( UpgradePassiveSkillStatus.MaxLevel );
            }
            return;
        }

        // A soul stone count of -1 is refused outright. For example, a level-2 skill with 30
        // stones pays 20, keeps 10 and becomes level 3; with 15 stones it reports
        // NotEnoughSoulStone.
        if ( _mountDetail.soulStone != -1 && _mountDetail.soulStone >= numSoulStonesNeedToUpdgradePassiveSkill ) {
            // The cost is read before level++, so the price is the one for the level being left.
            _mountDetail.soulStone -= numSoulStonesNeedToUpdgradePassiveSkill;
            level++;

            if ( _result != null ) {
                _result ( UpgradePassiveSkillStatus.Successful );
            }
        } else {
            if ( _result != null ) {
                _result ( UpgradePassiveSkillStatus.NotEnoughSoulStone );
            }
        }
    }

    /// <summary>
    /// Mirrors Upgrade's unlock and max-level checks, but ignores the host type and the soul stone
    /// cost.
    /// </summary>
    public bool CanLevelUp () {
        if ( !unLocked ) {
            return false;
        }
        if ( IsMaxLevel () ) {
            return false;
        }

        return true;
    }

    public bool IsMaxLevel () {
        // Uses >=, so a level above levelMax also counts as max. With levelMax 0, as the base info
        // returns, the skill counts as maxed at once.
        if ( level >= levelMax ) {
            return true;
        }
        return false;
    }
}
