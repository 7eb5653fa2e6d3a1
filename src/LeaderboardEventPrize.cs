/*
 * Maps each event prize to an icon; the list is held in a DataObject asset.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class EventPrizeInfo
{
    public EventPrize prize;
    public Sprite icon;
}

public class LeaderboardEventPrizeInfo : DataObject<LeaderboardEventPrizeInfo>
{
    public List<EventPrizeInfo> prizeInfos;
}
