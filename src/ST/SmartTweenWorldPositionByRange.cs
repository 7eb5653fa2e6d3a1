/*
 * Moves a transform's world x and y from fromValue to toValue in a straight line at a fixed rate.
 */
using System.Collections;
using UnityEngine;

namespace ST{
    public class SmartTweenWorldPositionByRange:SmartTweenByDelta<SmartTweenWorldPositionByRange, Vector2?>
    {
        public Transform target;
        

        public override IEnumerator GetRoutine()
        {
            fromValue = fromValue != null ? fromValue : SmartTween.GetWorldPosition(target);
            toValue = toValue != null ? toValue : SmartTween.GetWorldPosition(target);
            // World z is read once and kept on every write.
            var current = target.position;
            var currentValue = fromValue.Value;
            while(!currentValue.Equals(toValue.Value)){
                // Tracks its own position instead of re-reading the transform, so moves made
                // elsewhere during the run are overwritten.
                currentValue = Vector2.MoveTowards(currentValue, toValue.Value, velocity * speed * Time.deltaTime);
                current.x = currentValue.x;
                current.y = currentValue.y;
                target.position = current;

                yield return null;
            }
        }
    }
}
