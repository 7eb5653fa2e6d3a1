/*
 * Tweens only the y of localScale from fromValue to toValue. Either value left unset defaults to
 * the object's stored baseline scale, and x and z are left as they are each frame. Ready sets y to
 * the start value before the tween runs.
 */
using System.Collections;
using UnityEngine;

namespace ST{
    public class SmartTweenScaleY:SmartTweenByDuration<SmartTweenScaleY, float?>
    {
        public Transform target;

        public override IEnumerator GetRoutine()
        {
            fromValue = fromValue != null ? fromValue : SmartTween.GetScale(target).y;
            toValue = toValue != null ? toValue : SmartTween.GetScale(target).y;
            var current = target.localScale;
            var t = 0f;
            while (t < 1)
            {
                // With duration 1 and speed 2, each frame adds twice the smoothed frame time, so
                // the tween ends after about half a second of scaled time.
                t += Time.smoothDeltaTime * speed / duration;
                // Re-reading the scale each frame keeps any change that other code makes to x or z
                // during the tween.
                current = target.localScale;
                current.y = interpolation.Interpolate(fromValue.Value, toValue.Value, t);
                target.localScale = current;

                yield return null;
            }
        }

        public override void Ready()
        {
            fromValue = fromValue != null ? fromValue : SmartTween.GetScale(target).y;
            var current = target.localScale;
            current.y = fromValue.Value;
            target.localScale = current;
        }
    }
}
