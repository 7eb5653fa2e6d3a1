/*
 * On a pointer click, opens a popup with this object's title and message plus Constant.kOk; an
 * empty or null message opens nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ShowPopUpOnTouch : MonoBehaviour, IPointerClickHandler
{
    public string title;
    public string message;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (string.IsNullOrEmpty(message))
        {
            return;
        }
        PopupManager.Instance.CreatePopupMessage(title, message, Constant.kOk);
    }
}
