/*
 * Keeps one row per passive skill of the shown pet and animates the list in and out. Refresh
 * resizes the pooled rows to match petDetail.passiveSkills and starts each row with a staggered
 * delay. StartShow and StartHide keep their enumerators in fields so that Show and Hide can stop
 * each other.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIPetDetailStatusSkillList_Controller : MonoBehaviour
{
	[Header ("[Setup]")]
	public UIPetDetailStatusSkillItem_Controller prefabItem;
	public ScrollRect scrollView;
	public CanvasGroup canvasGroup;

	[Header ("[Debug]")]
	public List<UIPetDetailStatusSkillItem_Controller> listItem;
	public Action<PassiveSkillDetail> callbackOnClickUpgradeSkill;
	public IEnumerator behaviorZoomIn;
	public IEnumerator behaviorZoomOut;
	public PetDetail petDetail;

	public void Start ()
	{

	}

	public void OnClickUpgradePassiveSkill (PassiveSkillDetail passiveSkillDetail)
	{
		if (callbackOnClickUpgradeSkill != null) {
			callbackOnClickUpgradeSkill (passiveSkillDetail);
		}
	}

	public void Refresh ()
	{
		var listDetail = petDetail.passiveSkills;
		var countNeed = listDetail.Count;
		// The template is kept inactive, so clones start hidden and are switched on only once they
		// are assigned a skill.
		prefabItem.gameObject.SetActive (false);

		// Surplus rows are destroyed from the front of the list. Missing rows are cloned under the
		// scroll view content and wired to forward upgrade clicks through
		// OnClickUpgradePassiveSkill.
		while (listItem.Count > countNeed) {
			Destroy (listItem [0].gameObject);
			listItem.RemoveAt (0);
		}

		while (listItem.Count < countNeed) {
			var added = Instantiate (prefabItem) as UIPetDetailStatusSkillItem_Controller;
			added.transform.SetParent (scrollView.content, false);
			added.callbackOnClickUpgradeSkill = OnClickUpgradePassiveSkill;
			listItem.Add (added);
		}

		int i = 0;
		for (int u = 0; u < listDetail.Count; u++) {
			var skillDetail = listDetail [u];
			var skillUI = listItem [i++];
			skillUI.skillDetail = skillDetail;
			skillUI.gameObject.SetActive (true);
			// Rows start 0.2 seconds apart: the first after 0.2 seconds, the third after 0.6.
			skillUI.StartShow (u * 0.2f + 0.2f);
		}
	}

	public Coroutine StartShow (PetDetail newPetDetail)
	{
		this.petDetail = newPetDetail;
		gameObject.SetActive (true);
		transform.SetAsLastSibling ();
		// Any earlier show is stopped before the new enumerator is stored, so StopShow targets the
		// one just started.
		StopShow ();
		behaviorZoomIn = Show (newPetDetail);
		return StartCoroutine (behaviorZoomIn);
	}

	public IEnumerator Show (PetDetail newPetDetail)
	{
		petDetail = newPetDetail;
		var tweenAlpha = SmartTween.TweenScaleY (transform);
		tweenAlpha.fromValue = 0;
		tweenAlpha.duration = 0.2f;
		tweenAlpha.Ready ();

		StopHide ();
		// Stopping a running hide first keeps it from collapsing the list while it is being shown.
		Refresh ();
		yield return tweenAlpha.ResetRoutine ();
	}

	public void StopShow ()
	{
		if (behaviorZoomIn != null) {
			StopCoroutine (behaviorZoomIn);
			behaviorZoomIn = null;
		}
	}

	public Coroutine StartHide ()
	{
		gameObject.SetActive (true);
		if (behaviorZoomOut == null) {
			behaviorZoomOut = Hide ();
		}
		return StartCoroutine (behaviorZoomOut);
	}

	public IEnumerator Hide ()
	{
		var tweenAlpha = SmartTween.TweenScaleY (transform);
		tweenAlpha.toValue = 0;
		tweenAlpha.duration = 0.2f;
		tweenAlpha.Ready ();

		StopShow ();
		yield return tweenAlpha.ResetRoutine ();
	}

	public void StopHide ()
	{
		if (behaviorZoomOut != null) {
			StopCoroutine (behaviorZoomOut);
			behaviorZoomOut = null;
		}
	}

}
