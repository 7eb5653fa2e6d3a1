/*
 * Endless mode settings: leaderboard prizes, the social egg price, energy cost, per-run revive
 * limits and the list of diamond costs for revives.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EndlessModeInfo
{
    public LeaderboardGlobalPrizeInfo globalPrizeInfo;

    public LeaderboardFriendPrizeInfo friendPrizeInfo;

    public PriceInfo socialEggPrice;

    public int energyCost;
    public int limitNumberOfVideoAdsRevive;
    public int limitTimeUseDiamondRevive;
    public int limitNumberOfFreeRevive;

    public List<int> diamondNeedToRevive;
}
