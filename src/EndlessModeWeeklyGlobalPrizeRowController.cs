/*
 * Fills one global-prize tier row with its minimum score, an optional top description, the tier
 * icon at native size, its rewards and the current-tier marker.
 */
using UnityEngine;
using UnityEngine.UI;
using MonsterTrainer;
using I2.Loc;

public class EndlessModeWeeklyGlobalPrizeRowController : MonoBehaviour {

	public Image icon;
	public Text txtScore;
	public GameObject topContainer;
	public Text txtTop;
	public GameObject currentRank;
	public RewardCellController[] rewardCtrls;

	public void SetData(GlobalPrizeInfo data, bool isCurrentRank) {
		txtScore.text = data.minimumScore.ToString();
		if (string.IsNullOrEmpty(data.topDescription)) {
			topContainer.SetActive(false);
		} else {
			topContainer.SetActive(true);
			// Unlike the friend row, the text is used verbatim with no format arguments.
			txtTop.text = data.topDescription;
		}
		icon.sprite = data.icon;
		icon.SetNativeSize();

		// Reward slots past the tier's reward count are hidden, and extra rewards beyond the slots
		// are dropped. For example, 4 slots with 1 reward leaves slots 2 to 4 hidden.
		for (int i = 0; i < rewardCtrls.Length; i++) {
			if (i >= data.rewards.Count) {
				rewardCtrls[i].gameObject.SetActive(false);
				continue;
			}
			rewardCtrls[i].gameObject.SetActive(true);
			rewardCtrls[i].SetData(data.rewards[i].reward.icon, data.rewards[i].reward.myName, data.rewards[i].reward.description, data.rewards[i].quantity);
		}

		currentRank.SetActive(isCurrentRank);
	}

}
