/*
 * Holds the player's global and friend top-100 lists and a string-keyed dictionary of further
 * lists. The dictionary is created on first read, so it is never null. DungeonEventPrize carries a
 * prize with its rewards and rank and score thresholds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class LeaderboardData
{
    public List<MonsterTrainer.WSLeaderBoardItem> top100;
    public List<MonsterTrainer.WSLeaderBoardItem> top100Friend;

    private Dictionary<string, List<MonsterTrainer.WSLeaderBoardItem>> _leaderboardDic;
    public Dictionary<string, List<MonsterTrainer.WSLeaderBoardItem>> leaderboardDic
    {
        get
        {
            if (_leaderboardDic == null)
            {
                _leaderboardDic = new Dictionary<string, List<MonsterTrainer.WSLeaderBoardItem>>();
            }
            return _leaderboardDic;
        }
    }
}

public class DungeonEventPrize
{
    public EventPrize prize;
    public List<MonsterTrainer.WSRewardData> rewards;
    public int absoluteRank;
    public float percentageRank;
    public int minimumScore;
}
