/*
 * Shows one daily mission in a row: its name, reward icons, progress, and either a Claim or a Go
 * button depending on completion. SetData fills every widget from the mission, and the click
 * handlers pass the row itself to whichever action the owning list assigned.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;

public class DailyMissionListRowController : MonoBehaviour 
{
	[System.Serializable]
	public class GroupReward
	{
		public UnityEngine.UI.Image imageIcon;
		public UnityEngine.UI.Text textAmount;
	}

	public System.Action<DailyMissionListRowController> onGoClicked;
	public System.Action<DailyMissionListRowController> onClaimClicked;

	[Header ("[Settings]")]
	public UnityEngine.UI.Text textName;
	public UnityEngine.UI.Button buttonClaim;
	public UnityEngine.UI.Button buttonGo;
	public List<GroupReward> listGroupReward;
	public UnityEngine.UI.Text txtProgress;
	public UnityEngine.UI.Slider sliderProgress;

	[Header ("[Variables]")]
	public MonsterTrainer.WSDailyMissionDetail missionDetail;

	public class Callbacks
	{
		public System.Action<MonsterTrainer.WSDailyMissionDetail> onClaimReward;
	}

	public void OnClickButtonClaim ()
	{
		if (onClaimClicked != null) {
			onClaimClicked (this);
		}
	}

	public void OnClickButtonGo ()
	{
		if (onGoClicked != null) {
			onGoClicked (this);
		}
	}

	/// <summary>
	/// Tapping the row body only shows a localized toast, chosen by whether the mission is already
	/// completed.
	/// </summary>
	public void OnClickItem ()
	{
		if (missionDetail.IsCompleted ()) {
			PopupManager.Instance.CreateToast (LocalizationManager.GetTermTranslation ("Mission/Please claim rewards"));
		} else {
			PopupManager.Instance.CreateToast (LocalizationManager.GetTermTranslation ("Mission/Mission not completed"));
		}
	}

	public void SetData(MonsterTrainer.WSDailyMissionDetail missionDetail)
	{
		this.missionDetail = missionDetail;
		
		MissionInfomation missionInfo = missionDetail.GetMissionInfo ();
		
		// Walks the row's fixed reward slots, not the mission's rewards. Any exception while
		// filling a slot, such as an index past the end of the reward list, hides that slot's icon
		// and clears its amount.
		for (int i = 0; i < listGroupReward.Count; i++) {
			GroupReward groupReward = listGroupReward [i];
			try {
				MissionRewardInfo reward = missionInfo.rewards [i];				
				groupReward.imageIcon.enabled = true;
				groupReward.imageIcon.sprite = reward.rewardItem.icon;
				groupReward.textAmount.text = reward.numberOfRewardItem.ToString ();
			} catch {
				groupReward.imageIcon.enabled = false;
				groupReward.textAmount.text = string.Empty;
			}
		}
		textName.text = missionInfo.myName;

		// Float division clamped to 0..1. For example, 3 of 5 gives 0.6 and the text "3/5", while
		// 7 of 5 gives a full slider but still shows "7/5".
		var percent = Mathf.Clamp01 ((float)missionDetail.currentValue / (float)missionInfo.valueTarget);
		txtProgress.text = string.Format ("{0}/{1}", missionDetail.currentValue, missionInfo.valueTarget);
		sliderProgress.value = percent;
		// Only one of Claim and Go is visible at a time, and the highlight on the Claim image is
		// on only while the mission is completed.
		if (missionDetail.IsCompleted ()) {
			buttonClaim.gameObject.SetActive (true);
			buttonGo.gameObject.SetActive (false);
			HighlighterManager.StartSetVisible (buttonClaim.image, true);
		} else {
			HighlighterManager.StartSetVisible (buttonClaim.image, false);
			buttonClaim.gameObject.SetActive (false);
			buttonGo.gameObject.SetActive(true);
		}
	}



}
