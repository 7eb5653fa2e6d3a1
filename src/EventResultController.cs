/*
 * Shows the outcome of a finished event: its name, up to three top rows, the player's own row, and
 * either the prize won or a no-reward row. It also clears the saved leaderboard for that event and
 * tweens the panel in. Closing removes the back-key handler, hides the panel, then calls onBack.
 */
using MonsterTrainer;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EventResultController : MonoBehaviour
{
	public System.Action onBack;

	public Text txtName;

	public List<EndlessModeRankUpRowController> top3Rows;

	public EndlessModeRankUpRowController myRow;

	public EventPrizeRowController prizeRow;
	public GameObject noRewardRow;

	public GameObject rewardTip;

	private WSLastWeekResult lastWeekResult;


	[Header("Show/Hide Anim")]
	public RectTransform panelContents;
	public Image imageBackground;
	public Button buttonBack;
	public void Show(WSEventResult lastWeekResult)
	{
		gameObject.SetActive(true);

		PressBackKeyController.instance.RegisterNewCallback(OnButtonCloseClicked);

		if (GoogleAnalyticsV4.instance != null)
		{
			GoogleAnalyticsV4.instance.LogScreen("LeaderboardWeeklyResult");
		}

		this.lastWeekResult = lastWeekResult;
		txtName.text = lastWeekResult.name;

		UpdateRankData();

		// The prize display info comes from GameInformation, matched on the result's prize key; no
		// match shows the no-reward row and hides the tip.
		EventPrizeInfo rewardInfo = GameInformation.instance.eventInfo.eventPrizeInfo.prizeInfos.Find(x => x.prize == lastWeekResult.prize);
		if (rewardInfo != null)
		{
			prizeRow.SetData(rewardInfo, lastWeekResult.prizeInfo, false);
			prizeRow.gameObject.SetActive(true);
			noRewardRow.SetActive(false);
			rewardTip.SetActive(true);
		}
		else
		{
			prizeRow.gameObject.SetActive(false);
			noRewardRow.SetActive(true);
			rewardTip.SetActive(false);
		}

		// With the saved list set to null, the next leaderboard load for this event finds no old
		// list and marks no rank changes.
		DataManager.Instance.leaderboardData.leaderboardDic[lastWeekResult.eventId] = null;

		StartCoroutine(CommonTweenFunction.Show(this, panelContents, imageBackground, buttonBack));
	}

	private void UpdateRankData()
	{
		// Rows beyond the number of top entries are hidden.
		for (int i = 0; i < top3Rows.Count; i++)
		{
			if (i < lastWeekResult.top3.Count)
			{
				top3Rows[i].SetData(lastWeekResult.top3[i]);
			}
			else
			{
				top3Rows[i].gameObject.SetActive(false);
			}
		}

		myRow.SetData(lastWeekResult.me);
	}

	public void OnButtonCloseClicked()
	{
		PressBackKeyController.instance.RemoveCurrentCallback();
		StartCoroutine(CommonTweenFunction.Hide(this, panelContents, imageBackground, buttonBack, () => {
			gameObject.SetActive(false);

			if (this.onBack != null)
			{
				this.onBack.Invoke();
			}
		}));
	}

}
