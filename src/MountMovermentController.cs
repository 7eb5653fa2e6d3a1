/*
 * Moves the mount's transform with the player's finger through LeanTouch events and keeps it
 * inside the mount controller's bounds. A finger-down that passes the button, panel and
 * mount-state checks arms dragging and records the finger. It may also fire a one-shot first-touch
 * callback, or trigger the skill when a second finger is down. Drags move the mount by the scaled
 * screen delta and pass the horizontal delta to the background. Finger-up clears the panel flags
 * and the tracked finger, and a hard held press can also trigger the skill on devices that support
 * it.
 */
using UnityEngine;
using Lean;

public class MountMovermentController : MonoBehaviour
{
	/// <summary>
	/// Must be assigned before touches arrive, because the handlers read it without a null check
	/// once their early guards pass.
	/// </summary>
	public IMountController mountController;

	/// <summary>
	/// Set when a touch begins on one of these panels, so drags are ignored until finger-up clears
	/// the flags.
	/// </summary>
	bool isTouchAtConsumableItemPanel;
	bool isTouchAtListPartnerPanel;
	/// <summary>
	/// Set by the first accepted finger-down and never cleared in this class, so drags and force
	/// touch stay off only until that first touch.
	/// </summary>
	bool firstTouch;
	/// <summary>
	/// World units per screen pixel, computed once in Start.
	/// </summary>
	float screenToGameMultiplier;

	void Start ()
	{
		// The y of Constant.SizeOfCamera divided by the screen height in pixels. For example, 10
		// units over 1000 px gives 0.01, so a 50 px drag moves the mount 0.5 units at sensitivity
		// 1.
		screenToGameMultiplier = Constant.SizeOfCamera().y / Screen.height;
	}

	/// <summary>
	/// The finger being tracked; IsTouching reports whether one is set.
	/// </summary>
	public LeanFinger myFinger { get; set; }
	
	/// <summary>
	/// Subscribing here and unsubscribing in OnDisable keeps an inactive controller off the static
	/// LeanTouch events.
	/// </summary>
	void OnEnable ()
	{
		// Hook into the events we need
		LeanTouch.OnFingerDown  += OnFingerDown;
		LeanTouch.OnFingerDrag  += OnFingerDrag;
		LeanTouch.OnFingerUp    += OnFingerUp;
		LeanTouch.OnFingerSet   += OnFingerSet;
	}
	
	void OnDisable ()
	{
		// Unhook the events
		LeanTouch.OnFingerDown  -= OnFingerDown;
		LeanTouch.OnFingerDrag  -= OnFingerDrag;
		LeanTouch.OnFingerUp    -= OnFingerUp;
		LeanTouch.OnFingerSet   -= OnFingerSet;
	}

	/// <summary>
	/// Touches on the skill or pause button are dropped outright. Touches on the consumable or
	/// partner panel only set a flag, and that happens before the mount checks run.
	/// </summary>
	public void OnFingerDown (LeanFinger _finger) {
		if (GamePlayManager.instance.btnSkill != null && GamePlayManager.instance.btnSkill.canBeTouched && Constant.IsOverLap (_finger.GetWorldPosition (20), GamePlayManager.instance.btnSkill.transform.position, GamePlayManager.instance.btnSkill.myCollider.rect))
			return;
		
		if (GamePlayManager.instance.btnPause != null && GamePlayManager.instance.btnPause.canBeTouched && Constant.IsOverLap (_finger.GetWorldPosition (20), GamePlayManager.instance.btnPause.transform.position, GamePlayManager.instance.btnPause.myCollider.rect))
			return;
		
		if (GamePlayManager.instance.consumableItemPanel != null && GamePlayManager.instance.consumableItemPanel.gameObject.activeSelf && Constant.IsOverLap (_finger.GetWorldPosition (20), GamePlayManager.instance.consumableItemPanel.transform.position, GamePlayManager.instance.consumableItemPanel.myCollider.rect)) {
			isTouchAtConsumableItemPanel = true;
			return;
		}

		if (GamePlayManager.instance.panelListPartnerController != null && GamePlayManager.instance.panelListPartnerController.gameObject.activeSelf && Constant.IsOverLap (_finger.GetWorldPosition (20), GamePlayManager.instance.panelListPartnerController.transform.position, GamePlayManager.instance.panelListPartnerController.myCollider.rect)) {
			isTouchAtListPartnerPanel = true;
			return;
		}

		if (!gameObject.activeSelf)
			return;

		if (!mountController.isInstalled)
			return;

		if (!mountController.canTouch)
			return;
		
		if (mountController.currentState == IMountController.State.die)
			return;
		
		if (mountController.currentState == IMountController.State.waitToRevive)
			return;
		// Arms dragging and remembers which finger started it.
		firstTouch = true;
		myFinger = _finger;
		
		// A pending first-touch callback fires once and is then cleared. Only when none is pending
		// can a touch with at least two fingers down trigger the skill, and only if the
		// double-finger option is on and the skill button is shown.
		if (mountController.onFirstTouch != null) {
			mountController.onFirstTouch (); 
			mountController.onFirstTouch = null;
		} else if (DataManager.Instance.canUseDoubleFinger && LeanTouch.Fingers != null && LeanTouch.Fingers.Count >= 2 && mountController.CanBeSetUpSkill () && GamePlayManager.instance.btnSkill != null && GamePlayManager.instance.btnSkill.gameObject.activeSelf) 
			GamePlayManager.instance.btnSkill.OnBtnSkillClicked ();
	}
	
