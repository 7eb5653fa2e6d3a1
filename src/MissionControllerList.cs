/*
 * Owns the pooled list of mission items. CommandShow reorders listMissionDetail, resizes the item
 * pool, gives each item its mission and the shared claim callback, and runs each item's show
 * routine. CommandClaim asks DataManager to grant a mission's rewards and then refreshes the main
 * menu's cash, experience and badges based on what was granted.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class MissionControllerList : MonoBehaviour
{
	[Header ("[Settings]")]
	public MissionControllerItem prefabItem;
	public UnityEngine.UI.ScrollRect scrollRect;

	[HideInInspector]
	public MissionControllerItem.CommandShow commandItemShow = new MissionControllerItem.CommandShow ();

	[Header ("[Variables]")]
	public List<MissionControllerItem> listItem;
	public List<MonsterTrainer.WSDailyMissionDetail> listMissionDetail;
	public Callbacks callbacks = new Callbacks ();

	public MissionControllerItem GetNewItem ()
	{
		var result = Instantiate (prefabItem);
		// Instantiate copies the template's inactive state, so each copy is activated here.
		result.gameObject.SetActive (true);
		result.transform.SetParent (scrollRect.content, false);
		return result;
	}

	[System.Serializable]
	public class CommandClaim
	{
		/// <summary>
		/// Must be assigned before GetRoutine runs, because the request reads it when the routine
		/// starts.
		/// </summary>
		public MonsterTrainer.WSDailyMissionDetail missionDetail;

		public IEnumerator GetRoutine (MissionControllerList target)
		{
			DataManager.Instance.missionData.GetRewardsWhenMissionComplete (missionDetail, delegate(List<MissionRewardInfo> rewards) {
				bool hasEmerald = false;
				bool hasExp = false;
				int exp = 0;
				// Reward id 0 or diamond marks a cash refresh, and experience amounts are summed.
				// For example, [diamond 50, exp 20, exp 30] gives one cash refresh and a single
				// gain of 50 experience.
				if (rewards != null && rewards.Count > 0) {
					for (int i = 0; i < rewards.Count; i++) {
						if (rewards [i].rewardItem.id == 0 || rewards [i].rewardItem.id == ItemInfo.ItemID.diamond) {
							hasEmerald = true;
						} else if (rewards [i].rewardItem.id == ItemInfo.ItemID.exp) {
							hasExp = true;
							exp += rewards [i].numberOfRewardItem;
						}
					}
				}

				if (hasEmerald) {
					MainMenuScreenController.instance.UpdateCashValue ();
				}
				if (hasExp) {
					MainMenuScreenController.instance.levelBar.ShowEffectAndGainExp (exp, Vector3.zero);
				}
				// Badges are recalculated after every callback, including one with null or empty
				// rewards.
				MainMenuScreenController.instance.CalculateNotificationBadge ();
			});

			yield break;
		}
	}

	[System.Serializable]
	public class CommandShow
	{
		public IEnumerator GetRoutine (MissionControllerList target)
		{
			// The template item is hidden so it is not shown among the list entries.
			target.prefabItem.gameObject.SetActive (false);

			// Completed missions come first, and each group is in reverse of the stored order.
			var listMissionDetail = target.listMissionDetail.AsEnumerable ().Reverse ().OrderByDescending (elements => elements.IsCompleted ()).ToList ();
			// Surplus items are removed from the front and destroyed, and the rest are reused.
			while (target.listItem.Count > listMissionDetail.Count) {
				var item = target.listItem [0];
				target.listItem.RemoveAt (0);
				Destroy (item.gameObject);
			}
			
			while (target.listItem.Count < listMissionDetail.Count) {
				var item = target.GetNewItem ();
				target.listItem.Add (item);
			}

			for (int i = 0; i < listMissionDetail.Count; i++) {
				var item = target.listItem [i];
				item.missionDetail = listMissionDetail [i];
				// The callback is reassigned on every show, so reused items pick up the current
				// handler.
				item.callbacks.onClaimReward = target.callbacks.onClaimReward;
				target.StartCoroutine (target.commandItemShow.GetRoutine (item));
			}
			
			// Each item's show routine has already filled its widgets by this point, so forcing a
			// canvas update gives the layout the final content right away.
			Canvas.ForceUpdateCanvases ();
			yield break;
		}
	}

	public class Callbacks
	{
		public System.Action<MonsterTrainer.WSDailyMissionDetail> onClaimReward;
	}
}
