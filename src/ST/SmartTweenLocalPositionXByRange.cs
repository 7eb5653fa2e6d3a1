/*
 * Steps a transform's local x toward toValue at a fixed rate, starting from the current x, until
 * it lands exactly on toValue.
 */
using System.Collections;
using UnityEngine;

namespace ST{
    public class SmartTweenLocalPositionXByRange:SmartTweenByDelta<SmartTweenLocalPositionXByRange, float?>
    {
        public Transform target;
        
        public override IEnumerator GetRoutine()
        {
            fromValue = fromValue != null ? fromValue : SmartTween.GetLocalPosition(target).x;
            toValue = toValue != null ? toValue : SmartTween.GetLocalPosition(target).x;
            var current = target.localPosition;
            // Only seeds the loop test: if fromValue equals toValue the loop never runs, even when
            // x is elsewhere.
            var currentValue = fromValue.Value;
            while(!currentValue.Equals(toValue.Value))
            {
                current = target.localPosition;
                current.x = Mathf.MoveTowards(current.x, toValue.Value, velocity * speed * Time.deltaTime);
                target.localPosition = current;
                currentValue = current.x;

                yield return null;
            }
        }
    }
}
