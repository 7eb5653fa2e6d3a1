/*
 * Fills one leaderboard row from a WSLeaderBoardItem: the rank, the name and the formatted score,
 * an avatar loaded by URL through WebserviceHelper, a highlight background for the player's own
 * entry, and at most one of three podium markers. The row remembers the avatar URL it last
 * requested. When the row is reused for another item, that old URL is passed to
 * DeleteImageOnFinishedAction before the new image is requested.
 */
using UnityEngine;
using UnityEngine.UI;
using MonsterTrainer;

public class EndlessModeRankUpRowController : MonoBehaviour {

	public Image background;
	public GameObject myBackground;
	public Text txtRank;
	public Text txtName;
	public Text txtPoint;
	public RawImage imgAvatar;
	public Texture2D defaultAvatar;
	public GameObject top1;
	public GameObject top2;
	public GameObject top3;

	/// <summary>
	/// Avatar URL from the previous SetData call. It is null until the first call and may also be
	/// empty.
	/// </summary>
	private string lastAvatarUrl;

	public void SetData(MonsterTrainer.WSLeaderBoardItem item) {
		if (txtRank != null) {
			txtRank.text = item.rank.ToString(); 
		}
		txtName.text = item.name; 
		txtPoint.text = Constant.convertMoneyToLocalLocale(double.Parse(item.score.ToString()));
		// Clearing the texture first keeps the previous entry's picture from showing while the new
		// image loads.
		imgAvatar.texture = null;
		if (!string.IsNullOrEmpty(lastAvatarUrl)) {
			WebserviceHelper.Instance.DeleteImageOnFinishedAction(lastAvatarUrl, this);
		}
		if (!string.IsNullOrEmpty(item.avatar)) {
			WebserviceHelper.Instance.GetImage(item.avatar, this, (Texture2D obj) => {
				// A null or destroyed texture fails this Unity object test, so the row falls back
				// to defaultAvatar.
				if (obj) {
					imgAvatar.texture = obj;
				} else {
					imgAvatar.texture = defaultAvatar;
				}
			});
		} else {
			imgAvatar.texture = defaultAvatar;
		}
		lastAvatarUrl = item.avatar;
		if (item.isMe()) {
			if (myBackground != null) {
				myBackground.SetActive(true);
			}
		} else {
			if (myBackground != null) {
				myBackground.SetActive(false);
			}
		}
		// Only top1 is null-checked, so top2 and top3 must also be assigned whenever top1 is. For
		// example, rank 2 shows only top2 and rank 7 hides all three.
		if (top1 != null) {
			if (item.rank == 1) {
				top1.gameObject.SetActive(true);
				top2.gameObject.SetActive(false);
				top3.gameObject.SetActive(false);
			} else if (item.rank == 2) {
				top2.gameObject.SetActive(true);
				top1.gameObject.SetActive(false);
				top3.gameObject.SetActive(false);
			} else if (item.rank == 3) {
				top3.gameObject.SetActive(true);
				top1.gameObject.SetActive(false);
				top2.gameObject.SetActive(false);
			} else {
				top1.gameObject.SetActive(false);
				top2.gameObject.SetActive(false);
				top3.gameObject.SetActive(false);
			}
		}
	}

}
