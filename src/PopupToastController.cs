/*
 * Shows a message for duration seconds of unscaled time, then calls onClose and removes itself
 * through SelfDestruction. It registers no back-key callback, so the back key cannot dismiss it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PopupToastController : IPopupController
{
    public Text txtMessage;
    public float duration = 2f;

    public void Show(string message)
    {
        txtMessage.text = message;
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
        StartCoroutine(WaitAndClose());
    }

    IEnumerator WaitAndClose()
    {
        float endTime = Time.unscaledTime + duration;
        while (Time.unscaledTime < endTime)
        {
            yield return null;
        }
        if (onClose != null)
        {
            onClose();
        }
        SelfDestruction();
    }
}
