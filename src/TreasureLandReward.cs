/*
 * Reward keyed by item id; itemInfo is looked up in GameInformation on each read and is null when
 * no item matches.
 */
using System;
using UnityEngine;
using MonsterTrainer;
using I2.Loc;

[System.Serializable]
    public class TreasureLandReward
    {
        public ItemInfo.ItemID itemId;

        public ItemInfo itemInfo {
            get
            {
                return GameInformation.instance.GetItemInfo(itemId);
            }
        }

    }
