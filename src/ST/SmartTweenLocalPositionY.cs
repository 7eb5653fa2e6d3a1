/*
 * Tweens a transform's local y over the duration; Ready places the target at the start value so
 * the run begins without a jump.
 */
using System.Collections;
using UnityEngine;

namespace ST{
    using ST;
    
    public class SmartTweenLocalPositionY:SmartTweenByDuration<SmartTweenLocalPositionY, float?>
    {
        public Transform target;

        public override IEnumerator GetRoutine()
        {
            fromValue = fromValue != null ? fromValue : SmartTween.GetLocalPosition(target).y;
            toValue = toValue != null ? toValue : SmartTween.GetLocalPosition(target).y;
            var current = target.localPosition;
            var t = 0f;
            while (t < 1)
            {

                t += Time.smoothDeltaTime * speed / duration;
                // Re-reading the position each frame keeps x and z changes made elsewhere.
                current = target.localPosition;
                current.y = interpolation.Interpolate(fromValue.Value, toValue.Value, t);
                target.localPosition = current;

                yield return null;
            }
        }

        public override void Ready()
        {
            // A null fromValue is filled from the current y and kept, so a later run also starts
            // there.
            fromValue = fromValue != null ? fromValue : SmartTween.GetLocalPosition(target).y;
            var current = target.localPosition;
            current.y = fromValue.Value;
            target.localPosition = current;
        }
    }
}
