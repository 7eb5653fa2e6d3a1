/*
 * Blends a UI Image's RGB between two colors over the duration; alpha stays as it was when the
 * routine began.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace ST{
    public class SmartTweenImageColor:SmartTweenByDuration<SmartTweenImageColor, Color?>
    {
        public Image target;

        public override IEnumerator GetRoutine()
        {
            fromValue = fromValue != null ? fromValue : SmartTween.GetImageColor(target);
            toValue = toValue != null ? toValue : SmartTween.GetImageColor(target);
            // Read once, so color changes made by other code during the run are replaced by these
            // channels each frame.
            var current = target.color;
            var t = 0f;
            while(t < 1){
                t += Time.smoothDeltaTime * speed / duration;
                // Each channel is interpolated separately with the same t, so all three follow the
                // same curve.
                current.r = interpolation.Interpolate(fromValue.Value.r, toValue.Value.r, t);
                current.g = interpolation.Interpolate(fromValue.Value.g, toValue.Value.g, t);
                current.b = interpolation.Interpolate(fromValue.Value.b, toValue.Value.b, t);
                target.color = current;

                yield return null;
            }
        }
    }
}
