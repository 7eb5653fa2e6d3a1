/*
 * Plays its clip on pointer down only when the same object has a Button that is interactable, so
 * disabled buttons stay silent.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AudioManagerPlayerOnTouchDown : MonoBehaviour, IPointerDownHandler {
	public AudioClip clip;

	private Button button;

	private void Start()
	{
		button = GetComponent<Button>();
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if(button != null && button.interactable)
			AudioManager.PlaySound(clip);
		
	}
}
