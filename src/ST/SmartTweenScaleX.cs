/*
 * Tweens only the x of localScale from fromValue to toValue. Either value left unset defaults to
 * the object's stored baseline scale, and y and z are left as they are each frame. Ready sets x to
 * the start value before the tween runs.
 */
using System.Collections;
using UnityEngine;

namespace ST{
    public class SmartTweenScaleX:SmartTweenByDuration<SmartTweenScaleX, float?>
    {
        public Transform target;

        public override IEnumerator GetRoutine()
        {
            fromValue = fromValue != null ? fromValue : SmartTween.GetScale(target).x;
            toValue = toValue != null ? toValue : SmartTween.GetScale(target).x;
            var current = target.localScale;
            var t = 0f;
            while (t < 1)
            {
                // With duration 0.5 and speed 1 at 60 fps, t grows by about 0.033 a frame and
                // reaches 1 after about 30 frames. The shown interpolation classes clamp t, so a
                // last step past 1 still lands on the end value.
                t += Time.smoothDeltaTime * speed / duration;
                // Re-reading the scale each frame keeps any change that other code makes to y or z
                // during the tween.
                current = target.localScale;
                current.x = interpolation.Interpolate(fromValue.Value, toValue.Value, t);
                target.localScale = current;

                yield return null;
            }
        }

        public override void Ready()
        {
            fromValue = fromValue != null ? fromValue : SmartTween.GetScale(target).x;
            var current = target.localScale;
            current.x = fromValue.Value;
            target.localScale = current;
        }
    }
}
