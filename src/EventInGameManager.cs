/*
 * Holds the in-game event data for one session and sets up the managers for the events it turns
 * on: summoning a special monster and collecting words. Install runs once. The two have-event
 * properties return true only after Install, and only when the data turns that event on.
 */
using UnityEngine;

public class EventInGameManager : MonoBehaviour
{
    public EventInGameData myData { get; set; }

    [Header("Event Summon Special Monster")]
    public EventSummonSpecialMonsterManager eventSummonSpecialMonsterManager;

    [Header("Event Collect Word Item")]
    public WordEventManager wordEventManager;

    private bool isInstalled;

    public bool haveEventSummonSpecialMonster
    {
        get
        {
            // Returns false before Install or without data, so callers can check this before using
            // the managers.
            if (!isInstalled || myData == null || !myData.haveEventSummonSpecialMonster)
            {
                return false;
            }

            return true;
        }
    }

    public bool haveEventCollectWord
    {
        get
        {
            if (!isInstalled || myData == null || !myData.haveEventCollectWord)
            {
                return false;
            }

            return true;
        }
    }

    public void Install(EventInGameData _data)
    {
        if (!isInstalled)
        {
            // _data is used directly, so it must not be null here.
            myData = _data;

            if (myData.haveEventSummonSpecialMonster)
            {
                eventSummonSpecialMonsterManager.Install(myData.listTypeSpecialEnemyAppear);
            }
            else
            {
                // When an event is off, its manager reference is cleared. Callers should check the
                // matching have-event property before using the field.
                eventSummonSpecialMonsterManager = null;
            }

            if (myData.haveEventCollectWord)
            {
                // Passes the word event and its drop rates for magic chests and bosses.
                wordEventManager.Install(myData.wordEvent, myData.percentDropRateWordEventFromMagicChest, myData.percentDropRateWordEventFromBoss);
            }
            else
            {
                wordEventManager = null;
            }

            isInstalled = true;
        }
    }
}
