/*
 * Turns a transform about its local z over the duration by writing the z Euler angle each frame.
 */
using System.Collections;
using UnityEngine;

namespace ST{
    public class SmartTweenLocalRotationZ:SmartTweenByDuration<SmartTweenLocalRotationZ, float?>
    {
        public Transform target;
        public override IEnumerator GetRoutine()
        {
            fromValue = fromValue != null ? fromValue : SmartTween.GetLocalRotation(target).z;
            toValue = toValue != null ? toValue : SmartTween.GetLocalRotation(target).z;
            var current = target.localEulerAngles;
            var t = 0f;
            while(t < 1){

                t += Time.smoothDeltaTime * speed / duration;

                current = target.localEulerAngles;
                // The angles go to Interpolate as plain numbers with no wrapping here, so 350 to
                // 10 is passed as a span of -340.
                current.z = interpolation.Interpolate(fromValue.Value, toValue.Value, t);
                target.localEulerAngles = current;

                yield return null;
            }
        }
    }
}
