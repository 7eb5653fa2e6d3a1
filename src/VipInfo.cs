/*
 * VIP tables: one VipLevelInfo per level, indexed by the level number, filled from web-service
 * data.
 */
using System;
using System.Collections.Generic;
using MonsterTrainer;
using UnityEngine;

public class VipInfo : DataObject<VipInfo>
{
    public List<VipLevelInfo> levels;

    /// <summary>
    /// The last list index is the top level. Example: five entries make level 4 and above maxed.
    /// </summary>
    public bool isVipLevelMaxed (int level) {
        return level >= (levels.Count - 1);
    }

    public VipLevelInfo GetVipInfoForLevel (int vipLevel) {
        // Levels at or past the list length log an error and return null, so callers must check.
        if (vipLevel >= levels.Count) {
            Debug.LogError("VipLevel:" + vipLevel + " is out of Range");
            return null;
        }
        return levels[vipLevel];
    }
}


[Serializable]
public class VipLevelInfo
{
    public int vipPoint;
    public int staminaLimitBonus;
    public int hatchEggSlotBonus;
    public int freeReviveBonus;
    public int inventoryLimitBonus;
    public List<RewardInfo2> gift;

    /// <summary>
    /// Copies each field from the service record. The gift list is shared with wsData, not
    /// duplicated.
    /// </summary>
    public void InitFromWSData (WSVipLevelInfo wsData) {
        this.vipPoint = wsData.vipPoint;
        this.staminaLimitBonus = wsData.staminaLimitBonus;
        this.hatchEggSlotBonus = wsData.hatchEggSlotBonus;
        this.freeReviveBonus = wsData.freeReviveBonus;
        this.inventoryLimitBonus = wsData.inventoryLimitBonus;
        this.gift = wsData.gift;
    }
}
