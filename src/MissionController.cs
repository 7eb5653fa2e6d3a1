/*
 * Runs the daily mission panel. CommandShow loads the missions from DataManager into the list
 * controller and wires its claim callback back to OnClaimReward. A claim logs analytics, starts
 * the reward request, redraws the list and refreshes the main menu cash display. Closing calls
 * onClose and then hides the panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class MissionController : MonoBehaviour 
{
	[Header ("[Settings]")]
	public MissionControllerList controllerList;
	public Transform panelEmpty;
	public UnityEngine.UI.Text textEmpty;

	[HideInInspector]
	public CommandShow commandShow = new CommandShow ();
	[HideInInspector]
	public MissionControllerList.CommandShow commandListShow = new MissionControllerList.CommandShow ();
	[HideInInspector]
	public MissionControllerDetail.CommandShow commandDetailShow = new MissionControllerDetail.CommandShow ();
	[HideInInspector]
	public MissionControllerList.CommandClaim commandListClaim = new MissionControllerList.CommandClaim ();
	[HideInInspector]
	public Callbacks callbacks = new Callbacks ();

	public void Start ()
	{
	}

	public void OnClaimReward (MonsterTrainer.WSDailyMissionDetail missionDetail)
	{
		// The analytics event is sent only when the analytics instance exists.
		if (GoogleAnalyticsV4.instance != null) {
			GoogleAnalyticsV4.instance.LogEvent ("Home", "ReceiveMissionReward", missionDetail.missionId.ToString (), (long)1);
		}

		// The claim routine reads this shared field, so it must be set before the routine starts.
		commandListClaim.missionDetail = missionDetail;
		// The claim request is started before the list redraw. Both routines reach their yield
		// break inside StartCoroutine, so they run in this order.
		StartCoroutine (commandListClaim.GetRoutine (controllerList));
		StartCoroutine (commandShow.GetRoutine (this));

		MainMenuScreenController.instance.UpdateCashValue ();
	}

	public void OnClickButtonClose ()
	{
		if (callbacks.onClose != null) {
			callbacks.onClose.Invoke ();
		}
		gameObject.SetActive (false);
	}

	[Serializable]
	public class CommandShow
	{
		public IEnumerator GetRoutine (MissionController target)
		{
			List<MonsterTrainer.WSDailyMissionDetail> listMissionDetail = DataManager.Instance.missionData.dailyMissions;

			if (listMissionDetail.Count > 0) {
				
				target.controllerList.listMissionDetail = listMissionDetail;
				target.controllerList.callbacks.onClaimReward = target.OnClaimReward;
				// The list object is activated before the show routine runs, because that routine
				// starts coroutines on the list and Unity cannot start coroutines on an inactive
				// object.
				target.controllerList.gameObject.SetActive (true);
				target.StartCoroutine (target.commandListShow.GetRoutine (target.controllerList));
			} else {
				
				// With no missions, the list is hidden and nothing else on the panel is changed
				// here.
				target.controllerList.gameObject.SetActive (false);
			}
			yield break;
		}
	}

	[Serializable]
	public class Callbacks
	{
		public Action onClose;
	}
}
