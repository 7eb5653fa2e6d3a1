/*
 * Manages one row of item controllers and adds new cells from prefabItemController whenever a
 * longer list arrives. Show reveals cells one at a time, waiting delay seconds between them.
 * StartChange updates every cell at once and returns null, so callers have nothing to wait on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class InterchangeEventMountRowController : MonoBehaviour {

	[Header("[Setup]")]
	public InterchangeEventMountItemController prefabItemController;
	[Header("[Debug]")]
	public List<InterchangeEventMountItemController> listItemController;
	public List<MountDetail> listMountDetail;
	public Action<MountDetail> callbackOnClick;
	public float delay = 0.2f;

	public InterchangeEventMountItemController CreateItemController(){
		InterchangeEventMountItemController newRowItemController = Instantiate (prefabItemController);
		newRowItemController.transform.SetParent (transform,false);
		// The cell copies the row's callback when created, and the list controller set that
		// callback right after creating this row.
		newRowItemController.callbackOnClick = callbackOnClick;
		newRowItemController.StartInit ();
		return newRowItemController;
	}

	public void StartInit(){
		foreach (var itemController in listItemController) {
			itemController.StartInit ();
		}
	}
		
	public Coroutine StartShow(List<MountDetail> newListMountDetail){
		gameObject.SetActive (true);
		return StartCoroutine (Show (newListMountDetail));
	}

	public IEnumerator Show(List<MountDetail> newListMountDetail){
		listMountDetail = newListMountDetail;
		for (int i = 0; i < listMountDetail.Count ; i++) {
			if (i >= listItemController.Count) {
				listItemController.Add (CreateItemController ());
			}
		}

		for (int i = 0; i < listMountDetail.Count ; i++) {
			listItemController [i].StartShow (listMountDetail[i]);
			// With the default delay of 0.2 s, a five-cell row takes about one second to finish
			// revealing.
			yield return Yielders.Get(delay);
		}
		yield return null;
	}

	public Coroutine StartChange(List<MountDetail> newListMountDetail){
		listMountDetail = newListMountDetail;
		for (int i = 0; i < listMountDetail.Count ; i++) {
			if (i >= listItemController.Count) {
				listItemController.Add (CreateItemController ());
			}
		}

		for (int i = 0; i < listMountDetail.Count ; i++) {
			listItemController [i].StartChange (listMountDetail[i]);
		}
		return null;
	}
}
