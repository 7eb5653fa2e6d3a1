/*
 * A popup frame whose close button and optional submit button forward to callbacks. Show and hide
 * animations are delegated to CommonTweenFunction using the content, background and close button.
 * Showing activates the object first, and hiding deactivates it after the tween ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using with = ST.Util;
using ST.Util;

public class EventPanel : MonoBehaviour
{
    [Header("Detup")]
    public CanvasGroup canvasGroup;
    public RectTransform panelContent;
    public Image imgBackground;
    public Button buttonSubmit;
    public Button buttonClose;

    [Header("Debug")]
    public Action callbackOnClickBack;
    public Action callbackOnClickSubmit;

    protected void Awake()
    {
        buttonClose.onClick.AddListener(OnClickButtonBack);
        // The submit button is optional, so it is null-checked here and again in OnDestroy.
        if (buttonSubmit != null) { buttonSubmit.onClick.AddListener(OnClickButtonSubmit); }
    }

    public void OnDestroy()
    {
        buttonClose.onClick.RemoveAllListeners();
        if (buttonSubmit != null) { buttonSubmit.onClick.RemoveAllListeners(); }
    }

    public void OnClickButtonBack()
    {
        if (callbackOnClickBack != null) { callbackOnClickBack(); }
    }

    public void OnClickButtonSubmit()
    {
        if (callbackOnClickSubmit != null) { callbackOnClickSubmit(); }
    }

    public Coroutine StartShow()
    {
        gameObject.SetActive(true);
        return StartCoroutine(Show());
    }

    public IEnumerator Show()
    {
        yield return StartCoroutine(CommonTweenFunction.Show(this, panelContent, imgBackground, buttonClose));
    }

    public Coroutine StartHide()
    {
        // The object is activated first because Unity cannot start a coroutine on an inactive
        // object.
        gameObject.SetActive(true);
        return StartCoroutine(Hide());
    }

    public IEnumerator Hide()
    {
        yield return StartCoroutine(CommonTweenFunction.Hide(this, panelContent, imgBackground, buttonClose));
        gameObject.SetActive(false);
    }
}
