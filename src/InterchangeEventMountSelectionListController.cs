/*
 * Keeps a fixed strip of itemAmount selection slots and the list of mounts chosen into them.
 * StartInit builds or resets the slots. Show clears the selection and reveals the slots one by
 * one. StartAdd and StartRemove edit listMountDetail and then push it to the slots in list order,
 * leaving the remaining slots null. The panel controller submits this list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class InterchangeEventMountSelectionListController : MonoBehaviour {
	[Header("[Setup]")]
	public InterchangeEventMountSelectionItemController prefabItemController;
	public MountSelectionListPanel selectionListPanel;

	[Header("[Debug]")]
	public List<MountDetail> listMountDetail;
	public List<InterchangeEventMountSelectionItemController> listItemController;
	public Action<MountDetail> callbackOnClick;
	public int itemAmount = 5;
	public float delay = 0.1f;

	public InterchangeEventMountSelectionItemController CreateSelectionItemController(){
		InterchangeEventMountSelectionItemController newMountItemController = Instantiate (prefabItemController);
		newMountItemController.transform.SetParent (selectionListPanel.transform, false);
		newMountItemController.callbackOnClick = callbackOnClick;
		newMountItemController.StartInit ();
		return newMountItemController;
	}

	public void StartInit()
	{
		// Existing slots are reset rather than recreated. New slots are reset inside
		// CreateSelectionItemController.
		for (int i = 0; i < itemAmount ; i++) {
			if (i >= listItemController.Count) {
				listItemController.Add (CreateSelectionItemController());
			}else{
				listItemController [i].StartInit ();
			}
		}
	}

	public Coroutine StartRefresh(){
		for (int i = 0; i < listItemController.Count; i++) {
			listItemController [i].StartRefresh ();
		}
		return null;
	}

	public Coroutine StartShow(){
		gameObject.SetActive (true);
		return StartCoroutine (Show ());
	}

	public IEnumerator Show()
	{
		// After the clear the count is zero, so the creation loop adds nothing and every slot is
		// shown as null.
		listMountDetail.Clear ();
		for (int i = 0; i < listMountDetail.Count ; i++) {
			if (i >= listItemController.Count) {
				listItemController.Add (CreateSelectionItemController ());
			}
		}
		for (int i = 0; i < listItemController.Count ; i++) {
			listItemController [i].StartShow ( i < listMountDetail.Count ? listMountDetail[i] : null);
			yield return Yielders.Get(delay);
		}
	}


	public Coroutine StartAdd(MountDetail newMountDetail){
		if (newMountDetail != null) {
			// The selection is capped at the slot count. With five slots a sixth add is ignored,
			// but the slots are still refreshed.
			if (listMountDetail.Count < listItemController.Count) {
				if (listMountDetail.Contains (newMountDetail) == false) {
					listMountDetail.Add (newMountDetail);
				}
			}
		}
		for (int i = 0; i < listItemController.Count; i++) {
			listItemController [i].StartChange (i < listMountDetail.Count ? listMountDetail [i] : null);
		}
		return null;
	}

	public Coroutine StartRemove(MountDetail selectedMountDetail){
		if (listMountDetail.Contains (selectedMountDetail)) {
			listMountDetail.Remove (selectedMountDetail);
		}
		// Removing a mount shifts every later mount one slot to the left, because slots mirror
		// list order.
		for (int i = 0; i < listItemController.Count; i++) {
			listItemController [i].StartChange (i < listMountDetail.Count ? listMountDetail [i] : null);
		}
		return null;
	}
}
