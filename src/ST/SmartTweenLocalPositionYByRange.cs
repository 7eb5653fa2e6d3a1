/*
 * Steps a transform's local y toward toValue at a fixed rate until it equals toValue; Ready can
 * first place it at fromValue.
 */
using System.Collections;
using UnityEngine;

namespace ST{
    public class SmartTweenLocalPositionYByRange:SmartTweenByDelta<SmartTweenLocalPositionYByRange, float?>
    {
        public Transform target;

        public override IEnumerator GetRoutine()
        {
            fromValue = fromValue != null ? fromValue : SmartTween.GetLocalPosition(target).y;
            toValue = toValue != null ? toValue : SmartTween.GetLocalPosition(target).y;
            var current = target.localPosition;
            // Only seeds the loop test: when fromValue equals toValue nothing moves even if y is
            // elsewhere, and otherwise motion starts from the current y.
            var currentValue = fromValue.Value;
            while(!currentValue.Equals(toValue.Value))
            {
                current = target.localPosition;
                current.y = Mathf.MoveTowards(current.y, toValue.Value, velocity * speed * Time.deltaTime);
                target.localPosition = current;
                currentValue = current.y;

                yield return null;
            }
        }

        public override void Ready()
        {
            // Resolving fromValue here also fixes it for later runs.
            fromValue = fromValue != null ? fromValue : SmartTween.GetLocalPosition(target).y;
            var current = target.localPosition;
            current.y = fromValue.Value;
            target.localPosition = current;
        }
    }
}
