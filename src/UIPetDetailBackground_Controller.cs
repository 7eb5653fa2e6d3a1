/*
 * Plays the pet detail backdrop's entry and exit animations. Both directions tween scale and alpha
 * on imageBackground and imageCoud, plus alpha on imageBack, with all five tweens run in parallel
 * over 0.4 seconds. StartShow sets each tween's starting value (0.9 scale, zero alpha). Hide sets
 * those same numbers as end values and turns the canvas group off only after the parallel run
 * finishes.
 */
using UnityEngine;
using System.Collections;

public class UIPetDetailBackground_Controller : UIPanel
{
	public UIPetDetailBackground_Panel viewObject;

	public Coroutine StartShow ()
	{
		// Unity will not start a coroutine on an inactive GameObject, so the object and its canvas
		// group are switched on before the tweens are started on this component.
		gameObject.SetActive (true);
		SetCanvasGroupActive (true);
		float duration = 0.4f;
		var throwScale = SmartTween.TweenScaleXY (viewObject.imageBackground.transform);
		throwScale.fromValue = new Vector2 (0.9f, 0.9f);
		throwScale.duration = duration;
		var throwAlpha = SmartTween.TweenAlpha (viewObject.imageBackground);
		throwAlpha.fromValue = 0;
		throwAlpha.duration = duration;
		var cloudScale = SmartTween.TweenScaleXY (viewObject.imageCoud.transform);
		cloudScale.fromValue = new Vector2 (0.9f, 0.9f);
		cloudScale.duration = duration;
		var cloudAlpha = SmartTween.TweenAlpha (viewObject.imageCoud);
		cloudAlpha.fromValue = 0;
		cloudAlpha.duration = duration;
		var back = SmartTween.TweenAlpha (viewObject.imageBack);
		back.fromValue = 0;
		back.duration = duration;

		return SmartTween.RunParallel (throwScale, throwAlpha
		                              , cloudScale, cloudAlpha, back)
		                .StartCoroutine (this);
	}

	public Coroutine StartHide ()
	{
		// The object is activated even though it is being hidden, because StartCoroutine needs an
		// active GameObject.
		gameObject.SetActive (true);
		return StartCoroutine (Hide ());
	}

	public IEnumerator Hide ()
	{
		float duration = 0.4f;
		var throwScale = SmartTween.TweenScaleXY (viewObject.imageBackground.transform);
		throwScale.toValue = new Vector2 (0.9f, 0.9f);
		throwScale.duration = duration;
		var throwAlpha = SmartTween.TweenAlpha (viewObject.imageBackground);
		throwAlpha.toValue = 0;
		throwAlpha.duration = duration;
		var cloudScale = SmartTween.TweenScaleXY (viewObject.imageCoud.transform);
		cloudScale.toValue = new Vector2 (0.9f, 0.9f);
		cloudScale.duration = duration;
		var cloudAlpha = SmartTween.TweenAlpha (viewObject.imageCoud);
		cloudAlpha.toValue = 0;
		cloudAlpha.duration = duration;
		var back = SmartTween.TweenAlpha (viewObject.imageBack);
		back.toValue = 0;
		back.duration = duration;

		yield return SmartTween.RunParallel (throwScale, throwAlpha
		                           , cloudScale, cloudAlpha, back)
		                  .ResetRoutine ();

		// This runs only after every hide tween has completed, so the fade-out plays in full
		// before the canvas group is turned off.
		SetCanvasGroupActive (false);
	}
}
