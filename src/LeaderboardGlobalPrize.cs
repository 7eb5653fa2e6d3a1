/*
 * Configures global leaderboard prizes: absolute or percentage rank and minimum score thresholds,
 * with rewards, an icon and a description.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GlobalPrizeInfo
{
    public GlobalPrize prize;
    public int absoluteRank;
    public float percentageRank;
    public int minimumScore;
    [Space(5)]
    public List<RewardInfo> rewards;
    public Sprite icon;
    public string topDescription;
}

public class LeaderboardGlobalPrizeInfo : DataObject<LeaderboardGlobalPrizeInfo>
{
    public List<GlobalPrizeInfo> prizeInfos;
}
