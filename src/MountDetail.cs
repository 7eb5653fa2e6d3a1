/*
 * Holds one mount's saved progress (level, exp, evolution stage, soul stones, summon flag and the
 * ids of three equipped items) and derives costs and attack power from the static MountData tables
 * and GameInformation's mount info. The mount info, both skill lists and the feed queue are not
 * serialized; lazy getters rebuild them on first access. Check and Can methods read the current
 * state and report a status without changing anything. Summon, Evolve and the skill upgrades wait
 * for a WebserviceHelper callback and then copy the server's values. Feed changes level, exp and
 * gold locally first and then queues a server call whose outcome is tracked through stackFeed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MonsterTrainer;

[Serializable]
public class MountDetail
{
    /// <summary>
    /// Current level. Feed raises it and RefreshInfomation overwrites it. It is also the key for
    /// expLimit and goldNeedToUpLevel, so both change as soon as it changes.
    /// </summary>
    public int level;
    /// <summary>
    /// Evolution stage. It counts from 1 against the models list (stage 1 uses models[0]). It is
    /// the key for the next evolution's cost, and the summon cost adds up the costs of every stage
    /// below it.
    /// </summary>
    public int levelEvolution;
    /// <summary>
    /// Experience inside the current level. Feed sets it back to 0 on every level-up, so it stays
    /// below expLimit except at max level.
    /// </summary>
    public int exp;
    public IMountInfo.MountType mountType;
    /// <summary>
    /// Not serialized, so after loading it is null until the myInfo getter looks it up again by
    /// mountType.
    /// </summary>
    [NonSerialized]
    private IMountInfo _myInfo;
    /// <summary>
    /// Soul stones owned for this mount. Summon, Evolve and both skill upgrades replace it with the
    /// server's count instead of subtracting locally.
    /// </summary>
    public int soulStone;
    [NonSerialized]
    private List<ActiveSkillDetail> _activeSkills;
    [NonSerialized]
    private List<PassiveSkillDetail> _passiveSkills;
    /// <summary>
    /// Gate for feeding, evolving and skill upgrades. Only a successful Summon response or
    /// ForcedSummon sets it to true.
    /// </summary>
    public bool hasSummoned;

    [NonSerialized]
    private List<int> _stackFeed;
    [NonSerialized]
    private int tmpFeed;

    /// <summary>
    /// Slot ids are compared with EquipmentItemData.id in the inventory. UnEquipEquipment writes
    /// "0" into a slot to clear it. The server constructor fills clothesId from hatId and jewelryId
    /// from jewelId.
    /// </summary>
    public string weaponId;
    public string clothesId;
    public string jewelryId;

    #region Constructor
    /// <summary>
    /// Leaves every field at its default. myInfo, activeSkills, passiveSkills and stackFeed then
    /// fill themselves through their getters on first access.
    /// </summary>
    public MountDetail()
    {

    }

    /// <summary>
    /// Rebuilds a mount from a server record. Skill levels come from one flat levelSkills array:
    /// active skills take the first positions and passive skills continue after them. For example,
    /// with 2 active and 3 passive skills, the active skills read indices 0 and 1 and the passive
    /// skills read 2, 3 and 4. Each skill stores its position in myIndex, and the upgrade methods
    /// later use it to pick the skill's new level out of the response.
    /// </summary>
    public MountDetail(WSMountDetail _WSMountDetail)
    {
        level = _WSMountDetail.level;
        levelEvolution = _WSMountDetail.levelEvolution;
        exp = _WSMountDetail.exp;
        mountType = _WSMountDetail.mountType;
        myInfo = GameInformation.instance.GetMountInfo(mountType);
        // When the server sends no levelSkills, both skill lists stay null and the lazy getters
        // build them later with default levels. The error is logged only in test mode.
        if (_WSMountDetail.levelSkills != null)
        {
            _activeSkills = new List<ActiveSkillDetail>();
            int myIndexSkill = 0;
            for (int i = 0; i < myInfo.activeSkill.skillsInfo.Count; i++)
            {
                var info = myInfo.activeSkill.skillsInfo[i].info;
                ActiveSkillDetail tmpActiveSkill = new ActiveSkillDetail(myInfo, info, myInfo.activeSkill.skillsInfo[i].levelEvolutionCanBeUnlocked);
                // Each skill is given the stage through Unlock before its level is set from the
                // server array, and evolution stage is assigned above so the right stage is passed
                // here.
                tmpActiveSkill.Unlock(levelEvolution);
                tmpActiveSkill.level = _WSMountDetail.levelSkills[myIndexSkill];
                tmpActiveSkill.myIndex = myIndexSkill;
                _activeSkills.Add(tmpActiveSkill);
                myIndexSkill++;
            }
            _passiveSkills = new List<PassiveSkillDetail>();
            for (int i = 0; i < myInfo.passiveSkill.skillsInfo.Count; i++)
            {
                var info = myInfo.passiveSkill.skillsInfo[i].info;
                PassiveSkillDetail tmpPassiveSkill = new PassiveSkillDetail(myInfo, info, myInfo.passiveSkill.skillsInfo[i].levelEvolutionCanBeUnlocked);
                tmpPassiveSkill.Unlock(levelEvolution);
                tmpPassiveSkill.level = _WSMountDetail.levelSkills[myIndexSkill];
                tmpPassiveSkill.myIndex = myIndexSkill;
                _passiveSkills.Add(tmpPassiveSkill);
                myIndexSkill++;
            }
        }
        else if(GameSetting.gameMode == GameSetting.GameMode.test)
        {
            Debug.LogError("Error Init Level Skill Of Mount From Sever!");
        }
        hasSummoned = _WSMountDetail.hasSummoned;
        soulStone = _WSMountDetail.soulStone;

        weaponId = _WSMountDetail.weaponId;
        clothesId = _WSMountDetail.hatId;
        jewelryId = _WSMountDetail.jewelId;
    }

    /// <summary>
    /// Creates a fresh mount at the info's basic level with 0 exp, not summoned. An evolution
    /// argument of -1 means "use the info's basicLevelEvolution": MountDetail(type) takes the basic
    /// stage and MountDetail(type, 3) starts at stage 3. Skills keep their default levels, but
    /// myIndex runs on from active into passive exactly as in the server constructor. soulStone and
    /// the equipment ids stay at their defaults.
    /// </summary>
    public MountDetail(IMountInfo.MountType _mountType, int _levelEvolution = -1)
    {
        mountType = _mountType;
        myInfo = GameInformation.instance.GetMountInfo(mountType);
        level = myInfo.basicLevel;
        if (_levelEvolution != -1)
        {
            levelEvolution = _levelEvolution;
        }
        else
        {
            levelEvolution = myInfo.basicLevelEvolution;
        }
        exp = 0;
        hasSummoned = false;
        int myIndexSkill = 0;
        _activeSkills = new List<ActiveSkillDetail>();
        for (int i = 0; i < myInfo.activeSkill.skillsInfo.Count; i++)
        {
            var info = myInfo.activeSkill.skillsInfo[i].info;
            ActiveSkillDetail tmpActiveSkill = new ActiveSkillDetail(myInfo, info, myInfo.activeSkill.skillsInfo[i].levelEvolutionCanBeUnlocked);
            tmpActiveSkill.Unlock(levelEvolution);
            tmpActiveSkill.myIndex = myIndexSkill;
            _activeSkills.Add(tmpActiveSkill);
            myIndexSkill++;
        }
        _passiveSkills = new List<PassiveSkillDetail>();
        for (int i = 0; i < myInfo.passiveSkill.skillsInfo.Count; i++)
        {
            var info = myInfo.passiveSkill.skillsInfo[i].info;
            PassiveSkillDetail tmpPassiveSkill = new PassiveSkillDetail(myInfo, info, myInfo.passiveSkill.skillsInfo[i].levelEvolutionCanBeUnlocked);
            tmpPassiveSkill.Unlock(levelEvolution);
            tmpPassiveSkill.myIndex = myIndexSkill;
            _passiveSkills.Add(tmpPassiveSkill);
            myIndexSkill++;
        }
    }
    #endregion

    #region Properties
    /// <summary>
    /// Both maxima come from MountData and are the same for every mount type.
    /// </summary>
    public int levelMax
    {
        get
        {
            return MountData.levelMax;
        }
    }

    public int levelEvolutionMax
    {
        get
        {
            return MountData.levelEvolutionMax;
        }
    }

    /// <summary>
    /// Exp needed to finish the current level. Because it is keyed by level, Feed reads it again
    /// after every level-up.
    /// </summary>
    public int expLimit // exp giới hạn của cấp hiện tại
    {
        get
        {
            return MountData.ExpNeedToUpLevel(level);
        }
    }

    /// <summary>
    /// Sum of the evolution costs for stages 0 up to levelEvolution - 1. At stage 3 this is
    /// NumSoulStonesNeedToEvolve(2) + (1) + (0). At stage 0 or below the loop does not run and the
    /// result is 0.
    /// </summary>
    public int numSoulStonesNeedToSummon
    {
        get
        {
            int total = 0;
            for (int i = levelEvolution - 1; i >= 0; i--)
            {
                total += MountData.NumSoulStonesNeedToEvolve(i);
            }
            return total;
        }
    }

    /// <summary>
    /// Same sum as numSoulStonesNeedToSummon, taken from the gold table: at stage 2 it is
    /// GoldNeedToEvolve(1) + GoldNeedToEvolve(0).
    /// </summary>
    public int goldNeedToSummon
    {
        get
        {
            int total = 0;
            for (int i = levelEvolution - 1; i >= 0; i--)
            {
                total += MountData.GoldNeedToEvolve(i);
            }
            return total;
        }
    }

    public float growthValue
    {
        get
        {
            return MountData.GrowthValue(levelEvolution);
        }
    }

    public float currentAtkPower
    {
        get
        {
            // Worked out again on every read from the current level and stage, so it always
            // matches the latest Feed or Evolve.
            return MountData.GetAtkPowerOfMountAtLevel(this, level, levelEvolution);
        }
    }

    public ItemInfo mySoulStoneInfo
    {
        get
        {
            // Finds the item through ItemInfo.SoulstoneIdOfQuadevia, while GetMySpriteSoulStone
            // finds it through its own switch on mountType.
            return GameInformation.instance.GetItemInfo(ItemInfo.SoulstoneIdOfQuadevia(mountType));
        }
    }
    /// <summary>
    /// Stage is 1-based and the list is 0-based. CanFeedToEvolve and CheckEvolve stop when
    /// levelEvolution + 1 exceeds models.Count, which keeps the index of the next stage's model in
    /// range: with 4 models, stage 4 is refused because 5 &gt; 4.
    /// </summary>
    public ModelInfo GetCurrentModelInfo()
    {
        return myInfo.models[levelEvolution - 1];
    }

    public int numSoulStoneNeedToEvolve // Số lượng đá linh hồn cần để tiến hóa
    {
        get
        {
            // Cost of the next evolution, keyed by the current stage. CanFeedToEvolve treats -1 as
            // "no data".
            return MountData.NumSoulStonesNeedToEvolve(levelEvolution);
        }
    }

    public int goldNeedToEvolve // Số lượng gold cần để tiến hóa
    {
        get
        {
            return MountData.GoldNeedToEvolve(levelEvolution);
        }
    }

    public int goldNeedToUpLevel // Số lượng gold cần để tăng cấp tiếp theo
    {
        get
        {
            // Together with expLimit this sets the exp-per-gold rate that Feed and
            // CanFeedToUpLevel use. CanFeedToUpLevel treats -1 as "no data".
            return MountData.GoldNeedToUpLevel(level);
        }
    }
    /// <summary>
    /// Looks up the info by mountType only while the cache is null. The constructors assign it
    /// directly through the setter.
    /// </summary>
    public IMountInfo myInfo
    {
        get
        {
            if (_myInfo == null)
            {
                _myInfo = GameInformation.instance.GetMountInfo(mountType);
            }
            return _myInfo;
        }
        set
        {
            _myInfo = value;
        }
    }
    /// <summary>
    /// When the list is null (after a load, or when the server sent no levelSkills) it is rebuilt
    /// from the mount info with default levels and unlocked against the current stage.
    /// </summary>
    public List<ActiveSkillDetail> activeSkills
    {
        get
        {
            if (_activeSkills == null)
            {
                _activeSkills = new List<ActiveSkillDetail>();
                for (int i = 0; i < myInfo.activeSkill.skillsInfo.Count; i++)
                {
                    var info = myInfo.activeSkill.skillsInfo[i].info;
                    ActiveSkillDetail tmpActiveSkill = new ActiveSkillDetail(myInfo, info, myInfo.activeSkill.skillsInfo[i].levelEvolutionCanBeUnlocked);
                    tmpActiveSkill.Unlock(levelEvolution);
                    tmpActiveSkill.myIndex = 0;
                    _activeSkills.Add(tmpActiveSkill);
                }
            }
            return _activeSkills;
        }
        set
        {
            _activeSkills = value;
        }
    }
    /// <summary>
    /// Lazily rebuilt in the same way as activeSkills, with default levels, whenever the list is
    /// null.
    /// </summary>
    public List<PassiveSkillDetail> passiveSkills
    {
        get
        {
            if (_passiveSkills == null)
            {
                int myIndexSkill = 1;
                _passiveSkills = new List<PassiveSkillDetail>();
                for (int i = 0; i < myInfo.passiveSkill.skillsInfo.Count; i++)
                {
                    var info = myInfo.passiveSkill.skillsInfo[i].info;
                    PassiveSkillDetail tmpPassiveSkill = new PassiveSkillDetail(myInfo, info, myInfo.passiveSkill.skillsInfo[i].levelEvolutionCanBeUnlocked);
                    tmpPassiveSkill.Unlock(levelEvolution);
                    tmpPassiveSkill.myIndex = myIndexSkill;
                    _passiveSkills.Add(tmpPassiveSkill);
                    myIndexSkill++;
                }
            }
            return _passiveSkills;
        }
        set
        {
            _passiveSkills = value;
        }
    }
    public ICharacterController.Element element
    {
        get { return myInfo.element; }
    }
    /// <summary>
    /// Creates an empty list on first read, so callers never see null unless null was assigned.
    /// ResetStackFeed replaces the list through the setter.
    /// </summary>
    public List<int> stackFeed
    {
        get
        {
            if(_stackFeed == null)
            {
                _stackFeed = new List<int>();
            }
            return _stackFeed;
        }
        set
        {
            _stackFeed = value;
        }
    }

    /// <summary>
    /// Scans the inventory's equipment list on every read and returns the first item whose id
    /// matches the slot, or null when none does. clothesData and jewelryData work the same way.
    /// </summary>
    public EquipmentItemData weaponData
    {
        get
        {
            return DataManager.Instance.inventoryData.equipments.Find(item => item.id == weaponId);
        }
    }

    public EquipmentItemData clothesData
    {
        get
        {
            return DataManager.Instance.inventoryData.equipments.Find(item => item.id == clothesId);
        }
    }

    public EquipmentItemData jewelryData
    {
        get
        {
            return DataManager.Instance.inventoryData.equipments.Find(item => item.id == jewelryId);
        }
    }

    /// <summary>
    /// The slot is chosen by the item's ItemType and whatever id was in that slot is overwritten.
    /// Items of any other type change nothing.
    /// </summary>
    public void EquipEquipment(EquipmentItemData equipment)
    {
        if (equipment.myInfo.ItemType == ItemType.Weapon)
        {
            weaponId = equipment.id;
        }
        else if (equipment.myInfo.ItemType == ItemType.Clothes)
        {
            clothesId = equipment.id;
        }
        else if (equipment.myInfo.ItemType == ItemType.Jewelry)
        {
            jewelryId = equipment.id;
        }
    }

    /// <summary>
    /// Checks each slot on its own, so an id found in more than one slot is cleared from all of
    /// them.
    /// </summary>
    public void UnEquipEquipment(EquipmentItemData equipment)
    {
        if (weaponId == equipment.id)
        {
            weaponId = "0";
        }
        if (clothesId == equipment.id)
        {
            clothesId = "0";
        }
        if (jewelryId == equipment.id)
        {
            jewelryId = "0";
        }
    }

    /// <summary>
    /// True when any of the three slots holds the given id.
    /// </summary>
    public bool IsEquipEquipment(string equipmentId)
    {
        if (weaponId == equipmentId)
        {
            return true;
        }
        if (clothesId == equipmentId)
        {
            return true;
        }
        if (jewelryId == equipmentId)
        {
            return true;
        }
        return false;
    }
    #endregion

    #region Method
    /// <summary>
    /// Maps each listed mount type to its soul stone item. A type not in the switch, or a lookup
    /// that returns null, gives a null sprite.
    /// </summary>
    public Sprite GetMySpriteSoulStone()
    {
        ItemInfo itemInfo = null;
        switch (mountType)
        {
            case IMountInfo.MountType.Quadevia_00:
                itemInfo = GameInformation.instance.GetItemInfo(ItemInfo.ItemID.SoulStone_Quadevia_00);
                break;
            case IMountInfo.MountType.Quadevia_01:
                itemInfo = GameInformation.instance.GetItemInfo(ItemInfo.ItemID.SoulStone_Quadevia_01);
                break;
            case IMountInfo.MountType.Quadevia_02:
                itemInfo = GameInformation.instance.GetItemInfo(ItemInfo.ItemID.SoulStone_Quadevia_02);
                break;
            case IMountInfo.MountType.Quadevia_03:
                itemInfo = GameInformation.instance.GetItemInfo(ItemInfo.ItemID.SoulStone_Quadevia_03);
                break;
            case IMountInfo.MountType.Quadevia_04:
                itemInfo = GameInformation.instance.GetItemInfo(ItemInfo.ItemID.SoulStone_Quadevia_04);
                break;
            case IMountInfo.MountType.Quadevia_05:
                itemInfo = GameInformation.instance.GetItemInfo(ItemInfo.ItemID.SoulStone_Quadevia_05);
                break;
            case IMountInfo.MountType.Quadevia_06:
                itemInfo = GameInformation.instance.GetItemInfo(ItemInfo.ItemID.SoulStone_Quadevia_06);
                break;
            case IMountInfo.MountType.Quadevia_07:
                itemInfo = GameInformation.instance.GetItemInfo(ItemInfo.ItemID.SoulStone_Quadevia_07);
                break;
            case IMountInfo.MountType.Quadevia_08:
                itemInfo = GameInformation.instance.GetItemInfo(ItemInfo.ItemID.SoulStone_Quadevia_08);
                break;
            case IMountInfo.MountType.Quadevia_09:
                itemInfo = GameInformation.instance.GetItemInfo(ItemInfo.ItemID.SoulStone_Quadevia_09);
                break;
            case IMountInfo.MountType.QuadeviaLegendary_06:
                itemInfo = GameInformation.instance.GetItemInfo(ItemInfo.ItemID.mountLegendary00SoulStone);
                break;
        }
        if(itemInfo == null)
        {
            return null;
        }
        return itemInfo.icon;
    }

    /// <summary>
    /// Call background
    /// </summary>
    public void Feed(int _expBonus, Action<FeedMountResult> _result, bool _isFakeService = false, Action _callbackWhenFeedError = null)
    {
        // Works in four steps: price the exp in gold, check the guards, apply exp locally, then
        // charge the gold and report success before any server contact. The result is always
        // delivered at most once, through _result. Unless _isFakeService is true, the request is
        // then queued in stackFeed and sent by CallSvToFeed. The server call carries only
        // mountType, so the key exists only on the client.
        FeedMountResult tmpFeedMountResult = new FeedMountResult();
        FeedMountResult.Status status = FeedMountResult.Status.Unknown;
        int expLimitTmp = expLimit;
        int goldNeedToUpLevelTmp = goldNeedToUpLevel;
        // Exchange rate at the current level. With expLimit 1000 and goldNeedToUpLevel 500 the
        // rate is 2 exp per gold, and a bonus of 301 costs 301 / 2 = 150.5, cut down to 150 gold.
        // This price is fixed before the loop, so the whole bonus is charged at the starting
        // level's rate even when several levels are crossed.
        float expRealityPerGold = (float)expLimitTmp / (float)goldNeedToUpLevelTmp;
        int goldLost = (int)((float)_expBonus / expRealityPerGold);
        // Each guard reports the unchanged level and exp and returns before gold, exp or the feed
        // queue are touched. The order matters: a mount that is not summoned reports
        // NotBeSummonedYet even when it is also at max level.
        if (!hasSummoned)
        {
            Debug.LogError("Chưa Summon!");
            status = FeedMountResult.Status.NotBeSummonedYet;
            tmpFeedMountResult.Init(status, level, exp);
            if(_result != null)
            {
                _result(tmpFeedMountResult);
            }
            return;
        }
        if (MountData.IsMaxLevel(level))
        {
            status = FeedMountResult.Status.MaxLevel;
            tmpFeedMountResult.Init(status, level, exp);
            if (_result != null)
            {
                _result(tmpFeedMountResult);
            }
            return;
        }
        if (DataManager.Instance.playerData.gold < goldLost)
        {
            status = FeedMountResult.Status.NotEnoughGold;
            tmpFeedMountResult.Init(status, level, exp);
            if (_result != null)
            {
                _result(tmpFeedMountResult);
            }
            return;
        }
        // Each pass either finishes the current level or banks what is left. Trace: level 5, exp
        // 800, limit 1000, bonus 500. Then 1300 / 1000 = 1, so 200 is spent, level becomes 6, exp
        // 0 and the bonus falls to 300. If the level-6 limit is 1200, 300 / 1200 = 0, so exp
        // becomes 300 and the loop ends. Reaching max level stops the loop and any bonus left over
        // is dropped, while goldLost is still charged in full.
        while (_expBonus > 0)
        {
            if (MountData.IsMaxLevel(level))
            {
                break;
            }
            expLimitTmp = expLimit;
            // Integer division is used only to test whether exp + bonus reaches the limit; the
            // quotient itself is not used as a level count.
            int checkLevelUp = (exp + _expBonus) / expLimitTmp;
            if (checkLevelUp >= 1)
            {
                if (GameSetting.gameMode == GameSetting.GameMode.test)
                {
                    Debug.Log("Level up! " + level);
                }
                int expSpentToLevelUp = expLimitTmp - exp;
                level++;
                exp = 0;
                _expBonus -= expSpentToLevelUp;
            }
            else
            {
                if (GameSetting.gameMode == GameSetting.GameMode.test)
                {
                    Debug.Log("Exp up!");
                }
                exp = exp + _expBonus;
                _expBonus = 0;
            }
        }
        // Gold is deducted and the caller told Successful before the server answers. A later
        // failure is reported only through _callbackWhenFeedError.
        DataManager.Instance.playerData.gold -= goldLost;
        status = FeedMountResult.Status.Successful;
        tmpFeedMountResult.Init(status, level, exp);
        if (_result != null)
        {
            _result(tmpFeedMountResult);
        }
        // A fake call leaves the local change in place and queues nothing. Otherwise the current
        // counter value becomes this request's key and is pushed onto stackFeed before the counter
        // advances, so keys in one burst are 0, 1, 2 and so on.
        if (_isFakeService == false)
        {
            int tmpValueKeyForGoldList = tmpFeed;
            stackFeed.Add(tmpValueKeyForGoldList);
            tmpFeed++;
            CallSvToFeed(tmpValueKeyForGoldList, _callbackWhenFeedError);
        }
    }
    /// <summary>
    /// On success only this request's key leaves stackFeed. On failure, if requests are still
    /// pending, the whole queue and the counter are reset and the error callback runs. A failure
    /// that arrives after such a reset finds the stack empty and does nothing, so a burst of failed
    /// feeds raises the callback once. Level, exp and gold are not rolled back here;
    /// RefreshInfomation can bring them back in line with the server.
    /// </summary>
    public void CallSvToFeed(int _tmpFeed, Action _callbackWhenFeedError)
    {
        WebserviceHelper.Instance.FeedMount(mountType, (_isSuccess, _error, _res) =>
        {
            if (_isSuccess)
            {
                stackFeed.Remove(_tmpFeed);
            }
            else
            {
                if (stackFeed.Count > 0)
                {
                    ResetStackFeed();
                    if(_callbackWhenFeedError != null)
                    {
                        _callbackWhenFeedError();
                    }
                }
            }
        });
    }

    /// <summary>
    /// Keeps the loading canvas up until the server answers. On success, level, exp and player gold
    /// are overwritten with the server's values. On failure the local values are reported unchanged
    /// along with the error. stackFeed is left as it is either way.
    /// </summary>
    public void RefreshInfomation(Action<RefreshFeedMountResult> _result)
    {
        RefreshFeedMountResult _tmpRefreshFeedMountResult = new RefreshFeedMountResult();
        LoadingCanvas.Instance.Show();
        WebserviceHelper.Instance.FeedRefreshMount(mountType, (_isSuccess, _error, _res) =>
        {
            LoadingCanvas.Instance.Hide();
            if (_isSuccess)
            {
                level = _res.level;
                exp = _res.exp;
                DataManager.Instance.playerData.gold = _res.gold;
                _tmpRefreshFeedMountResult.Init(RefreshFeedMountResult.Status.Successful, level, exp);
                if (_result != null)
                {
                    _result(_tmpRefreshFeedMountResult);
                }
            }
            else
            {
                _tmpRefreshFeedMountResult.Init(RefreshFeedMountResult.Status.ErrorFromServer, level, exp, _error);
                if (_result != null)
                {
                    _result(_tmpRefreshFeedMountResult);
                }
            }
        });
    }

    /// <summary>
    /// A new list is assigned instead of clearing the old one, and the key counter starts again at
    /// 0.
    /// </summary>
    public void ResetStackFeed()
    {
        stackFeed = new List<int>();
        tmpFeed = 0;
    }

    /// <summary>
    /// Estimates the gold needed to reach the next level and compares it with the player's gold.
    /// With expLimit 1000, goldNeedToUpLevel 500 and exp 400, the remaining 600 exp at 2 exp per
    /// gold needs 300 gold.
    /// </summary>
    public bool CanFeedToUpLevel()
    {
        if (!hasSummoned)
        {
            return false;
        }
        if (MountData.IsMaxLevel(level))
        {
            return false;
        }

        int goldNeedToUpLevelTmp = goldNeedToUpLevel;
        int expLimitTmp = expLimit;
        // MountData marks a missing table entry with -1, and that is checked before the values are
        // used in the rate division.
        if (goldNeedToUpLevelTmp == -1 || expLimitTmp == -1)
        {
            return false;
        }
        float expRealityPerGold = (float)expLimitTmp / (float)goldNeedToUpLevelTmp;
        // With no exp yet, the full level price is compared directly, without going through the
        // float rate.
        if(exp == 0 && goldNeedToUpLevelTmp <= DataManager.Instance.playerData.gold)
        {
            return true;
        }
        int expForNextLevelSpent = expLimitTmp - exp;
        goldNeedToUpLevelTmp = (int)(expForNextLevelSpent / expRealityPerGold);
        if (goldNeedToUpLevelTmp <= DataManager.Instance.playerData.gold)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Checks, in order, summon state, a model for the next stage, soul stones and gold. Cost
    /// lookups that return -1 are reported as Unknown. The optional callback receives exactly one
    /// status per call, matching the returned bool.
    /// </summary>
    public bool CanFeedToEvolve(Action<EvolveMountResult.Status> _result = null)
    {
        if (!hasSummoned)
        {
            Debug.LogError("Chưa Summon!");
            if(_result != null)
            {
                _result(EvolveMountResult.Status.NotBeSummonedYet);
            }
            return false;
        }
        if (levelEvolution + 1 > myInfo.models.Count)
        {
            if (_result != null)
            {
                _result(EvolveMountResult.Status.Unknown);
            }
            return false;
        }

        int soulStoneNeedToEvolveTmp = numSoulStoneNeedToEvolve;
        if (soulStoneNeedToEvolveTmp == -1)
        {
            if (_result != null)
            {
                _result(EvolveMountResult.Status.Unknown);
            }
            return false;
        }
        if (soulStoneNeedToEvolveTmp > soulStone)
        {
            if (_result != null)
            {
                _result(EvolveMountResult.Status.NotEnoughSoulStone);
            }
            return false;
        }
        int goldNeedToEvolveTmp = goldNeedToEvolve;
        if (goldNeedToEvolveTmp == -1)
        {
            if (_result != null)
            {
                _result(EvolveMountResult.Status.Unknown);
            }
            return false;
        }
        if (goldNeedToEvolveTmp > DataManager.Instance.playerData.gold)
        {
            if (_result != null)
            {
                _result(EvolveMountResult.Status.NotEnoughGold);
            }
            return false;
        }
        if (soulStoneNeedToEvolveTmp <= soulStone && goldNeedToEvolveTmp <= DataManager.Instance.playerData.gold)
        {
            if (_result != null)
            {
                _result(EvolveMountResult.Status.Successful);
            }
            return true;
        }
        if (_result != null)
        {
            _result(EvolveMountResult.Status.Unknown);
        }
        return false;
    }

    /// <summary>
    /// Previews an evolution without changing any state. After the early guards, the result carries
    /// the next stage, the attack power at that stage and the passive skills that would unlock
    /// there. Early failures carry the current stage and power with a null skill list; the
    /// not-summoned case carries 0 and 0.0.
    /// </summary>
    public void CheckEvolve(Action<EvolveMountResult> _result)
    {
        EvolveMountResult tmpEvolveMountResult = new EvolveMountResult();
        if (!hasSummoned)
        {
            Debug.LogError("Chưa Summon!");
            tmpEvolveMountResult.Init(EvolveMountResult.Status.NotBeSummonedYet, 0, 0.0f, null);
            if(_result != null)
            {
                _result(tmpEvolveMountResult);
            }
            return;
        }
        int levelEvolutionTmp = levelEvolution;
        float currentAtkPowerTmp = currentAtkPower;
        List<PassiveSkillDetail> listNewPassiveSkillUnlocked = null;
        if (levelEvolution + 1 > myInfo.models.Count)
        {
            Debug.LogError("Thiếu model của cấp tiến hóa tiếp theo!!!");
            tmpEvolveMountResult.Init(EvolveMountResult.Status.Unknown, levelEvolutionTmp, currentAtkPowerTmp, listNewPassiveSkillUnlocked);
            if(_result != null)
            {
                _result(tmpEvolveMountResult);
            }
            return;
        }
        if (levelEvolution >= levelEvolutionMax)
        {
            tmpEvolveMountResult.Init(EvolveMountResult.Status.MaxLevelEvolution, levelEvolutionTmp, currentAtkPowerTmp, listNewPassiveSkillUnlocked);
            if(_result != null)
            {
                _result(tmpEvolveMountResult);
            }
            return;
        }

        //Dự đoán attack power mong đợi
        levelEvolutionTmp = levelEvolution + 1;
        // The preview keeps the current level and changes only the stage, so the power difference
        // shown comes from evolution alone.
        currentAtkPowerTmp = MountData.GetAtkPowerOfMountAtLevel(this, level, levelEvolutionTmp);

        //Những skill được unlock
        listNewPassiveSkillUnlocked = GetListPassiveSkillCanBeUnlocked(levelEvolutionTmp);

        // numSoulStoneNeedToEvolve and goldNeedToEvolve still read the unchanged levelEvolution
        // field, so these checks price the step from the current stage.
        if (soulStone < numSoulStoneNeedToEvolve)
        {
            tmpEvolveMountResult.Init(EvolveMountResult.Status.NotEnoughSoulStone, levelEvolutionTmp, currentAtkPowerTmp, listNewPassiveSkillUnlocked);
            if (_result != null)
            {
                _result(tmpEvolveMountResult);
            }
            return;
        }

        if (DataManager.Instance.playerData.gold < goldNeedToEvolve)
        {
            tmpEvolveMountResult.Init(EvolveMountResult.Status.NotEnoughGold, levelEvolutionTmp, currentAtkPowerTmp, listNewPassiveSkillUnlocked);
            if (_result != null)
            {
                _result(tmpEvolveMountResult);
            }
            return;
        }
        tmpEvolveMountResult.Init(EvolveMountResult.Status.Successful, levelEvolutionTmp, currentAtkPowerTmp, listNewPassiveSkillUnlocked);
        if (_result != null)
        {
            _result(tmpEvolveMountResult);
        }
    }

    /// <summary>
    /// Checks no requirements itself; it sends the request and applies whatever the server returns.
    /// On success, stage, gold and soul stones are copied, passive skills are unlocked for the new
    /// stage, and the attack power is read after the stage change. On failure nothing changes and
    /// an empty skill list is reported with the error.
    /// </summary>
    public void Evolve(Action<EvolveMountResult> _result = null)
    {
        LoadingCanvas.Instance.Show();
        WebserviceHelper.Instance.EvolveMount(mountType, (_isSuccess, _error, _res) =>
        {
            LoadingCanvas.Instance.Hide();
            EvolveMountResult tmpEvolveMountResult = new EvolveMountResult();
            //Những skill được unlock
            List<PassiveSkillDetail> listNewPassiveSkillUnlocked = new List<PassiveSkillDetail>();
            if (_isSuccess)
            {
                levelEvolution = _res.levelEvolution;
                DataManager.Instance.playerData.gold = _res.gold;
                soulStone = _res.soulStone;
                // Must run after levelEvolution is set, because UnlockPassiveSkill reads the field
                // to decide which skills open.
                listNewPassiveSkillUnlocked = UnlockPassiveSkill();
                tmpEvolveMountResult.Init(EvolveMountResult.Status.Successful, levelEvolution, currentAtkPower, listNewPassiveSkillUnlocked);
                if (_result != null)
                {
                    _result(tmpEvolveMountResult);
                }
            }
            else
            {
                tmpEvolveMountResult.Init(EvolveMountResult.Status.ErrorFromServer, levelEvolution, currentAtkPower, listNewPassiveSkillUnlocked, _error);
                if (_result != null)
                {
                    _result(tmpEvolveMountResult);
                }
            }
        });
    }

    /// <summary>
    /// Gọi sau khi đã tiến hóa
    /// </summary>
    /// <returns>Skill mới được mở khóa</returns>
    public List<PassiveSkillDetail> UnlockPassiveSkill()
    {
        // Returns null when there are no passive skills. Otherwise it unlocks, at the current
        // stage, every skill that CanUnlock accepts and returns them. Whether skills that are
        // already unlocked are left out depends on PassiveSkillDetail.CanUnlock.
        if (passiveSkills == null || passiveSkills.Count == 0)
        {
            return null;
        }
        List<PassiveSkillDetail> listPassiveSkillShouldBeUnlocked = GetListPassiveSkillCanBeUnlocked(levelEvolution);
        List<PassiveSkillDetail> result = new List<PassiveSkillDetail>();
        for (int i = 0; i < listPassiveSkillShouldBeUnlocked.Count; i++)
        {
            PassiveSkillDetail tmpPassiveSkill = listPassiveSkillShouldBeUnlocked[i];
            tmpPassiveSkill.Unlock(levelEvolution);
            result.Add(tmpPassiveSkill);
        }
        return result;
    }

    /// <summary>
    /// Skill passive nào sẽ được mở khóa
    /// </summary>
    public List<PassiveSkillDetail> GetListPassiveSkillCanBeUnlocked(int _currentLevelEvolution)
    {
        // A read-only filter over passiveSkills; no skill is changed. CheckEvolve passes the next
        // stage to preview, and UnlockPassiveSkill passes the stage just reached. It returns null
        // rather than an empty list when there are no passive skills.
        if (passiveSkills == null || passiveSkills.Count == 0)
        {
            return null;
        }
        List<PassiveSkillDetail> result = new List<PassiveSkillDetail>();
        for (int i = 0; i < passiveSkills.Count; i++)
        {
            PassiveSkillDetail tmp = passiveSkills[i];
            if (tmp.CanUnlock(_currentLevelEvolution))
            {
                result.Add(tmp);
            }
        }
        return result;
    }

    /// <summary>
    /// Sends the skill's myIndex and reads the new level from levelSkills at that same index in the
    /// response, which relies on the flat active-then-passive layout set up by the constructors.
    /// Soul stones and gold are replaced from the response. On failure the skill keeps its level.
    /// </summary>
    public void UpgradePassiveSkill(PassiveSkillDetail _passiveSkillDetail, Action<UpgradePassiveSkillMountResult> _result = null)
    {
        LoadingCanvas.Instance.Show();
        UpgradePassiveSkillMountResult _tmpUpgradePassiveSkillMountResult = new UpgradePassiveSkillMountResult();
        WebserviceHelper.Instance.UpgradeMountSkill(mountType, _passiveSkillDetail.myIndex, (_isSuccess, _error, _res) =>
        {
            LoadingCanvas.Instance.Hide();
            if(_isSuccess)
            {
                soulStone = _res.soulStone;
                DataManager.Instance.playerData.gold = _res.gold;
                _passiveSkillDetail.level = _res.levelSkills[_passiveSkillDetail.myIndex];
                _tmpUpgradePassiveSkillMountResult.Init(UpgradePassiveSkillMountResult.Status.Successful, _passiveSkillDetail.level);
                if (_result != null)
                {
                    _result(_tmpUpgradePassiveSkillMountResult);
                }
            }
            else
            {
                _tmpUpgradePassiveSkillMountResult.Init(UpgradePassiveSkillMountResult.Status.ErrorFromServer, _passiveSkillDetail.level, _error);
                if (_result != null)
                {
                    _result(_tmpUpgradePassiveSkillMountResult);
                }
            }
        });
    }
    /// <summary>
    /// Preview with the same ordering style as the other checks. The reported level is -1 for
    /// failures before the skill is validated, the current level when the skill is already at max,
    /// and level + 1 (the target) for the cost checks and success. Costs are looked up by the
    /// skill's current level.
    /// </summary>
    public void CheckUpgradePassiveSkill(PassiveSkillDetail _passiveSkillDetail, Action<UpgradePassiveSkillMountResult> _result)
    {
        UpgradePassiveSkillMountResult tmpUpgradePassiveSkillMountResult = new UpgradePassiveSkillMountResult();
        int myLevelTmp = -1;
        if (!hasSummoned)
        {
            tmpUpgradePassiveSkillMountResult.Init(UpgradePassiveSkillMountResult.Status.NotBeSummonedYet, myLevelTmp);
            if (_result != null)
            {
                _result(tmpUpgradePassiveSkillMountResult);
            }
            return;
        }
        if (passiveSkills == null || passiveSkills.Count == 0)
        {
            tmpUpgradePassiveSkillMountResult.Init(UpgradePassiveSkillMountResult.Status.SkillIsNull, myLevelTmp);
            if (_result != null)
            {
                _result(tmpUpgradePassiveSkillMountResult);
            }
            return;
        }
        if (_passiveSkillDetail == null || !passiveSkills.Contains(_passiveSkillDetail))
        {
            tmpUpgradePassiveSkillMountResult.Init(UpgradePassiveSkillMountResult.Status.IndexSkillIsWrong, myLevelTmp);
            if (_result != null)
            {
                _result(tmpUpgradePassiveSkillMountResult);
            }
            return;
        }
        if (_passiveSkillDetail.unLocked == false)
        {
            tmpUpgradePassiveSkillMountResult.Init(UpgradePassiveSkillMountResult.Status.IndexSkillIsNotUnlocked, myLevelTmp);
            if (_result != null)
            {
                _result(tmpUpgradePassiveSkillMountResult);
            }
            return;
        }
        myLevelTmp = _passiveSkillDetail.level;
        if (_passiveSkillDetail.IsMaxLevel())
        {
            tmpUpgradePassiveSkillMountResult.Init(UpgradePassiveSkillMountResult.Status.IndexSkillIsMax, myLevelTmp);
            if (_result != null)
            {
                _result(tmpUpgradePassiveSkillMountResult);
            }
            return;
        }
        myLevelTmp = _passiveSkillDetail.level + 1;
        if (soulStone < MountData.SoulStoneNeedToUpgradePassiveSkill(_passiveSkillDetail.level))
        {
            tmpUpgradePassiveSkillMountResult.Init(UpgradePassiveSkillMountResult.Status.NotEnoughSoulStone, myLevelTmp);
            if (_result != null)
            {
                _result(tmpUpgradePassiveSkillMountResult);
            }
            return;
        }
        if (DataManager.Instance.playerData.gold < MountData.GoldNeedToUpgradePassiveSkill(_passiveSkillDetail.level))
        {
            tmpUpgradePassiveSkillMountResult.Init(UpgradePassiveSkillMountResult.Status.NotEnoughGold, myLevelTmp);
            if (_result != null)
            {
                _result(tmpUpgradePassiveSkillMountResult);
            }
            return;
        }
        tmpUpgradePassiveSkillMountResult.Init(UpgradePassiveSkillMountResult.Status.Successful, myLevelTmp);
        if (_result != null)
        {
            _result(tmpUpgradePassiveSkillMountResult);
        }
        return;
    }

    /// <summary>
    /// Uses the same UpgradeMountSkill request as the passive upgrade; only myIndex tells the two
    /// kinds apart. Success copies soul stones, gold and the level at that index.
    /// </summary>
    public void UpgradeActiveSkill(ActiveSkillDetail _activeSkillDetail, Action<UpgradeActiveSkillMountResult> _result = null)
    {
        LoadingCanvas.Instance.Show();
        UpgradeActiveSkillMountResult _tmpUpgradeActiveSkillMountResult = new UpgradeActiveSkillMountResult();
        WebserviceHelper.Instance.UpgradeMountSkill(mountType, _activeSkillDetail.myIndex, (_isSuccess, _error, _res) =>
        {
            LoadingCanvas.Instance.Hide();
            if (_isSuccess)
            {
                soulStone = _res.soulStone;
                DataManager.Instance.playerData.gold = _res.gold;
                _activeSkillDetail.level = _res.levelSkills[_activeSkillDetail.myIndex];
                _tmpUpgradeActiveSkillMountResult.Init(UpgradeActiveSkillMountResult.Status.Successful, _activeSkillDetail.level);
                if (_result != null)
                {
                    _result(_tmpUpgradeActiveSkillMountResult);
                }
            }
            else
            {
                _tmpUpgradeActiveSkillMountResult.Init(UpgradeActiveSkillMountResult.Status.ErrorFromServer, _activeSkillDetail.level, _error);
                if (_result != null)
                {
                    _result(_tmpUpgradeActiveSkillMountResult);
                }
            }
        });
    }
    /// <summary>
    /// Same sequence and level reporting as CheckUpgradePassiveSkill, but with the active-skill
    /// cost tables and the activeSkills list.
    /// </summary>
    public void CheckUpgradeActiveSkill(ActiveSkillDetail _activeSkillDetail, Action<UpgradeActiveSkillMountResult> _result)
    {
        UpgradeActiveSkillMountResult tmpUpgradeActiveSkillMountResult = new UpgradeActiveSkillMountResult();
        int myLevelTmp = -1;
        if (!hasSummoned)
        {
            tmpUpgradeActiveSkillMountResult.Init(UpgradeActiveSkillMountResult.Status.NotBeSummonedYet, myLevelTmp);
            if (_result != null)
            {
                _result(tmpUpgradeActiveSkillMountResult);
            }
            return;
        }
        if (activeSkills == null || activeSkills.Count == 0)
        {
            tmpUpgradeActiveSkillMountResult.Init(UpgradeActiveSkillMountResult.Status.SkillIsNull, myLevelTmp);
            if (_result != null)
            {
                _result(tmpUpgradeActiveSkillMountResult);
            }
            return;
        }
        if (_activeSkillDetail == null || !activeSkills.Contains(_activeSkillDetail))
        {
            tmpUpgradeActiveSkillMountResult.Init(UpgradeActiveSkillMountResult.Status.IndexSkillIsWrong, myLevelTmp);
            if (_result != null)
            {
                _result(tmpUpgradeActiveSkillMountResult);
            }
            return;
        }
        if (_activeSkillDetail.unLocked == false)
        {
            tmpUpgradeActiveSkillMountResult.Init(UpgradeActiveSkillMountResult.Status.IndexSkillIsNotUnlocked, myLevelTmp);
            if (_result != null)
            {
                _result(tmpUpgradeActiveSkillMountResult);
            }
            return;
        }
        myLevelTmp = _activeSkillDetail.level;
        if (_activeSkillDetail.IsMaxLevel())
        {
            tmpUpgradeActiveSkillMountResult.Init(UpgradeActiveSkillMountResult.Status.IndexSkillIsMax, myLevelTmp);
            if (_result != null)
            {
                _result(tmpUpgradeActiveSkillMountResult);
            }
            return;
        }
        myLevelTmp = _activeSkillDetail.level + 1;
        if (soulStone < MountData.SoulStoneNeedToUpgradeActiveSkill(_activeSkillDetail.level))
        {
            tmpUpgradeActiveSkillMountResult.Init(UpgradeActiveSkillMountResult.Status.NotEnoughSoulStone, myLevelTmp);
            if (_result != null)
            {
                _result(tmpUpgradeActiveSkillMountResult);
            }
            return;
        }
        if (DataManager.Instance.playerData.gold < MountData.GoldNeedToUpgradeActiveSkill(_activeSkillDetail.level))
        {
            tmpUpgradeActiveSkillMountResult.Init(UpgradeActiveSkillMountResult.Status.NotEnoughGold, myLevelTmp);
            if( _result != null)
            {
                _result(tmpUpgradeActiveSkillMountResult);
            }
            return;
        }
        tmpUpgradeActiveSkillMountResult.Init(UpgradeActiveSkillMountResult.Status.Successful, myLevelTmp);
        if (_result != null)
        {
            _result(tmpUpgradeActiveSkillMountResult);
        }
        return;
    }

    /// <summary>
    /// False when already summoned (this is logged as an error), when either total is -1, or when
    /// soul stones or gold fall short of the summed costs from stage 0 up to the current stage.
    /// </summary>
    public bool CanSummon()
    {
        if (hasSummoned)
        {
            Debug.LogError("Đã được summon rồi!");
            return false;
        }
        int numSoulStonesNeedToSummonTmp = numSoulStonesNeedToSummon;
        int goldNeedToSummonTmp = goldNeedToSummon;

        if (numSoulStonesNeedToSummonTmp == -1 || goldNeedToSummonTmp == -1)
        {
            return false;
        }
        if (numSoulStonesNeedToSummonTmp <= soulStone && goldNeedToSummonTmp <= DataManager.Instance.playerData.gold)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Marks the mount summoned locally, with no cost and no server call.
    /// </summary>
    public void ForcedSummon()
    {
        hasSummoned = true;
    }

    /// <summary>
    /// Runs the same checks as CanSummon but reports a status for each failure, and contacts the
    /// server only after every local check passes. A successful response replaces gold and soul
    /// stones and sets hasSummoned. A failure leaves the mount unsummoned. Level and stage are
    /// never changed here.
    /// </summary>
    public void Summon(Action<SummonMountResult> _result = null)
    {
        SummonMountResult _tmpSummonMountResult = new SummonMountResult();
        if (hasSummoned)
        {
            _tmpSummonMountResult.Init(SummonMountResult.Status.HasSummoned);
            if(_result != null)
            {
                _result(_tmpSummonMountResult);
            }
            return;
        }
        int numSoulStonesNeedToSummonTmp = numSoulStonesNeedToSummon;
        int goldNeedToSummonTmp = goldNeedToSummon;
        if (numSoulStonesNeedToSummonTmp == -1 || goldNeedToSummonTmp == -1)
        {
            _tmpSummonMountResult.Init(SummonMountResult.Status.Unknown);
            if (_result != null)
            {
                _result(_tmpSummonMountResult);
            }
            return;
        }
        if (numSoulStonesNeedToSummonTmp > soulStone)
        {
            _tmpSummonMountResult.Init(SummonMountResult.Status.NotEnoughSoulStone);
            if (_result != null)
            {
                _result(_tmpSummonMountResult);
            }
            return;
        }
        if (goldNeedToSummonTmp > DataManager.Instance.playerData.gold)
        {
            _tmpSummonMountResult.Init(SummonMountResult.Status.NotEnoughGold);
            if (_result != null)
            {
                _result(_tmpSummonMountResult);
            }
            return;
        }
        LoadingCanvas.Instance.Show();
        WebserviceHelper.Instance.SummonMount(mountType, (_isSuccess, _error, _res) =>
        {
            LoadingCanvas.Instance.Hide();
            if (_isSuccess)
            {
                DataManager.Instance.playerData.gold = _res.gold;
                soulStone = _res.soulStone;
                hasSummoned = true;
                _tmpSummonMountResult.Init(SummonMountResult.Status.Successfull);
                if (_result != null)
                {
                    _result(_tmpSummonMountResult);
                }
            }
            else
            {
                _tmpSummonMountResult.Init(SummonMountResult.Status.ErrorFromServer, _error);
                if (_result != null)
                {
                    _result(_tmpSummonMountResult);
                }
            }
        });
    }

    /// <summary>
    /// Flattens the stats of the equipped items in the order weapon, clothes, jewelry. For each
    /// item the primary stat comes first, followed by its substats. Empty slots, or ids with no
    /// matching inventory item, add nothing, so with nothing equipped the list is empty.
    /// </summary>
    public List<EquipmentItemStatData> GetListStatFromEquipment()
    {
        List<EquipmentItemStatData> result = new List<EquipmentItemStatData>();

        EquipmentItemData weaponTmp = weaponData;
        EquipmentItemData clothesTmp = clothesData;
        EquipmentItemData jewelryTmp = jewelryData;

        List<EquipmentItemData> itemsEquipTmp = new List<EquipmentItemData>();
        if (weaponTmp != null)
        {
            itemsEquipTmp.Add(weaponTmp);
        }
        if (clothesTmp != null)
        {
            itemsEquipTmp.Add(clothesTmp);
        }
        if (jewelryTmp != null)
        {
            itemsEquipTmp.Add(jewelryTmp);
        }

        for (int i = 0; i < itemsEquipTmp.Count; i++)
        {
            result.Add(itemsEquipTmp[i].primaryStat);
            if (itemsEquipTmp[i].substats != null)
            {
                for (int j = 0; j < itemsEquipTmp[i].substats.Count; j++)
                {
                    result.Add(itemsEquipTmp[i].substats[j]);
                }
            }
        }
        return result;
    }
    #endregion
}
