/*
 * Holds the widgets of one mount cell and animates them with SmartTween. StartInit flattens the
 * cell horizontally, and Show grows its X scale back from zero. Change shrinks its Y scale to
 * zero, and ChangeEnd grows it back. The button's click is forwarded to callbackOnClickSubimit,
 * which the item controllers set in Awake.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MountItemPanel : MonoBehaviour {
	[Header("[Setup]") ]
	public Image imageAvatar;
	public Image imageFrame;
	public Image imageNew;
	public Text textLevel;
	public Button buttonSubmit;
	public RectTransform panelBody;
	public UIStarList starListPanel;

	[Header("[Debug]")]
	public Action callbackOnClickSubimit;

	public void Awake(){
		buttonSubmit.onClick.AddListener (OnClickSubmit);
	}

	public void OnDestroy(){
		buttonSubmit.onClick.RemoveAllListeners ();
	}

	public void OnClickSubmit(){
		if (callbackOnClickSubimit != null) {
			callbackOnClickSubimit ();
		}
	}

	public void StartInit(){
		SmartTween.GetScale (transform);
		// An X scale of 0 keeps the cell invisible until Show tweens it open.
		transform.localScale= new Vector2 (0f, 1f);
	}

	public Coroutine StartShow()
	{
		StopAllCoroutines ();
		return StartCoroutine (Show ());
	}

	public IEnumerator Show()
	{
		var tweenScale = SmartTween.TweenScaleX (transform);
		tweenScale.fromValue = 0f;
		tweenScale.duration = 0.2f;
		tweenScale.Ready ();
		yield return tweenScale.StartCoroutine (this);
	}

	public Coroutine StartChange()
	{
		// Stopping first means a new Change cancels any unfinished Show or Change on this panel.
		// ChangeEnd does not stop anything.
		StopAllCoroutines ();
		return StartCoroutine (Change ());
	}

	public IEnumerator Change()
	{
		var tweenAlpha = SmartTween.TweenScaleY (transform);
		tweenAlpha.toValue = 0f;
		tweenAlpha.duration = 0.1f;
		yield return tweenAlpha.StartCoroutine (this);
	}

	public Coroutine StartChangeEnd()
	{
		return StartCoroutine (ChangeEnd ());
	}

	public IEnumerator ChangeEnd()
	{
		var tweenAlpha = SmartTween.TweenScaleY (transform);
		tweenAlpha.fromValue = 0f;
		tweenAlpha.duration = 0.1f;
		yield return tweenAlpha.StartCoroutine (this);
	}
}
