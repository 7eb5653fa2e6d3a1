/*
 * Runs a modal egg-opening panel: Show sets the egg sprite, resets isAnimating and activates it,
 * and OnFinishStartAnim clears that flag. Hide stores a callback and then either calls OnFinish at
 * once or waits for the flag to clear before firing the Open trigger. OnFinish runs and clears the
 * callback, then deactivates the panel.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class PanelEggOpener : MonoBehaviour {
	public Animator animator;
	public Image imgEgg;

	private Action onFinish;
	private bool isAnimating = true;

	public bool isShowing () {
		return gameObject.activeSelf;
	}

	public void Show (Sprite imageEgg) {
		// Pushes an empty back-key callback, which OnFinish removes again.
		PressBackKeyController.instance.RegisterNewCallback (delegate {
			return;
		});
		isAnimating = true;
		imgEgg.sprite = imageEgg;
		gameObject.SetActive (true);
		AudioManager.PlaySound (DataAudioList.Instance.listAudioInGamePlay.soundBeginShowGiftBox);
	}

	public void Hide (Action onFinish, bool haveFinishAnimation) {
		this.onFinish = onFinish;
		if (haveFinishAnimation) {
			StartCoroutine (waitForStartAnimAndFinish ());
		} else {
			OnFinish ();
		}
	}

	IEnumerator waitForStartAnimAndFinish () {
		// Polls every frame until OnFinishStartAnim has run, so Open fires only after that.
		while (isAnimating) {
			yield return null;
		}
		animator.SetTrigger ("Open");
	}

	public void OnFinish () {
		PressBackKeyController.instance.RemoveCurrentCallback ();
		animator.SetBool ("Shake", false);
		if (onFinish != null) {
			onFinish ();
		}
		onFinish = null;
		gameObject.SetActive (false);
	}

	public void OnBeginOpen () {
		animator.SetBool ("Shake", true);
		StartCoroutine (PlaySoundGiftChargeLoop ());
	}

	IEnumerator PlaySoundGiftChargeLoop () {
		// Replays the charge sound, yielding Yielders.Get(0.2f) between plays; deactivating the
		// GameObject in OnFinish stops this coroutine.
		while (true) {
			AudioManager.PlaySound (DataAudioList.Instance.listAudioInGamePlay.soundGiftBoxCharge);
			yield return Yielders.Get (0.2f);
		}
	}

	public void OnJump () {
		AudioManager.PlaySound (DataAudioList.Instance.listAudioInGamePlay.soundGiftBoxJump);
	}

	public void OnFinishStartAnim () {
		isAnimating = false;
	}

	public void OnClick () {

	}
}
