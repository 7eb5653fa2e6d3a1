/*
 * Holds the nickname panel's scene references. It forwards the submit and cancel clicks to the
 * callbacks set by InputNickNameController, and a click with no callback set does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelInputNickName : MonoBehaviour
{
    public CanvasGroup canvasGroup;

    public InputField inputFieldName;
    public Image imageBackground;
    public RectTransform panelContent;
    public Button buttonSubmit;
    public Button buttonCancel;

    public System.Action callbackOnClickSubmit;
    public System.Action callbackOnClickCancel;

    public void OnClickButtonSubmit()
    {
        if (callbackOnClickSubmit != null) {
            callbackOnClickSubmit();
        }
    }

    public void OnClickButtonCancel()
    {
        if (callbackOnClickCancel != null) {
            callbackOnClickCancel();
        }
    }
}
