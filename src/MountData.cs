/*
 * Stores which mounts the player owns and which one is active, and holds static cost and growth
 * tables for leveling, evolving and skill upgrades. The active mount is kept as a serialized
 * MountType and resolved lazily to a cached MountDetail from listMountDetail. Changing the active
 * mount goes through WebserviceHelper, with a loading overlay, and takes effect only on a
 * successful reply. Every table lookup is bounds-checked and returns -1 out of range. IMountInfo
 * is the per-mount data object, and its editor context-menu helpers fill in its model paths and
 * localization terms from its MountType.
 */
using System.Collections.Generic;
using MonsterTrainer;
using System;
using I2.Loc;

[System.Serializable]
public class MountData
{
    public List<MountDetail> listMountDetail;

    /// <summary>
    /// Returns null without adding anything when a mount of that type is already present. Otherwise
    /// it creates the detail, appends it and returns it.
    /// </summary>
    public MountDetail AddNewMount(IMountInfo.MountType _type, int _levelEvolution = -1)
    {
        if (listMountDetail != null)
        {
            for (int i = 0; i < listMountDetail.Count; i++)
            {
                if (listMountDetail[i].mountType == _type)
                {
                    return null;
                }
            }
        }
        MountDetail _mountDetail = new MountDetail(_type, _levelEvolution);
        listMountDetail.Add(_mountDetail);
        return _mountDetail;
    }

