/*
 * Blends a SpriteRenderer's RGB between two colors over the duration, keeping the alpha it had at
 * the start.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace ST{
    public class SmartTweenSpriteColor:SmartTweenByDuration<SmartTweenSpriteColor, Color?>
    {
        public SpriteRenderer target;

        public override IEnumerator GetRoutine()
        {
            fromValue = fromValue != null ? fromValue : SmartTween.GetSpriteColor(target);
            toValue = toValue != null ? toValue : SmartTween.GetSpriteColor(target);
            // Read once, so color changes made by other code during the run are replaced by the
            // blended channels.
            var current = target.color;
            var t = 0f;
            while(t < 1){
                t += Time.smoothDeltaTime * speed / duration;
                // All three channels use the same t each frame.
                current.r = interpolation.Interpolate(fromValue.Value.r, toValue.Value.r, t);
                current.g = interpolation.Interpolate(fromValue.Value.g, toValue.Value.g, t);
                current.b = interpolation.Interpolate(fromValue.Value.b, toValue.Value.b, t);
                target.color = current;

                yield return null;
            }
        }
    }
}
