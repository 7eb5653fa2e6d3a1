/*
 * Runs the mount exchange event screen. It fills the grid with summoned mounts other than the
 * current one, and clicks move mounts between the grid and the selection strip. Submit sends the
 * selected mount types to the web service. On success it stores the game id and event data and
 * loads the GamePlay scene in the event's play mode. The static instance keeps a single copy
 * alive, and StartShow and StartHide push and pop the back-key callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class InterchangeEventPanelController : MonoBehaviour {
	public static InterchangeEventPanelController instance;
	public InterchangeEventFormationController formationController;
	public InterchangeEventMountListController mountListController;
	public InterchangeEventMountSelectionListController mountSelectionController;
	public EventPanel eventPanel;
	public DungeonEvent_01_Data eventData;
	[Header("Debug")]
	public Action callbackOnBack;

	protected void Awake(){
		// A second instance destroys itself before wiring any callbacks, so the first one stays as
		// instance.
		if (instance != null) {
			Destroy (gameObject);
			return;
		}
		instance = this;
		eventPanel.callbackOnClickBack = OnClickButtonBack;
		eventPanel.callbackOnClickSubmit = OnClickButtonSubmit;
		// These callbacks are set before Show creates rows and slots, because those objects copy
		// the callback when they are created.
		mountListController.callbackOnClick = OnClickSelectMount;
		mountSelectionController.callbackOnClick = OnClickRemoveMount;
		eventPanel.gameObject.SetActive (false);
    }

	public void OnClickButtonBack(){
		StartHide ();
	}

	public void OnClickButtonSubmit()
	{
		// For an expired event, an error popup is shown whose OK closes the screen, and no request
		// is sent.
		if (eventData.isStillActive == false) {
			PopupManager.Instance.CreatePopupMessage (Constant.kError, I2.Loc.LocalizationManager.GetTermTranslation ("Error/EventExpired"), Constant.kOk, () =>{
				OnClickButtonBack();
			});
			return;
		}
		// This stores a reference to the selection list itself, not a copy of it.
		eventData.listMountInterChange = mountSelectionController.listMountDetail;
		List<IMountInfo.MountType> listMountType = new List<IMountInfo.MountType> ();
		foreach (var mountDetail in eventData.listMountInterChange) {
			listMountType.Add (mountDetail.mountType);
		}
		LoadingCanvas.Instance.Show ();
		// The loading overlay stays up until the callback runs. It is hidden in every case, and a
		// popup is shown only if an error object is returned.
		WebserviceHelper.Instance.StartDungeonEvent (eventData.myType, eventData.eventId, listMountType, (success, error, response) => {
			LoadingCanvas.Instance.Hide();
			if(success){
				DataManager.Instance.gameId = response.gameId;
				DataManager.Instance.currentDungeonEventData = eventData;
				StartLoadGamePlay();
				if(GoogleAnalyticsV4.instance != null)
					GoogleAnalyticsV4.instance.LogEvent("Game", "Play", "Event-"+eventData.myType, 1);
				DataManager.Save();
				PlayerPrefs.Save();
			}else if(error != null){
				PopupManager.Instance.CreatePopupMessage(Constant.kWarning, error.message, Constant.kOk, null);
			}
		});
	}

	public void OnClickSelectMount(MountDetail selectedMountDetail){
		if(selectedMountDetail != null){
			mountSelectionController.StartAdd (selectedMountDetail);
			mountListController.StartRemove (selectedMountDetail);
		}
	}

	public void OnClickRemoveMount(MountDetail selectedMountDetail){
		if(selectedMountDetail != null){
			Debug.Log ("Selected" + selectedMountDetail.myInfo.mountName);
			mountSelectionController.StartRemove (selectedMountDetail);
			mountListController.StartAdd (selectedMountDetail);
		}
	}

	public Coroutine StartShow(DungeonEvent_01_Data newEventData, Action newCallbackOnBack){
		gameObject.SetActive (true);
		eventPanel.gameObject.SetActive (true);
		PressBackKeyController.instance.RegisterNewCallback (OnClickButtonBack);
		return StartCoroutine (Show (newEventData, newCallbackOnBack));
	}

	public IEnumerator Show(DungeonEvent_01_Data newEventData, Action newCallbackOnBack){
		callbackOnBack = newCallbackOnBack;
		eventData = newEventData;
		formationController.StartShow ();
		mountListController.StartInit ();
		mountSelectionController.StartInit ();
		// The strip and the grid are filled only after the panel's own show animation has
		// finished.
		yield return eventPanel.StartShow ();
		mountSelectionController.StartShow ();
		// Excludes the current mount and any mount not yet summoned, so neither can be chosen.
		List<MountDetail> listMount = DataManager.Instance.mountData.listMountDetail.Where (mountDetail => mountDetail != DataManager.Instance.mountData.currentMountDetail && mountDetail.hasSummoned).ToList ();
		mountListController.StartShow (listMount);
	}

	public Coroutine StartHide(){
		PressBackKeyController.instance.RemoveCurrentCallback ();
		return StartCoroutine(Hide());
	}

	public IEnumerator Hide(){
		// callbackOnBack runs only after the hide animation completes. Then every coroutine on
		// this component is stopped.
		yield return eventPanel.StartHide ();
		if (callbackOnBack != null) {
			callbackOnBack ();
		}
		StopAllCoroutines ();
	}
	public Coroutine StartLoadGamePlay(){
		return StartCoroutine(LoadGamePlay());
	}

	public IEnumerator LoadGamePlay()
	{
		DataManager.Instance.InitEventInGameData ();
		ScreenOverlayCanvasManager.Instance.SetLayerVisible (true);
		// Waits half a second with the overlay visible before setting the mode and loading the
		// scene.
		yield return Yielders.Get(0.5f);
		// Type 00 maps to survival dodging, 01 to interchange and 02 to elemental land. Any other
		// type falls back to endless.
		switch (DataManager.Instance.currentDungeonEventData.myType) {
		case IEventData.Type.DungeonEvent_00:
			GameSetting.gamePlayMode = GameSetting.GamePlayMode.SurvivalDodging;
			break;
		case IEventData.Type.DungeonEvent_01:
			GameSetting.gamePlayMode = GameSetting.GamePlayMode.InterChange;
			break;
		case IEventData.Type.DungeonEvent_02:
			GameSetting.gamePlayMode = GameSetting.GamePlayMode.ElementalLand;
			break;
		default:
			GameSetting.gamePlayMode = GameSetting.GamePlayMode.Endless;
			break;
		}
        SceneLoader.LoadLevel ("GamePlay", true);
		ScreenOverlayCanvasManager.Instance.SetLayerVisible (false);
	}
}
