/*
 * Hosts the global and friend prize panels behind two toggles. ShowGlobal and ShowFriend choose
 * the tier with the same first-match rules the panels use, write it into that panel's
 * currentPrize, activate this object and switch tabs. RefreshTabItem activates one panel and its
 * tab background, based only on globalPrizeToggle.isOn. These methods do not call the panels' own
 * Show methods, so no back-key callback, analytics screen or show tween comes from them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MonsterTrainer;

public class EndlessModeWeeklyPrizeController : MonoBehaviour {

	public enum TabId {
		Global = 0,
		Friend
	}

	public Action onBack;
	public EndlessModeWeeklyGlobalPrizeController globalPrizePanel;
	public EndlessModeWeeklyFriendPrizeController friendPrizePanel;
	public Toggle globalPrizeToggle;
	public GameObject globalPrizeToggleBG;
	public Toggle friendPrizeToggle;
	public GameObject friendPrizeToggleBG;

	/// <summary>
	/// This activates the object without touching tabs or currentPrize, so the tab shown is
	/// whatever the toggles already hold.
	/// </summary>
	public void Show() {
		EndlessModeInfo info = GameInformation.instance.endlessModeInfo;

		gameObject.SetActive(true);
	}

	/// <summary>
	/// percentageRank is an int here, while the global panel takes a float.
	/// </summary>
	public void ShowGlobal(int absoluteRank, int percentageRank, int score) {
		GlobalPrize prize = GlobalPrize.None;
		List<GlobalPrizeInfo> list = GameInformation.instance.endlessModeInfo.globalPrizeInfo.prizeInfos;
		for(int i = 0; i < list.Count; i++) {
			GlobalPrizeInfo p = list[i];
			bool isFound = true;
			if (p.absoluteRank > 0 && absoluteRank > p.absoluteRank) {
				isFound = false;
			}
			if (p.percentageRank > 0 && percentageRank > p.percentageRank) {
				isFound = false;
			}
			if (score < p.minimumScore) {
				isFound = false;
			}
			if (isFound) {
				prize = p.prize;
				break;
			}
		}
		// currentPrize is written before RefreshTabItem enables the panel, so the panel's OnEnable
		// scroll sees the new tier.
		globalPrizePanel.currentPrize = prize;

		gameObject.SetActive(true);
		SwitchToTab(TabId.Global);
	}

	public void ShowFriend(int numberOfBelowFriend, int score) {
		FriendPrize prize = FriendPrize.None;
		List<FriendPrizeInfo> list = GameInformation.instance.endlessModeInfo.friendPrizeInfo.prizeInfos;
		for (int i = 0; i < list.Count; i++) {
			FriendPrizeInfo p = list[i];
			bool isFound = true;
			if (numberOfBelowFriend < p.minimumNumberOfBelowFriend) {
				isFound = false;
			}
			if (score < p.minimumScore) {
				isFound = false;
			}
			if (isFound) {
				prize = p.prize;
				break;
			}
		}
		friendPrizePanel.currentPrize = prize;

		gameObject.SetActive(true);
		SwitchToTab(TabId.Friend);
	}

	private void SwitchToTab(TabId tab) {
		if (tab == TabId.Global) {
			// RefreshTabItem reads only globalPrizeToggle, so the Friend tab appears only if
			// turning friendPrizeToggle on also turns globalPrizeToggle off.
			globalPrizeToggle.isOn = true;
		} else {
			friendPrizeToggle.isOn = true;
		}

		RefreshTabItem();
	}

	/// <summary>
	/// The status argument is ignored, and both handlers recompute the layout from
	/// globalPrizeToggle alone.
	/// </summary>
	public void OnGlobalToggleValueChanged(bool status) {
		RefreshTabItem();
	}

	public void OnFriendToggleValueChanged(bool status) {
		RefreshTabItem();
	}

	private void RefreshTabItem() {
		if (globalPrizeToggle.isOn) {
			globalPrizePanel.gameObject.SetActive(true);
			friendPrizePanel.gameObject.SetActive(false);
			globalPrizeToggleBG.SetActive(true);
			friendPrizeToggleBG.SetActive(false);
		} else {
			globalPrizePanel.gameObject.SetActive(false);
			friendPrizePanel.gameObject.SetActive(true);
			globalPrizeToggleBG.SetActive(false);
			friendPrizeToggleBG.SetActive(true);
		}
	}

	public void OnButtonCloseClicked() {
		// Closing calls onBack first and deactivates immediately, with no tween.
		if (onBack != null) {
			onBack();
		}
		gameObject.SetActive(false);
	}

}
