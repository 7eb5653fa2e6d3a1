/*
 * Wraps a Toggle as a tab: callbackOnClick fires when the toggle turns on, and Refresh recolors
 * the label and outline from the toggle's state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIMountDetailTab : MonoBehaviour
{
    public Toggle toggle;
    public Outline outline;
    public Text textLabel;
    public Action callbackOnClick;

    private void Awake()
    {
        // The listener added here is removed in OnDestroy.
        toggle.onValueChanged.AddListener(OnClickTab);
    }

    private void OnDestroy()
    {
        toggle.onValueChanged.RemoveAllListeners();
    }

    public void OnClickTab(bool isOn)
    {
        // Turning the toggle off never fires the callback.
        if (isOn && callbackOnClick != null)
        {
            callbackOnClick();
        }
    }

    public void Refresh()
    {
        var colorText = textLabel.color;
        var colorOutline = outline.effectColor;

        // A non-interactable tab gets fully transparent text and outline, which hides it.
        if (toggle.IsInteractable())
        {
            colorText.a = 1.0f;
            colorOutline.a = 1.0f;
        }
        else
        {
            colorText.a = 0.0f;
            colorOutline.a = 0.0f;
        }

        // A selected tab's label is white and an unselected one is mid-gray; only the RGB channels
        // change here, so the alpha set above is kept.
        if (toggle.isOn)
        {
            colorText.r = 1.0f;
            colorText.g = 1.0f;
            colorText.b = 1.0f;
        }
        else
        {
            colorText.r = 0.5f;
            colorText.g = 0.5f;
            colorText.b = 0.5f;
        }

        textLabel.color = colorText;
        outline.effectColor = colorOutline;
    }
}
