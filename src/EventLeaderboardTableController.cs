/*
 * Fetches, tidies and draws an event leaderboard in a ScrollViewOptimizer. LoadData fetches only
 * when nothing is cached, and the scroll view's refresh gesture refetches. The response handler
 * sorts by score, keeps one entry per player, renumbers ranks, adds the local player if absent,
 * and marks rank changes against the list saved in DataManager. RefreshUI draws only when
 * canDisplayLeaderboard, set by the parent after its tween, and didLoadLeaderboard are both true,
 * then scrolls to the player's row.
 */
using MonsterTrainer;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EventLeaderboardTableController : MonoBehaviour
{
	public System.Action<WSLeaderBoardItem> onRowClicked;
	public ScrollViewOptimizer scrollViewOptimizer;
	public Text txtNoInternet;

	/// <summary>
	/// The last response received; null means nothing has loaded yet or the parent cleared it to
	/// force a refetch.
	/// </summary>
	public WSEventLeaderboardResponse leaderboard;
	private DungeonEventData eventData;

	public GameObject myLoadingView;

	[HideInInspector]
	public bool canDisplayLeaderboard;

	public bool didLoadLeaderboard;

	private void Start()
	{
		scrollViewOptimizer.onRefreshTriggered = () => {
			RefreshLeaderboard();
		};
	}

	/// <summary>
	/// The stored list becomes the "old" list that HandleLoadLeaderboardResponse compares against
	/// to compute rank changes.
	/// </summary>
	public void SaveLeagueRankData()
	{
		if (leaderboard != null)
		{
			DataManager.Instance.leaderboardData.leaderboardDic[eventData.eventId] = leaderboard.leaderboard;
		}
	}
	public void LoadData(DungeonEventData eventData)
	{
		this.eventData = eventData;

		if (leaderboard == null)
		{
			// Invoke takes the method name as a string, so renaming LoadLeaderboard requires
			// updating this string too.
			Invoke("LoadLeaderboard", 0.01f);
		}
	}

	private void LoadLeaderboard()
	{
		// Empties the scroll view while the request is pending.
		scrollViewOptimizer.BeginUpdate(0);
		LoadingCanvas.Instance.Show();

		WebserviceHelper.Instance.LoadEventLeaderboard(eventData.eventId, HandleLoadLeaderboardResponse);
	}

	/// <summary>
	/// Unlike LoadLeaderboard, this shows no loading overlay and does not clear the rows.
	/// </summary>
	private void RefreshLeaderboard()
	{
		WebserviceHelper.Instance.LoadEventLeaderboard(eventData.eventId, HandleLoadLeaderboardResponse);
	}

	/// <summary>
	/// On failure the previous leaderboard is kept, but didLoadLeaderboard is still set. RefreshUI
	/// then shows the no-internet text only if no earlier data exists.
	/// </summary>
	private void HandleLoadLeaderboardResponse(bool isSuccess, WSError error, WSEventLeaderboardResponse leaderboard)
	{
		if (isSuccess)
		{
			this.leaderboard = leaderboard;

			if (leaderboard.leaderboard != null)
			{
				// Null entries are removed first because the sort comparer and the duplicate check
				// dereference every item.
				leaderboard.leaderboard.RemoveAll(x => x == null);
			}

			if (leaderboard.leaderboard != null && leaderboard.leaderboard.Count > 0)
			{
				// Sorts by score, highest first; equal scores go to the earlier updatedAtTime.
				// Example: 50 at t3, 50 at t1 and 70 become 70, 50 at t1, 50 at t3.
				leaderboard.leaderboard.Sort((a, b) => {
					int compareResult = b.score.CompareTo(a.score);
					if (compareResult == 0)
					{
						return a.updatedAtTime.CompareTo(b.updatedAtTime);
					}
					return compareResult;
				});

				List<WSLeaderBoardItem> newLeaderboard = new List<WSLeaderBoardItem>(leaderboard.leaderboard.Count);

				// Because the list is already sorted, the first entry kept for each playerId is
				// that player's best. The flag becomes true when the id is already in the new
				// list, and only then is the entry skipped.
				newLeaderboard.Add(leaderboard.leaderboard[0]);
				for (int i = 1; i < leaderboard.leaderboard.Count; i++)
                {
					bool isUnique = false;
					for (int j = 0; j < newLeaderboard.Count; ++j)
					{
						if (newLeaderboard[j].playerId == leaderboard.leaderboard[i].playerId)
						{
							isUnique = true;
							break;
						}
					}
					if (!isUnique)
					{
						newLeaderboard.Add(leaderboard.leaderboard[i]);
					}
				}

				leaderboard.leaderboard = newLeaderboard;
				
				bool isExist = false;
				//Update rank
				for (int i = 0; i < leaderboard.leaderboard.Count; i++)
				{
					var item = leaderboard.leaderboard[i];

					// Ranks are 1-based positions after duplicates are removed.
					item.rank = i + 1;

					if (item.isMe())
					{
						isExist = true;
					}
				}
				if (!isExist)
				{
					// A player missing from the server list gets a row at the end with rank
					// Count+1: with 20 entries, rank 21. Its level is set to 1.
					WSLeaderBoardItem bItem = new WSLeaderBoardItem();
					bItem.avatar = DataManager.Instance.playerData.avatarUrl;
					bItem.name = DataManager.Instance.playerData.name;
					bItem.playerId = DataManager.Instance.playerData.userId;
					bItem.level = 1;
					bItem.rank = leaderboard.leaderboard.Count + 1;
			

					leaderboard.leaderboard.Add(bItem);
				}

				if (eventData.eventId == null)
				{
					// Dictionary lookups throw on a null key, so a null id is replaced with an
					// empty string first.
					eventData.eventId = string.Empty;
				}
                List<WSLeaderBoardItem> oldLeaderboard = null;
                DataManager.Instance.leaderboardData.leaderboardDic.TryGetValue(eventData.eventId, out oldLeaderboard);


                if (oldLeaderboard != null)
                {
                    for (int i = 0; i < leaderboard.leaderboard.Count; i++)
                    {
                        var item2 = leaderboard.leaderboard[i];
                        WSLeaderBoardItem previousItem = oldLeaderboard.Find(x => x.playerId == item2.playerId);
                        if (previousItem == null)
                        {
                            continue;
                        }
                        if (item2.rank != previousItem.rank)
                        {
                            item2.isRankChanged = true;
                            // The change is new rank minus old rank, so moving from 5 to 3 gives
                            // -2.
                            item2.rankChangedValue = item2.rank - previousItem.rank;
                        }
                    }
                }
			}
		}

		didLoadLeaderboard = true;

		scrollViewOptimizer.FinishRefresh();
		// Coroutines cannot start on an inactive object. In that case the parent's Show starts
		// RefreshUI itself when the panel returns.
		if (gameObject.activeInHierarchy)
		{
			StartCoroutine(RefreshUI());
		}
		LoadingCanvas.Instance.Hide();
	}

	public IEnumerator RefreshUI()
	{
		if (canDisplayLeaderboard && didLoadLeaderboard)
		{
			if (leaderboard != null)
			{
				txtNoInternet.gameObject.SetActive(false);
				// Rebuilds the rows for the current count, then waits one frame before scrolling
				// so the new layout is in place.
				yield return StartCoroutine(scrollViewOptimizer.BeginUpdateRoutine(leaderboard.leaderboard != null ? leaderboard.leaderboard.Count : 0));
				yield return null;
				if (leaderboard.leaderboard != null && leaderboard.leaderboard.Count > 0)
				{ 
				ScrollToPlayerPosition();
				}
			}
			else
			{
				txtNoInternet.gameObject.SetActive(true);
			}
		}
		yield return null;
	}

	/// <summary>
	/// Called by the scroll view to bind a recycled row to the entry at index and forward its
	/// clicks to onRowClicked.
	/// </summary>
	public void OnScrollRectItemChange(RectTransform row, int index)
	{
		if (leaderboard == null)
		{
			return;
		}

		var control = row.GetComponent<LeaderboardRowController>();
		control.SetData(LeaderboardRowController.RowType.League, leaderboard.leaderboard[index]);
		control.onClick = (obj) => {
			if (onRowClicked != null)
			{
				this.onRowClicked(obj);
			}
		};

	}

	/// <summary>
	/// Centres the player's row if possible; if the player is not found, position stays 0. Example:
	/// 100 rows, viewport one tenth of the content, listSize 100, player at index 49. Then half =
	/// 5, end = 95, and scroll = 1 - (49.5 - 10 + 1.5) / 90 ≈ 0.544. Clamp01 keeps the result in
	/// Unity's range, where 1 is the top.
	/// </summary>
	private void ScrollToPlayerPosition()
	{

		float position = 0;

		for (int i = 0; i < leaderboard.leaderboard.Count; i++)
		{
			var item = leaderboard.leaderboard[i];
			if (item.isMe())
			{
				position = i + 0.5f;
				break;
			}
		}

		float h = scrollViewOptimizer.contentHeight;
		float visibleSpan = scrollViewOptimizer.scrollRect.transform.GetHeight() / h;

		//nomalized
		float half = visibleSpan * leaderboard.leaderboard.Count / 2;
		float padding = half;

		float end = scrollViewOptimizer.data.listSize - half;

		float scroll = 1.0f - ((position - padding * 2 + 1.5f) / (end - padding));

		scrollViewOptimizer.scrollRect.verticalNormalizedPosition = Mathf.Clamp01(scroll);
	}
}
