/*
 * Shows the run's score and gold and, during play, the next leaderboard player the local player
 * still has to pass. Start reads the shared collectionInfo from GamePlayManager, fills both texts
 * and builds a ranked list of players listed above the local player. It then starts a coroutine
 * that each frame hands the next higher-scoring player to passUserController, or ends it once none
 * remain.
 */
using MonsterTrainer;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CollectInfoController : MonoBehaviour
{
	public CanvasGroup myCanvasGroup;
	public Text scoreInfo;
	public Text goldInfo;

	public PassUserController passUserController;

	private CollectionInfo collectInfo;

	List<WSLeaderBoardItem> needToPassPlayers;
	WSLeaderBoardItem currentNeedToPassPlayer;

	private void Start()
	{
		collectInfo = GamePlayManager.instance.collectionInfo;

		RefreshScoreInfoPanel();
		RefreshGoldInfoPanel();

		SetUpPassPlayer();
	}

	public void Show(bool _setNow = true)
	{
		if (!gameObject.activeSelf)
		{
			return;
		}

		if (_setNow)
		{
			myCanvasGroup.alpha = 1f;
		}
		else
		{
			LeanTween.value(gameObject, myCanvasGroup.alpha, 1f, GamePlayManager.timeToShowOrHidePanel).setOnUpdate((float _value) =>
			{
				myCanvasGroup.alpha = _value;
			});
		}
	}

	public void Hide(bool _setNow = true)
	{
		if (!gameObject.activeSelf)
		{
			return;
		}

		if (_setNow)
		{
			myCanvasGroup.alpha = 0f;
		}
		else
		{
			LeanTween.value(gameObject, myCanvasGroup.alpha, 0f, GamePlayManager.timeToShowOrHidePanel).setOnUpdate((float _value) =>
			{
				myCanvasGroup.alpha = _value;
			});
		}
	}

	void SetUpPassPlayer()
	{
		needToPassPlayers = new List<WSLeaderBoardItem>();
		List<WSLeaderBoardItem> temp = new List<WSLeaderBoardItem>();
		// In a dungeon event only that event's leaderboard is used; otherwise entries from top100
		// and top100Friend are combined. Each list is read only up to the local player's own
		// entry, so only players ranked above them are kept.
		if (GamePlayManager.instance.isPlayingDungeonEvent)
		{
			DungeonEventData currentDungeonEventData = DataManager.Instance.currentDungeonEventData;
			if (currentDungeonEventData != null && DataManager.Instance.leaderboardData.leaderboardDic.ContainsKey(currentDungeonEventData.eventId))
			{
				List<WSLeaderBoardItem> currentLeaderboard = DataManager.Instance.leaderboardData.leaderboardDic[currentDungeonEventData.eventId];
				if (currentLeaderboard != null)
				{
					for (int i = 0; i < currentLeaderboard.Count; i++)
					{
						if (currentLeaderboard[i].isMe())
						{
							break;
						}
						else
						{
							temp.Add(currentLeaderboard[i]);
						}
					}
				}
			}
		}
		else
		{
			//add top 100
			if (DataManager.Instance.leaderboardData.top100 != null)
			{
				for (int i = 0; i < DataManager.Instance.leaderboardData.top100.Count; i++)
				{
					if (DataManager.Instance.leaderboardData.top100[i].isMe())
					{
						break;
					}
					else
					{
						temp.Add(DataManager.Instance.leaderboardData.top100[i]);
					}
				}
			}

			//add friend
			if (DataManager.Instance.leaderboardData.top100Friend != null)
			{
				for (int i = 0; i < DataManager.Instance.leaderboardData.top100Friend.Count; i++)
				{
					if (DataManager.Instance.leaderboardData.top100Friend[i].isMe())
					{
						break;
					}
					else
					{
						temp.Add(DataManager.Instance.leaderboardData.top100Friend[i]);
					}
				}
			}
		}

		if (temp.Count > 0)
		{
			//sort  
			temp.Sort((WSLeaderBoardItem a, WSLeaderBoardItem b) =>
			{
				// Orders by score descending and breaks ties by putting the later updatedAtTime
				// first.
				int result = b.score.CompareTo(a.score);
				if (result == 0)
				{
					return b.updatedAtTime.CompareTo(a.updatedAtTime);
				}
				return result;
			});

			//add non duplicate
			List<WSLeaderBoardItem> needToPassPlayersTemp = new List<WSLeaderBoardItem>(temp.Count);
			// Keeps the first entry per playerId, so a player in both lists appears once. For
			// example, top100 A 500, B 400 and friends B 400, C 450 sort to A, C, B, B and end as
			// A, C, B.
			needToPassPlayersTemp.Add(temp[0]);
			for (int i = 1; i < temp.Count; i++)
			{
				bool check = false;
				for (int j = 0; j < needToPassPlayersTemp.Count; j++)
				{
					if (needToPassPlayersTemp[j].playerId == temp[i].playerId)
					{
						check = true;
						break;
					}
				}
				if (!check)
				{
					needToPassPlayersTemp.Add(temp[i]);
				}
			}
			needToPassPlayers = needToPassPlayersTemp;
		}

		StartCoroutine(CheckAndShowNextNeedToPassPlayer());
	}

	System.Collections.IEnumerator CheckAndShowNextNeedToPassPlayer()
	{
		while (true)
		{
			int score = (int)collectInfo.score;
			// A tie counts as passed, so a new target is chosen once the score reaches the current
			// one.
			if (currentNeedToPassPlayer == null || currentNeedToPassPlayer.score <= score)
			{
				currentNeedToPassPlayer = null;
				// Walks from the lowest score upward, discarding everyone already at or below the
				// score and taking the first higher one. With list A 500, C 450, B 400 and score
				// 420, B is dropped, C becomes the target and only A remains.
				for (int i = needToPassPlayers.Count - 1; i >= 0; i--)
				{
					if (needToPassPlayers[i].score > score)
					{
						currentNeedToPassPlayer = needToPassPlayers[i];
						needToPassPlayers.RemoveAt(i);
						break;
					}
					else
					{
						needToPassPlayers.RemoveAt(i);
					}
				}

				if (currentNeedToPassPlayer == null)
				{
					// Waits for passUserController.DoEnd when nobody higher is left; the loop then
					// breaks below.
					yield return passUserController.DoEnd();
				}
				else
				{
					yield return passUserController.DoShow(currentNeedToPassPlayer.name, currentNeedToPassPlayer.score.ToString(), currentNeedToPassPlayer.avatar);
				}
			}

			if (needToPassPlayers.Count == 0 && currentNeedToPassPlayer == null)
			{
				break;
			}
			else
			{
				yield return null;
			}
		}
	}

	public void RefreshScoreInfoPanel()
	{
		scoreInfo.text = collectInfo.score.ToString();
	}
	public void RefreshGoldInfoPanel()
	{
		goldInfo.text = collectInfo.gold.ToString();
	}
}
