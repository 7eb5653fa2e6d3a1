/*
 * Shows one equipment slot: the item icon and rarity stars when a type is given, otherwise a
 * default icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class ViewPlayerInfoEquipmentController : MonoBehaviour
{
	public Image imageIcon;
	public Image defaultIcon;

	public GameObject[] stars;

	public void SetData(int equipmentType, int rarity)
	{
		imageIcon.enabled = equipmentType > -1;
		defaultIcon.enabled = equipmentType <= -1;
		for(int i = 0; i < stars.Length; i++)
		{
			stars[i].SetActive(false);
		}
		if(equipmentType > 0)
		{
			for (int i = 0; i < stars.Length; i++)
			{
				// The test is `<=`, so rarity 0 lights one star and rarity 2 lights three.
				if (i <= rarity)
				{
					stars[i].SetActive(true);
				}
			}
			imageIcon.sprite = GameInformation.instance.GetItemInfo((ItemInfo.ItemID)equipmentType).icon;
		}
	}
}
