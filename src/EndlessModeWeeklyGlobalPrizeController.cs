/*
 * Shows the global-prize tiers of the weekly endless-mode leaderboard and marks the tier the
 * player's rank and score earn. ShowGlobal chooses that tier, stores it in currentPrize, activates
 * the panel and plays the show tween. OnEnable schedules ScrollToPlayerPosition after 0.2 seconds
 * to centre the chosen tier. ScrollViewOptimizer is started in Start with the tier count and calls
 * OnScrollRectItemChange per bound row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MonsterTrainer;
using I2.Loc;

public class EndlessModeWeeklyGlobalPrizeController : MonoBehaviour {

	public Action onBack;
	public ScrollViewOptimizer scrollViewOptimizer;

	[Header("Show/Hide Anim")]
	public RectTransform panelContents;
	public UnityEngine.UI.Image imageBackground;
	public Button buttonBack;

	/// <summary>
	/// None means no tier matched. Both ShowGlobal and EndlessModeWeeklyPrizeController write this
	/// value before the panel becomes active.
	/// </summary>
	public GlobalPrize currentPrize = GlobalPrize.None;

	private LeaderboardGlobalPrizeInfo info {
		get {
			return GameInformation.instance.endlessModeInfo.globalPrizeInfo;
		}
	}

	void Start () {
		scrollViewOptimizer.BeginUpdate(info.prizeInfos.Count);
	}

	void OnEnable () {
		// currentPrize must already hold the chosen tier when the panel is enabled, because this
		// delayed scroll reads it.
		Invoke("ScrollToPlayerPosition", 0.2f);
	}

	public void ShowGlobal(int absoluteRank, float percentageRank, int score) {
		PressBackKeyController.instance.RegisterNewCallback(OnButtonCloseClicked);
		if (GoogleAnalyticsV4.instance != null) {
			GoogleAnalyticsV4.instance.LogScreen("LeaderboardGlobalPrize");
		}

		GlobalPrize prize = GlobalPrize.None;
		List<GlobalPrizeInfo> list = GameInformation.instance.endlessModeInfo.globalPrizeInfo.prizeInfos;
		for(int i = 0; i < list.Count; i++) {
			GlobalPrizeInfo p = list[i];
			bool isFound = true;
			// A threshold of 0 or less switches a rank check off, and a lower rank number is
			// better. Example: with tier (absoluteRank 10) first and tier (percentageRank 5,
			// minimumScore 100) second, a player ranked 50th, in the top 3% and with 200 points
			// fails the first tier and gets the second.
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
		currentPrize = prize;

		gameObject.SetActive(true);
		StartCoroutine(CommonTweenFunction.Show(this, panelContents, imageBackground, buttonBack));
	}

	/// <summary>
	/// The highlight is set on every bind, so a reused row drops the marker of its previous index.
	/// </summary>
	public void OnScrollRectItemChange(RectTransform row, int index) {
		EndlessModeWeeklyGlobalPrizeRowController rowCtrl = row.GetComponent<EndlessModeWeeklyGlobalPrizeRowController>();
		if (currentPrize == info.prizeInfos[index].prize) {
			rowCtrl.SetData(info.prizeInfos[index], true);
		} else {
			rowCtrl.SetData(info.prizeInfos[index], false);
		}
	}

	private void ScrollToPlayerPosition() {
		// This uses the row centre (i + 0.5), or 0 when no tier carries currentPrize.
		float nearestFriendIndex = 0;
		for (int i = 0; i < info.prizeInfos.Count; i++) {
			if (info.prizeInfos[i].prize == currentPrize) {
				nearestFriendIndex = i + 0.5f;
				break;
			}
		}

		float spacing = scrollViewOptimizer.spacing;
		float contentHeight = scrollViewOptimizer.contentHeight;
		float viewportHeight = scrollViewOptimizer.scrollRect.transform.GetHeight() / contentHeight;
		int rowCount = info.prizeInfos.Count;
		float visibleHeight = ((viewportHeight * rowCount) / 2f);
		float topOrRight = visibleHeight;
		float bottomOrLeft = scrollViewOptimizer.data.listSize - visibleHeight;
		// Example: the viewport is half the content and there are 4 rows with listSize 4. Then
		// topOrRight is 1 and bottomOrLeft is 3, and tier 1 gives 1 - (1.5 - 2 + 1.5) / 2 = 0.5.
		// The result is clamped to the 0 to 1 range of verticalNormalizedPosition.
		float position = 1 - (nearestFriendIndex - (topOrRight * 2) + 1.5f) / (bottomOrLeft - topOrRight);
		if (GameSetting.gameMode == GameSetting.GameMode.test) {
			Debug.Log("Position:" + position);
			Debug.Log("Height:" + scrollViewOptimizer.scrollRect.content.transform.GetHeight());
		}
		scrollViewOptimizer.scrollRect.verticalNormalizedPosition = Mathf.Clamp01(position);
	}

	public void OnButtonCloseClicked() {
		// This removes the callback registered in ShowGlobal before the hide tween. onBack fires
		// before deactivation.
		PressBackKeyController.instance.RemoveCurrentCallback();
		StartCoroutine(CommonTweenFunction.Hide(this, panelContents, imageBackground, buttonBack, () => {
			if (onBack != null) {
				onBack();
			}
			gameObject.SetActive(false);
		}));
	}

}
