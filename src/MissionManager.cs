/*
 * Gives access to one MissionManager and its panel. The controller is created from the prefab on
 * first use, parented under the manager and left inactive. Show wires the close callback,
 * activates the panel, and runs MissionController.CommandShow on it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class MissionManager : MonoBehaviour
{
	private static MissionManager instance = null;

	[Header ("[Settings]")]
	public MissionController prefabController;

	private MissionController _controller;
	public MissionController controller {
		get {
			if (_controller == null) {
				_controller = Instantiate (prefabController);
				_controller.transform.SetParent (transform, false);
				_controller.gameObject.SetActive (false);
			}
			return _controller;
		}
	}

	[HideInInspector]
	public MissionController.CommandShow commandMissionShow = new MissionController.CommandShow ();

	public static MissionManager Instance {
		get {
			// Falls back to a scene search when Awake has not set the instance yet.
			if (instance == null) {
				instance = FindObjectOfType<MissionManager> ();
			}
			return instance;
		}
	}

	public static Coroutine Show (System.Action onClose = null)
	{
		// Replaces any earlier close callback.
		Instance.controller.callbacks.onClose = onClose;
		// The panel is activated before its show routine, which starts coroutines on it. The
		// returned Coroutine lets callers yield until the show finishes.
		Instance.controller.gameObject.SetActive (true);
		return Instance.StartCoroutine (Instance.GetRoutineShow ());
	}

	public void Awake ()
	{
		// Keeps the first registered manager.
		if (instance == null) {
			instance = this;
		}
	}

	void OnDestroy ()
	{
		instance = null;
	}

	public IEnumerator GetRoutineShow ()
	{
		yield return StartCoroutine (commandMissionShow.GetRoutine (controller));
	}
}
