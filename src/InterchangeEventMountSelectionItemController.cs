/*
 * Shows one slot of the chosen-mount strip on a MountItemPanel: icon, stars and a two-digit level,
 * or a blank slot when the mount is null. Clicks report the slot's current mount through
 * callbackOnClick. Unlike the grid cell, it has no element frame. Show refreshes before the reveal
 * tween, and Change collapses, refreshes, then expands.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class InterchangeEventMountSelectionItemController : MonoBehaviour {
	[Header("[Setup]") ]
	public MountItemPanel itemPanel;

	[Header("[Debug]")]
	public MountDetail mountDetail;
	public Action<MountDetail> callbackOnClick;

	public void Awake()
	{
		itemPanel.callbackOnClickSubimit = OnClick;
	}

	public void OnClick()
	{
		if (callbackOnClick != null) {
			// The panel controller handles this click as removing the mount from the selection.
			callbackOnClick(mountDetail);
		}
	}

	public void StartInit(){
		itemPanel.StartInit();
	}

	public void StartReset(){
		itemPanel.imageAvatar.enabled = false;
		itemPanel.starListPanel.StartShow (0);
		itemPanel.textLevel.text = string.Empty;
	}

	public void StartRefresh(){
		if (mountDetail == null) {
			StartReset ();
			return;
		}
		itemPanel.imageAvatar.enabled = true;
		itemPanel.imageAvatar.sprite = mountDetail.GetCurrentModelInfo ().icon;
		itemPanel.starListPanel.StartShow (mountDetail.levelEvolution);
		itemPanel.textLevel.text = string.Format("{0:00}" , mountDetail.level);
	}

	public Coroutine StartShow(MountDetail newMountDetail){
		gameObject.SetActive (true);
		return StartCoroutine (Show (newMountDetail));
	}

	public IEnumerator Show(MountDetail newMountDetail){
		mountDetail = newMountDetail;
		StartRefresh ();
		yield return itemPanel.StartShow ();
	}

	public Coroutine StartChange(MountDetail newMountDetail){
		gameObject.SetActive (true);
		return StartCoroutine (Change (newMountDetail));
	}

	public IEnumerator Change(MountDetail newMountDetail){
		mountDetail = newMountDetail;
		yield return itemPanel.StartChange ();
		StartRefresh ();
		yield return itemPanel.StartChangeEnd ();
	}
}
