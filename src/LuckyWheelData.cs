/*
 * Tracks the player's daily lucky wheel state: free rolls, ads watched, ad timing and selection.
 * LuckyWheelInfo holds the configured rewards, cost and daily limits.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class LuckyWheelData
{
    /// <summary>
    /// DateTime.MinValue is the reset value used when no ad time has been recorded.
    /// </summary>
    public DateTime lastWatchAdsTime = DateTime.MinValue;
    public int numberOfFreeRoll;
    public int numberOfAdsWatched;
    public bool dontShowAgainToday;
    public int currentSelectedPosition;
    public int gameCountLeft;

    public LuckyWheelInfo myInfo
    {
        get
        {
            return GameInformation.instance.luckyWheelInfo;
        }
    }

    /// <summary>
    /// Clears the per-session fields but leaves the roll and ad counters alone.
    /// </summary>
    public void ResetOfflineData()
    {
        dontShowAgainToday = false;
        lastWatchAdsTime = DateTime.MinValue;
        currentSelectedPosition = 0;
        gameCountLeft = 0;
    }

    /// <summary>
    /// Refills free rolls from the configured daily amount and zeroes ads watched, then also clears
    /// the session fields.
    /// </summary>
    public void ResetOnNewDay()
    {
        numberOfAdsWatched = 0;
        numberOfFreeRoll = GameInformation.instance.luckyWheelInfo.numberOfFreeRollPerDay;

        ResetOfflineData();
    }
}

public class LuckyWheelInfo : DataObject<LuckyWheelInfo>
{
    public List<StackableItemData> rewards;
    public int diamondCost;
    public int numberOfFreeRollPerDay;
    public int maxAdsPerDay;
    public int delayBetweenAds;
}
