/*
 * Holds one mount active skill's saved progress (type, mount, level and unlock state) and turns it
 * into a running skill on a mount during play. The static skill data in myInfo is not serialized,
 * so it is looked up again from GameInformation by mountType and myType when first read. Unlock
 * sets unLocked once the evolution level reaches levelCanBeUnlocked. InstallToHost then reads the
 * stats for the current level, applies the bonus percentages and hands them to the matching skill
 * slot of the host's skill launcher. A skill that is still locked, or whose info cannot be found,
 * installs nothing.
 */
using UnityEngine.SceneManagement;

[System.Serializable]
public class ActiveSkillDetail
{
    /// <summary>
    /// Selects both the info entry that the myInfo lookup accepts and the branch taken in each
    /// switch of InstallToHost.
    /// </summary>
    public IActiveSkillInfo.Type myType;
    public IMountInfo.MountType mountType;

    public int myIndex { get; set; }

    // Current Level ( index + 1 )
    public int level;
    /// <summary>
    /// Copied from the info's levelMax at construction; IsMaxLevel compares level against it.
    /// </summary>
    public int levelMax;
    // the level of evolution that this active skill can be unlocked
    public int levelCanBeUnlocked;
    public bool unLocked;

    /// <summary>
    /// Not serialized, so after saved data is loaded it starts null and the myInfo getter rebuilds
    /// it.
    /// </summary>
    [System.NonSerialized]
    private IActiveSkillInfo _myInfo;

    /// <summary>
    /// Lazily resolves the static info: it walks the skillsInfo list of the mount's activeSkill and
    /// caches the first entry whose myType matches. If the mount, its active skills or a match is
    /// missing, the result is null and the search runs again on the next read. The setter
    /// overwrites the cache without checking it against myType.
    /// </summary>
    public IActiveSkillInfo myInfo
    {
        get
        {
            if (_myInfo == null)
            {
                IMountInfo mountInfo = GameInformation.instance.GetMountInfo(mountType);
                if (mountInfo != null && mountInfo.activeSkill != null)
                {
                    for (int i = 0; i < mountInfo.activeSkill.skillsInfo.Count; i++)
                    {
                        IActiveSkillInfo skillInfo = mountInfo.activeSkill.skillsInfo[i].info;
                        if (skillInfo != null && myType == skillInfo.myType)
                        {
                            _myInfo = skillInfo;
                            break;
                        }
                    }
                }
            }
            return _myInfo;
        }
        set
        {
            _myInfo = value;
        }
    }

    public ActiveSkillDetail()
    {
    }

    /// <summary>
    /// Builds a fresh, locked entry at level 1. _myInfo goes straight into the cache and also
    /// supplies myType and levelMax, so later reads need no lookup; both arguments must be
    /// non-null.
    /// </summary>
    public ActiveSkillDetail(IMountInfo _mountInfo, IActiveSkillInfo _myInfo, int _levelCanBeUnlocked)
    {
        myInfo = _myInfo;
        myType = _myInfo.myType;
        level = 1;
        levelMax = _myInfo.levelMax;
        levelCanBeUnlocked = _levelCanBeUnlocked;
        mountType = _mountInfo.mountType;
        unLocked = false;
    }

    /// <summary>
    /// One-way: once unLocked is true it is never set back to false here. Example: with
    /// levelCanBeUnlocked 3, an evolution level of 2 leaves the skill locked and 3 unlocks it.
    /// Reading myInfo may run the lookup, and an info that cannot be resolved keeps the skill
    /// locked.
    /// </summary>
    public void Unlock(int _levelEvolution)
    {
        if (!unLocked && myInfo != null && _levelEvolution >= levelCanBeUnlocked)
        {
            unLocked = true;
        }
    }

    /// <summary>
    /// Uses &gt;= so a level above levelMax also counts as maxed.
    /// </summary>
    public bool IsMaxLevel()
    {
        return level >= levelMax;
    }

