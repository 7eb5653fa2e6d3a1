/*
 * Plays its clip through AudioManager on every pointer down, with no button or interactable check.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AudioManagerPlayerOnTouchDown2 : MonoBehaviour, IPointerDownHandler {
	public AudioClip clip;

	public void OnPointerDown(PointerEventData eventData)
	{
		AudioManager.PlaySound(clip);
	}
}
