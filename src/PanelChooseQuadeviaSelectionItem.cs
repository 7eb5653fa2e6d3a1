/*
 * Animates one mount item's avatar image and forwards its click through callbackOnClickSelect. Fly
 * raises the avatar to local Y 160 while scaling it to 1.2 and lightening it. Float bobs it
 * between 160 and 120, and Land brings it back to Y 0 while darkening it. Each Start method runs
 * its routine on this component, so StopAllCoroutines here cancels them.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class PanelChooseQuadeviaSelectionItem : MonoBehaviour
{
    [Header("[Setup]")]
    public Image imageAvatar;
    public Image imageShadow;

    public System.Action callbackOnClickSelect;

    public void OnClickSelect()
    {
        if (callbackOnClickSelect != null) {
            callbackOnClickSelect();
        }
    }

    public Coroutine StartFly()
    {
        return StartCoroutine(Fly());
    }

    public IEnumerator Fly()
    {
        ST.SmartTween.SaveLocalPosition(imageAvatar.transform);
        ST.SmartTweenLocalPositionY tweenFly = ST.SmartTween.TweenLocalPositionY(imageAvatar.transform);
        tweenFly.toValue = 160;
        tweenFly.duration = 0.4f;
        ST.SmartTweenScaleXY tweenScale = ST.SmartTween.TweenScaleXY(imageAvatar.transform);
        tweenScale.toValue = new Vector2(1.2f, 1.2f);
        StartCoroutine(tweenScale.routine);
        StartLighten();
        // Only the vertical move is awaited; the scale and colour tweens run alongside it.
        yield return StartCoroutine(tweenFly.routine);
    }

    public Coroutine StartFloat()
    {
        return StartCoroutine(Float());
    }

    /// <summary>
    /// One cycle goes from 160 down to 120 in 0.4 seconds and back to 160 in 0.4 seconds, 0.8
    /// seconds in total; the selection item repeats it.
    /// </summary>
    public IEnumerator Float()
    {
        ST.SmartTweenLocalPositionY tweenFloatDown = ST.SmartTween.TweenLocalPositionY(imageAvatar.transform);
        tweenFloatDown.fromValue = 160;
        tweenFloatDown.toValue = 120;
        tweenFloatDown.duration = 0.4f;
        ST.SmartTweenLocalPositionY tweenFloatUp = ST.SmartTween.TweenLocalPositionY(imageAvatar.transform);
        tweenFloatUp.fromValue = 120;
        tweenFloatUp.toValue = 160;
        tweenFloatUp.duration = 0.4f;

        yield return StartCoroutine(tweenFloatDown.routine);
        yield return StartCoroutine(tweenFloatUp.routine);
    }

    public Coroutine StartLand()
    {
        return StartCoroutine(Land());
    }

    public IEnumerator Land()
    {
        ST.SmartTweenLocalPositionY tweenLand = ST.SmartTween.TweenLocalPositionY(imageAvatar.transform);
        tweenLand.toValue = 0;
        tweenLand.duration = 0.4f;
        ST.SmartTweenScaleXY tweenScale = ST.SmartTween.TweenScaleXY(imageAvatar.transform);
        // The scale tween starts from 1.2, matching the size Fly leaves the avatar at.
        tweenScale.fromValue = new Vector2(1.2f, 1.2f);
        StartCoroutine(tweenScale.routine);
        StartDarken();
        yield return StartCoroutine(tweenLand.routine);
    }

    public Coroutine StartLighten()
    {
        return StartCoroutine(Lighten());
    }

    public IEnumerator Lighten()
    {
        ST.SmartTweenImageColor tweenColor = ST.SmartTween.TweenColor(imageAvatar);
        tweenColor.fromValue = Color.gray;
        tweenColor.toValue = Color.white;

        // The routine is yielded directly, so it runs nested inside this coroutine rather than as
        // a separate one.
        yield return tweenColor.routine;
    }

    public Coroutine StartDarken()
    {
        return StartCoroutine(Darken());
    }

    public IEnumerator Darken()
    {
        ST.SmartTweenImageColor tweenColor = ST.SmartTween.TweenColor(imageAvatar);
        tweenColor.fromValue = Color.white;
        // Darkening goes from white to gray, the reverse of Lighten.
        tweenColor.toValue = Color.gray;

        yield return tweenColor.routine;
    }
}
