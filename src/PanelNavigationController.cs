/*
 * Keeps a stack of panels as its own children, with index 0 as the root and the last entry as the
 * visible top. Pushing adds a panel and slides it in from the right while the old top fades out,
 * then deactivates the old top; popping slides the top off to the right while the panel below
 * fades back in, then destroys or deactivates the removed one. Each transition raises
 * willMoveToPanelController and the Will lifecycle calls first, and the Did calls, the caller's
 * callback and didMoveToPanelController once it ends. A transparent mask covers the panels while
 * animating. Start creates that mask and adds initialPanel as the root, so navigation relies on
 * Start having run.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PanelNavigationController : PanelController
{
	public PanelController initialPanel;
	private GameObject transparentMask;
 
	[HideInInspector]
	public List<PanelController> panelControllers;
 
	#region Navigation Methods
	/// <summary>
	/// Null when empty; with [A, B, C] this is C, nextToTopPanel is B and rootPanel is A.
	/// </summary>
	[HideInInspector]
	public PanelController topPanel
	{
		get {
			if (panelControllers.Count > 0) {
				return panelControllers [panelControllers.Count - 1];
			} else {
				return null;
			}
		}
	}
 
	/// <summary>
	/// The panel a pop returns to; null with fewer than two entries.
	/// </summary>
	private PanelController nextToTopPanel
	{
		get {
			if (panelControllers.Count > 1) {
				return panelControllers [panelControllers.Count - 2];
			} else {
				return null;
			}
		}
	}
 
	[HideInInspector]
	public PanelController rootPanel
	{
		get {
			if (panelControllers.Count > 0) {
				return panelControllers [0];
			} else {
				return null;
			}
		}
	}
	#endregion
 
	#region IPanelController implementation
		
	/// <summary>
	/// This controller is itself a panel, so lifecycle calls it receives are forwarded to its top
	/// panel, letting navigation controllers nest.
	/// </summary>
	public override void PanelWillAppear()
	{
		base.PanelWillAppear ();
		if (topPanel != null) {
			topPanel.PanelWillAppear ();
		}
	}
 
	public override void PanelDidAppear()
	{
		base.PanelDidAppear ();
		if (topPanel != null) {
			topPanel.PanelDidAppear ();
		}
	}
		
	public override void PanelWillDisappear()
	{
		base.PanelWillDisappear ();
		if (topPanel != null) {
			topPanel.PanelWillDisappear ();
		}
	}
		
	public override void PanelDidDisappear()
	{
		base.PanelDidDisappear ();
		if (topPanel != null) {
			topPanel.PanelDidDisappear ();
		}
	}
	#endregion
 
	#region Navigation
	/// <summary>
	/// Pushing the current top does nothing, and a panel already lower in the stack is moved to the
	/// top rather than added twice. The stack must not be empty, since the old top gets its
	/// lifecycle calls without a null check.
	/// </summary>
	public void pushPanelController(PanelController panel, bool animated, System.Action callback=null)
	{
		PanelController oldTopPanel = topPanel;
		if (panel == oldTopPanel) {
			return;
		}
 
		if (panelControllers.Contains (panel)) {
			RemoveChildPanel (panel);
			// A covered panel may have been faded to alpha 0 by an animated push, so it is
			// restored before showing again.
			panel.canvasGroup.alpha = 1;
		}
		AddChildPanel (panel);
 
		if (willMoveToPanelController != null) {
			willMoveToPanelController (this,panel);
		}
 
		panel.PanelWillAppear ();
		oldTopPanel.PanelWillDisappear ();
		if (animated) {
			// Set as last sibling after AddChildPanel, so the mask sits above the incoming panel
			// too.
			transparentMask.SetActive (true);
			transparentMask.transform.SetAsLastSibling ();
			// Both tweens use navigationTime, but only the slide's completion drives the Did calls
			// and the rest of the transition.
			FadeOut (oldTopPanel, null, navigationTime);
			FoldFromRight (panel.rectTransform, () => 
				{
					panel.PanelDidAppear ();
					oldTopPanel.PanelDidDisappear ();
					oldTopPanel.gameObject.SetActive (false);
					panel.gameObject.SetActive (true);
					transparentMask.SetActive (false);
					// Stops any tween still on either panel so nothing alters them after the
					// transition is reported done.
					iTween.Stop (oldTopPanel.gameObject);
					iTween.Stop (panel.gameObject);
					if (callback != null) {
						callback ();
					}
					if (didMoveToPanelController != null) {
						didMoveToPanelController (this,panel);
					}
				});
		} else {
			// Without animation the same steps run at once, with no mask or tween stops.
			panel.PanelDidAppear ();
			oldTopPanel.PanelDidDisappear ();
			oldTopPanel.gameObject.SetActive (false);
			panel.gameObject.SetActive (true);
			if (callback != null) {
				callback ();
			}
			if (didMoveToPanelController != null) {
				didMoveToPanelController (this,panel);
			}
		}
	}
 
	/// <summary>
	/// Warns and returns on an empty stack or on the root alone, so the root is never popped.
	/// </summary>
	public void PopPanelController(bool animated, System.Action callback=null)
	{
		PanelController topPanel = this.topPanel;
		if (topPanel == null) {
			Debug.LogWarning ("Can't PopPanelController, Top Panel is null");
			return;
		}
 
		if (panelControllers.Count < 2) {
			Debug.LogWarning ("Can't PopPanelController, This is the roor Panel");
			return;
		}
 
		PanelController nextToTopPanel = this.nextToTopPanel;
		// Activated first so it is visible beneath the panel sliding away.
		nextToTopPanel.gameObject.SetActive (true);
 
		topPanel.PanelWillDisappear ();
		nextToTopPanel.PanelWillAppear ();
		if (willMoveToPanelController != null) {
			willMoveToPanelController (this,nextToTopPanel);
		}
		if (animated) {
			transparentMask.SetActive (true);
			transparentMask.transform.SetAsLastSibling ();
			// The revealed panel starts at alpha 0.1 and fades up to 1.
			FadeIn (nextToTopPanel, null, navigationTime);
			FoldToRight (topPanel.rectTransform, () => 
				{
					topPanel.PanelDidDisappear ();
					nextToTopPanel.PanelDidAppear ();
					// Removal waits for the slide to finish, so topPanel still names the leaving
					// panel during the animation.
					RemoveChildPanel (topPanel);
					transparentMask.SetActive (false);
					iTween.Stop (topPanel.gameObject);
					iTween.Stop (nextToTopPanel.gameObject);
					// autoDestroyPopedPanel chooses between destroying the popped object and
					// keeping it inactive.
					if (autoDestroyPopedPanel == true) {
						Destroy (topPanel.gameObject);
					} else {
						topPanel.gameObject.SetActive(false);
					}
					if (callback != null) {
						callback ();
					}
					if (didMoveToPanelController != null) {
						didMoveToPanelController (this,nextToTopPanel);
					}
				});
		} else {
			topPanel.PanelDidDisappear ();
			// Restores full alpha that an animated push may have left at 0 when this panel was
			// covered.
			nextToTopPanel.canvasGroup.alpha = 1;
			nextToTopPanel.PanelDidAppear ();
			RemoveChildPanel (topPanel);
			if (autoDestroyPopedPanel == true) {
				Destroy (topPanel.gameObject);
			} else {
				topPanel.gameObject.SetActive(false);
			}
			if (callback != null) {
				callback ();
			}
			if (didMoveToPanelController != null) {
				didMoveToPanelController (this,nextToTopPanel);
			}
		}
	}
 
	/// <summary>
	/// Removes, without lifecycle calls or animation, the panels between the destination and the
	/// top, then pops the top so the normal pop transition lands on the destination. Example with
	/// [A, B, C, D] and destination A: the loop collects C at i = 2 and B at i = 1, leaving [A, D];
	/// the pop then slides D away and shows A.
	/// </summary>
	public void PopToPanelController(PanelController panel, bool animated, System.Action callback=null)
	{
 
		PanelController destinationPanel = panel;
		if (destinationPanel == null) {
			Debug.LogWarning ("Can't PopToPanelController,  destinatioPanel is null");
			return;
		}
 
		if (!panelControllers.Contains (destinationPanel)) {
			Debug.LogWarning ("Can't PopToPanelController, I do not contain this panel");
			return;
		}
		List<PanelController> popedPanelControllers = new List<PanelController> ();
		// Starts below the top, which the final pop handles, and never reaches index 0, so the
		// root is never removed here.
		for (int i = panelControllers.Count - 2; i > 0; i--) {
			if (panelControllers [i] != destinationPanel) {
				popedPanelControllers.Add (panelControllers [i]);
			} else {
				break;
			}
		}
 
		foreach (PanelController popedPanelController in popedPanelControllers) {
			RemoveChildPanel (popedPanelController);
			// With auto-destroy off, removed panels stay in the hierarchy, detached from this
			// controller.
			if (autoDestroyPopedPanel == true) {
				Destroy (popedPanelController.gameObject);
			}
		}
		PopPanelController (animated, callback);
	}
	#endregion
 
	#region MonoBehaviour
	void Start ()
	{
		// An Image with alpha 0 sized to this controller is invisible but still catches UI
		// raycasts while active, keeping clicks off the panels during a transition.
		transparentMask = new GameObject ("TransparentMask");
		Image image = transparentMask.AddComponent<Image> ();
		image.color = new Color (1, 1, 1, 0);
		transparentMask.transform.SetParent (transform, false);
		transparentMask.transform.localPosition = Vector3.zero;
		transparentMask.transform.localScale = Vector3.one;
		((RectTransform)transparentMask.transform).SetSize (this.rectTransform.GetSize ());
		transparentMask.SetActive (false);
 
		// The initial panel becomes the root at index 0, with its appear calls made around the add
		// and no animation.
		if (initialPanel != null) {
			initialPanel.PanelWillAppear ();
			AddChildPanel (initialPanel);
			initialPanel.PanelDidAppear ();
		} else {
			Debug.LogWarning ("Initial Panel is missing, please check Unity Editor");
		}
	}
	#endregion
 
	#region Utils
	void AddChildPanel(PanelController panel)
	{	
		panel.gameObject.SetActive(true);
		// Parents without keeping world position, then overrides position, scale and size to match
		// this controller and moves it last so it draws on top.
		panel.transform.SetParent (transform, false);
		panel.rectTransform.position = this.rectTransform.position;
		panel.rectTransform.localScale = Vector3.one;
		panel.rectTransform.SetSize (this.rectTransform.GetSize ());
		panel.transform.SetAsLastSibling ();
		panel.panelNavigationController = this;
		panelControllers.Add (panel);
	}
 
	void RemoveChildPanel(PanelController panel)
	{
		// Only the bookkeeping is undone; the panel's object is left for the caller to destroy or
		// deactivate.
		panel.panelNavigationController = null;
		panelControllers.Remove (panel);
	}
	#endregion
 
	#region Animation
	/// <summary>
	/// Raised before a transition starts, with the panel that will end up on top.
	/// </summary>
	public event System.Action<PanelNavigationController, PanelController> willMoveToPanelController;
 
	/// <summary>
	/// Raised last, after the caller's callback, once the transition is complete.
	/// </summary>
	public event System.Action<PanelNavigationController, PanelController> didMoveToPanelController;
 
	/// <summary>
	/// iTween calls OnFoldFromRightFinished on this object by name when the tween ends; the
	/// callback waits here until then, and another fold from the right started earlier replaces it.
	/// </summary>
	private System.Action foldFromRightCallback;
	void FoldFromRight(RectTransform transform, System.Action callback)
	{
		float width = this.rectTransform.GetWidth ();
		// MoveFrom starts the panel at local x equal to this controller's width, e.g. 800, and
		// eases it back to where it was placed.
		iTween.MoveFrom (transform.gameObject, iTween.Hash (
			"x", width, 
			"time", navigationTime, 
			"islocal", true,
			"oncomplete", "OnFoldFromRightFinished", "oncompletetarget", gameObject, 
			"easetype", iTween.EaseType.easeOutQuint));
		foldFromRightCallback = callback;
	}
 
	void OnFoldFromRightFinished()
	{
		if (foldFromRightCallback != null) {
			foldFromRightCallback ();
		}
	}
 
	private System.Action foldToRightCallback;
	void FoldToRight(RectTransform transform, System.Action callback)
	{
		// Slides to local x of 1.5 widths, e.g. 1200 for an 800-wide controller; the transform
		// goes along as oncompleteparams so the finish handler can reset it.
		float width = this.rectTransform.GetWidth () * 1.5f;
		iTween.MoveTo (transform.gameObject, iTween.Hash (
			"x",width, 
			"time", navigationTime,
			"islocal", true,
			"oncomplete", "OnFoldToRightFinished", "oncompleteparams", transform, 
			"oncompletetarget", gameObject, 
			"easetype", iTween.EaseType.easeOutQuint));
		foldToRightCallback = callback;
	}
 
	void OnFoldToRightFinished(object obj)
	{
		RectTransform transform = (RectTransform)obj;
		// Puts the panel back at local origin so a kept, undestroyed panel is in place if pushed
		// again.
		transform.localPosition = new Vector3 (0, 0);
		if (foldToRightCallback != null) {
			foldToRightCallback ();
		}
	}
 
	private System.Action foldToLeftCallback;
	void FoldToLeft(RectTransform transform, System.Action callback, float distance = 1.0f)
	{
		// Mirror of FoldToRight; distance scales the move, e.g. distance 1 and width 800 give x =
		// -1200.
		float width = -this.rectTransform.GetWidth () * distance * 1.5f;
		iTween.MoveTo (transform.gameObject, iTween.Hash (
			"x",width, 
			"time", navigationTime,
			"islocal", true,
			"oncomplete", "OnFoldToLeftFinished", "oncompleteparams", transform, 
			"oncompletetarget", gameObject, 
			"easetype", iTween.EaseType.easeOutQuint));
		foldToLeftCallback = callback;
	}
 
	void OnFoldToLeftFinished(object obj)
	{
		RectTransform transform = (RectTransform)obj;
		transform.localPosition = new Vector3 (0, 0);
		if (foldToLeftCallback != null) {
			foldToLeftCallback ();
		}
	}
 
	private System.Action foldFromLeftCallback;
	void FoldFromLeft(RectTransform transform, System.Action callback, float distance = 1.0f)
	{
		// Starts the panel distance widths to the left, e.g. -800, and eases it back.
		float width = -this.rectTransform.GetWidth () * distance;
		iTween.MoveFrom (transform.gameObject, iTween.Hash (
			"x", width, 
			"time", navigationTime, 
			"islocal", true,
			"oncomplete", "OnFoldFromLeftFinished", "oncompletetarget", gameObject, 
			"easetype", iTween.EaseType.easeOutQuint));
		foldFromLeftCallback = callback;
	}
 
	void OnFoldFromLeftFinished()
	{
		if (foldFromLeftCallback != null) {
			foldFromLeftCallback ();
		}
	}
 
 
	private System.Action fadeInCallback1;
	/// <summary>
	/// Stored because the update message carries only the tweened value, which OnFadeInUpdate
	/// writes into this group's alpha; a second fade-in replaces it.
	/// </summary>
	private CanvasGroup fadedInCanvasGroup1;
	public void FadeIn(PanelController panel, System.Action callback, float fadeTime = 0.5f)
	{
		fadedInCanvasGroup1 = panel.canvasGroup;
		float fadeFromValue = 0.1f;
		fadedInCanvasGroup1.alpha = fadeFromValue;
		iTween.ValueTo (panel.gameObject, iTween.Hash (
			"from", fadeFromValue, "to", 1.0f, "time", fadeTime, 
			"oncomplete", "OnFadeInFinished", "oncompletetarget", gameObject, 
			"easetype", iTween.EaseType.easeOutQuint, 
			"onupdate", "OnFadeInUpdate", "onupdatetarget", gameObject));
		fadeInCallback1 = callback;
	}
 
	void OnFadeInUpdate(float percent)
	{
		// The argument is the tweened alpha itself, running from 0.1 to 1.
		fadedInCanvasGroup1.alpha = percent;
	} 
 
	void OnFadeInFinished()
	{
		if (fadeInCallback1 != null) {
			fadeInCallback1 ();
		}
	}
 
	private System.Action fadeOutCallback1;
	/// <summary>
	/// Same single-slot pattern as the fade-in; alpha runs from 1 down to 0.
	/// </summary>
	private CanvasGroup fadedOutCanvasGroup1;
	public void FadeOut(PanelController panel, System.Action callback, float fadeTime = 0.5f)
	{
		fadedOutCanvasGroup1 = panel.canvasGroup;
		float fadeToValue = 0;
		iTween.ValueTo (panel.gameObject, iTween.Hash (
			"from", 1.0f, "to", fadeToValue, "time", fadeTime, 
			"oncomplete", "OnFadeOutFinished", "oncompletetarget", gameObject, 
			"easetype", iTween.EaseType.easeOutQuint, 
			"onupdate", "OnFadeOutUpdate", "onupdatetarget", gameObject));
 
		fadeOutCallback1 = callback;
	}
 
	void OnFadeOutUpdate(float percent)
	{
		fadedOutCanvasGroup1.alpha = percent;
	}
 
	void OnFadeOutFinished()
	{
		if (fadeOutCallback1 != null) {
			fadeOutCallback1 ();
		}
	}
	#endregion
 
	/// <summary>
	/// True destroys each popped panel's object; false leaves it in the hierarchy.
	/// </summary>
	public bool autoDestroyPopedPanel = true;
	/// <summary>
	/// Seconds for each slide and the fades used by push and pop; private, so the Inspector does
	/// not serialize it.
	/// </summary>
	float navigationTime = 0.5f;
}
