/*
 * Tweens a transform's world x and y over the duration, using one t for both axes.
 */
using System.Collections;
using UnityEngine;

namespace ST{
    public class SmartTweenWorldPositionXY:SmartTweenByDuration<SmartTweenWorldPositionXY, Vector2?>
    {
        public Transform target;
        

        public override IEnumerator GetRoutine()
        {
            fromValue = fromValue != null ? fromValue : SmartTween.GetWorldPosition(target);
            toValue = toValue != null ? toValue : SmartTween.GetWorldPosition(target);
            // Read once, so world z stays as it was at start and outside changes to x or y are
            // overwritten each frame.
            var current = target.position;
            var t = 0f;
            while(t < 1){

                // Progress follows Unity's smoothed frame time, so the real elapsed time can
                // differ slightly from duration.
                t += Time.smoothDeltaTime * speed / duration;

                current.x = interpolation.Interpolate(fromValue.Value.x, toValue.Value.x, t);
                current.y = interpolation.Interpolate(fromValue.Value.y, toValue.Value.y, t);
                target.position = current;

                yield return null;
            }
        }
    }
}
