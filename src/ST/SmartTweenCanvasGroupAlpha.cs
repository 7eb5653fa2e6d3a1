/*
 * Fades a CanvasGroup's alpha between two values over the duration; Ready snaps the group to the
 * start value before the fade runs.
 */
using System.Collections;
using UnityEngine;

namespace ST{
    public class SmartTweenCanvasGroupAlpha:SmartTweenByDuration<SmartTweenCanvasGroupAlpha, float?>
    {
        public CanvasGroup target;

        public override IEnumerator GetRoutine()
        {
            // A null endpoint is filled from the group's alpha and stored, so a later run reuses
            // it.
            fromValue = fromValue != null ? fromValue : SmartTween.GetCanvasGroupAlpha(target);
            toValue = toValue != null ? toValue : SmartTween.GetCanvasGroupAlpha(target);
            var current = target.alpha;
            var t = 0f;
            while (t < 1)
            {
                // t can pass 1 on the final frame, and that value still goes to Interpolate.
                t += Time.smoothDeltaTime * speed / duration;
                current = target.alpha;
                current = interpolation.Interpolate(fromValue.Value, toValue.Value, t);
                target.alpha = current;

                yield return null;
            }
        }
        

        public override void Ready()
        {
            fromValue = fromValue != null ? fromValue : SmartTween.GetCanvasGroupAlpha(target);
            target.alpha = fromValue.Value;
        }
    }
}
