/*
 * Tweens a bare number over the duration and hands each frame's value to a callback.
 */
using System;
using System.Collections;
using UnityEngine;

namespace ST{
    public class SmartTweenValue:SmartTweenByDuration<SmartTweenValue, float?>
    {
        public Action<float> callback;

        public override IEnumerator GetRoutine()
        {
            // Null endpoints default to 0 rather than being read from anything.
            fromValue = fromValue != null ? fromValue : 0;
            toValue = toValue != null ? toValue : 0;
            var current = fromValue.Value;
            var t = 0f;
            while (t < 1)
            {
                t += Time.smoothDeltaTime * speed / duration;
                current = interpolation.Interpolate(fromValue.Value, toValue.Value, t);
                // callback must be set before running, or the first frame throws.
                callback(current);
                yield return null;
            }
        }
    }
}