    public MountDetail GetMountDetail(IMountInfo.MountType _type)
    {
        // Returns the first detail with a matching type, or null when none matches or the list is
        // empty.
        if (listMountDetail == null || listMountDetail.Count == 0)
        {
            return null;
        }

        for (int i = 0; i < listMountDetail.Count; i++)
        {
            if (listMountDetail[i].mountType == _type)
            {
                return listMountDetail[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Sends the choice to the server and changes currentMountDetail only in the success callback.
    /// _onFinished still runs after the setter even if the setter rejects an unsummoned mount.
    /// </summary>
    public void SetCurrentMount(IMountInfo.MountType _type, System.Action _onFinished = null)
    {
        if (listMountDetail == null || listMountDetail.Count == 0)
        {
            UnityEngine.Debug.LogError("listMountDetail is Null or listMountDetail.Count = 0");
            return;
        }
        for (int i = 0; i < listMountDetail.Count; i++)
        {
            if (listMountDetail[i].mountType == _type)
            {
                LoadingCanvas.Instance.Show();
                WebserviceHelper.Instance.SellectMount(listMountDetail[i].mountType, (_isSuccess, _error, _res) =>
                {
                    LoadingCanvas.Instance.Hide();
                    if (_isSuccess)
                    {
                        currentMountDetail = listMountDetail[i];
                        if (_onFinished != null)
                        {
                            _onFinished();
                        }
                    }
                    else
                    {
                        PopupManager.Instance.CreatePopupMessage(Constant.kError, _error.message, Constant.kClose);
                    }
                });
                // Returning here stops the loop, so the callback later reads listMountDetail at
                // the matched index.
                return;
            }
        }
        UnityEngine.Debug.LogError("Không có trong danh sách!");
    }

    public void SetCurrentMount(MountDetail _mountDetail, System.Action _onFinished = null)
    {
        if (listMountDetail == null || listMountDetail.Count == 0)
        {
            UnityEngine.Debug.LogError("listMountDetail is Null or listMountDetail.Count = 0");
            return;
        }
        // Resolves by type, so the stored instance in listMountDetail becomes current rather than
        // the object passed in.
        MountDetail _tmp = GetMountDetail(_mountDetail.mountType);
        if (_tmp != null)
        {
            LoadingCanvas.Instance.Show();
            WebserviceHelper.Instance.SellectMount(_tmp.mountType, (_isSuccess, _error, _res) =>
            {
                LoadingCanvas.Instance.Hide();
                if (_isSuccess)
                {
                    currentMountDetail = _tmp;
                    if (_onFinished != null)
                    {
                        _onFinished();
                    }
                }
                else
                {
                    PopupManager.Instance.CreatePopupMessage(Constant.kError, _error.message, Constant.kClose);
                }
            });
        }
        else
        {
            UnityEngine.Debug.LogError("Không có trong danh sách!");
        }
    }

    public MountData()
    {

    }

    /// <summary>
    /// Copies every server detail into a new MountDetail, plus the current and original types. The
    /// current detail is resolved lazily later.
    /// </summary>
    public MountData(WSMountData _WSMountData)
    {
        listMountDetail = new List<MountDetail>();
        for (int i = 0; i < _WSMountData.listMountDetail.Count; i++)
        {
            MountDetail _mountDetail = new MountDetail(_WSMountData.listMountDetail[i]);
            listMountDetail.Add(_mountDetail);
        }

        currentMountType = _WSMountData.currentMountType;
        originalMountType = _WSMountData.originalMountType;
    }

    /// <summary>
    /// The serialized form of the current mount; the cached detail below is rebuilt from it.
    /// </summary>
    public IMountInfo.MountType currentMountType;
    [System.NonSerialized]
    private MountDetail _currentMountDetail;
    public MountDetail currentMountDetail
    {
        get
        {
            // A list that was never loaded is filled from GameInformation before the lookup.
            if (listMountDetail == null)
            {
                LoadDefaultFromGameInfomation();
            }
            // If no detail matches currentMountType, this returns null and searches again on the
            // next access.
            if (_currentMountDetail == null)
            {
                for (int i = 0; i < listMountDetail.Count; i++)
                {
                    if (listMountDetail[i].mountType == currentMountType)
                    {
                        _currentMountDetail = listMountDetail[i];
                        break;
                    }
                }
            }
            return _currentMountDetail;
        }
        set
        {
            // Rejects null and mounts that have not been summoned, logging an error and keeping
            // the old value. On success it keeps currentMountType in step with the cached detail.
            if (value == null)
            {
                UnityEngine.Debug.LogError("Không thể bỏ Quadevia ra!");
                return;
            }
            if (value != null && !value.hasSummoned)
            {
                UnityEngine.Debug.LogError("Quadevia chưa được summon!");
                return;
            }
            _currentMountDetail = value;
            currentMountType = _currentMountDetail.mountType;
        }
    }

    /// <summary>
    /// Indexed by current level, starting at 0, with 50 entries; each inline label is the index
    /// plus one. For example, ExpNeedToUpLevel(11) returns 1200. levelMax is derived from this
    /// length.
    /// </summary>
    public static int[] _expNeedToUpLevel = new int[]
    {
        /*01*/  0, /*02*/  100,/*03*/ 200, /*04*/ 300, /*05*/ 400,/*06*/ 500,/*07*/ 600,/*08*/ 700, /*09*/ 800,/*10*/900,
        /*11*/  1000,/*12*/1200,/*13*/1400,/*14*/1600,/*15*/1800,/*16*/2000,/*17*/2200,/*18*/2400,/*19*/2600,/*20*/2800,
        /*21*/  3000,/*22*/3400,/*23*/3800,/*24*/4200,/*25*/4600,/*26*/5000,/*27*/5400,/*28*/5800, /*29*/6200,/*30*/6600,
        /*31*/  7000,/*32*/7600,/*33*/8200,/*34*/8800,/*35*/9400,/*36*/10000,/*37*/10600,/*38*/11200,/*39*/11800,/*40*/12400,
        /*41*/  13000,/*42*/14000,/*43*/15000,/*44*/16000,/*45*/17000,/*46*/18000,/*47*/19000,/*48*/20000,/*49*/21000,/*50*/22000
    };

    public static int[] _goldNeedToUpLevel = new int[]
    {
        /*01*/  0, /*02*/  100,/*03*/ 200, /*04*/ 300, /*05*/ 400,/*06*/ 500,/*07*/ 600,/*08*/ 700, /*09*/ 800,/*10*/900,
        /*11*/  1000,/*12*/1200,/*13*/1400,/*14*/1600,/*15*/1800,/*16*/2000,/*17*/2200,/*18*/2400,/*19*/2600,/*20*/2800,
        /*21*/  3000,/*22*/3400,/*23*/3800,/*24*/4200,/*25*/4600,/*26*/5000,/*27*/5400,/*28*/5800, /*29*/6200,/*30*/6600,
        /*31*/  7000,/*32*/7800,/*33*/8600,/*34*/9400,/*35*/10200,/*36*/11000,/*37*/11800,/*38*/12600,/*39*/13400,/*40*/14200,
        /*41*/  15000,/*42*/16600,/*43*/18200,/*44*/19800,/*45*/21400,/*46*/23000,/*47*/24600,/*48*/26200,/*49*/27800,/*50*/29400
    };

    /// <summary>
    /// Indexed by evolution level, with six entries, 0 through 5. GetAtkPowerOfMountAtLevel
    /// multiplies the level by this value.
    /// </summary>
    public static float[] _growthValue = new float[]
    {
        /*01*/  0, /*02*/  4f,/*03*/ 5f, /*04*/ 6f, /*05*/ 7f,/*06*/ 8f
    }; 

    /// <summary>
    /// Five entries, indexes 0 to 4, each three times the previous; the lookup takes the current
    /// evolution level.
    /// </summary>
    public static int[] _numSoulStonesNeedToEvolve = new int[] { 10, 30, 90, 270, 810 };

    public static int[] _goldNeedToEvolve = new int[] { 5000, 10000, 20000, 40000, 80000 };

    /// <summary>
    /// Index 0 costs nothing. The four later steps go 1000, 3000, 9000 and 27000, each three times
    /// the previous.
    /// </summary>
    public static int[] _goldNeedToUpgradePassiveSkill = new int[] { 0, 1000, 3000, 9000, 27000 };

    public static int[] _soulStoneNeedToUpgradePassiveSkill = new int[] { 0, 30, 90, 270, 810 };

    public static int[] _goldNeedToUpgradeActiveSkill = new int[] { 0, 1000, 3000, 9000, 27000 };

    public static int[] _soulStoneNeedToUpgradeActiveSkill = new int[] { 0, 30, 90, 270, 810 };

    /// <summary>
    /// Returns -1 outside 0 to 49, so callers must treat -1 as no valid step.
    /// </summary>
    public static int ExpNeedToUpLevel(int _currentlevel)
    {
        if (_currentlevel < 0 || _currentlevel >= _expNeedToUpLevel.Length)
        {
            return -1;
        }
        return _expNeedToUpLevel[_currentlevel];
    }

    /// <summary>
    /// Acts only when the list is null. It builds one detail per GameInformation mount info with
    /// the default evolution of -1, and AddNewMount skips repeated types.
    /// </summary>
    public void LoadDefaultFromGameInfomation()
    {
        if (listMountDetail == null)
        {
            listMountDetail = new List<MountDetail>();
            for (int i = 0; i < GameInformation.instance.mountInfos.Count; i++)
            {
                AddNewMount(GameInformation.instance.mountInfos[i].mountType);
            }
        }
    }

    public static int GoldNeedToUpLevel(int _currentlevel)
    {
        if (_currentlevel < 0 || _currentlevel >= _goldNeedToUpLevel.Length)
        {
            return -1;
        }
        return _goldNeedToUpLevel[_currentlevel];
    }

    public static float GrowthValue(int _currentlevelEvolution)
    {
        if (_currentlevelEvolution < 0 || _currentlevelEvolution >= _growthValue.Length)
        {
            return -1;
        }
        return _growthValue[_currentlevelEvolution];
    }

    /// <summary>
    /// True at or above levelMax, which is 50, the length of the experience table.
    /// </summary>
    public static bool IsMaxLevel(int _currentlevel)
    {
        if (_currentlevel >= levelMax)
        {
            return true;
        }
        return false;
    }
    public static bool IsMaxLevelEvolution(int _currentlevelEvolution)
    {
        if (_currentlevelEvolution >= levelEvolutionMax)
        {
            return true;
        }
        return false;
    }

    public static int levelMax { get { return _expNeedToUpLevel.Length; } }
    /// <summary>
    /// Fixed at 5, independent of the lengths of the evolution tables.
    /// </summary>
    public static int levelEvolutionMax { get { return 5; }  }

    public static int NumSoulStonesNeedToEvolve(int _currentLevelEvolution)
    {
        if (_currentLevelEvolution < 0 || _currentLevelEvolution >= _numSoulStonesNeedToEvolve.Length)
        {
            return -1;
        }
        return _numSoulStonesNeedToEvolve[_currentLevelEvolution];
    }

    public static int GoldNeedToEvolve(int _currentLevelEvolution)
    {
        if (_currentLevelEvolution < 0 || _currentLevelEvolution >= _goldNeedToEvolve.Length)
        {
            return -1;
        }
        return _goldNeedToEvolve[_currentLevelEvolution];
    }
    public static int GoldNeedToUpgradePassiveSkill(int _currentLevelSkill)
    {
        if (_currentLevelSkill < 0 || _currentLevelSkill >= _goldNeedToUpgradePassiveSkill.Length)
        {
            return -1;
        }
        return _goldNeedToUpgradePassiveSkill[_currentLevelSkill];
    }
    public static int SoulStoneNeedToUpgradePassiveSkill(int _currentLevelSkill)
    {
        if (_currentLevelSkill < 0 || _currentLevelSkill >= _soulStoneNeedToUpgradePassiveSkill.Length)
        {
            return -1;
        }
        return _soulStoneNeedToUpgradePassiveSkill[_currentLevelSkill];
    }
    public static int GoldNeedToUpgradeActiveSkill(int _currentLevelSkill)
    {
        if (_currentLevelSkill < 0 || _currentLevelSkill >= _goldNeedToUpgradeActiveSkill.Length)
        {
            return -1;
        }
        return _goldNeedToUpgradeActiveSkill[_currentLevelSkill];
    }
    public static int SoulStoneNeedToUpgradeActiveSkill(int _currentLevelSkill)
    {
        if (_currentLevelSkill < 0 || _currentLevelSkill >= _soulStoneNeedToUpgradeActiveSkill.Length)
        {
            return -1;
        }
        return _soulStoneNeedToUpgradeActiveSkill[_currentLevelSkill];
    }

    /// <summary>
    /// Damage is the gun's basicDamage plus level times growth. For example, basicDamage 50, level
    /// 10 and evolution 2 give growth 5 and a result of 100. An evolution outside 0 to 5 makes the
    /// growth -1, so the same inputs give 40. A missing detail or gun gives 0.
    /// </summary>
    public static float GetAtkPowerOfMountAtLevel(MountDetail _mountDetail, int _currentLevel, int _currentLevelEvolution)
    {
        if (_mountDetail == null)
        {
            return 0;
        }
        GunInfo _gunInfo = _mountDetail.myInfo.gunInfo;
        if (_gunInfo == null)
        {
            return 0;
        }
        float _result = 0;
        float _growthValue = GrowthValue(_currentLevelEvolution);
        _result = _gunInfo.basicDamage + _currentLevel * _growthValue;
        return _result;
    }

    public IMountInfo.MountType originalMountType;
}

public class IMountInfo : DataObject<IMountInfo>
{
    public enum MountType
    {
        None = 0,
        Quadevia_00 = 1,
        Quadevia_01 = 2,
        Quadevia_02 = 3,
        Quadevia_03 = 4,
        Quadevia_04 = 5,
        Quadevia_05 = 6,
        Quadevia_06 = 7,
        Quadevia_07 = 8,
        Quadevia_08 = 9,
        Quadevia_09 = 10,
        /// <summary>
        /// Has no case in ResetModelOfMount, so its generated avatar and prefab names stay empty.
        /// </summary>
        QuadeviaLegendary_06 = 10000,
    }

    [UnityEngine.Header("Basic Info")]
    public MountType mountType;
    public string mountNameTerm;
    public string mountName
    {
        // Resolved through the I2 localization lookup each time it is read, using the stored term.
        get { return LocalizationManager.GetTermTranslation(mountNameTerm); }
    }
    public string descriptionTerm;
    public string description
    {
        get { return LocalizationManager.GetTermTranslation(descriptionTerm); }
    }

    [UnityEngine.Header("Summons Info")]
    public ICharacterController.Element element;

    [UnityEngine.Header("Model Info")]
    public List<ModelInfo> models;

    [UnityEngine.Header("Gun Info")]
    public GunInfo gunInfo;
    [UnityEngine.Header("Active Skill Info")]
    public ActiveSkillData activeSkill;
    [UnityEngine.Header("Passive Skill Info")]
    public PassiveSkillData passiveSkill;
    
    /// <summary>
    /// basicLevelEvolution sets how many of the lowest model slots ResetModelOfMount leaves without
    /// paths.
    /// </summary>
    public int basicLevel = 1;
    public int basicLevelEvolution = 1;
    public int maxItemLevelUpCanCollect = 10;

    /// <summary>
    /// An editor action that rebuilds five models, one per star. Slots below basicLevelEvolution-1
    /// keep default paths. For example, a value of 3 leaves the first two slots empty and fills
    /// slots for 3Star through 5Star.
    /// </summary>
    [UnityEngine.ContextMenu("Reset Model Of Mount")]
    void ResetModelOfMount()
    {
        models = new List<ModelInfo>();
        string _avatarName = string.Empty;
        string _prefabName = string.Empty;
        // The icon name is built from the enum name for every type, including types that have no
        // switch case.
        string _iconName = "Icon_" + mountType.ToString();
        switch (mountType)
        {
            case MountType.Quadevia_00:
                _avatarName = "Avatar_Quadevia_00";
                _prefabName = "Mount00/Mount_00";
                break;
            case MountType.Quadevia_01:
                _avatarName = "Avatar_Quadevia_01";
                _prefabName = "Mount01/Mount_01";
                break;
            case MountType.Quadevia_02:
                _avatarName = "Avatar_Quadevia_02";
                _prefabName = "Mount02/Mount_02";
                break;
            case MountType.Quadevia_03:
                _avatarName = "Avatar_Quadevia_03";
                _prefabName = "Mount03/Mount_03";
                break;
            case MountType.Quadevia_04:
                _avatarName = "Avatar_Quadevia_04";
                _prefabName = "Mount04/Mount_04";
                break;
            case MountType.Quadevia_05:
                _avatarName = "Avatar_Quadevia_05";
                _prefabName = "Mount05/Mount_05";
                break;
            case MountType.Quadevia_06:
                _avatarName = "Avatar_Quadevia_06";
                _prefabName = "Mount06/Mount_06";
                break;
            case MountType.Quadevia_07:
                _avatarName = "Avatar_Quadevia_07";
                _prefabName = "Mount07/Mount_07";
                break;
            case MountType.Quadevia_08:
                _avatarName = "Avatar_Quadevia_08";
                _prefabName = "Mount08/Mount_08";
                break;
            case MountType.Quadevia_09:
                _avatarName = "Avatar_Quadevia_09";
                _prefabName = "Mount09/Mount_09";
                break;
        }
        for (int i = 0; i < 5; i++)
        {
            ModelInfo _model = new ModelInfo();
            if (i >= this.basicLevelEvolution - 1)
            {
                _model.modelSpritePath = "Sprites/Avatars/Mounts/" + _avatarName + "_" + (i + 1).ToString() + "Star";
                _model.prefabPath = "Prefabs/Gameplay/Characters/Mounts/" + _prefabName + "_" + (i + 1).ToString() + "Star";
                _model.iconPath = "Sprites/MountIcons/" + _iconName + "_" + (i + 1).ToString() + "Star";
            }
            models.Add(_model);
        }
    }
    /// <summary>
    /// An editor action that derives both localization terms from the enum name, which mountName
    /// and description then translate.
    /// </summary>
    [UnityEngine.ContextMenu("Reset Name And Description Of Mount")]
    void ResetNameAndDescriptionOfMount()
    {
        mountNameTerm = "MountInfo/" + mountType.ToString() + "_Info_Name";
        descriptionTerm = "MountInfo/" + mountType.ToString() + "_Info_Description";
    }
}
