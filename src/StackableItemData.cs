/*
 * An ItemData with a quantity; the second constructor sets both the id and the amount.
 */
using UnityEngine;

[System.Serializable]
public class StackableItemData : ItemData
{
    public int quantity;
    public StackableItemData() : base()
    {
    }

    public StackableItemData(ItemInfo.ItemID id, int quantity)
    {
        this.infoId = id;
        this.quantity = quantity;
    }

}
