/*
 * Extends Weightable with the ItemInfo given as a reward.
 */
using LitJson;

[System.Serializable]
public class ItemInfoWithWeight : Weightable
{
	public ItemInfo reward;
}
