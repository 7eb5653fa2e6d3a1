/*
 * Lays out mounts as a scrollable grid of rows with itemAmountPerRow cells each. Row controllers
 * are created under the scroll content as needed and reused on later calls. Show and Change both
 * slice listMountDetail into rows and pad them with nulls up to at least minItemAmount cells. Show
 * plays each row's entrance, while Change swaps cell contents in place. StartAdd and StartRemove
 * edit the list and then run Change again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class InterchangeEventMountListController : MonoBehaviour
{
	public InterchangeEventMountRowController prefabRowController;
	public MountListPanel mountListPanel;

	[Header("[Setup]") ]
	public int itemAmountPerRow = 5;
	public int minItemAmount = 10;

	[Header("[Debug]") ]
	public List<InterchangeEventMountRowController> listRowController;
	public List<MountDetail> listMountDetail;
	public Action<MountDetail> callbackOnClick;
	public int rowAmount;

	public InterchangeEventMountRowController CreateRowController(){
		InterchangeEventMountRowController newRowController = Instantiate (prefabRowController);
		newRowController.transform.SetParent (mountListPanel.scrollRect.content, false);
		// Each row copies the callback when it is created, so callbackOnClick must be set before
		// the first Show. Rows created earlier do not see later reassignments.
		newRowController.callbackOnClick = callbackOnClick;
		return newRowController;
	}

	public void StartInit(){
		for (int i = 0; i < listRowController.Count; i++) {
			listRowController [i].StartInit ();
		}
	}

	public Coroutine StartShow(List<MountDetail> newListMountDetail){
		return StartCoroutine(Show (newListMountDetail));
	}

	public IEnumerator Show(List<MountDetail> newListMountDetail){
		listMountDetail = newListMountDetail;
		StartInit ();
		// Example: 12 mounts at 5 per row with a minimum of 10 gives ceil(12/5) = 3 rows. With
		// only 3 mounts you still get ceil(10/5) = 2 rows.
		rowAmount = Mathf.CeilToInt( (float) Mathf.Max(listMountDetail.Count , minItemAmount)/ itemAmountPerRow);
		for (int i = 0; i < rowAmount; i++) {
			if (i >= listRowController.Count) {
				listRowController.Add (CreateRowController());
			}
			List<MountDetail> listMountDetailInRow = new List<MountDetail> (itemAmountPerRow);
			for (int j = 0; j < itemAmountPerRow; j++) {
				int mountIndex = i * itemAmountPerRow + j ;
				// An index past the end of the list gets null, which the item controller draws as
				// an empty cell.
				listMountDetailInRow.Add( mountIndex < listMountDetail.Count ? listMountDetail [mountIndex]: null );
			}
			listRowController [i].StartShow (listMountDetailInRow);
		}
		yield return null;
	}

	public Coroutine StartAdd(MountDetail newMountDetail){
		if (newMountDetail != null) {
			// A mount already in the grid is not added twice, but the grid is still refreshed.
			if (listMountDetail.Contains (newMountDetail) == false) {
				listMountDetail.Add (newMountDetail);
			}
		}
		return StartChange ();
	}

	public Coroutine StartRemove(MountDetail selectedMountDetail){
		if (listMountDetail.Contains (selectedMountDetail)) {
			listMountDetail.Remove (selectedMountDetail);
		}
		return StartChange ();
	}

	public Coroutine StartChange(){
		return StartCoroutine (Change());
	}

	public IEnumerator Change(){
		rowAmount = Mathf.CeilToInt( (float) Mathf.Max(listMountDetail.Count , minItemAmount)/ itemAmountPerRow);
		for (int i = 0; i < rowAmount; i++) {
			if (i >= listRowController.Count) {
				listRowController.Add (CreateRowController());
			}
			List<MountDetail> listMountDetailInRow = new List<MountDetail> (itemAmountPerRow);
			for (int j = 0; j < itemAmountPerRow; j++) {
				int mountIndex = i * itemAmountPerRow + j ;
				listMountDetailInRow.Add( mountIndex < listMountDetail.Count ? listMountDetail [mountIndex]: null );
			}
			listRowController [i].StartChange(listMountDetailInRow);
		}
		yield break;
	}
}
