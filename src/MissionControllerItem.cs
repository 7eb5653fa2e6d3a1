/*
 * Fills one mission row in the mission list with its rewards, name and description, plus either a
 * progress bar or a highlighted Claim button. The list assigns missionDetail and the claim
 * callback, then runs CommandShow on this item. Tapping the row only shows a toast.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MissionControllerItem : MonoBehaviour
{
	[Header ("[Settings]")]
	public UnityEngine.UI.Text textName;
	public UnityEngine.UI.Text textMisson;
	public UnityEngine.UI.Button buttonClaim;
	public GroupProgess progress;
	public List<GroupReward> listGroupReward;
	public RectTransform panelNewMission;

	public Callbacks callbacks = new Callbacks ();

	[Header ("[Variables]")]
	public MonsterTrainer.WSDailyMissionDetail missionDetail;

	public void OnClickButtonClaim ()
	{
		if (callbacks.onClaimReward != null) {
			callbacks.onClaimReward.Invoke (missionDetail);
		}
	}

	public void OnClickItem ()
	{
		if (missionDetail.IsCompleted ()) {
			PopupManager.Instance.CreateToast ("Please claim rewards");
		} else {
			PopupManager.Instance.CreateToast ("Mission not completed");
		}
	}

	[System.Serializable]
	public class CommandShow
	{
		public IEnumerator GetRoutine (MissionControllerItem target)
		{
			var missionDetail = target.missionDetail;
			var missionInfo = target.missionDetail.GetMissionInfo ();

			// An exception while filling a reward slot, such as an index past the reward count,
			// hides that slot's icon and clears its amount. Amounts are prefixed, so 3 becomes
			// "x3".
			for (int i = 0; i < target.listGroupReward.Count; i++) {
				var groupReward = target.listGroupReward [i];
				try {
					var reward = missionInfo.rewards [i];
					groupReward.imageIcon.enabled = true;
					groupReward.imageIcon.sprite = reward.rewardItem.icon;
					groupReward.textAmount.text = "x" + reward.numberOfRewardItem.ToString ();
				} catch {
					groupReward.imageIcon.enabled = false;
					groupReward.textAmount.text = string.Empty;
				}
			}

			// Any exception in this block stops the remaining text and progress updates without
			// any message.
			try {
				target.textName.text = missionInfo.myName;
				// The description is used as a format string with the target as {0}. For example,
				// "Win {0} battles" with a target of 5 becomes "Win 5 battles".
				target.textMisson.text = string.Format (missionInfo.description, missionInfo.valueTarget);

				float percent = Mathf.Clamp01 ((float)missionDetail.currentValue / (float)missionInfo.valueTarget);
				// A completed mission shows the highlighted Claim button and hides the whole
				// progress bar. Otherwise the bar is shown and Claim is hidden and unhighlighted.
				if (missionDetail.IsCompleted ()) {
					target.buttonClaim.gameObject.SetActive (true);
					HighlighterManager.StartSetVisible (target.buttonClaim.image, true);
					target.progress.panelBackground.gameObject.SetActive (false);
				} else {
					HighlighterManager.StartSetVisible (target.buttonClaim.image, false);
					target.buttonClaim.gameObject.SetActive (false);
					target.progress.panelBackground.gameObject.SetActive (true);
					target.progress.textValue.text = string.Format ("{0}/{1}", missionDetail.currentValue, missionInfo.valueTarget);
					// The fill is stretched from the left edge to percent of the width, and the
					// offsets are zeroed so it matches its anchors exactly. For example, 2 of 8
					// gives an anchorMax x of 0.25, which covers the left quarter.
					target.progress.panelValue.anchorMin = new Vector2 (0, 0);
					target.progress.panelValue.anchorMax = new Vector2 (percent, 1);
					target.progress.panelValue.offsetMax = Vector2.zero;
					target.progress.panelValue.offsetMin = Vector2.zero;
				}
			} catch {
			}
			yield break;
		}
	}

	[System.Serializable]
	public class GroupProgess
	{
		public UnityEngine.UI.Text textValue;
		public RectTransform panelValue;
		public RectTransform panelBackground;
	}

	[System.Serializable]
	public class GroupReward
	{
		public UnityEngine.UI.Image imageIcon;
		public UnityEngine.UI.Text textAmount;
	}

	public class Callbacks
	{
		public System.Action<MonsterTrainer.WSDailyMissionDetail> onClaimReward;
	}
}
