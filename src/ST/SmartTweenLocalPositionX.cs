/*
 * Tweens a transform's local x over the duration, leaving y and z as they are on each frame.
 */
using System.Collections;
using UnityEngine;

namespace ST{
    public class SmartTweenLocalPositionX:SmartTweenByDuration<SmartTweenLocalPositionX, float?>
    {
        public Transform target;
        
        public override IEnumerator GetRoutine()
        {
            // Null endpoints take the current local x and are stored; with both null nothing
            // moves, but the loop still runs for the full duration.
            fromValue = fromValue != null ? fromValue : SmartTween.GetLocalPosition(target).x;
            toValue = toValue != null ? toValue : SmartTween.GetLocalPosition(target).x;
            var current = target.localPosition;
            var t = 0f;
            while (t < 1)
            {

                t += Time.smoothDeltaTime * speed / duration;
                current = target.localPosition;
                current.x = interpolation.Interpolate(fromValue.Value, toValue.Value, t);
                target.localPosition = current;

                yield return null;
            }
        }
    }
}
