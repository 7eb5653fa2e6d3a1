/*
 * Shows one mission's name, description, claim button and reward slots. CommandShow reads the
 * assigned missionDetail and fills the widgets, and the claim button sends that mission to
 * onClaimReward when a handler is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MissionControllerDetail : MonoBehaviour
{
	[Header ("[Settings]")]
	public UnityEngine.UI.Text textName;
	public UnityEngine.UI.Text textDescription;
	public UnityEngine.UI.Button buttonClaim;
	public UnityEngine.UI.Text textClaim;
	public List<Reward> listReward;

	public Callbacks callbacks = new Callbacks ();

	[Header ("[Variables]")]
	public MonsterTrainer.WSDailyMissionDetail missionDetail;

	public void OnClickButtonClaim ()
	{
		if (callbacks.onClaimReward != null) {
			callbacks.onClaimReward.Invoke (missionDetail);
		}
	}

	public class Callbacks
	{
		public System.Action<MonsterTrainer.WSDailyMissionDetail> onClaimReward;
	}

	[System.Serializable]
	public class CommandShow
	{
		public IEnumerator GetRoutine (MissionControllerDetail target)
		{
			var missionDetail = target.missionDetail;
			var missionInfo = missionDetail.GetMissionInfo ();

			// This is set even when the mission info is null. Only completed missions can be
			// claimed.
			target.buttonClaim.interactable = missionDetail.IsCompleted ();

			// With no mission info, the name, description and rewards keep whatever they showed
			// before.
			if (missionInfo != null) {
				target.textName.text = missionInfo.myName;
				target.textDescription.text = missionInfo.description;

				var listReward = target.listReward;
				var listRewardInfo = missionInfo.rewards;

				for (int i = 0; i < listReward.Count; i++) {
					var reward = listReward [i];

					// Slots beyond the reward count have both image and amount hidden. Filled
					// amounts use "x{0:D}", so 250 becomes "x250".
					if (i < missionInfo.rewards.Count) {
						reward.image.enabled = true;
						reward.textAmount.enabled = true;
						reward.image.sprite = listRewardInfo [i].rewardItem.icon;
						reward.textAmount.text = string.Format ("x{0:D}", listRewardInfo [i].numberOfRewardItem);
					} else {
						reward.image.enabled = false;
						reward.textAmount.enabled = false;
					}
				}
			}
			yield break;
		}
	}

	[System.Serializable]
	public class Reward
	{
		public UnityEngine.UI.Image image;
		public UnityEngine.UI.Text textAmount;
	}
}
