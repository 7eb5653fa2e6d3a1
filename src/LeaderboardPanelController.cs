/*
 * Loads the weekly leaderboard, puts it in order and shows it in a recycled scroll list. LoadData
 * reuses the cached response or schedules LoadLeaderboard, and pull-to-refresh calls
 * RefreshLeaderboard. Every response goes through HandleLoadLeaderboardResponse. A successful one
 * is sorted, cut to one entry per player, ranked, given the player's own row if missing, and
 * compared with the saved top100 for rank changes. Then onLeaderboardLoaded fires and RefreshUI
 * fills the list once per load, with OnScrollRectItemChange binding each recycled row.
 * SaveLeagueRankData stores the current list as the baseline for the next comparison.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BestHTTP;
using I2.Loc;
using MonsterTrainer;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardPanelController : MonoBehaviour
{
	public Action<WSLeaderBoardItem> onRowClicked;
	public Action<WSLeaderboardResponse> onLeaderboardLoaded;


	public ScrollViewOptimizer scrollViewOptimizer;
	public LeaderboardRowController rowPrefab;
	public RectTransform rowContainer;
	public ClockController clock;
	public Text txtTimeLeft;
	public Text txtNoInternet;

	/// <summary>
	/// cached leader board
	/// </summary>
	/// <value>The leaderboard.</value>
	public WSLeaderboardResponse leaderboard;
	/// <summary>
	/// The request in flight, kept so it can be aborted on destroy and cleared once a successful
	/// response arrives.
	/// </summary>
	private HTTPRequest leaderboardRequest;
	[HideInInspector]
	public bool canDisplayLeaderboard;
	/// <summary>
	/// Static, so every panel shares one end date and it outlives this object; it is set only from
	/// responses not loaded from cache.
	/// </summary>
	private static DateTime weeklyLeaderboardEndDate;
	public bool didLoadLeaderboard = false;
	public bool didRefreshUI = false;
	public GameObject myLoadingView;
	public GameObject myLoadingIndicator;

	void Start()
	{
		// Pull-to-refresh sends the request directly, without LoadLeaderboard's loading view.
		scrollViewOptimizer.onRefreshTriggered = RefreshLeaderboard;
	}

	void OnDestroy()
	{
		ClearLoadLeaderboardRequest();
	}

	public void SaveLeagueRankData()
	{
		if (leaderboard != null)
		{
			DataManager.Instance.leaderboardData.top100 = leaderboard.leaderboard;
		}
	}

	public void ClearLoadLeaderboardRequest()
	{
		if (leaderboardRequest != null)
		{
			// The callback is removed as well as aborting, so a late response cannot reach this
			// destroyed panel.
			leaderboardRequest.Abort();
			leaderboardRequest.Callback = null;
			leaderboardRequest = null;
		}
	}

	public void LoadData()
	{
		if (leaderboard == null)
		{
			didLoadLeaderboard = false;
			// Invoke looks the method up by its name string, so renaming LoadLeaderboard breaks
			// this call without a compile error.
			Invoke("LoadLeaderboard", 0.01f);
		} else
		{
			if (onLeaderboardLoaded != null)
			{
				onLeaderboardLoaded(leaderboard);
			}
		}
	}

	void LoadLeaderboard()
	{
        scrollViewOptimizer.BeginUpdate(0);
		// The loading view always shows, but its indicator appears only for guest players.
		if (DataManager.Instance.playerData.isGuest) {
			myLoadingIndicator.SetActive (true);
		} else {
			myLoadingIndicator.SetActive (false);
		}
		myLoadingView.SetActive(true);
		leaderboardRequest = WebserviceHelper.Instance.LoadLeaderboard(HandleLoadLeaderboardResponse);
	}

	public void RefreshLeaderboard()
	{
		leaderboardRequest = WebserviceHelper.Instance.LoadLeaderboard(HandleLoadLeaderboardResponse);
	}

	public void HandleLoadLeaderboardResponse(bool isSuccess, WSError error, WSLeaderboardResponse leaderboard)
	{
		// On failure this.leaderboard keeps its previous value, possibly null. The UI still
		// refreshes, and RefreshUI then shows the no-internet text.
		if (isSuccess)
		{
			this.leaderboard = leaderboard;
			leaderboardRequest = null;

			if (!leaderboard.isLoadedFromCache)
			{
				DateTime now = DateTime.Now;
				weeklyLeaderboardEndDate = now.AddSeconds(leaderboard.timeLeft);
			}
			if (leaderboard.leaderboard != null)
			{ // has data
				// Null entries are removed before sorting so the comparer never reads a null item.
				leaderboard.leaderboard.RemoveAll(x => { return x == null; });
			}
			if (leaderboard.leaderboard != null && leaderboard.leaderboard.Count > 0)
			{
				// Higher score first; on equal scores the earlier updatedAtTime comes first.
				// Scores 100 at t5, 100 at t3 and 90 sort as t3, t5, 90.
				leaderboard.leaderboard.Sort(delegate(WSLeaderBoardItem a, WSLeaderBoardItem b)
				{
					int compareResult = b.score.CompareTo(a.score);
					if (compareResult == 0)
					{
						return a.updatedAtTime.CompareTo(b.updatedAtTime);
					}
					return compareResult;
				});
				// Keeps the first entry for each playerId; since the list is already sorted, that
				// is each player's best placed entry.
				List<WSLeaderBoardItem> list = new List<WSLeaderBoardItem>(leaderboard.leaderboard.Count);
				list.Add(leaderboard.leaderboard[0]);
				for (int i = 1; i < leaderboard.leaderboard.Count; i++)
				{
					bool isExist = false;
					for (int j = 0; j < list.Count; j++)
					{
						if (list[j].playerId == leaderboard.leaderboard[i].playerId)
						{
							isExist = true;
							break;
						}
					}
					if (!isExist) list.Add(leaderboard.leaderboard[i]);
				}
				leaderboard.leaderboard = list;
				bool hasMyScore = false;
				for (int i = 0; i < leaderboard.leaderboard.Count; i++)
				{
					var rankItem = leaderboard.leaderboard[i];
					// Ranks are 1-based positions after removing duplicates.
					rankItem.rank = i + 1;
					if (rankItem.isMe())
					{
						hasMyScore = true;
					}
				}
				// When the player is absent, a placeholder with no score is appended just below
				// everyone; with 100 entries it gets rank 101.
				if (!hasMyScore)
				{
					WSLeaderBoardItem newItem = new WSLeaderBoardItem();
					newItem.avatar = DataManager.Instance.playerData.avatarUrl;
					newItem.name = DataManager.Instance.playerData.name;
					newItem.playerId = DataManager.Instance.playerData.userId;
					newItem.level = 1;
					newItem.rank = leaderboard.leaderboard.Count + 1;
					leaderboard.leaderboard.Add(newItem);
				}
				//check ranking changes
				List<WSLeaderBoardItem> oldLeaderBoard = DataManager.Instance.leaderboardData.top100;
				// rankChangedValue is new rank minus saved rank, so moving from 5 to 3 gives -2.
				// Players missing from the saved list get no change flag.
				if (oldLeaderBoard != null)
				{
					for (int i = 0; i < leaderboard.leaderboard.Count; i++)
					{
						WSLeaderBoardItem item = leaderboard.leaderboard[i];
						WSLeaderBoardItem lastItem = oldLeaderBoard.Find(x => x.playerId == item.playerId);
						if (lastItem == null) continue;
						if (item.rank != lastItem.rank)
						{
							item.isRankChanged = true;
							item.rankChangedValue = item.rank - lastItem.rank;
						}
					}
				}
			}
		}
		// Set even on failure, so RefreshUI can show the no-internet state.
		didLoadLeaderboard = true;
		if (onLeaderboardLoaded != null)
		{
			onLeaderboardLoaded(leaderboard);
		}

		scrollViewOptimizer.FinishRefresh();
		// Reset so RefreshUI redraws for this response; the coroutine only starts while the panel
		// is active in the hierarchy.
		didRefreshUI = false;
        if (gameObject.activeInHierarchy) StartCoroutine (RefreshUI ());
		myLoadingView.SetActive(false);
	}

	public IEnumerator RefreshUI()
	{
		// Does nothing until canDisplayLeaderboard is set and a load has finished, and it draws
		// only once per load.
		if (!didRefreshUI && canDisplayLeaderboard && didLoadLeaderboard)
		{
			if (leaderboard != null)
			{
				txtNoInternet.gameObject.SetActive(false);
				clock.gameObject.SetActive(true);
                // Waits for the optimizer to rebuild and one more frame, so contentHeight is
                // current before ScrollToPlayerPosition reads it.
                yield return StartCoroutine(scrollViewOptimizer.BeginUpdateRoutine(leaderboard.leaderboard != null ? leaderboard.leaderboard.Count : 0));
				yield return null;
				if (leaderboard.leaderboard != null && leaderboard.leaderboard.Count > 0)
				{
					ScrollToPlayerPosition();
				}

				didRefreshUI = true;
			} else
			{
				txtNoInternet.gameObject.SetActive(true);
				txtTimeLeft.text = string.Empty;
				clock.gameObject.SetActive(false);
			}
		}
		yield return null;
	}

	public IEnumerator CountdownTimeLeft()
	{
		if (leaderboard == null)
		{
			txtTimeLeft.text = string.Empty;
			clock.gameObject.SetActive(false);
			yield break;
		}
		clock.gameObject.SetActive(true);
		while (true)
		{
			// Time left is worked out again each second from the shared end date. Once it reaches
			// zero the loop ends and the prize-processing text replaces the countdown.
			TimeSpan time = weeklyLeaderboardEndDate.Subtract(DateTime.Now);
			if (time > TimeSpan.Zero)
			{
				txtTimeLeft.text = string.Format(LocalizationManager.GetTermTranslation("UI/timeCountdown"), time.Days, time.Hours, time.Minutes, time.Seconds);
				clock.Tick();
			} else
			{
				break;
			}
			yield return Yielders.Get(1.0f);
		}
		txtTimeLeft.text = LocalizationManager.GetTermTranslation("Leaderboard/ProcessingPrize");
	}

	public void OnScrollRectItemChange(RectTransform row, int index)
	{
        if (leaderboard == null) return;
		LeaderboardRowController scroll = row.GetComponent<LeaderboardRowController>();
		// index points into leaderboard.leaderboard. The click delegate is replaced on every bind,
		// so a recycled row never keeps a handler from its earlier data.
		scroll.SetData(LeaderboardRowController.RowType.League, leaderboard.leaderboard[index]);
		scroll.onClick = delegate (WSLeaderBoardItem obj)
		{
			if (onRowClicked != null)
			{
				onRowClicked(obj);
			}
		};
	}

	private void ScrollToPlayerPosition()
	{
		// Centre of the player's row (index + 0.5), or 0 if the player is not listed.
		float position = 0f;
		for (int i = 0; i < leaderboard.leaderboard.Count; ++i)
		{
			if (leaderboard.leaderboard[i].isMe())
			{
				position = i + 0.5f;
				break;
			}
		}
		float contentHeight = scrollViewOptimizer.contentHeight;
		// With a 500-high viewport, 5000-high content and 100 rows: ratio 0.1, totalCellsInScreen
		// 5, bottomCells 95 when listSize is 100. A player at index 49 gives position 49.5, so
		// value = 1 - (49.5 - 10 + 1.5) / 90 ≈ 0.54. Clamp01 keeps it between the bottom (0) and
		// the top (1).
		float scrollOneCellPercent = scrollViewOptimizer.scrollRect.transform.GetHeight() / contentHeight;
		float totalCellsInScreen = scrollOneCellPercent * leaderboard.leaderboard.Count / 2;

		float topCells = totalCellsInScreen;
		float bottomCells = scrollViewOptimizer.data.listSize - totalCellsInScreen;
		float value = 1f - (position - topCells * 2 + 1.5f) / (bottomCells - topCells);
		scrollViewOptimizer.scrollRect.verticalNormalizedPosition = Mathf.Clamp01(value);
	}
}
