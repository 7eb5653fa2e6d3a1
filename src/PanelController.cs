/*
 * Presents and dismisses UI panels as a chain in which each panel links to the panel it presented
 * and to the one that presented it, and four virtual hooks let subclasses react as a panel appears
 * or disappears. PresentPanel makes the new panel a sibling of this one and fires the will-hooks
 * at once. The did-hooks fire when a slide-up finishes, or immediately when there is no animation.
 * DismissPanel slides the panel back down and clears both links only then. A panel holds one
 * presented panel at a time, so a second PresentPanel call is ignored until the first is
 * dismissed.
 */
using System;
using System.Collections;
using UnityEngine;

public class PanelController : MonoBehaviour
{
	[HideInInspector]
	public PanelNavigationController panelNavigationController;
	[HideInInspector]
	public PanelController presentingPanel;
	[HideInInspector]
	public PanelController presentedPanel;

	/// <summary>
	/// Filled lazily by canvasGroup; the first read adds a CanvasGroup to the object when none is
	/// attached.
	/// </summary>
	private CanvasGroup _canvasGroup;
	public CanvasGroup canvasGroup
	{
		get {
			if (_canvasGroup == null) {
				_canvasGroup = GetComponent<CanvasGroup> ();
				if (_canvasGroup == null) {
					_canvasGroup = gameObject.AddComponent<CanvasGroup> ();
				}
			}
			return _canvasGroup;
		}
	}

	public RectTransform rectTransform
	{
		get {
			return transform as RectTransform;
		}
	}

	public virtual void PanelWillAppear()
	{
	}

	public virtual void PanelDidAppear()
	{
	}

	public virtual void PanelWillDisappear()
	{
	}

	public virtual void PanelDidDisappear()
	{
	}

	public void PresentPanel(PanelController panel, bool animated, Action callback = null)
	{
		if (panel == null || presentedPanel != null) {
			return;
		}
		presentedPanel = panel;
		panel.presentingPanel = this;
		// Parenting to this panel's parent makes the two panels siblings, and a panel with no
		// parent hosts the new one as its own child. Passing false keeps the new panel's local
		// layout values instead of its world position.
		panel.transform.SetParent (transform.parent != null ? transform.parent : transform, false);
		panel.transform.SetAsLastSibling ();
		panel.gameObject.SetActive (true);
		panel.canvasGroup.alpha = 1f;

		PanelWillDisappear ();
		panel.PanelWillAppear ();
		Action finish = () => {
			panel.PanelDidAppear ();
			PanelDidDisappear ();
			if (callback != null) {
				callback ();
			}
		};
		// A coroutine cannot start on an inactive object, so an inactive presenter skips the slide
		// and finishes at once.
		if (animated && gameObject.activeInHierarchy) {
			// Starts one panel height below the resting spot, for example y = -1080 for a rect
			// 1080 high, and rises to y = 0.
			StartCoroutine (SlideVertical (panel.transform, -PanelHeight (), 0f, finish));
		} else {
			finish ();
		}
	}

	public void DismissPanel(bool animated, Action callback = null)
	{
		PanelController presenting = presentingPanel;
		if (presenting == null) {
			return;
		}
		PanelWillDisappear ();
		presenting.PanelWillAppear ();
		Action finish = () => {
			PanelDidDisappear ();
			// The links are cleared only after the slide, so the presenter refuses to present
			// another panel while this one is sliding away.
			presenting.presentedPanel = null;
			presentingPanel = null;
			presenting.PanelDidAppear ();
			if (callback != null) {
				callback ();
			}
		};
		if (animated && presenting.gameObject.activeInHierarchy) {
			// The coroutine belongs to the presenting panel, whose activity was checked just
			// above.
			presenting.StartCoroutine (SlideVertical (transform, 0f, -PanelHeight (), finish));
		} else {
			finish ();
		}
	}

	float PanelHeight()
	{
		RectTransform rect = rectTransform;
		// Falls back to the screen height when the transform is not a RectTransform or its rect
		// has no height yet.
		return rect != null && rect.rect.height > 0 ? rect.rect.height : Screen.height;
	}

	static IEnumerator SlideVertical(Transform target, float fromY, float toY, Action onFinished)
	{
		const float duration = 0.3f;
		float t = 0f;
		Vector3 position = target.localPosition;
		while (t < 1f) {
			t = Mathf.Min (1f, t + Time.unscaledDeltaTime / duration);
			// Ease-out curve: at t = 0.5 the panel has covered 1 - 0.25 = 0.75 of the distance.
			// Unscaled time keeps the slide moving while Time.timeScale is 0.
			position.y = Mathf.Lerp (fromY, toY, 1f - (1f - t) * (1f - t));
			target.localPosition = position;
			yield return null;
		}
		if (onFinished != null) {
			onFinished ();
		}
	}
}
