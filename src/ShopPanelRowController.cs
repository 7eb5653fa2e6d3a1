/*
 * Drives one egg-shop row: it shows the egg's name, icon, price and currency. It switches between
 * a free button, a plain price, and a price with a countdown to the next free egg. Buying checks
 * slots and funds and shows the egg opener while the server processes the purchase. It then copies
 * the returned egg log, plays the opener's finish animation, and shows each reward popup in turn
 * before storing the server's currency totals. The countdown coroutine redraws the row and raises
 * onFreeEggStatusChanged when the free egg becomes available.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using MonsterTrainer;
using System.Collections.Generic;
using I2.Loc;
using Facebook.Unity;

public class ShopPanelRowController : MonoBehaviour {
	public System.Action onFreeEggStatusChanged;

	public ChestInfo eggInfo;
	public ShopDataEggLog eggLog;

	public Sprite sprGold;
	public Sprite sprDiamond;
	public Sprite sprSocialPoint;

	[Header ("Outlet")]
	public Text txtWhiteEggName;
	public Image imgWhiteEgg;
	public Text txtWhiteEggCountdown;
	public Image imgBtn1WhiteEgg;
	public GameObject oneWhiteEggFree;
	public GameObject oneWhiteEggPriceContainer;
	public Text txt1WhiteEggPrice;
	public Image img1WhiteEggPrice;
	public ShowPopUpOnTouch whiteEggPopUpInfo;

	private InventoryData inventoryData {
		get {
			return DataManager.Instance.inventoryData;
		}
	}

	public void SetData (ShopDataEggLog eggLog) {
		this.eggLog = eggLog;
		eggInfo = (ChestInfo)GameInformation.instance.GetItemInfo (eggLog.chestId);
	}

	public void InitBasicData () {
		txtWhiteEggName.text = eggInfo.myName;
		imgWhiteEgg.sprite = eggInfo.icon;
		txt1WhiteEggPrice.text = eggLog.price.price.ToString ();
		// Social point and diamond get their own sprites; any other currency falls back to the
		// gold sprite.
		img1WhiteEggPrice.sprite = eggLog.price.currency == PriceInfo.Currency.socialPoint ? sprSocialPoint : eggLog.price.currency == PriceInfo.Currency.diamond ? sprDiamond : sprGold;
		whiteEggPopUpInfo.title = eggInfo.myName;
		whiteEggPopUpInfo.message = eggInfo.description;
	}

	public void InitCountdownData () {
		// Stops a running countdown first, so repeated calls never stack several countdown
		// coroutines.
		StopAllCoroutines ();
		// There are three states: the free egg is ready; the time is DateTime.MinValue, meaning no
		// free egg is scheduled, so only the price shows; or the time is in the future and is
		// shown with a live countdown.
		if (isFreeWhiteEggAvailable ()) {
			oneWhiteEggFree.SetActive (true);
			oneWhiteEggPriceContainer.SetActive (false);
			txtWhiteEggCountdown.gameObject.SetActive (false);
		} else if (eggLog.nextFreeChestTime == DateTime.MinValue) {
			oneWhiteEggFree.SetActive (false);
			oneWhiteEggPriceContainer.SetActive (true);
			txtWhiteEggCountdown.gameObject.SetActive (false);
		} else {
			oneWhiteEggFree.SetActive (false);
			oneWhiteEggPriceContainer.SetActive (true);
			txtWhiteEggCountdown.gameObject.SetActive (true);
			StartCountdownFreeWhiteChest ();
		}
		CalculateNotificationBadge ();
	}

	public void CalculateNotificationBadge () {
		int nGreen = isFreeWhiteEggAvailable () ? 1 : 0;
		if (nGreen > 0) {
			HighlighterManager.StartSetVisible (imgBtn1WhiteEgg, true);
		} else {
			HighlighterManager.StartSetVisible (imgBtn1WhiteEgg, false);
		}
	}

	public int NumberOfRedNotice () {
		return 0;
	}

	public int NumberOfGreenNotice () {
		int ret = 0;
		if (isFreeWhiteEggAvailable ()) {
			ret += 1;
		}
		return ret;
	}

	public void OnButtonBuy1WhiteEggClick () {
		// Ignores taps while the opener is already showing, so only one purchase runs at a time.
		if (MainMenuScreenController.instance.eggOpener.isShowing ()) {
			return;
		}
		// This is a copy, so zeroing it for a free egg leaves eggLog.price untouched.
		PriceInfo price = new PriceInfo (eggLog.price.currency, eggLog.price.price);
		if (isFreeWhiteEggAvailable ()) {
			price.price = 0;
		}
		// Pet and equipment eggs are refused when no matching slot is free; other chest ids skip
		// the slot check.
		if (eggLog.chestId == ItemInfo.ItemID.petEgg1 || eggLog.chestId == ItemInfo.ItemID.petEgg2) {
			if (DataManager.Instance.petData.totalPetSlotsEmpty <= 0) {
				PopupManager.Instance.CreatePopupMessage (Constant.kWarning, LocalizationManager.GetTermTranslation ("Error/FullPetSlot"), Constant.kOk, null);
				return;
			}
		} else if (eggLog.chestId == ItemInfo.ItemID.equipmentEgg1 || eggLog.chestId == ItemInfo.ItemID.equipmentEgg2) {
			if (DataManager.Instance.inventoryData.totalEquipmentSlotsEmpty <= 0) {
				PopupManager.Instance.CreatePopupMessage (Constant.kWarning, LocalizationManager.GetTermTranslation ("Error/FullEquipmentSlot"), Constant.kOk, null);
				return;
			}
		}

		if (inventoryData.CanBuyWithPrice (price)) {
			// The opener is shown before the request, so it plays while the server responds.
			MainMenuScreenController.instance.eggOpener.Show (imgWhiteEgg.sprite);
			WebserviceHelper.Instance.BuyEgg (eggLog.chestId, delegate(bool success, WSError error, WSBuyEggResponse response) {
				if (success) {
					// Deducts the price locally at once; after the rewards are claimed, the totals
					// from the response overwrite gold, diamond and social point.
					inventoryData.ConsumeCash (price);
					if (price.currency == PriceInfo.Currency.diamond) {
						if (FB.IsInitialized) {
							Dictionary<string, object> eventData = new Dictionary<string, object> ();
							if (eggLog.chestId == ItemInfo.ItemID.petEgg1 || eggLog.chestId == ItemInfo.ItemID.petEgg2) {
								eventData["fb_description"] = "Buy Pet Egg";
							} else {
								eventData["fb_description"] = "Buy Equipment Egg";
							}
							eventData["Amount"] = price.price;
							FB.LogAppEvent (AppEventName.SpentCredits, price.price, eventData);
						}
						if (XCTManager.Instance != null) {
							Dictionary<string, string> eventData = new Dictionary<string, string> ();
							if (eggLog.chestId == ItemInfo.ItemID.petEgg1 || eggLog.chestId == ItemInfo.ItemID.petEgg2) {
								eventData ["af_content_type"] = "Buy Pet Egg";
							} else {
								eventData ["af_content_type"] = "Buy Equipment Egg";
							}
							eventData ["af_price"] = price.price.ToString ();
							XCTManager.Instance.TrackRichEvent ("af_spent_credits", eventData);
						}
					}
					// The server's egg log supplies the new price and next free time, and the row
					// is redrawn from it. A zero price means the free egg was used, so the tab is
					// notified.
					eggLog.CopyDataFrom (response.eggLog);
					InitBasicData ();
					InitCountdownData ();
					if (price.price == 0 && onFreeEggStatusChanged != null) {
						onFreeEggStatusChanged ();
					}
					// With true, the opener waits for OnFinishStartAnim before firing Open, and
					// the reward coroutine starts only when the opener's OnFinish runs this
					// callback.
					MainMenuScreenController.instance.eggOpener.Hide (() => {
						StartCoroutine (ClaimReward(response.rewards, () => {
							DataManager.Instance.missionData.AddValueToOrderedMission (MissionInfomation.MissionValueType.BuyEgg, 1);
							DataManager.Instance.playerData.gold = response.gold;
							DataManager.Instance.playerData.diamond = response.diamond;
							DataManager.Instance.playerData.socialPoint = response.socialPoint;
							if (MainMenuScreenController.instance != null) {
								MainMenuScreenController.instance.UpdateCashValue ();
							}
						}));
					}, true);
				} else {
					// On failure the opener closes at once, without its finish animation.
					MainMenuScreenController.instance.eggOpener.Hide (null, false);
					if (error != null) {
						PopupManager.Instance.CreatePopupMessage (Constant.kWarning, error.message, Constant.kOk, null);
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

	/// <summary>
	/// Handles rewards in list order and yields what each popup call returns before moving to the
	/// next. Each entry is checked for equipment, then item, then pet, and only the first non-null
	/// one is granted. Mission progress for equipment and pets is added after the popup.
	/// </summary>
	IEnumerator ClaimReward (List<WSRewardData> rewards, Action onFinished) {
		for(int i = 0; i < rewards.Count; ++i) {
            WSRewardData reward = rewards[i];
			if(reward.equipment != null) {
                EquipmentItemData equipment = reward.equipment;
				DataManager.Instance.inventoryData.AddEquipment(equipment);
				yield return PopupManager.Instance.CreatePopupReward (equipment);
				DataManager.Instance.missionData.AddValueToOrderedMission (MissionInfomation.MissionValueType.BuyEquipment, 1);
			}
			else if(reward.item != null) {
				StackableItemData item = reward.item;
				DataManager.Instance.inventoryData.AddStackableItem(item.infoId, item.quantity);
				yield return PopupManager.Instance.CreatePopupReward (item);
			}
			else if(reward.pet != null) {
				PetDetail newPet = new PetDetail(reward.pet, true);
				DataManager.Instance.petData.AddNewPet(newPet);
				yield return PopupManager.Instance.CreatePopupReward (newPet);
				DataManager.Instance.missionData.AddValueToOrderedMission (MissionInfomation.MissionValueType.BuyPet, 1);
			}
		}
		if (onFinished != null) {
			onFinished ();
		}
	}

	void StartCountdownFreeWhiteChest () {
		StartCoroutine (CountdownFreeWhiteChest ());
	}

	IEnumerator CountdownFreeWhiteChest () {
		// Ceiling keeps a fraction of a second from showing as zero: 3725.2 s left becomes 3726,
		// shown as 01:02:06.
		int timeLeft = (int)System.Math.Ceiling ((eggLog.nextFreeChestTime - DateTime.Now).TotalSeconds);
		UpdateTextCountdownFreeWhiteChest (timeLeft);
		while (timeLeft > 0) {
			yield return Yielders.Get (1f);
			timeLeft = (int)System.Math.Ceiling ((eggLog.nextFreeChestTime - DateTime.Now).TotalSeconds);
			UpdateTextCountdownFreeWhiteChest (timeLeft);
		}
		// Once time runs out, the row is redrawn in its free state and the tab and main menu
		// badges are refreshed.
		InitCountdownData ();
		if (onFreeEggStatusChanged != null) {
			onFreeEggStatusChanged ();
		}
		MainMenuScreenController.instance.CalculateNotificationBadge ();
	}

	void UpdateTextCountdownFreeWhiteChest (int timeLeft) {
		// Hours are not wrapped at 24, so 90000 s shows as 25:00:00.
		txtWhiteEggCountdown.text = (LocalizationManager.GetTermTranslation ("UI/Shop_FreeIn") + " " + string.Format ("{0:00}:{1:00}:{2:00}", timeLeft / 60 / 60, (timeLeft / 60) % 60, timeLeft % 60));
	}

	bool isFreeWhiteEggAvailable () {
		if (eggLog.nextFreeChestTime != DateTime.MinValue) {
			if ((eggLog.nextFreeChestTime - DateTime.Now).TotalSeconds <= 0) {
				return true;
			}
		}
		return false;
	}
}
