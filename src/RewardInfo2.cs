/*
 * Like RewardInfo, but refers to the item by its ItemInfo.ItemID rather than by an ItemInfo.
 */
using UnityEngine;

[System.Serializable]
public class RewardInfo2
{
	public ItemInfo.ItemID	infoId;
	public int				quantity;
}