	/// <summary>
	/// Each guard returns early. Only finger index 0 moves the mount, and nothing moves while the
	/// time scale is zero.
	/// </summary>
	public void OnFingerDrag (LeanFinger _finger) {
		if (!gameObject.activeSelf)
			return;

		if (!mountController.isInstalled)
			return;

		if (!mountController.canTouch)
			return;

		if (!firstTouch)
			return;

		if (TimeScaleManager.timeScale == 0)
			return;
		
		if (mountController.currentState == IMountController.State.die)
			return;
		
		if (mountController.currentState == IMountController.State.waitToRevive)
			return;

		if (isTouchAtConsumableItemPanel || isTouchAtListPartnerPanel)
			return;

		if (_finger.Index != 0)
			return;
		
		// Picks up the finger for a drag whose finger-down did not record one.
		if (myFinger == null)
			myFinger = _finger;
		
		// The screen delta times world units per pixel, times the user's sensitivity setting.
		float deltaX = _finger.DeltaScreenPosition.x * screenToGameMultiplier * DataManager.Instance.sensitivity;
		float deltaY = _finger.DeltaScreenPosition.y * screenToGameMultiplier * DataManager.Instance.sensitivity;
		
		var pos = transform.position;
		// Clamping each axis to the controller's bound keeps the mount inside it; for example, x
		// 2.9 plus 0.5 with xRight 3 lands on 3.
		pos.x = Mathf.Clamp (pos.x + deltaX, mountController.bound.xLeft, mountController.bound.xRight);
		pos.y = Mathf.Clamp (pos.y + deltaY, mountController.bound.yBottom, mountController.bound.yTop);
		transform.position = pos;

		// Receives the unclamped deltaX, so the background still reacts while the mount is pinned
		// at an edge.
		GamePlayManager.instance.backgroundManager.SetSpeedAtHorizontalAgain (deltaX);
		
		// A drag can also use up the pending first-touch callback.
		if (mountController.onFirstTouch != null) {
			mountController.onFirstTouch (); 
			mountController.onFirstTouch = null;
		}
	}

	/// <summary>
	/// Only a release of finger index 0 that passes the mount checks clears the panel flags and the
	/// tracked finger.
	/// </summary>
	public virtual void OnFingerUp (LeanFinger _finger) {
		if (!gameObject.activeSelf)
			return;

		if (!mountController.isInstalled)
			return;

		if (!mountController.canTouch)
			return;

		if (mountController.currentState == IMountController.State.die)
			return;
		
		if (mountController.currentState == IMountController.State.waitToRevive)
			return;
		
		if (_finger.Index != 0)
			return;
		
		isTouchAtConsumableItemPanel = isTouchAtListPartnerPanel = false;
		myFinger = null;
	}
	
	/// <summary>
	/// Runs for each held finger. It triggers the skill from press pressure read through Unity's
	/// touch input rather than the LeanFinger, and only on mobile, with pressure support and the
	/// force-touch option on.
	/// </summary>
	public void OnFingerSet (LeanFinger finger)
	{
		if (!gameObject.activeSelf)
			return;

		if (!mountController.isInstalled)
			return;

		if (!mountController.canTouch)
			return;

		if (!firstTouch)
			return;

		if (!Application.isMobilePlatform)
			return;
		
		if (!Input.touchPressureSupported)
			return;

		if (!DataManager.Instance.canUseForceTouchForIOS)
			return;

		if (TimeScaleManager.timeScale == 0)
			return;

		if (Input.touchCount <= 0)
			return;

		if (!mountController.CanBeSetUpSkill ())
			return;

		// Reads the pressure of Unity touch 0, whichever finger that is, against a fixed
		// threshold.
		if (Input.GetTouch (0).pressure >= 6 && GamePlayManager.instance.btnSkill != null && GamePlayManager.instance.btnSkill.gameObject.activeSelf) 
			GamePlayManager.instance.btnSkill.OnBtnSkillClicked ();
	}

	/// <summary>
	/// True from an accepted finger-down, or a drag that picks up the finger, until finger-up
	/// clears myFinger.
	/// </summary>
	public bool IsTouching () {
		if (myFinger != null)
			return true;
		return false;
	}
}
