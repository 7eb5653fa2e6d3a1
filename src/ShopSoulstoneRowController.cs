/*
 * Drives one soulstone shop row and buys soulstones optimistically. A purchase deducts the price,
 * lowers the remaining quantity, redraws the row and adds the soulstone to its mount before the
 * server replies. A failed request triggers a delayed resync of the soulstone shop and gold from
 * the server.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using MonsterTrainer;
using I2.Loc;

public class ShopSoulstoneRowController : MonoBehaviour {
	public ItemInfo itemInfo;
	public SoulstoneShopItemData itemData;

	public Sprite sprGold;
	public Sprite sprDiamond;
	public Sprite sprSocialPoint;

	[Header ("Outlet")]
	public Text txtName;
	public Image imgIcon;
	public Button btnBuy;
	public Text txtPrice;
	public Image imgPrice;
	public Text txtQuantityLeft;
	public ShowPopUpOnTouch whiteEggPopUpInfo;

	int currentNumberOfRequest;

	InventoryData inventoryData {
		get {
			return DataManager.Instance.inventoryData;
		}
	}

	public void SetData (SoulstoneShopItemData itemData) {
		currentNumberOfRequest = 0;
		this.itemData = itemData;
		itemInfo = GameInformation.instance.GetItemInfo (itemData.soulstone);
	}

	public void InitBasicData () {
		string name = itemInfo.myName;
		// Splits itemInfo.name, not myName. When name has two or more words, myName is cut from
		// the last occurrence of name's last word; for example, a name and myName of "Fire
		// Soulstone" display as "Fire ".
		string[] arrName = itemInfo.name.Split (" ".ToCharArray (), StringSplitOptions.RemoveEmptyEntries);
		if (arrName.Length > 1) {
			name = name.Remove (name.LastIndexOf (arrName[arrName.Length - 1]));
		}
		txtName.text = name;
		imgIcon.sprite = itemInfo.icon;
		txtQuantityLeft.text = string.Format (LocalizationManager.GetTermTranslation ("UI/Shop_SoulstoneLeft"), itemData.quantity.ToString ());
		// The price depends on the soulstone and how many are left, so it is recomputed after
		// every purchase.
		PriceInfo price = GameInformation.instance.soulstoneShopInfo.GetPriceInfo (itemData.soulstone, itemData.quantity);
		txtPrice.text = price.price.ToString ();
		imgPrice.sprite = price.currency == PriceInfo.Currency.socialPoint ? sprSocialPoint : price.currency == PriceInfo.Currency.diamond ? sprDiamond : sprGold;
		whiteEggPopUpInfo.title = itemInfo.myName;
		whiteEggPopUpInfo.message = itemInfo.description;
		// Buying is disabled once quantity reaches 0.
		btnBuy.interactable = itemData.quantity > 0;
	}

	public int NumberOfRedNotice () {
		return 0;
	}

	public int NumberOfGreenNotice () {
		return 0;
	}

	public void OnButtonBuyClick () {
		PriceInfo price = GameInformation.instance.soulstoneShopInfo.GetPriceInfo (itemData.soulstone, itemData.quantity);
		if (inventoryData.CanBuyWithPrice (price)) {
			inventoryData.ConsumeCash (price);
			itemData.quantity -= 1;
			InitBasicData ();
			DataManager.Instance.mountData.GetMountDetail (ItemInfo.MountTypeOfSoulstone (itemData.soulstone)).soulStone += 1;
			MainMenuScreenController.instance.UpdateCashValue ();
			// Counts requests sent since the last resync; a success never lowers it.
			currentNumberOfRequest += 1;
			WebserviceHelper.Instance.BuySoulstone (itemData.soulstone, delegate(bool success, WSError error, WSBuySoulstoneResponse response) {
				if (success) {
				} else {
					// The resync zeroes the counter when it starts, so other failures from the
					// same burst don't start another one.
					if (currentNumberOfRequest > 0) {
						StartCoroutine (RefreshSoulstoneShop ());
					}
				}
			});
		} else {
			if (price.currency == PriceInfo.Currency.gold) {
				ApplicationManager.instance.PromptForBuyGold (null);
			} else if (price.currency == PriceInfo.Currency.diamond) {
				ApplicationManager.instance.PromptForBuyDiamond (null);
			}
		}
	}

	IEnumerator RefreshSoulstoneShop () {
		LoadingCanvas.Instance.Show ();
		currentNumberOfRequest = 0;
		// Yields Yielders.Get(2f) behind the loading overlay before asking the server.
		yield return Yielders.Get (2f);
		WebserviceHelper.Instance.RefreshSoulstone (delegate(bool success, WSError error, WSRefreshSoulstoneResponse response) {
			LoadingCanvas.Instance.Hide ();
			if (success) {
				DataManager.Instance.shopData.soulstoneShop.items = response.items;
				DataManager.Instance.playerData.gold = response.gold;
				MainMenuScreenController.instance.UpdateCashValue ();
				InitBasicData ();
			} else if (error != null) {
				// A server error sends the player back to the login scene after the popup.
				PopupManager.Instance.CreatePopupMessage (Constant.kWarning, error.message, Constant.kOk, delegate {
					ApplicationManager.instance.BackToSceneLogin ();
				});
			}
		});
	}
}
