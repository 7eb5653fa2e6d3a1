/*
 * Shows an event's prize board and highlights the prize the player's rank and score currently
 * earn. ShowGlobal stores the rank data, fetches the prize list only when the event id differs
 * from the last one shown, and tweens in. The fetch and the tween can finish in either order, so
 * RefreshData runs after both and acts only once both flags are set. It picks the highlighted
 * prize, rebuilds the rows and scrolls to that prize after a short delay.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MonsterTrainer;
public class EventPrizesController : MonoBehaviour
{
	public System.Action onBack;

	public ScrollViewOptimizer scrollViewOptimizer;

	public Text txtTitle;

	/// <summary>
	/// Index into prizes of the highlighted prize; -1 means none qualifies.
	/// </summary>
	public int currentPrize = -1;

	//============Tween

    [Header("Show/Hide Anim")]
	public RectTransform panelContents;
	public Image imageBackground;
	public Button buttonBack;

	private List<DungeonEventPrize> prizes;

	private string eventId;
	private string eventName;
	private int absoluteRank;
	private float percentageRank;
	private int score;
	/// <summary>
	/// didAppeared and didLoadLeaderboard gate RefreshData.
	/// </summary>
	private bool didAppeared;

	private bool didLoadLeaderboard;

	private EventInfo info
	{
		get{
			return GameInformation.instance.eventInfo;
		}
	}

	private void Start()
	{
		scrollViewOptimizer.BeginUpdate(0);
	}

	private void OnEnable()
	{
	}

	public void ShowGlobal(string eventId, string eventName, int absoluteRank, float percentageRank, int score)
	{
		PressBackKeyController.instance.RegisterNewCallback(OnButtonCloseClicked);

		if (GoogleAnalyticsV4.instance != null)
		{
			GoogleAnalyticsV4.instance.LogScreen("EventPrizeBoard");
		}

		// Reopening the same event reuses the loaded prizes and leaves didLoadLeaderboard as it
		// was.
		string lastEventId = this.eventId;

		this.eventId = eventId;
		this.eventName = eventName;
		this.absoluteRank = absoluteRank;
		this.percentageRank = percentageRank;
		this.score = score;

		txtTitle.text = eventName;
		if (lastEventId != eventId)
		{
			LoadDungeonEventPrize();
		}

		gameObject.SetActive(true);
		StartCoroutine(CommonTweenFunction.Show(this, panelContents, imageBackground, buttonBack, () => {
			didAppeared = true;
			RefreshData();
		}));
	}

	private void LoadDungeonEventPrize()
	{
		didLoadLeaderboard = false;
		LoadingCanvas.Instance.Show();

		WebserviceHelper.Instance.LoadDungeonEventPrize(eventId, (success, error, response) => {
			LoadingCanvas.Instance.Hide();
			didLoadLeaderboard = true;
			if (success)
			{
				this.prizes = response.prizeBoard;
				RefreshData();
			}
			else
			{
				this.prizes = null;
				// Clearing eventId on failure makes the next ShowGlobal for the same event fetch
				// again.
				this.eventId = null;
				scrollViewOptimizer.BeginUpdate(0);
			}
		});
	}

	/// <summary>
	/// Picks the first prize, in list order, whose limits the player meets. The rank limits apply
	/// only when above zero; the minimum score always applies. Example: a prize with absoluteRank
	/// 10, percentageRank 0 and minimumScore 100 fits rank 7 with 150 points but not rank 12. With
	/// the unranked defaults of 999999 and 999, any positive rank limit fails.
	/// </summary>
	public void RefreshData()
	{
		if (!didLoadLeaderboard || !didAppeared)
		{
			return;
		}
		int prizeIndex = -1;

		//Compare Rank to our rank
		for (int i = 0; prizes != null && i < prizes.Count; i++)
		{
			DungeonEventPrize prize = prizes[i];

			bool isOk = true;
			if (prize.absoluteRank > 0 && absoluteRank > prize.absoluteRank)
			{
				isOk = false;
			}

			if (prize.percentageRank > 0 && percentageRank > prize.percentageRank)
			{
				isOk = false;
			}

			if (score < prize.minimumScore)
			{
				isOk = false;
			}

			if (isOk)
			{
				prizeIndex = i;
				break;
			}
		}

		currentPrize = prizeIndex;
		
		if (prizes != null)
		{
			scrollViewOptimizer.BeginUpdate(prizes.Count);
		}

		// The delay gives the scroll view time to lay out the rows before their heights are read.
		Invoke("ScrollToPlayerPosition", 0.2f);
	}

	public void OnScrollRectItemChange(RectTransform row, int index)
	{
		var control = row.GetComponent<EventPrizeRowController>();
        DungeonEventPrize prize = prizes[index];
        // Display info is matched on the prize key; List.Find returns null when no entry matches.
        EventPrizeInfo eventRewardInfo = info.eventPrizeInfo.prizeInfos.Find(x => x.prize == prize.prize);
        bool highLight = currentPrize == index;
		control.SetData(eventRewardInfo, prize, highLight);
	}

	/// <summary>
	/// Uses the same centring formula as the leaderboard table. When currentPrize is -1, position
	/// stays 0.
	/// </summary>
	private void ScrollToPlayerPosition()
	{
		if (prizes == null)
		{
			return;
		}
		float position = 0;

		for (int i = 0; i < prizes.Count; i++)
		{
			if (i == currentPrize)
			{
				position = i + 0.5f;
				break;
			}
		}
		float padding = scrollViewOptimizer.spacing;
		float h = scrollViewOptimizer.contentHeight;
		float visibleSpan = scrollViewOptimizer.scrollRect.transform.GetHeight() / h;

		float half = visibleSpan * prizes.Count / 2;
		float end = scrollViewOptimizer.data.listSize - half;

		float scroll = 1.0f - (position - half*2 + 1.5f) / (end - half);

		if (GameSetting.gameMode == GameSetting.GameMode.test)
		{
			Debug.Log("Position:" + scroll);
			Debug.Log("Height:" + scrollViewOptimizer.scrollRect.content.transform.GetHeight());
		}


		scrollViewOptimizer.scrollRect.verticalNormalizedPosition = Mathf.Clamp01(scroll);

	}

	public void OnButtonCloseClicked()
	{
		// Cleared first so that RefreshData does nothing while the panel closes or stays hidden.
		didAppeared = false;
		PressBackKeyController.instance.RemoveCurrentCallback();

		StartCoroutine(CommonTweenFunction.Hide(this, panelContents, imageBackground, buttonBack, () => {
			if (this.onBack != null)
			{
				this.onBack.Invoke();
			}

			gameObject.SetActive(false);
		}));
	}
}
