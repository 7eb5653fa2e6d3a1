/*
 * Moves a transform's local x and y from fromValue to toValue at a fixed rate along a straight
 * line.
 */
using System.Collections;
using UnityEngine;

namespace ST{
    public class SmartTweenLocalPositionByRange:SmartTweenByDelta<SmartTweenLocalPositionByRange, Vector2?>
    {
        public Transform target;
        
        public override IEnumerator GetRoutine()
        {
            fromValue = fromValue != null ? fromValue : SmartTween.GetLocalPosition(target);
            toValue = toValue != null ? toValue : SmartTween.GetLocalPosition(target);
            // z is taken once here and kept for every frame's write.
            var current = target.localPosition;
            // Motion starts at fromValue itself rather than the current position, so the first
            // frame places the target one step from fromValue.
            var currentValue = fromValue.Value;
            while(!currentValue.Equals(toValue.Value)){
                currentValue = Vector2.MoveTowards(currentValue, toValue.Value, velocity * speed * Time.deltaTime);
                current.x = currentValue.x;
                current.y = currentValue.y;
                target.localPosition = current;

                yield return null;
            }
        }
    }
}
