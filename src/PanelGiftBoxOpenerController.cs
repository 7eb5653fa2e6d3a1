/*
 * Plays a gift box opening sequence. Show activates the panel, plays an opening sound and stores a
 * completion callback. The other public methods play sounds or set the animator's Shake flag.
 * OnOpened clears Shake, runs the stored callback if there is one, and deactivates the panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PanelGiftBoxOpenerController : MonoBehaviour {								
    public CanvasGroup myCanvasGroup;

	public Animator animator;
    /// <summary>
    /// Replaced on each Show and not cleared after OnOpened runs it.
    /// </summary>
    Action onFinished;

    void Awake()
    {
        myCanvasGroup.alpha = 0;
		gameObject.SetActive(false);
    }

	public void Show(Action _onFinished = null)
    {
        gameObject.SetActive(true);
        AudioManager.PlaySound(DataAudioList.Instance.listAudioInGamePlay.soundBeginShowGiftBox);
        onFinished = _onFinished;
    }

	public void OnBeginOpen()
	{
		animator.SetBool("Shake", true);
	}
				
	public void OnLand()
	{
		AudioManager.PlaySound(DataAudioList.Instance.listAudioInGamePlay.soundGiftBoxLane);
	}

	public void OnJump()
	{
		AudioManager.PlaySound(DataAudioList.Instance.listAudioInGamePlay.soundGiftBoxJump);
	}

	public void OnOpening()
	{
		AudioManager.PlaySound(DataAudioList.Instance.listAudioInGamePlay.soundGiftBoxCharge);
	}

	public void OnOpened()
	{
        animator.SetBool("Shake", false);
		if (onFinished != null)
		{
			onFinished();
		}
		gameObject.SetActive(false);
	}
}
