/*
 * Fills one reward cell, meaning its icon, quantity, stars, border and tap info text, from several
 * kinds of reward data. Each public SetData overload turns its input into an icon, name,
 * description, quantity, star count and Type. All of them end in the private six-argument SetData,
 * which applies those values.
 */
using UnityEngine;
using UnityEngine.UI;
using MonsterTrainer;

public class RewardCellController : MonoBehaviour
{
	/// <summary>
	/// iconNormal uses the small icon and every other value uses the full icon; the three pet
	/// values also select element borders.
	/// </summary>
	public enum Type
	{
		iconNormal = 0,
		iconFull,
		PetFire,
		PetWater,
		PetWood
	}
	public Image icon;
	public Image iconFull;
	public Text txtQuantity;
	public ShowPopUpOnTouch infoBox;
	public GameObject[] stars;
	public Image imgBorder;
	public Sprite normalBorder;
	public Sprite petFireBorder;
	public Sprite petWaterBorder;
	public Sprite petWoodBorder;

	public void SetData(MissionRewardInfo data)
	{
		ItemInfo item = data.rewardItem;

		// The generic original-mount soul stone is shown as the soul stone for the player's own
		// original mount type.
		if(item.id == ItemInfo.ItemID.originalMountSoulStone)
		{
			IMountInfo.MountType type = DataManager.Instance.mountData.originalMountType;
			item = GameInformation.instance.GetItemInfo(ItemInfo.SoulstoneIdOfQuadevia(type));
		}

		SetData(item.icon, item.myName, item.description, data.numberOfRewardItem, Type.iconNormal);
	}

	/// <summary>
	/// Uses the first non-null of item, pet and equipment; if all three are null, the cell is left
	/// unchanged.
	/// </summary>
	public void SetData(WSRewardData rewardData)
	{
		if(rewardData.item!=null)
		{
			StackableItemData itemData = rewardData.item;
			SetData(itemData);
		}
		else if(rewardData.pet!=null)
		{
			PetDetail petDetail = new PetDetail(rewardData.pet, true);
			SetData(petDetail);
		}
		else if(rewardData.equipment!=null)
		{
			EquipmentItemData equipmentData = rewardData.equipment;
			SetData(equipmentData);
		}
	}

	public void SetData(StackableItemData item)
	{
		Type type = Type.iconNormal;
		string description = string.Empty;
		// Items of type Other use the full-size icon.
		if(item.myInfo.ItemType == ItemType.Other)
		{
			type = Type.iconFull;
		}
		description = item.myInfo.description;
		
		SetData(item.myInfo.icon, item.myInfo.myName, description, item.quantity, 0, type);
	}

	public void SetData(PetDetail pet)
	{
		Type type = Type.iconNormal;
		if(pet.element == ICharacterController.Element.fire)
		{
			type = Type.PetFire;
		}
		else if(pet.element == ICharacterController.Element.water)
		{
			type = Type.PetWater;
		}
		else if(pet.element == ICharacterController.Element.wood)
		{
			type = Type.PetWood;
		}
		// Pets show no quantity and one star per evolution level.
		SetData(pet.GetCurrentModelInfo().icon, pet.myInfo.petName, pet.myInfo.description, 0, pet.levelEvolution, type);
	}

	public void SetData(EquipmentItemData equipment)
	{
		// The star count is the rarity's enum value plus one, so a rarity with value 2 shows three
		// stars; no quantity is shown.
		SetData(equipment.myInfo.icon, equipment.myInfo.myName, equipment.myInfo.description, 0, (int)equipment.rarity + 1);
	}

	public void SetData(Sprite icon, string name, string description, int quantity, Type type = Type.iconNormal)
	{
		SetData(icon,  name,  description,  quantity,  0,  type );
	}

	void SetData(Sprite icon, string name, string description, int quantity, int numberOfStar, Type type = Type.iconNormal)
	{		
		if(stars!=null && stars.Length>0)
		{
			for(int i=0; i<stars.Length; i++)
			{
				// Stars beyond numberOfStar are turned off, so a reused cell with fewer stars does
				// not keep old ones lit.
				if(i<numberOfStar)
				{
					stars[i].SetActive(true);
				}
				else
				{
					stars[i].SetActive(false);
				}
			}
		}

		// The border changes only when a normal border sprite is assigned; otherwise imgBorder
		// keeps its current sprite.
		if(normalBorder != null)
		{
			if(type == Type.PetWood)
			{
				imgBorder.sprite = petWoodBorder;
			}
			else if(type == Type.PetFire)
			{
				imgBorder.sprite = petFireBorder;
			}
			else if(type == Type.PetWater)
			{
				imgBorder.sprite  = petWaterBorder;
			}
			else
			{
				imgBorder.sprite = normalBorder;
			}
		}
		this.icon.sprite = icon;
		// A cell without iconFull always shows icon, whatever the type.
		if(iconFull != null)
		{
			iconFull.sprite = icon;
			if(type == Type.iconNormal)
			{
				this.icon.gameObject.SetActive(true);
				iconFull.gameObject.SetActive(false);
			}
			else
			{
				iconFull.gameObject.SetActive(true);
				this.icon.gameObject.SetActive(false);
			}
		}
		// A quantity of zero or less leaves the text empty.
		if(quantity < 1)
		{
			txtQuantity.text = string.Empty;
		}
		else
		{
			txtQuantity.text = quantity.ToString();
		}
		infoBox.title = name;
		infoBox.message = description;
	}
}
