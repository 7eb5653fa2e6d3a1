/*
 * Owns the single settings panel. The first instance claims the static slot and later copies
 * destroy themselves. The panel is instantiated from a delayed asset on first show, and closing it
 * runs the caller's back callback before hiding.
 */
using UnityEngine;
using System.Collections;

public class UISettingManager : MonoBehaviour 
{
	static UISettingManager _instance;
	public static UISettingManager instance
	{
		get { 
			if (_instance == null) {
				// Falls back to searching the scene, so access before Awake still finds the
				// manager.
				_instance = FindObjectOfType<UISettingManager> ();
			}
			return _instance;
		}
	}

	public void Awake()
	{
		if (_instance != null) {
			Destroy (gameObject);
			return;
		}
		_instance = this;
	}

	[Header("[Setup]")]
	[DelayedAssetType(typeof(UISettingController))]
	[SerializeField]
	public DelayedAsset pathController;

	[Header("[Debug]")]
	public UISettingController controller;

	public System.Action callbackOnBack;

	public Coroutine StartGetController()
	{
		return StartCoroutine (GetController ());
	}

	public IEnumerator GetController()
	{
		if (controller == null) {
			LoadingCanvas.Instance.Show ();
			// Created only once, then hidden and parented under this object with its local
			// placement kept; later calls reuse it.
			controller = Instantiate<UISettingController> ((UISettingController)pathController.Load ());
			controller.gameObject.SetActive (false);
			controller.transform.SetParent (transform, false);
			LoadingCanvas.Instance.Hide ();
		}
		yield break;
	}

	public Coroutine StartShow(System.Action newCallbackOnBack = null)
	{
		return StartCoroutine (Show (newCallbackOnBack));
	}

	public IEnumerator Show(System.Action newCallbackOnBack)
	{
		// Each show replaces the stored callback, including with null.
		callbackOnBack = newCallbackOnBack;

		yield return StartGetController ();

		yield return controller.StartShow (OnClose);
	}

	public void OnClose()
	{
		if (callbackOnBack != null) {
			callbackOnBack.Invoke ();
		}

		StartHide ();
	}

	public Coroutine StartHide()
	{
		return StartCoroutine (Hide ());
	}

	public IEnumerator Hide()
	{
		yield return controller.StartHide ();

		controller.SetCanvasGroupActive (false);
	}
}
