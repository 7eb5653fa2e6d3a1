/*
 * Scene singleton that holds the game's static setting lists and answers lookups into them. Awake
 * keeps the first instance across scene loads and destroys later copies, so
 * GameInformation.instance is null until that first Awake runs. Most getters scan their list and
 * return the first match or null. The level helpers work out the cap and the experience from
 * levelUpInfos. The class also keeps a runtime pet-dex list, which stays null until SetNewPettoDex
 * supplies one.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using MonsterTrainer;

[System.Serializable]
public class EquipmentInfos
{
    public EquipmentStatDescription statDescription;
}

public class GameInformation : MonoBehaviour
{
    public List<IMountInfo> mountInfos;
    public List<IPetInfo> petInfos;
    public List<IPassiveSkillInfo> petPassiveSkillInfos;
    public EquipmentInfos equipmentInfos;
    public List<ItemInfo> itemInfos;
    public List<ConsumableItemInfo> consumableItemInfos;
    public List<MissionInfomation> missionInfos;
    public List<MissionInfomation> dailyMissionInfos;
   
    public EndlessModeInfo endlessModeInfo;
    public EventInfo eventInfo;
    public TreasureHuntInfo treasureHuntInfo;
    public LuckyWheelInfo luckyWheelInfo;

    public VipInfo vipInfo;
    public WordFilterInfo wordFilterInfo;
    public SoulstoneShopInfo soulstoneShopInfo;

    public int vipPointPerDiamond = 40;
    public int timeFor1Diamond = 600;

    public MonsterTrainer.SellPriceInfo salePriceInfo;

    /// <summary>
    /// Runtime pet-dex; it is null until SetNewPettoDex runs, and ResetPettoDex sets it back to
    /// null.
    /// </summary>
    private List<IPetInfo.PetType> pettodex;

    [Header("Level")]
    public LevelUpInfo levelUpInfos;

    static GameInformation ins;

    public static GameInformation instance
    {
        get
        {
            return ins;
        }
    }

    [ContextMenu("Sort Item")]
    public void SortItemInfo()
    {
    }

    [ContextMenu("Log Item")]
    public void LogItemInfo()
    {
        string log = string.Empty;

        itemInfos.ForEach(x =>
        {
            log += "\n" + x.myName;
            log += "\n" + x.description;
        });
        Debug.Log(log);
    }

    [ContextMenu("Add Item Prefix")]
    public void AddItemPrefix()
    {
        // Prepends Item/ to both terms on every run, so running it twice gives Item/Item/.
        itemInfos.ForEach(x =>
        {
            x.descriptionTerm = "Item/" + x.descriptionTerm;
            x.nameTerm = "Item/" + x.nameTerm;
        });
    }

    [ContextMenu("Gen Mission Term")]
    public void GenMissionTerm()
    {
        missionInfos.ForEach(x =>
        {
            x.GenLocalizeTerm();
        });

        dailyMissionInfos.ForEach(x =>
        {
            x.GenLocalizeTerm();
        });
    }


    void Awake()
    {
        // The first instance to wake becomes the shared one and survives scene loads; any later
        // copy destroys its whole GameObject, so only one stays.
        if (ins == null)
        {
            ins = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else if (this != ins)
        {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Linear scan that returns the first pet of this type, or null when the list is null or has no
    /// match. The skill, mount, item and consumable getters below follow the same pattern.
    /// </summary>
    public IPetInfo GetPetInfo(IPetInfo.PetType _petType)
    {
        if (petInfos == null)
        {
            return null;
        }

        for (int i = 0; i < petInfos.Count; i++)
        {
            if (petInfos[i].petType == _petType)
            {
                return petInfos[i];
            }
        }
        return null;
    }

    public IPassiveSkillInfo GetPetPassiveSkillInfo(IPassiveSkillInfo.Type _typeSkill)
    {
        if (petPassiveSkillInfos == null)
        {
            return null;
        }

        for (int i = 0; i < petPassiveSkillInfos.Count; i++)
        {
            if (petPassiveSkillInfos[i].myType == _typeSkill)
            {
                return petPassiveSkillInfos[i];
            }
        }
        return null;
    }

    public IMountInfo GetMountInfo(IMountInfo.MountType _mountType)
    {
        if (mountInfos == null)
        {
            return null;
        }

        for (int i = 0; i < mountInfos.Count; i++)
        {
            if (mountInfos[i].mountType == _mountType)
            {
                return mountInfos[i];
            }
        }
        return null;
    }

    public MissionInfomation GetMissionInfo(int _missionId)
    {
        MissionInfomation info = null;
        // List.Find returns null when nothing matches, but missionInfos must be non-null. The
        // daily lookup below has the same requirement.
        info = missionInfos.Find(x => x.id == _missionId);


        return info;
    }

    public MissionInfomation GetDailyMissionInfo(int _missionId)
    {
        MissionInfomation info = null;
        info = dailyMissionInfos.Find(x => x.id == _missionId);


        return info;
    }

    public ItemInfo GetItemInfo(ItemInfo.ItemID _itemId)
    {
        if (itemInfos == null)
        {
            return null;
        }

        for (int i = 0; i < itemInfos.Count; i++)
        {
            if (itemInfos[i].id == _itemId)
            {
                return itemInfos[i];
            }
        }
        return null;
    }

    public ConsumableItemInfo GetConsumableItemInfo(ConsumableItemInfo.Type _type)
    {
        if (consumableItemInfos == null)
        {
            return null;
        }

        for (int i = 0; i < consumableItemInfos.Count; i++)
        {
            if (consumableItemInfos[i].myType == _type)
            {
                return consumableItemInfos[i];
            }
        }
        return null;
    }


    public List<IPetInfo.PetType> GetPettoDex()
    {
        return pettodex;
    }

    public void SetNewPettoDex(List<IPetInfo.PetType> _pettoDex)
    {
        pettodex = _pettoDex;
    }

    public void AddToPettoDex(IPetInfo.PetType _petType)
    {
        // Nothing is added while no dex has been set, and a type already present is not added
        // again.
        if (pettodex == null)
        {
            return;
        }

        if (!pettodex.Contains(_petType))
        {
            pettodex.Add(_petType);
        }
    }

    public void ResetPettoDex()
    {
        pettodex = null;
    }


    public bool isLevelMaxed(int level)
    {
        // True at or above the cap. For example, with 10 level entries, levels 11 and up count as
        // maxed.
        return level >= maxLevel();
    }

    public int maxLevel()
    {
        // One more than the number of entries: 10 entries cover levels 1 to 10, which makes 11 the
        // cap.
        return levelUpInfos.levelInfos.Count + 1;
    }

    public int GetExpForLevel(int level)
    {
        // Level n reads entry n-1. Levels at or below zero give 0, and levels past the list reuse
        // the last entry; for example, with 10 entries, level 12 reads entry 9. Any positive level
        // needs at least one entry.
        if (level <= 0)
        {
            return 0;
        }
        else if (level > levelUpInfos.levelInfos.Count)
        {
            return levelUpInfos.levelInfos[levelUpInfos.levelInfos.Count - 1].expNeededToNextLevel;
        }

        return levelUpInfos.levelInfos[level - 1].expNeededToNextLevel;
    }
}
