/*
 * Tutorial overlay that highlights one UI element and waits. ShowFocusOnRectTransform activates
 * the overlay, places a focus rect over the target and yields each frame until Hide clears
 * isShowing. A click on the focus button runs onFocusOnRectClicked first and then hides the
 * overlay if that was requested. Hide turns off the mask, hand and focus rect but leaves this
 * object active.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ForcedTutorialController : MonoBehaviour
{
    public GameObject maskLayer;
    public RectTransform focusRect;
    public Button focusButton;
    public GameObject handGuide;

    [NonSerialized]
    public Action onFocusOnRectClicked;

    private bool isShowing;
    private bool hideWhenClicked;

    void Awake()
    {
        if (focusButton != null)
        {
            // The listener is added only here, so focusButton must be assigned before Awake.
            focusButton.onClick.AddListener(OnFocusClicked);
        }
    }

    public IEnumerator ShowFocusOnRectTransform(RectTransform target, bool showHandGuide, bool hideOnClick, bool canClickOutside)
    {
        hideWhenClicked = hideOnClick;
        isShowing = true;
        gameObject.SetActive(true);
        if (maskLayer != null)
        {
            // The mask blocks clicks outside the focus only when canClickOutside is false.
            maskLayer.SetActive(!canClickOutside);
        }
        if (handGuide != null)
        {
            handGuide.SetActive(showHandGuide);
        }
        if (focusRect != null && target != null)
        {
            // Copies the target's current world position and rect size.
            focusRect.position = target.position;
            focusRect.sizeDelta = target.rect.size;
            focusRect.gameObject.SetActive(true);
        }
        while (isShowing)
        {
            yield return null;
        }
    }

    public void OnFocusClicked()
    {
        // Clicks that arrive while nothing is shown are ignored.
        if (!isShowing)
        {
            return;
        }
        if (onFocusOnRectClicked != null)
        {
            onFocusOnRectClicked();
        }
        if (hideWhenClicked)
        {
            Hide();
        }
    }

    public void Hide()
    {
        isShowing = false;
        if (maskLayer != null)
        {
            maskLayer.SetActive(false);
        }
        if (handGuide != null)
        {
            handGuide.SetActive(false);
        }
        if (focusRect != null)
        {
            focusRect.gameObject.SetActive(false);
        }
    }
}
