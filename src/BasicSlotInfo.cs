/*
 * Holds the price to extend slots and a slot count starting at 29.
 */
using UnityEngine;

[System.Serializable]
public class BasicSlotInfo
{

	public PriceInfo priceInfoNeedToExtend;
	public int currentSlot = 29;

}
