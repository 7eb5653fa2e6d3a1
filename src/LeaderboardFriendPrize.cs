/*
 * Configures friend leaderboard prizes: thresholds on friends ranked below and on score, with
 * rewards, an icon and a description.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class FriendPrizeInfo
{
    public FriendPrize prize;
    public int minimumNumberOfBelowFriend;
    public int minimumScore;
    [Space(5)]
    public List<RewardInfo> rewards;
    public Sprite icon;
    public string topDescription;
}

public class LeaderboardFriendPrizeInfo : DataObject<LeaderboardFriendPrizeInfo>
{
    public List<FriendPrizeInfo> prizeInfos;
}