    public void InstallToHost(CharactorParameterBonus _parameterBonus, IMountController _host)
    {
        // Installs only while the active scene is GamePlay or GamePlay_Tutorial with a
        // GamePlayManager present, and only for an unlocked skill whose info resolves; otherwise
        // the call returns without doing anything.
        if (!(SceneManager.GetActiveScene().name.Equals("GamePlay") || SceneManager.GetActiveScene().name.Equals("GamePlay_Tutorial")) || GamePlayManager.instance == null || !unLocked || myInfo == null)
        {
            return;
        }

        QuadeviaSkillLauncher _launcher = _host.skillLauncher;
        QuadeviaSkillDetailWithAura _skill = null;
        float _cooldown = 0;
        int _numShotLoop = 0;
        float _damagePerHit = 0;
        // The mount's current level feeds each level entry's GetTotalDamagePerHit.
        int _lvOfMount = _host.currentLvOfMount;

        // Each case casts myInfo to the info class of its type and reads levelInfo[level - 1], so
        // level 1 reads the first entry and level must stay between 1 and the length of that list.
        // The cast holds because the getter caches only an info whose myType equals this myType. A
        // type with no case leaves _skill null, and the method returns below.
        switch (myType)
        {
            case IActiveSkillInfo.Type.BlazingClaw:
                {
                    var _info = ((SkillBlazingClawInfo)myInfo).levelInfo[level - 1];
                    _skill = _launcher.blazingClaw;
                    _cooldown = _info.cooldown;
                    _numShotLoop = _info.numShotLoop;
                    _damagePerHit = _info.GetTotalDamagePerHit(_lvOfMount);
                }
                break;
            case IActiveSkillInfo.Type.WindSlashs:
                {
                    var _info = ((SkillWindSlashsInfo)myInfo).levelInfo[level - 1];
                    _skill = _launcher.windSlashs;
                    _cooldown = _info.cooldown;
                    _numShotLoop = _info.numShotLoop;
                    _damagePerHit = _info.GetTotalDamagePerHit(_lvOfMount);
                }
                break;
            case IActiveSkillInfo.Type.FrostBlast:
                {
                    var _info = ((SkillFrostBlastInfo)myInfo).levelInfo[level - 1];
                    _skill = _launcher.frostBlast;
                    _cooldown = _info.cooldown;
                    _numShotLoop = _info.numShotLoop;
                    _damagePerHit = _info.GetTotalDamagePerHit(_lvOfMount);
                }
                break;
            case IActiveSkillInfo.Type.TriBlast:
                {
                    var _info = ((SkillTriBlastInfo)myInfo).levelInfo[level - 1];
                    _skill = _launcher.triBlast;
                    _cooldown = _info.cooldown;
                    _numShotLoop = _info.numShotLoop;
                    _damagePerHit = _info.GetTotalDamagePerHit(_lvOfMount);
                }
                break;
            case IActiveSkillInfo.Type.LovelyKiss:
                {
                    var _info = ((SkillLovelyKissInfo)myInfo).levelInfo[level - 1];
                    _skill = _launcher.lovelyKiss;
                    _cooldown = _info.cooldown;
                    _numShotLoop = _info.numShotLoop;
                    _damagePerHit = _info.GetTotalDamagePerHit(_lvOfMount);
                }
                break;
            case IActiveSkillInfo.Type.PsychoStorm:
                {
                    var _info = ((SkillPsychoStormInfo)myInfo).levelInfo[level - 1];
                    _skill = _launcher.psychoStorm;
                    _cooldown = _info.cooldown;
                    _numShotLoop = _info.numShotLoop;
                    _damagePerHit = _info.GetTotalDamagePerHit(_lvOfMount);
                }
                break;
            case IActiveSkillInfo.Type.SuperCrunch:
                {
                    var _info = ((SkillSuperCrunchInfo)myInfo).levelInfo[level - 1];
                    _skill = _launcher.superCrunch;
                    _cooldown = _info.cooldown;
                    _numShotLoop = _info.numShotLoop;
                    _damagePerHit = _info.GetTotalDamagePerHit(_lvOfMount);
                }
                break;
            case IActiveSkillInfo.Type.FireWhale:
                {
                    var _info = ((SkillFireWhaleInfo)myInfo).levelInfo[level - 1];
                    _skill = _launcher.fireWhale;
                    _cooldown = _info.cooldown;
                    _numShotLoop = _info.numShotLoop;
                    _damagePerHit = _info.GetTotalDamagePerHit(_lvOfMount);
                }
                break;
            case IActiveSkillInfo.Type.AlchemyBang:
                {
                    var _info = ((SkillAlchemyBangInfo)myInfo).levelInfo[level - 1];
                    _skill = _launcher.alchemyBang;
                    _cooldown = _info.cooldown;
                    _numShotLoop = _info.numShotLoop;
                    _damagePerHit = _info.GetTotalDamagePerHit(_lvOfMount);
                }
                break;
            case IActiveSkillInfo.Type.MarchOfTheSheeps:
                {
                    var _info = ((SkillMarchOfTheSheepsInfo)myInfo).levelInfo[level - 1];
                    _skill = _launcher.marchOfTheSheeps;
                    _cooldown = _info.cooldown;
                    _numShotLoop = _info.numShotLoop;
                    _damagePerHit = _info.GetTotalDamagePerHit(_lvOfMount);
                }
                break;
        }

        // Stops here if the launcher has no slot or no prefab for this skill, before any bonus is
        // applied or anything is created.
        if (_skill == null || _skill.prefab == null)
        {
            return;
        }

        // Both bonuses are percentages. Example: damage 100 with percentDamageSpecialSkillBonus 20
        // gives 100 + 20 = 120; a cooldown of 10 with percentCooldownDescrease 30 gives 10 - 3 =
        // 7.
        _damagePerHit += _damagePerHit * _parameterBonus.percentDamageSpecialSkillBonus / 100f;
        _cooldown -= _cooldown * _parameterBonus.percentCooldownDescrease / 100f;

        // Create runs before the controller is touched, and the reduced cooldown is both stored on
        // the controller and passed to Install below.
        _skill.Create(_host.transform);
        _skill.level = level;
        _skill.controller.cooldown = _cooldown;

        // Casts the controller to the controller class of the type, so each one gets Install with
        // the same level, damage, cooldown and shot count.
        switch (myType)
        {
            case IActiveSkillInfo.Type.BlazingClaw:
                ((SkillBlazingClawController)_skill.controller).Install(_host, level, _damagePerHit, _cooldown, _numShotLoop);
                break;
            case IActiveSkillInfo.Type.WindSlashs:
                ((SkillWindSlashsController)_skill.controller).Install(_host, level, _damagePerHit, _cooldown, _numShotLoop);
                break;
            case IActiveSkillInfo.Type.FrostBlast:
                ((SkillFrostBlastController)_skill.controller).Install(_host, level, _damagePerHit, _cooldown, _numShotLoop);
                break;
            case IActiveSkillInfo.Type.TriBlast:
                ((SkillTriBlastController)_skill.controller).Install(_host, level, _damagePerHit, _cooldown, _numShotLoop);
                break;
            case IActiveSkillInfo.Type.LovelyKiss:
                ((SkillLovelyKissController)_skill.controller).Install(_host, level, _damagePerHit, _cooldown, _numShotLoop);
                break;
            case IActiveSkillInfo.Type.PsychoStorm:
                ((SkillPsychoStormController)_skill.controller).Install(_host, level, _damagePerHit, _cooldown, _numShotLoop);
                break;
            case IActiveSkillInfo.Type.SuperCrunch:
                ((SkillSuperCrunchController)_skill.controller).Install(_host, level, _damagePerHit, _cooldown, _numShotLoop);
                break;
            case IActiveSkillInfo.Type.FireWhale:
                ((SkillFireWhaleController)_skill.controller).Install(_host, level, _damagePerHit, _cooldown, _numShotLoop);
                break;
            case IActiveSkillInfo.Type.AlchemyBang:
                ((SkillAlchemyBangController)_skill.controller).Install(_host, level, _damagePerHit, _cooldown, _numShotLoop);
                break;
            case IActiveSkillInfo.Type.MarchOfTheSheeps:
                ((SkillMarchOfTheSheepsController)_skill.controller).Install(_host, level, _damagePerHit, _cooldown, _numShotLoop);
                break;
        }
    }
}
