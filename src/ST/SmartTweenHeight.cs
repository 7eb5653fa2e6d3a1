/*
 * Changes a RectTransform's height over the duration, setting it through the current anchors each
 * frame so the width is untouched.
 */
using System.Collections;
using UnityEngine;

namespace ST{
    public class SmartTweenHeight:SmartTweenByDuration<SmartTweenHeight, float?>
    {
        public RectTransform target;

        public override IEnumerator GetRoutine()
        {
            // Null endpoints take the height reported for the target and are stored back.
            fromValue = fromValue != null ? fromValue : SmartTween.GetRectTransformSize(target).y;
            toValue = toValue != null ? toValue : SmartTween.GetRectTransformSize(target).y;
            Vector2 size = target.sizeDelta;
            var t = 0f;
            while (t < 1)
            {
                t += Time.smoothDeltaTime * speed / duration;
                size = target.sizeDelta;
                size.y = interpolation.Interpolate(fromValue.Value, toValue.Value, t);
                // SetSizeWithCurrentAnchors sets the height as the layout sees it, working out
                // sizeDelta from the anchors.
                target.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size.y);

                yield return null;
            }
        }
    }
}
