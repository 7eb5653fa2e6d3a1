/*
 * Fills one row of an event prize table from a server prize entry and a local prize info. It shows
 * the minimum score, an optional rank badge, the prize icon, one reward cell per server reward,
 * and a current-rank marker.
 */
using UnityEngine;
using UnityEngine.UI;

public class EventPrizeRowController : MonoBehaviour {
    public Image icon;
    public Text txtScore;

    public GameObject topContainer;
    public Text txtTop;

    public GameObject currentRank;
    public RewardCellController[] rewardCtrls;

    public void SetData(EventPrizeInfo prizeInfo, DungeonEventPrize prizeInfoFromServer, bool isCurrentRank) {
        txtScore.text = prizeInfoFromServer.minimumScore.ToString();
        // The badge is hidden only when neither rank is set. An absolute rank wins over a
        // percentage, so absoluteRank 3 shows "3", and absoluteRank 0 with percentageRank 10 shows
        // "10%".
        if(prizeInfoFromServer.absoluteRank <= 0 && prizeInfoFromServer.percentageRank <= 0) {
            topContainer.SetActive(false);
        } else {
            topContainer.SetActive(true);
            if(prizeInfoFromServer.absoluteRank > 0) {
                txtTop.text = prizeInfoFromServer.absoluteRank.ToString();
            } else {
                txtTop.text = prizeInfoFromServer.percentageRank.ToString() + "%";
            }
        }
        icon.sprite = prizeInfo.icon;
        icon.SetNativeSize();

        // Cells beyond the reward count are hidden, so 4 cells with 2 rewards show cells 0 and 1
        // only.
        for(int i = 0; i < rewardCtrls.Length; i++) {
            if (i >= prizeInfoFromServer.rewards.Count) {
                rewardCtrls[i].gameObject.SetActive(false);
            } else {
                rewardCtrls[i].gameObject.SetActive(true);
                rewardCtrls[i].SetData(prizeInfoFromServer.rewards[i]);
            }
        }

        currentRank.SetActive(isCurrentRank);
    }
}
