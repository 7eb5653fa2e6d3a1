/*
 * Client-side shop state: price and free-open timing per chest, plus the soulstone shop's items,
 * refresh price and refresh time. Remaining-seconds values are turned into absolute local times
 * through write-only properties.
 */
using I2.Loc;
using MonsterTrainer;
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ShopDataEggLog
{
    public ItemInfo.ItemID chestId;
    public PriceInfo price;
    public DateTime nextFreeChestTime = DateTime.MinValue;

    public float freeChestTimeLeft
    {
        set
        {
            // Values above -1 count from now; anything else leaves the previous time unchanged.
            if (value > -1)
            {
                nextFreeChestTime = DateTime.Now.AddSeconds(value);
            }
        }
    }

    public void LogOpenFreeChest()
    {
        freeChestTimeLeft = ((ChestInfo)GameInformation.instance.GetItemInfo(chestId)).freeChestCountdownTime;
    }

    /// <summary>
    /// Copies the price and the free-chest time but keeps this log's own chestId.
    /// </summary>
    public void CopyDataFrom(ShopDataEggLog other)
    {
        this.price = other.price;
        this.nextFreeChestTime = other.nextFreeChestTime;
    }
}

public class SoulstoneShopData
{
    public DateTime refreshTime;
    public List<SoulstoneShopItemData> items;
    public PriceInfo refreshPrice;

    public SoulstoneShopData()
    {
        items = new List<SoulstoneShopItemData>();
    }

    public float refreshTimeLeft
    {
        set
        {
            // Stores an absolute local time, so a later read needs no further countdown.
            refreshTime = DateTime.Now.AddSeconds(value);
        }
    }
}

public class SoulstoneShopItemData
{
    public ItemInfo.ItemID soulstone;
    public int quantity;
}

public class ShopData
{
    public List<ShopDataEggLog> petEggLogs;
    public List<ShopDataEggLog> equipmentEggLogs;
    public SoulstoneShopData soulstoneShop;
}
