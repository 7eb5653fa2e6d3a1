/*
 * Prices soul stone purchases from groups of mount types, each group sharing a list of price
 * steps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SoulstoneShopInfo
{
    public int maxQuantity;
    public List<SoulStoneShopPriceInfo> soulStoneShopPriceInfos;


    public SoulstoneShopInfo() {

    }

    /// <summary>
    /// The step index is maxQuantity - quantity, capped at the last step. If several groups list
    /// the mount type, the last one wins. With no match, a default PriceInfo (gold, 0) is returned.
    /// Example: maxQuantity 5 and quantity 3 give index 2, which becomes step 1 when only two steps
    /// exist.
    /// </summary>
    public PriceInfo GetPriceInfo(ItemInfo.ItemID soulstone, int  quantity) {
        int _remainQuantity = (maxQuantity - quantity);
        List<PriceInfo> _lstPricesInfo = null;
        for (int i = 0; i < soulStoneShopPriceInfos.Count; i++) {
            IMountInfo.MountType mountType = ItemInfo.MountTypeOfSoulstone(soulstone);
            if (soulStoneShopPriceInfos[i].mountTypes.Contains(mountType)) {
                _lstPricesInfo = soulStoneShopPriceInfos[i].prices;
            }
        }
        if (_lstPricesInfo != null) {
            if (_remainQuantity > (_lstPricesInfo.Count - 1)) {
                return _lstPricesInfo[_lstPricesInfo.Count - 1];
            }
            else {
                return _lstPricesInfo[_remainQuantity];
            }

        }
        else {
            return new PriceInfo();
        }
    }
}


[Serializable]
public class SoulStoneShopPriceInfo
{
    public List<IMountInfo.MountType> mountTypes;
    public List<PriceInfo> prices;
}
