/*
 * Runs the soulstone tab: it builds one row per soulstone shop item, shows the refresh price and
 * counts down to the shop's server refresh time. When the countdown ends it raises
 * onRefreshTimeOut. A paid early refresh asks for confirmation, calls the server and logs the
 * diamond spend, then rebuilds the rows and the countdown from the response.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using MonsterTrainer;
using System.Collections.Generic;
using I2.Loc;
using Facebook.Unity;
using System;

public class ShopSoulstoneTabController : ShopTabController {
	public ShopSoulstoneRowController normalRowPrefab;
	public RectTransform rowContainer;
	public List<ShopSoulstoneRowController> rows;
	public GameObject timeLeftContainer;
	public Text txtTimeLeft;
	public Text txtRefreshNow;

	void Start () {
		// Hidden until RefreshList first builds rows.
		timeLeftContainer.SetActive (false);
	}

	public override void RefreshList () {
		timeLeftContainer.SetActive (true);
		if (rows != null) {
			for (int i = 0; i < rows.Count; ++i) {
				Destroy (rows[i].gameObject);
			}
		}
		// The list is recreated even without shop data, so NumberOfGreenNotice still finds an
		// empty list.
		rows = new List<ShopSoulstoneRowController> ();
		if (DataManager.Instance.shopData.soulstoneShop != null) {
			for (int i = 0; i < DataManager.Instance.shopData.soulstoneShop.items.Count; ++i) {
				SoulstoneShopItemData soulstoneData = DataManager.Instance.shopData.soulstoneShop.items [i];
				ItemInfo info = GameInformation.instance.GetItemInfo (soulstoneData.soulstone);
				// Items whose soulstone has no item info get no row.
				if (info != null) {
					ShopSoulstoneRowController rowPrefab = null;
					rowPrefab = normalRowPrefab;
					ShopSoulstoneRowController newRow = Instantiate (rowPrefab);
					newRow.transform.SetParent (rowContainer, false);
					newRow.transform.localScale = Vector3.one;
					newRow.SetData (soulstoneData);
					rows.Add (newRow);
				}
			}
			InitBasicData ();
		}
	}

	public void OnRefreshClick () {
		SoulstoneShopData soulstoneShop = DataManager.Instance.shopData.soulstoneShop;
		int priceToRefresh = soulstoneShop.refreshPrice.price;
		// For whole numbers this means diamond >= price: with a price of 50, 50 diamonds pass
		// because 50 > 49.
		if (DataManager.Instance.playerData.diamond > priceToRefresh - 1) {
			PopupManager.Instance.CreatePopupDialog (Constant.kWarning, string.Format (LocalizationManager.GetTermTranslation("Error/RefreshNow"), priceToRefresh), Constant.kOk, Constant.kCancel, () => {
				RefreshSoulstoneShopData ();
			}, null, true);
		} else {
			ApplicationManager.instance.PromptForBuyDiamond (null);
		}
	}

	void RefreshSoulstoneShopData () {
		LoadingCanvas.Instance.Show ();
		WebserviceHelper.Instance.RefreshSoulstoneShop (delegate(bool success, WSError error, WSRefreshSoulstoneShopResponse response) {
			LoadingCanvas.Instance.Hide ();
			if (success) {
				// The logged amount is read before the response replaces the shop data, so it is
				// the price just paid.
				if (FB.IsInitialized) {
					Dictionary<string, object> eventData = new Dictionary<string, object> ();
					eventData["fb_description"] = "Refresh Soulstone Shop";
					eventData["Amount"] = DataManager.Instance.shopData.soulstoneShop.refreshPrice.price;
					FB.LogAppEvent (AppEventName.SpentCredits, DataManager.Instance.shopData.soulstoneShop.refreshPrice.price, eventData);
				}
				if (XCTManager.Instance != null) {
					Dictionary<string, string> eventData = new Dictionary<string, string> ();
					eventData ["af_content_type"] = "Refresh Soulstone Shop";
					eventData ["af_price"] = DataManager.Instance.shopData.soulstoneShop.refreshPrice.ToString ();
					XCTManager.Instance.TrackRichEvent ("af_spent_credits", eventData);
				}
				DataManager.Instance.playerData.diamond = response.diamond;
				DataManager.Instance.shopData.soulstoneShop = response.soulStoneShopData;
				RefreshList ();
				InitCountdownData ();
				MainMenuScreenController.instance.UpdateCashValue ();
			} else if (error != null) {
				PopupManager.Instance.CreatePopupMessage (Constant.kWarning, error.message, Constant.kOk, null);
			}
		});
	}

	public override void InitBasicData () {
		txtRefreshNow.text = DataManager.Instance.shopData.soulstoneShop.refreshPrice.price.ToString ();
		rows.ForEach (i => i.InitBasicData ());
	}

	public override void InitCountdownData () {
		// Stops the previous countdown so only one runs, and the new one reads the current shop
		// data.
		StopAllCoroutines ();
		StartCoroutine (CountdownFinishTime ());
	}

	public override int NumberOfRedNotice () {
		return 0;
	}

	public override int NumberOfGreenNotice () {
		int ret = 0;
		rows.ForEach (i => ret += i.NumberOfGreenNotice ());
		return ret;
	}

	IEnumerator CountdownFinishTime () {
		// The shop data is read once; a replacement is picked up only when InitCountdownData
		// restarts the countdown.
		SoulstoneShopData data = DataManager.Instance.shopData.soulstoneShop;
		if (data != null) {
			// Floor rounds down, so 59.9 s left shows as 00:00:59, and the loop ends once less
			// than a second remains.
			int timeLeft = (int)System.Math.Floor ((data.refreshTime - DateTime.Now).TotalSeconds);
			UpdateTextCountdown (timeLeft);
			while (timeLeft > 0) {
				yield return Yielders.Get (1f);
				timeLeft = (int)System.Math.Floor ((data.refreshTime - DateTime.Now).TotalSeconds);
				UpdateTextCountdown (timeLeft);
			}
			// ShopPanelController sets this handler to reload the whole shop from the server.
			if (onRefreshTimeOut != null) {
				onRefreshTimeOut ();
			}
		} else {
			UpdateTextCountdown (0);
		}
	}

	void UpdateTextCountdown (int timeLeft) {
		// Zero or negative time shows empty text instead of 00:00:00.
		if (timeLeft > 0) {
			txtTimeLeft.text = string.Format ("{0:00}:{1:00}:{2:00}", timeLeft / 60 / 60, (timeLeft / 60) % 60, timeLeft % 60);
		} else {
			txtTimeLeft.text = string.Empty;
		}
	}
}
