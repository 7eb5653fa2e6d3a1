/*
 * The visual part of an event card. It holds the text, image and button references, forwards the
 * enter button to callbackOnClickEnter, and animates appearance. StartInit collapses scale and
 * alpha to zero, and StartShow runs both tweens from zero at the same time over duration seconds.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using with = ST.Util;
using ST.Util;

public class DungeonEventItemPanel : MonoBehaviour
{
    [Header("Setup")]
    public Text textName;
    public Text textTime;
    public Text textKey;
    public Text textStatus;
    public Text textDescription;
    public Image imageBackground;
    public Button buttonEnter;
    public CanvasGroup canvasGroup;

    [Header("Debug")]
    public Action callbackOnClickEnter;
    public float duration = 0.4f;

    public void Awake()
    {
        // The listener is added once in Awake and cleared in OnDestroy.
        buttonEnter.onClick.AddListener(OnClickEnter);
    }

    public void OnDestroy()
    {
        buttonEnter.onClick.RemoveAllListeners();
    }

    public void StartInit()
    {
        SmartTween.GetScale(transform);
        SmartTween.GetCanvasGroupAlpha(canvasGroup);
        // Starting fully hidden matches the fromValue of zero that StartShow sets for both tweens.
        transform.localScale = Vector2.zero;
        canvasGroup.alpha = 0;
    }

    public void StartShow()
    {
        var tweenScaleXY = SmartTween.TweenScaleXY(transform);
        tweenScaleXY.duration = duration;
        tweenScaleXY.fromValue = Vector2.zero;
        var tweenFade = SmartTween.TweenAlpha(canvasGroup);
        tweenFade.duration = duration;
        tweenFade.fromValue = 0;
        tweenScaleXY.StartCoroutine(this);
        tweenFade.StartCoroutine(this);
    }

    public void OnClickEnter()
    {
        if (callbackOnClickEnter != null) { callbackOnClickEnter(); }
    }
}
