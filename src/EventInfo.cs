/*
 * Wraps the leaderboard prize info used for events.
 */
using UnityEngine;

[System.Serializable]
public class EventInfo
{
    public LeaderboardEventPrizeInfo eventPrizeInfo;
}
