/*
 * Fills a reward cell from an item ID: looks up the item info, shows its icon, and hands its name
 * and description to the touch popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class PossibleRewardCell : MonoBehaviour
{
	public Image imgIcon;
	public ShowPopUpOnTouch	info;

	public void SetData(ItemInfo.ItemID data)
	{
		ItemInfo eventItemInfo = GameInformation.instance.GetItemInfo(data);
		imgIcon.sprite = eventItemInfo.icon;

		info.title = eventItemInfo.myName;
		info.message = eventItemInfo.description;
	}
}
