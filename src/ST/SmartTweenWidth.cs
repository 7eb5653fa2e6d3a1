/*
 * Changes a RectTransform's width over the duration through its current anchors, leaving the
 * height untouched.
 */
using System.Collections;
using UnityEngine;

namespace ST{
    public class SmartTweenWidth:SmartTweenByDuration<SmartTweenWidth, float?>
    {
        public RectTransform target;

        public override IEnumerator GetRoutine()
        {
            // Null endpoints take the target's current width and are stored back into the fields.
            fromValue = fromValue != null ? fromValue : SmartTween.GetRectTransformSize(target).x;
            toValue = toValue != null ? toValue : SmartTween.GetRectTransformSize(target).x;
            Vector2 size = target.sizeDelta;
            var t = 0f;
            while (t < 1)
            {
                // With duration 0, t becomes infinite on the first frame, so the loop ends after
                // one write.
                t += Time.smoothDeltaTime * speed / duration;
                size = target.sizeDelta;
                size.x = interpolation.Interpolate(fromValue.Value, toValue.Value, t);
                target.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size.x);

                yield return null;
            }
        }
    }
}
