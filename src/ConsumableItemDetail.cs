/*
 * Pairs a consumable type with its quantity and fetches the matching catalogue info from
 * GameInformation on demand.
 */
using UnityEngine;
using System;

[System.Serializable]
public class ConsumableItemDetail
{
    public ConsumableItemInfo.Type type;
    public int quantity;
    /// <summary>
    /// Not serialized; it is filled on the first GetMyInfo call and reused afterwards.
    /// </summary>
    [NonSerialized]
    private ConsumableItemInfo myInfo;

    public ConsumableItemDetail()
    {

    }

    public ConsumableItemDetail(ConsumableItemInfo.Type _type, int _quantity)
    {
        this.type = _type;
        this.quantity = _quantity;
    }

    public ConsumableItemInfo GetMyInfo()
    {
        if (myInfo == null)
        {
            myInfo = GameInformation.instance.GetConsumableItemInfo(this.type);
        }
        return myInfo;
    }

    public bool IsEmpty()
    {
        // A quantity of zero or below counts as empty.
        if (this.quantity <= 0)
        {
            return true;
        }
        return false;
    }
}
