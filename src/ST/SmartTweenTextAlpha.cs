/*
 * Fades a UI Text's alpha over the duration, keeping the RGB it has on each frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace ST{
    public class SmartTweenTextAlpha:SmartTweenByDuration<SmartTweenTextAlpha, float?>
    {
        public Text target;

        public override IEnumerator GetRoutine()
        {
            // Null endpoints take the text's current alpha and are stored; with both null, alpha
            // is held steady for the whole duration.
            fromValue = fromValue != null ? fromValue : SmartTween.GetTextColor(target).a;
            toValue = toValue != null ? toValue : SmartTween.GetTextColor(target).a;
            var current = target.color;
            var t = 0f;
            while (t < 1)
            {
                t += Time.smoothDeltaTime * speed / duration;
                current = target.color;
                current.a = interpolation.Interpolate(fromValue.Value, toValue.Value, t);
                target.color = current;

                yield return null;
            }
        }
    }
}
