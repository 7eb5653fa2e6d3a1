/*
 * Base settings panel. Showing it refreshes the configuration controls, registers the back-key
 * handler and pushes an optional back callback; hiding it removes the back-key handler before the
 * shared hide tween.
 */
using UnityEngine;
using UnityEngine.UI;

using I2.Loc;

using System.Collections;
using System.Collections.Generic;

public class UISettingController : UIPanel
{
	[Header("[Setup]")]
	public RectTransform panelContents;
	public Image imageBackground;
	public Button buttonBack;
	public ImageTextButton buttonFacebook;

	public UIConfigurationController configurationController;

	/// <summary>
	/// Used as a stack with index 0 as the top: Show and subclasses insert at 0, and
	/// OnClickButtonBack invokes and removes the front entry, doing nothing when the list is empty.
	/// </summary>
	public List<System.Action> listCallbackOnBack = new List<System.Action>();

	public virtual void StartRefresh()
	{
		configurationController.Refresh ();
	}

	public void OnClickButtonBack()
	{
		if (listCallbackOnBack.Count > 0) {
			listCallbackOnBack [0].Invoke ();
			listCallbackOnBack.RemoveAt (0);
		}
	}

	public Coroutine StartShow(System.Action callbackOnBack = null)
	{
		SetCanvasGroupActive (true);
		gameObject.SetActive (true);

		return StartCoroutine (Show (callbackOnBack));
	}

	public IEnumerator Show(System.Action callbackOnBack)
	{
		StartRefresh ();

		PressBackKeyController.instance.RegisterNewCallback (OnClickButtonBack);

		if (callbackOnBack != null) {
			listCallbackOnBack.Insert (0, callbackOnBack);
		}

		yield return StartCoroutine (CommonTweenFunction.Show (
			this, panelContents, imageBackground, buttonBack));
	}

	public Coroutine StartHide()
	{
		// Activated first because a coroutine cannot start on an inactive GameObject.
		gameObject.SetActive (true);
		return StartCoroutine (Hide ());
	}

	public IEnumerator Hide()
	{
		PressBackKeyController.instance.RemoveCurrentCallback ();

		yield return CommonTweenFunction.Hide (
			this, panelContents, imageBackground, buttonBack);
	}
}
