/*
 * Fades a UI Image's alpha over the duration, keeping the RGB it has on each frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace ST{
    public class SmartTweenImageAlpha:SmartTweenByDuration<SmartTweenImageAlpha, float?>
    {
        public Image target;

        public override IEnumerator GetRoutine()
        {
            fromValue = fromValue != null ? fromValue : SmartTween.GetImageColor(target).a;
            toValue = toValue != null ? toValue : SmartTween.GetImageColor(target).a;
            var current = target.color;
            var t = 0f;
            while (t < 1)
            {
                t += Time.smoothDeltaTime * speed / duration;
                // Re-reading the color each frame keeps RGB changes made elsewhere during the
                // fade; only alpha is written.
                current = target.color;
                current.a = interpolation.Interpolate(fromValue.Value, toValue.Value, t);
                target.color = current;

                yield return null;
            }
        }
    }
}
