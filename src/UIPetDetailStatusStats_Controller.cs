/*
 * Drives the pet status panel: level progress, basic attack, stats, lock text and the action
 * buttons. Start collapses the panel's Y scale and wires the buttons, mostly to
 * UIPetDetail_Manager's controller. StartShow and StartHide run Y-scale tweens through
 * CoroutineController fields, which Show and Hide use to stop each other. Refresh rebuilds the
 * widgets from petDetail and then sets the action buttons from the equipped pets in DataManager.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using ST;

/// <summary>
/// UI Pet detail status stats.
/// </summary>
public class UIPetDetailStatusStats_Controller : MonoBehaviour
{
	public UIBasicSkillController basicSkillController;
	public UIMountProgessController levelController;
	public UIPetDetailStatusStatsParams_Controller paramsController;
	public UIPetDetailStatusButtons_Panel buttonsController;
	public Button buttonFeed;
	public Button buttonEvolve;
	public Text textLock;
	public CanvasGroup canvasGroup;

	public CoroutineController behaviorZoomIn;
	public CoroutineController behaviorZoomOut;
	public PetDetail petDetail;
	public Action callbackOnCliclFeed;
	public Action callbackOnClickEvolve;

	public void OnClickFeed ()
	{
		if (callbackOnCliclFeed != null) {
			callbackOnCliclFeed ();
		}
	}

	public void OnClickEvolve ()
	{
		if (callbackOnClickEvolve != null) {
			callbackOnClickEvolve ();
		}
	}

	public void Start ()
	{
		SmartTween.GetScale (transform);
		// The panel starts with zero Y scale, so the first Show grows it from nothing.
		transform.localScale = new Vector2 (1, 0);

		buttonFeed.onClick.AddListener (OnClickFeed);
		buttonEvolve.onClick.AddListener (OnClickEvolve);
		// The manager instance and its controller must already exist when Start runs, because
		// their handlers are bound here.
		buttonsController.buttonRemove.onClick.AddListener (UIPetDetail_Manager.Instance.controller.OnClickButtonRemove);
		buttonsController.buttonSell.onClick.AddListener (UIPetDetail_Manager.Instance.controller.OnClickButtonSell);
		buttonsController.buttonUseLeft.onClick.AddListener (() => {
			// The left button passes -1 and the right button passes 1.
			UIPetDetail_Manager.Instance.controller.OnClickButtonUsePet (-1);
		});
		buttonsController.buttonUseRight.onClick.AddListener (() => {
			UIPetDetail_Manager.Instance.controller.OnClickButtonUsePet (1);
		});
		buttonsController.buttonLock.onClick.AddListener (UIPetDetail_Manager.Instance.controller.OnClickButtonLock);
	}

	public void OnDestroy ()
	{
		// Clears every listener added at runtime, including any added by other code.
		buttonFeed.onClick.RemoveAllListeners ();
		buttonEvolve.onClick.RemoveAllListeners ();
		buttonsController.buttonRemove.onClick.RemoveAllListeners ();
		buttonsController.buttonSell.onClick.RemoveAllListeners ();
		buttonsController.buttonUseLeft.onClick.RemoveAllListeners ();
		buttonsController.buttonUseRight.onClick.RemoveAllListeners ();
		buttonsController.buttonLock.onClick.RemoveAllListeners ();
	}

	public void StartInit ()
	{
		// Both stored controllers are dropped without being stopped, so the next show or hide
		// builds fresh ones.
		behaviorZoomIn = null;
		behaviorZoomOut = null;
	}

	public void Refresh ()
	{
		if (petDetail == null || petDetail.myInfo == null
		    || petDetail.GetCurrentModelInfo () == null) {
			return;
		}
		var myInfo = petDetail.myInfo;
		var modelInfo = petDetail.GetCurrentModelInfo ();

		// Evolving is due at each multiple of 10 levels. For example, with levelEvolution 2 and
		// level 20, the evolve button replaces feed unless levelMax is 20. Feed is disabled at
		// level 20 in either case.
		buttonEvolve.gameObject.SetActive (petDetail.level == petDetail.levelEvolution * 10
			&& petDetail.level != petDetail.levelMax);
		buttonFeed.interactable = petDetail.level != petDetail.levelEvolution * 10;
		buttonFeed.gameObject.SetActive (!buttonEvolve.gameObject.activeSelf);
		levelController.textQuantity.text = string.Format ("{0}/{1}"
			, petDetail.level, petDetail.levelEvolution * 10);
		basicSkillController.imageIcon.sprite = myInfo.basicAttackInfo.sprite;
		basicSkillController.textName.text = myInfo.basicAttackInfo.myName;
		basicSkillController.textDescription.text = myInfo.basicAttackInfo.description;
		// Below levelCap the fill is exp divided by expLimit, so 30 of 120 gives 0.25. At or above
		// the cap the bar is full.
		float percentExp = petDetail.level < petDetail.levelCap ?
		                   ((float)petDetail.exp / (float)petDetail.expLimit)
		    : 1;
		levelController.imageValue.fillAmount = percentExp;
		paramsController.data.petDetail = petDetail;
		paramsController.Refesh ();
		// The label names the action the lock button will take, so a locked pet shows the unlock
		// term.
		if (petDetail.isLocked) {
			textLock.text = I2.Loc.LocalizationManager.GetTermTranslation ("MountPetDetail/UnLock");
		} else {
			textLock.text = I2.Loc.LocalizationManager.GetTermTranslation ("MountPetDetail/Lock");
		}
		RefreshButtons ();
	}

	void RefreshButtons()
	{
		var panelTarget = buttonsController;
		var petData = DataManager.Instance.petData;
		// The use and remove buttons decide "equipped" by id, but selling compares detail
		// references. A pet that is equipped or locked cannot be sold.
		var isPetOn = petData.petOnLeftId == petDetail.id
		    || petData.petOnRightId == petDetail.id;
		panelTarget.buttonRemove.gameObject.SetActive (isPetOn);
		panelTarget.buttonUseLeft.gameObject.SetActive (!isPetOn);
		panelTarget.buttonUseRight.gameObject.SetActive (!isPetOn);
		if (DataManager.Instance.petData.currentPetOnLeftDetail == petDetail
		    || DataManager.Instance.petData.currentPetOnRightDetail == petDetail) {
			panelTarget.buttonSell.interactable = false;
		} else {
			panelTarget.buttonSell.interactable = !petDetail.isLocked;
		}
	}

	public Coroutine StartShow (PetDetail newPetDetail)
	{
		gameObject.SetActive (true);
		transform.SetAsLastSibling ();
		// The first call wraps Show in a controller. Later calls, while that controller is kept,
		// only load the new pet and refresh before passing the same controller to StartCoroutine.
		if (behaviorZoomIn == null) {
			behaviorZoomIn = new CoroutineController (Show (newPetDetail));
		} else {
			petDetail = newPetDetail;
			Refresh ();
		}
		return StartCoroutine (behaviorZoomIn);
	}

	public IEnumerator Show (PetDetail newPetDetail)
	{
		petDetail = newPetDetail;
		var tweenAlpha = SmartTween.TweenScaleY (transform);
		tweenAlpha.fromValue = 0;
		tweenAlpha.duration = 0.2f;
		tweenAlpha.Ready ();

		// A pending hide is cancelled so it cannot shrink the panel after it appears.
		StopHide ();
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
			behaviorZoomOut = new CoroutineController (Hide ());
		}
		return StartCoroutine (behaviorZoomOut);
	}

	public IEnumerator Hide ()
	{
		var tweenAlpha = SmartTween.TweenScaleY (transform);
		tweenAlpha.toValue = 0;
		tweenAlpha.duration = 0.2f;
		tweenAlpha.Ready ();

		// The show is cancelled first so its grow tween and this shrink do not run at the same
		// time.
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
