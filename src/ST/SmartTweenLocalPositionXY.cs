/*
 * Tweens local x and y together over the duration, using one shared t.
 */
using System.Collections;
using UnityEngine;

namespace ST{
    public class SmartTweenLocalPositionXY:SmartTweenByDuration<SmartTweenLocalPositionXY, Vector2?>
    {
        public Transform target;
        
        public override IEnumerator GetRoutine()
        {
            fromValue = fromValue != null ? fromValue : SmartTween.GetLocalPosition(target);
            toValue = toValue != null ? toValue : SmartTween.GetLocalPosition(target);
            // Read once, so z stays as it was at start and any other change to x or y during the
            // run is overwritten.
            var current = target.localPosition;
            var t = 0f;
            while(t < 1){

                t += Time.smoothDeltaTime * speed / duration;

                current.x = interpolation.Interpolate(fromValue.Value.x, toValue.Value.x, t);
                current.y = interpolation.Interpolate(fromValue.Value.y, toValue.Value.y, t);
                target.localPosition = current;

                yield return null;
            }
        }
    }
}
