/*
 * Spins the vortex image continuously for as long as the banner is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using with = ST.Util;
using ST.Util;

public class DungeonEventBannerPanel : MonoBehaviour
{
    public Image imageVortex;

    public void OnEnable()
    {
        StartRotate();
    }

    public Coroutine StartRotate()
    { return StartCoroutine(Rotate()); }

    public IEnumerator Rotate()
    {
        var tweenRotate = SmartTween.TweenRotationZ(imageVortex.transform).Lerp();
        tweenRotate.toValue = 360;
        tweenRotate.duration = 2;
        // Each pass resets the tween to 360 degrees over 2 seconds and waits for it. The loop ends
        // only when Unity stops the coroutine, for example on deactivation.
        while (true)
        {
            tweenRotate.ResetRoutine();
            yield return tweenRotate.routine;
        }
    }
}
