/*
 * Raises its own event when the Button on the same GameObject is clicked while it is not
 * interactable, so a greyed-out button can still respond to a tap.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class DisabledButtonClickEvent : MonoBehaviour, IPointerClickHandler
{
    private Button button;
    public UnityEvent eventOnClick;

    private void Awake()
    {
        button = GetComponent<Button>();
    }
    private void OnDestroy()
    {
        eventOnClick.RemoveAllListeners();
    }
    public void OnPointerClick(PointerEventData eventData)
    {
        // Interactable clicks are left to the Button itself; if Awake found no Button, every click
        // is ignored.
        if (button != null && !button.interactable)
        {
            eventOnClick.Invoke();
        }
    }
    public void Add(UnityAction callbackOnClick)
    {
        this.eventOnClick.AddListener(callbackOnClick);
    }
    public void Remove(UnityAction callbackOnClick)
    {
        this.eventOnClick.RemoveListener(callbackOnClick);
    }
}
