/*
 * Treasure hunt settings: unlock level, per-land unlock prices, land count, refresh time and land
 * types. Each land has its mining power and weighted reward tables, and its name is translated on
 * every read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

public class TreasureHuntInfo : DataObject<TreasureHuntInfo>
{
    public int unlockLevel;
    public PriceInfo[] landUnlockPrices;
    public int maxNumberOfLand;
    public int refreshTime;
    public List<TreasureLandInfo> treasureLands;


    /// <summary>
    /// Indexes past the array reuse the last price. Example: three prices and index 5 return
    /// landUnlockPrices[2]. The array needs at least one entry.
    /// </summary>
    public PriceInfo GetUnlockPriceForLand(int index) {
        if (index < landUnlockPrices.Length) {
            return landUnlockPrices[index];
        }
        else {
            return landUnlockPrices[landUnlockPrices.Length - 1];
        }
    }
}

[Serializable]
public class TreasureLandRewardInfo
{
    public List<ItemInfoWithWeight> reward;
    public Vector2 rewardRange;
    
    public float appearanceRate;
    
    public int minMiningPower;
}

public class TreasureLandInfo : DataObject<TreasureLandInfo>
{
    public TreasureLandType type;
    public string nameTerm;
    public int time;
    public float defaultMiningPower;
    public List<TreasureLandRewardInfo> defaultReward;

    public string nameOfLand { get { return LocalizationManager.GetTermTranslation(nameTerm); } }
}
