/*
 * Fills the pet detail card from a PetDetail and animates it in and out. Show stores the pet, runs
 * Refresh, and then tweens panelMain's Y offset, its scale and the canvas group alpha in parallel,
 * while FloatAvatar bobs the avatar. StartHide runs the same three tweens toward those offset
 * values. Refresh sets the avatar, name, size, lock icon, star count and element sprite.
 */
using UnityEngine;
using System.Collections;

public class UIPetDetailMain_Controller : MonoBehaviour
{
	[Header("Setup")]
	public UIPetDetailMain_Panel viewObject;
	public UIStarList starsController;
	public Sprite spriteWater;
	public Sprite spriteLeaf;
	public Sprite spriteFire;

	[Header("Debug")]
	public PetDetail petDetail;

	public Coroutine StartRefresh ()
	{
		return StartCoroutine (Refresh ());
	}

	/// <summary>
	/// Refresh returns with nothing changed when no pet is set. The avatar, name and size are
	/// filled only when both the pet info and its current model info exist. The lock, stars and
	/// element are set in either case.
	/// </summary>
	public IEnumerator Refresh ()
	{
		if (petDetail == null) {
			yield break;
		}

		if (petDetail.myInfo != null
		    && petDetail.GetCurrentModelInfo () != null) {
			var petInfo = petDetail.myInfo;
			var petModelInfo = petDetail.GetCurrentModelInfo ();
			viewObject.imageAvatar.sprite = petModelInfo.modelSprite;
			viewObject.textName.text = petInfo.petName;
			var scaleChange = viewObject.imageAvatar.rectTransform.localScale;
			// Avatar and shadow start at 0.7 scale and grow by 0.06 per evolution level. For
			// example, levelEvolution 3 gives 0.7 + 0.18 = 0.88.
			scaleChange.x = 0.7f + petDetail.levelEvolution * 0.06f;
			scaleChange.y = 0.7f + petDetail.levelEvolution * 0.06f;
			viewObject.imageAvatar.rectTransform.localScale = scaleChange;
			viewObject.imageShadow.rectTransform.localScale = scaleChange;
		}

		if (petDetail.isLocked) {
			viewObject.imageLock.enabled = true;
		} else {
			viewObject.imageLock.enabled = false;
		}

		starsController.amount = petDetail.levelEvolution;
		starsController.StartRefresh ();

		// An element value not listed here leaves the previous sprite in place, while unknown
		// clears it.
		switch (petDetail.element) {
		case ICharacterController.Element.fire:
			viewObject.imageElement.sprite = spriteFire;
			break;
		case ICharacterController.Element.water:
			viewObject.imageElement.sprite = spriteWater;
			break;
		case ICharacterController.Element.wood:
			viewObject.imageElement.sprite = spriteLeaf;
			break;
		case ICharacterController.Element.unknown:
			viewObject.imageElement.sprite = null;
			break;
		}

		yield break;
	}

	public Coroutine StartShow (PetDetail newPetDetail)
	{
		return StartCoroutine (Show (newPetDetail));
	}

	public IEnumerator Show (PetDetail newPetDetail)
	{
		petDetail = newPetDetail;

		// Refresh yields no frame, so it runs to completion inside this call and the card is
		// filled before any tween is built.
		StartRefresh ();

		var tweenPanelMainPositionY = SmartTween.TweenDistanceY (viewObject.panelMain);
		tweenPanelMainPositionY.fromValue = 500;
		tweenPanelMainPositionY.duration = 0.4f;

		var tweenPanelMainScale = SmartTween.TweenScaleXY (viewObject.panelMain);
		tweenPanelMainScale.fromValue = new Vector2 (3, 3);
		tweenPanelMainScale.duration = 0.4f;

		var tweenCanvasGroupAlpha = SmartTween.TweenAlpha (viewObject.canvasGroup);
		tweenCanvasGroupAlpha.fromValue = 0;
		tweenCanvasGroupAlpha.duration = 0.4f;

		StartFloatAvatar ();

		// The entry tweens start from a 500 Y offset, a scale of 3 and zero alpha, each lasting
		// 0.4 seconds.
		yield return SmartTween.RunParallel (
			tweenPanelMainPositionY, tweenPanelMainScale, tweenCanvasGroupAlpha
		).ResetRoutine ();
	}

	public Coroutine StartHide ()
	{
		var tweenPanelMainPositionY = SmartTween.TweenDistanceY (viewObject.panelMain);
		tweenPanelMainPositionY.toValue = 500;
		tweenPanelMainPositionY.duration = 0.4f;

		var tweenPanelMainScale = SmartTween.TweenScaleXY (viewObject.panelMain);
		tweenPanelMainScale.toValue = new Vector2 (3, 3);
		tweenPanelMainScale.duration = 0.4f;

		var tweenCanvasGroupAlpha = SmartTween.TweenAlpha (viewObject.canvasGroup);
		tweenCanvasGroupAlpha.toValue = 0;
		tweenCanvasGroupAlpha.duration = 0.4f;

		return SmartTween.RunParallel (
			tweenPanelMainPositionY, tweenPanelMainScale, tweenCanvasGroupAlpha
		).StartCoroutine (this);
	}

	public Coroutine StartFloatAvatar()
	{
		return StartCoroutine (FloatAvatar ());
	}

	public IEnumerator FloatAvatar()
	{
		// The loop never ends on its own: the avatar moves 30 along Y over 4 seconds, then plays
		// the reverse tween. It runs until the coroutine is stopped or the object is deactivated.
		var animateAvatar = SmartTween.TweenDistanceY (viewObject.imageAvatar.transform);
		animateAvatar.toValue = 30;
		animateAvatar.duration = 4;

		while (true) {
			yield return animateAvatar.ResetRoutine ();
			yield return animateAvatar.Reverse.ResetRoutine ();
		}
	}

}
