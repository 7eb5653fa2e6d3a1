/*
 * Resizes a RectTransform's width and height together over the duration, through its current
 * anchors.
 */
using System.Collections;
using UnityEngine;

namespace ST{
    public class SmartTweenSizeXY:SmartTweenByDuration<SmartTweenSizeXY, Vector2?>
    {
        public RectTransform target;

        public override IEnumerator GetRoutine()
        {
            // Null endpoints take the target's current size and are stored, so Reverse after a run
            // swaps the resolved sizes.
            fromValue = fromValue != null ? fromValue : SmartTween.GetRectTransformSize(target);
            toValue = toValue != null ? toValue : SmartTween.GetRectTransformSize(target);
            Vector2 size = target.sizeDelta;
            var t = 0f;
            while(t < 1){
                t += Time.smoothDeltaTime * speed / duration;

                size.x = interpolation.Interpolate(fromValue.Value.x, toValue.Value.x, t);
                size.y = interpolation.Interpolate(fromValue.Value.y, toValue.Value.y, t);

                // Each axis is set separately through the current anchors, horizontal first.
                target.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size.x);
                target.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size.y);
                
                yield return null;
            }
        }
    }
}
