/*
 * Accumulates one run's results: gold, score and experience, egg and gold counters, event items,
 * kill tallies per enemy and boss kind, and the consumable items used. Most values use
 * ObscuredInt, ObscuredBool or ObscuredString from the anti-cheat library, which keep them encoded
 * in memory while still converting to and from plain values. Setting gold or score also refreshes
 * the matching display on the game manager's collect panel when that panel is active. Those two
 * must therefore be assigned through their properties for the screen to update.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class CollectionInfo
{
    public List<ConsumableItemDetail> listConsumableItemUseInGame;
    /// <summary>
    /// Backing field; write through gold so the panel refreshes.
    /// </summary>
    ObscuredInt _gold;
    public ObscuredInt gold
    {
        get
        {
            return _gold;
        }

        set
        {
            _gold = value;
            // GamePlayManager.instance must exist whenever gold is set or this line throws; a
            // missing or inactive collect panel just skips the refresh.
            if (GamePlayManager.instance.collectObject != null && GamePlayManager.instance.collectObject.gameObject.activeSelf)
                GamePlayManager.instance.collectObject.RefreshGoldInfoPanel();
        }
    }

    /// <summary>
    /// Auto property with no panel refresh, unlike gold.
    /// </summary>
    public ObscuredInt basicGold
    {
        get;
        set;
    }

    ObscuredInt _score;
    public ObscuredInt score
    {
        get
        {
            return _score;
        }

        set
        {
            _score = value;
            if (GamePlayManager.instance.collectObject != null && GamePlayManager.instance.collectObject.gameObject.activeSelf)
                GamePlayManager.instance.collectObject.RefreshScoreInfoPanel();
        }
    }

    public ObscuredInt basicScore
    {
        get;
        set;
    }

    /// <summary>
    /// A plain int, so unlike its neighbours it is not obscured.
    /// </summary>
    public int highScore;
    public ObscuredInt exp;

    public ObscuredInt basicExp
    {
        get;
        set;
    }

    public ObscuredInt numberOfEgg;
    public ObscuredBool isFullEgg;
    public ObscuredBool hasBestScore;
    public List<ItemData> rewards;

    public ObscuredInt gold10Count;
    public ObscuredInt gold20Count;
    public ObscuredInt gold30Count;
    public ObscuredInt gold50Count;
    
    /* Event items */
    public ObscuredInt teamPowerUpCollectedCount; // Ultimate Skill Bar Filler
    public ObscuredInt dualShotCollectedCount; //Star XBow
    public ObscuredInt doubleScoreCollectedCount; //Score x2
    public ObscuredInt specialSkillCollectedCount; //Special skill bar filler
    public float percentMonsterKilled
    {
        get
        {
            // Both counts are converted to float first, so this is a fractional division: 30 of 40
            // gives 0.75, and a total of 0 yields NaN or infinity instead of throwing.
            return (float)numMonstersKilled / (float)totalNumberOfMonster;
        }
    }


    public ObscuredString wordEventCollected;
    public ObscuredInt totalEventItemCollected;

    /* number of monsters */
    public ObscuredInt numEnemiesKilled; // all normal monsters
    public ObscuredInt numMonstersKilled; // all normal + bosses
    public ObscuredInt totalNumberOfMonster;
    public ObscuredInt numMonsterMagicChestKilled;
    /* Event monsters */
    public ObscuredInt numEventMonster01Killed;
    /* normal monsters*/
    public ObscuredInt numMonster01Killed;
    public ObscuredInt numMonster02Killed;
    public ObscuredInt numMonster03Killed;
    public ObscuredInt numMonster04Killed;
    public ObscuredInt numMonster05Killed;
    public ObscuredInt numMonster06Killed;
    public ObscuredInt numMonster07Killed;
    public ObscuredInt numMonster08Killed;
    public ObscuredInt numMonster09Killed;
    public ObscuredInt numMonster10Killed;
    public ObscuredInt numMonster11Killed;
    public ObscuredInt numMonster12Killed;
    public ObscuredInt numMonster13Killed;
    public ObscuredInt numMonster14Killed;
    public ObscuredInt numMonster15Killed;
    public ObscuredInt numMonster16Killed;
    public ObscuredInt numMonster17Killed;
    public ObscuredInt numMonster18Killed;
    public ObscuredInt numMonster19Killed;
    public ObscuredInt numMonster20Killed;
    public ObscuredInt numMonster21Killed;
    public ObscuredInt numMonster22Killed;
    public ObscuredInt numMonster23Killed;
    public ObscuredInt numMonster24Killed;
    public ObscuredInt numMonster25Killed;
    public ObscuredInt numMonster26Killed;
    public ObscuredInt numMonster27Killed;
    public ObscuredInt numMonster28Killed;
    public ObscuredInt numMonster29Killed;
    public ObscuredInt numMonster30Killed;
    public ObscuredInt numMonster31Killed;
    public ObscuredInt numMonster32Killed;
    public ObscuredInt numMonster33Killed;
    public ObscuredInt numMonster34Killed;
    public ObscuredInt numMonster35Killed;
    public ObscuredInt numMonster36Killed;
    public ObscuredInt numMonster37Killed;
    public ObscuredInt numMonster38Killed;
    public ObscuredInt numMonster39Killed;
    public ObscuredInt numMonster40Killed;
    public ObscuredInt numMonster41Killed;
    public ObscuredInt numMonster42Killed;
    public ObscuredInt numMonster43Killed;
    public ObscuredInt numMonster44Killed;
    public ObscuredInt numMonster45Killed;
    public ObscuredInt numMonster46Killed;
    public ObscuredInt numMonster47Killed;
    public ObscuredInt numMonster48Killed;
    public ObscuredInt numMonster49Killed;
    /* Bosses */
    public ObscuredInt numBossesKilled; // All bosses
    public ObscuredInt numBoss01Killed;
    public ObscuredInt numBoss02Killed;
    public ObscuredInt numBoss03Killed;
    public ObscuredInt numBoss04Killed;
    public ObscuredInt numBoss05Killed;
    public ObscuredInt numBoss06Killed;

    /// <summary>
    /// Merges usage by item type, so calls through this method keep one entry per type. Using 2 and
    /// then 3 of the same type leaves a single entry with quantity 5.
    /// </summary>
    public void AddConsumableItemUseInGame(ConsumableItemInfo.Type _itemType, int _quantityUsed)
    {
        // Created lazily because the list can be null; the tutorial manager sets it back to null
        // after the tutorial finishes.
        if (listConsumableItemUseInGame == null)
            listConsumableItemUseInGame = new List<ConsumableItemDetail>();

        for (int i = 0; i < listConsumableItemUseInGame.Count; i++)
        {
            if (listConsumableItemUseInGame[i].type == _itemType)
            {
                // Add quantity
                listConsumableItemUseInGame[i].quantity += _quantityUsed;
                return;
            }
        }
        // Add new
        ConsumableItemDetail cid = new ConsumableItemDetail(_itemType, _quantityUsed);
        listConsumableItemUseInGame.Add(cid);
    }

    public ObscuredInt specialSkillUsedCount;
}
