/*
 * Shows last week's leaderboard result in a global or a friend layout. Each Show overload
 * activates the panel, stores the result, fills the top rows and the player's row, and picks the
 * matching title and prize row. It then looks up the tier whose prize equals the result's prize,
 * filling that row or showing the no-reward row instead, and plays the show tween. Closing tweens
 * out, deactivates, then calls onBack.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MonsterTrainer;

public class EndlessModeWeeklyResultController : MonoBehaviour {

	public Action onBack;
	public List<EndlessModeRankUpRowController> top3Rows;
	public EndlessModeRankUpRowController myRow;

	[Header("Global Or Friend")]
	public GameObject titleGlobal;
	public GameObject titleFriend;
	public EndlessModeWeeklyGlobalPrizeRowController globalPrizeRow;
	public EndlessModeWeeklyFriendPrizeRowController friendPrizeRow;
	public GameObject noRewardRow;
	public GameObject rewardTip;

	[Header("Show/Hide Anim")]
	public RectTransform panelContents;
	public UnityEngine.UI.Image imageBackground;
	public Button buttonBack;

	/// <summary>
	/// This is the shared base of both result kinds. UpdateRankData reads top3 and me from it, so
	/// it must be set before that call.
	/// </summary>
	private WSLastWeekResult lastWeekResult;

	public void Show(WSLastWeekResultGlobal lastWeekResult) {
		gameObject.SetActive(true);
		if (GoogleAnalyticsV4.instance != null) {
			GoogleAnalyticsV4.instance.LogScreen("LeaderboardWeeklyResult");
		}

		this.lastWeekResult = lastWeekResult;

		UpdateRankData();

		titleGlobal.SetActive(true);
		titleFriend.SetActive(false);
		globalPrizeRow.gameObject.SetActive(true);
		friendPrizeRow.gameObject.SetActive(false);
		// Find returns null when no tier carries the result's prize, and that selects the
		// no-reward layout with the tip hidden.
		GlobalPrizeInfo info = GameInformation.instance.endlessModeInfo.globalPrizeInfo.prizeInfos.Find(x => x.prize == lastWeekResult.prize);
		if (info != null) {
			// false leaves the current-tier marker off in this summary.
			globalPrizeRow.SetData(info, false);
			noRewardRow.SetActive(false);
			rewardTip.SetActive(true);
		} else {
			globalPrizeRow.gameObject.SetActive(false);
			noRewardRow.SetActive(true);
			rewardTip.SetActive(false);
		}

		StartCoroutine(CommonTweenFunction.Show(this, panelContents, imageBackground, buttonBack));
	}

	public void Show(WSLastWeekResultFriend lastWeekResult) {
		gameObject.SetActive(true);

		this.lastWeekResult = lastWeekResult;

		UpdateRankData();

		titleGlobal.SetActive(false);
		titleFriend.SetActive(true);
		globalPrizeRow.gameObject.SetActive(false);
		friendPrizeRow.gameObject.SetActive(true);
		// Same lookup as the global overload but against friend tiers. Unlike the global overload,
		// this one logs no analytics screen.
		FriendPrizeInfo info = GameInformation.instance.endlessModeInfo.friendPrizeInfo.prizeInfos.Find(x => x.prize == lastWeekResult.prize);
		if (info != null) {
			friendPrizeRow.SetData(info, false);
			noRewardRow.SetActive(false);
			rewardTip.SetActive(true);
		} else {
			friendPrizeRow.gameObject.SetActive(false);
			noRewardRow.SetActive(true);
			rewardTip.SetActive(false);
		}

		StartCoroutine(CommonTweenFunction.Show(this, panelContents, imageBackground, buttonBack));
	}

	private void UpdateRankData() {
		// Rows past the result's top3 count are hidden; for example, 2 entries hides the third
		// row. Nothing here reactivates a row, so it must already be active to appear.
		for (int i = 0; i < top3Rows.Count; i++) {
			if (i < lastWeekResult.top3.Count) {
				top3Rows[i].SetData(lastWeekResult.top3[i]);
			} else {
				top3Rows[i].gameObject.SetActive(false);
			}
		}
		myRow.SetData(lastWeekResult.me);
	}

	public void OnButtonCloseClicked() {
		StartCoroutine(CommonTweenFunction.Hide(this, panelContents, imageBackground, buttonBack, () => {
			// Unlike the prize panels, this deactivates first and then calls onBack.
			gameObject.SetActive(false);
			if (onBack != null) {
				onBack();
			}
		}));
	}

}
