/*
 * Moves a CanvasGroup's alpha toward toValue by a fixed step each frame and stops once it lands
 * exactly on the target.
 */
using System.Collections;
using UnityEngine;

namespace ST{
    public class SmartTweenCanvasGroupAlphaByDelta:SmartTweenByDelta<SmartTweenCanvasGroupAlphaByDelta, float?>
    {
        public CanvasGroup target;

        public override IEnumerator GetRoutine()
        {
            fromValue = fromValue != null ? fromValue : SmartTween.GetCanvasGroupAlpha(target);
            toValue = toValue != null ? toValue : SmartTween.GetCanvasGroupAlpha(target);
            // The motion starts from the group's current alpha, not fromValue; call Ready first to
            // begin at fromValue.
            var current = target.alpha;
            while(!current.Equals(toValue.Value)){
                current = target.alpha;
                // MoveTowards returns the target once it is within one step, so the equality test
                // ends the loop; for example, 0 to 1 at velocity 0.4 and speed 1 takes 2.5 s.
                current = Mathf.MoveTowards(current, toValue.Value, velocity * speed * Time.deltaTime);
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
