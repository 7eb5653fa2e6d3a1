/*
 * Hosts the shop panel: toggles pick the active tab, and each toggle index also selects the
 * matching entry of controllers and bgs. On the first appearance the shop data is fetched from the
 * server before the current tab is built; later appearances only restart countdowns and replay the
 * Appear animation. Building a tab also logs an analytics screen and reloads the shop when the tab
 * reports a refresh time-out. It also recomputes the green badges on every toggle.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using MonsterTrainer;
using Facebook.Unity;

public class ShopPanelController : PanelController {
	private enum TabId
	{
		Soulstone,
		Pet,
		Equipment
	}
	public GameObject titleBar;
	public Animator anim;
	// 0: SoulStone shop, 1: Pet shop, 2: Equipment shop
	public List<ShopTabController> controllers;
	public Toggle[] toggles;
	public GameObject[] bgs;

	private bool isFirstLoad = true;

	// Use this for initialization
	public void Start () {
		titleBar.SetActive (false);
		SwitchToTab (0);
	}

	public override void PanelWillAppear () {
		base.PanelWillAppear ();
		// isFirstLoad is cleared in PanelDidAppear and set again on a failed load, so a failed
		// fetch is retried the next time the panel appears.
		if (isFirstLoad) {
			LoadShopData ();
		} else {
			titleBar.SetActive (true);
			anim.Play ("Appear");
		}
	}

	void LoadShopData () {
		LoadingCanvas.Instance.Show ();
		WebserviceHelper.Instance.GetShopData (delegate(bool success, WSError error, WSGetShopDataResponse response) {
			LoadingCanvas.Instance.Hide ();
			if (success) {
				titleBar.SetActive (true);
				anim.Play ("Appear");
				DataManager.Instance.shopData = response.shopData;
				RefreshList ();
				InitCountdownData ();
			} else {
				isFirstLoad = true;
			}
		});
	}

	public override void PanelDidAppear () {
		base.PanelDidAppear ();
		// On the first appearance the load callback starts the countdowns itself.
		if (!isFirstLoad) {
			InitCountdownData ();
			titleBar.SetActive (true);
			anim.Play ("Appear");
		}
		isFirstLoad = false;
	}

	public override void PanelWillDisappear () {
		base.PanelWillDisappear ();
		titleBar.SetActive (false);
	}

	public void SwitchToTab (int tabIndex) {
		toggles [tabIndex].isOn = true;
	}

	public void OnToggleValueChanged (bool status) {
		if (status) {
			RefreshTabItem ();
			RefreshList ();
			InitCountdownData ();
		}
	}

	void RefreshTabItem () {
		int tabIndex = getCurrentTabIndex ();
		for (int i = 0; i < controllers.Count; ++i) {
			controllers [i].gameObject.SetActive (i == tabIndex);
		}
		for (int i = 0; i < bgs.Length; ++i) {
			bgs [i].SetActive (i == tabIndex);
		}
	}

	ShopTabController getCurrentTab () {
		return controllers [getCurrentTabIndex ()];
	}

	/// <summary>
	/// Returns the index of the first toggle that is on, or 0 when none is.
	/// </summary>
	int getCurrentTabIndex () {
		int ret = 0;
		for (int i = 0; i < toggles.Length; ++i) {
			if (toggles [i].isOn) {
				ret = i;
				break;
			}
		}
		return ret;
	}

	public void InitCountdownData () {
		getCurrentTab ().InitCountdownData ();
	}

	void RefreshList () {
		var tab = getCurrentTab ();
		if (tab.GetType () == typeof(ShopSoulstoneTabController)) {
			if (GoogleAnalyticsV4.instance != null) {
				GoogleAnalyticsV4.instance.LogScreen ("ShopSoulstone");
			}
		} else if (tab.GetType () == typeof(ShopEggTabController)) {
			if (((ShopEggTabController)tab).eggShopType == ShopEggTabController.EggShopType.PetShop) {
				if (GoogleAnalyticsV4.instance != null) {
					GoogleAnalyticsV4.instance.LogScreen ("ShopEggPet");
				}
			} else {
				if (GoogleAnalyticsV4.instance != null) {
					GoogleAnalyticsV4.instance.LogScreen ("ShopEggEquipment");
				}
			}
		}
		tab.RefreshList ();
		tab.onRefreshTimeOut = () => {
			LoadShopData ();
		};
		// Badges are computed for every tab, not just the active one, and recomputed whenever a
		// row's free egg status changes.
		CalculateNotificationBadge ();
		tab.onFreeEggStatusChanged = () => {
			CalculateNotificationBadge ();
		};
	}

	public int NumberOfRedNotice () {
		return 0;
	}

	public int NumberOfGreenNotice () {
		int ret = 0;
		controllers.ForEach (i => ret += i.NumberOfGreenNotice ());
		return ret;
	}

	void CalculateNotificationBadge () {
		// Assumes controllers and toggles share index order. Each toggle's badges are cleared
		// first, and a green badge with the count is shown only when the count is positive.
		for (int i = 0; i < controllers.Count; ++i) {
			int nGreen = controllers [i].NumberOfGreenNotice ();
			MainMenuScreenController.instance.noticeBadgeManager.HideAllBadgeOnPanel (toggles [i].transform as RectTransform);
			if (nGreen > 0) {
				MainMenuScreenController.instance.noticeBadgeManager.ShowBadgeOnPanel (toggles [i].transform as RectTransform, NoticeBadgeType.Green, nGreen, new Vector3 (5, 12, 0), NoticeBadgeManager.Size.Normal);
			}
		}
	}
}
