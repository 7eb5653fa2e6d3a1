/*
 * Controls one treasure hunt land row. SetData resets every widget and then shows exactly one
 * state for the land. InitCountdownData starts a per-second countdown while the land is hunting,
 * and the countdown switches the row to a claimable state when it runs out. Button clicks pass the
 * row to the assigned actions, and CalculateNotificationBadge places red or green badges on the
 * Claim or Start button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TreasureHuntPanelRowController : MonoBehaviour 
{
	public System.Action<TreasureHuntPanelRowController> onStart;
	public System.Action<TreasureHuntPanelRowController> onClaimNow;
	public System.Action<TreasureHuntPanelRowController> onClaim;
	public System.Action<TreasureHuntPanelRowController> onUnlock;
	
	public Image background;
	public Image imgSoulstone;
	public Text txtName;
	public Text txtCountdown;
	public Text txtClaimNowPrice;
	public Button btnStart;
	public Button btnClaimNow;
	public Button btnClaim;
	
	public GameObject lockFeature;
	public Button btnUnlockThisLand;
	public Image imgUnlockCurrency;
	public Text txtUnlockPrice;
	public Sprite sprDiamond;
	public Sprite sprGold;
	
	public GameObject claimedReward;
	
	public TreasureLandData data;
	public int index;
	public Sprite sprBackground;
	
	public void SetData (TreasureLandData data, Sprite sprBackground, int index)
	{
		this.data = data;
		this.index = index;

		TreasureLandInfo landInfo = data.myInfo;
		
		this.sprBackground = sprBackground;
		background.sprite = sprBackground;
		
		// The icon comes from the first reward, so data.rewards needs at least one element.
		imgSoulstone.sprite = GameInformation.instance.GetItemInfo (data.rewards[0]).icon;
		
		txtName.text = landInfo.nameOfLand;
		
		txtCountdown.text = string.Empty;
		txtClaimNowPrice.text = string.Empty;
		
		btnStart.gameObject.SetActive (false);
		btnClaimNow.gameObject.SetActive (false);
		btnClaim.gameObject.SetActive (false);
		
		lockFeature.SetActive (false);
		btnUnlockThisLand.gameObject.SetActive (false);
		
		claimedReward.SetActive (false);
		
		// The checks are ordered by precedence: a locked feature, then a locked land, then the
		// hunt status. Any status other than New, Hunting or FinishHunting shows the claimed
		// marker.
		if (!DataManager.Instance.treasureHuntData.isFeatureUnlocked ()) {
			lockFeature.SetActive (true);
		} else if (!data.isUnlocked) {
			btnUnlockThisLand.gameObject.SetActive(true);
			// The row index selects the unlock price, so it must be within landUnlockPrices.
			// Diamond prices show the diamond sprite, and any other currency shows gold.
			PriceInfo priceInfo = GameInformation.instance.treasureHuntInfo.landUnlockPrices[index];
			txtUnlockPrice.text = priceInfo.price.ToString();
			imgUnlockCurrency.sprite = (priceInfo.currency == PriceInfo.Currency.diamond)?sprDiamond:sprGold;
		} else if (data.status == TreasureLandData.Status.New) {
			btnStart.gameObject.SetActive (true);
		} else if (data.status == TreasureLandData.Status.Hunting) {
			btnClaimNow.gameObject.SetActive (true);
		} else if (data.status == TreasureLandData.Status.FinishHunting) {
			btnClaim.gameObject.SetActive (true);
		} else {
			claimedReward.SetActive (true);
		}
	}
	
	public void InitCountdownData ()
	{
		// Stopping earlier coroutines keeps repeated calls from running two countdowns on one row.
		StopAllCoroutines();
		
		if (data.status == TreasureLandData.Status.Hunting) {
			StartCoroutine (CountdownFinishTime ());
		}
	}
	
	IEnumerator CountdownFinishTime ()
	{
		// Whole seconds left, rounded down. For example, 90.7 seconds gives 90, which shows
		// "00:01:30".
		int timeLeft = (int)Math.Floor ((data.endTime - DateTime.Now).TotalSeconds);
		UpdateTextCountdown (timeLeft);
		
		// If the end time has already passed, the loop is skipped and the row finishes right away.
		while (timeLeft > 0) {
			yield return Yielders.Get (1f);
			timeLeft = (int)Math.Floor ((data.endTime - DateTime.Now).TotalSeconds);
			UpdateTextCountdown (timeLeft);
		}
		
		txtCountdown.text = string.Empty;
		btnClaimNow.gameObject.SetActive (false);
		btnClaim.gameObject.SetActive (true);
		// The status is changed here on the local data before both badge recalculations run.
		data.status = TreasureLandData.Status.FinishHunting;
		
		MainMenuScreenController.instance.CalculateNotificationBadge ();
		
		CalculateNotificationBadge ();
	}
	
	void UpdateTextCountdown (int timeLeft)
	{
		// Hours are not wrapped into days, so 90000 seconds shows "25:00:00".
		int hour = timeLeft / 60 / 60;
		int min = timeLeft / 60 % 60;
		int sec = timeLeft % 60;
		txtCountdown.text = string.Format ("{0:00}:{1:00}:{2:00}", hour, min, sec);
		// The claim-now price rounds the remaining time up to whole diamonds. For example, 90
		// seconds with timeFor1Diamond of 60 gives ceil(1.5), which is 2.
		txtClaimNowPrice.text = (""+Mathf.CeilToInt (timeLeft/(float)GameInformation.instance.timeFor1Diamond));
	}
	
	
	
	public void OnStartClicked ()
	{
		if (onStart != null) {
			onStart.Invoke(this);	
		}
	}
	
	public void OnClaimNowClicked ()
	{
		if (onClaimNow != null) {
			onClaimNow.Invoke(this);	
		}
	}
	
	public void OnClaimClicked ()
	{
		if (onClaim != null) {
			onClaim.Invoke(this);	
		}
	}
	
	public void OnUnlockClicked ()
	{
		if (onUnlock != null) {
			onUnlock.Invoke(this);	
		}
	}
	
	
	
	public void CalculateNotificationBadge ()
	{
		// Badges are computed only when both the feature and this land are unlocked. Hunting and
		// other statuses leave badges untouched.
		if (DataManager.Instance.treasureHuntData.isFeatureUnlocked () && data.isUnlocked) {
			int badgeRedNumber = 0;
			int badgeGreenNumber = 0;
			
			// A red badge is set while the tutorial has not been shown. Only the New branch uses
			// it.
			if (!DataManager.Instance.didShowTreasureHuntTutorial) {
				badgeRedNumber = 1;
			}
			
			if (data.status == TreasureLandData.Status.FinishHunting) {
				badgeGreenNumber = 1;
				
				// Old badges on the button are cleared first so repeated calls do not stack them.
				MainMenuScreenController.instance.noticeBadgeManager.HideAllBadgeOnPanel (btnClaim.transform as RectTransform);
				
				if (badgeGreenNumber > 0) {
					MainMenuScreenController.instance.noticeBadgeManager.ShowBadgeOnPanel (btnClaim.transform as RectTransform, NoticeBadgeType.Green, badgeGreenNumber, new Vector3 (13, 13, 0), NoticeBadgeManager.Size.Normal);
				}
			} else if (data.status == TreasureLandData.Status.New) {
				// The list is copied so that RemoveAll does not change DataManager's mount list. A
				// green badge means at least one summoned mount is not currently hunting.
				List<MountDetail> listMount = new List<MountDetail> (DataManager.Instance.mountData.listMountDetail);
				listMount.RemoveAll (delegate (MountDetail x) {
					return !x.hasSummoned;
				});
				listMount.RemoveAll (delegate (MountDetail x) {
					return DataManager.Instance.treasureHuntData.isQuadeviaHunting (x.mountType);
				});
				
				if (listMount.Count > 0) {
					badgeGreenNumber = 1;
				}
				
				MainMenuScreenController.instance.noticeBadgeManager.HideAllBadgeOnPanel (btnStart.transform as RectTransform);
				
				// Red takes precedence over green on the Start button.
				if (badgeRedNumber > 0) {
					MainMenuScreenController.instance.noticeBadgeManager.ShowBadgeOnPanel (btnStart.transform as RectTransform, NoticeBadgeType.Red, badgeRedNumber, new Vector3 (13, 13, 0), NoticeBadgeManager.Size.Normal);
				} else if (badgeGreenNumber > 0) {
					MainMenuScreenController.instance.noticeBadgeManager.ShowBadgeOnPanel (btnStart.transform as RectTransform, NoticeBadgeType.Green, badgeGreenNumber, new Vector3 (13, 13, 0), NoticeBadgeManager.Size.Normal);
				}
			}
		}
	}
}
