/*
 * Tweens the x and y of localScale together from fromValue to toValue. Either value left unset
 * defaults to the stored baseline scale, and z is kept as read each frame. Ready sets x and y to
 * the start value before the tween runs.
 */
using System.Collections;
using UnityEngine;

namespace ST{
    public class SmartTweenScaleXY:SmartTweenByDuration<SmartTweenScaleXY, Vector2?>
    {
        public Transform target;

        public override IEnumerator GetRoutine()
        {
            // The cast to Vector2 drops the baseline's z, so only x and y are tweened.
            fromValue = fromValue != null ? fromValue : (Vector2)SmartTween.GetScale(target);
            toValue = toValue != null ? toValue : (Vector2)SmartTween.GetScale(target);
            var current = target.localScale;
            var t = 0f;
            while (t < 1)
            {
                // Time.smoothDeltaTime is scaled by Time.timeScale, so the tween pauses while
                // timeScale is 0.
                t += Time.smoothDeltaTime * speed / duration;
                // Re-reading the scale each frame keeps any z change that other code makes during
                // the tween.
                current = target.localScale;
                current.x = interpolation.Interpolate(fromValue.Value.x, toValue.Value.x, t);
                current.y = interpolation.Interpolate(fromValue.Value.y, toValue.Value.y, t);
                target.localScale = current;

                yield return null;
            }
        }

        public override void Ready()
        {
            fromValue = fromValue != null ? fromValue : (Vector2)SmartTween.GetScale(target);
            var current = target.localScale;
            current.x = fromValue.Value.x;
            current.y = fromValue.Value.y;
            target.localScale = current;
        }
    }
}
