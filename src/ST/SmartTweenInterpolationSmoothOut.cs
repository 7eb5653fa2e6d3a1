/*
 * Ease-out: at t = 0.5 the value has covered 1 - 0.25 = 0.75 of the distance, so it starts fast
 * and slows near the end.
 */
using UnityEngine;

namespace ST{
    public class SmartTweenInterpolationSmoothOut:SmartTweenInterpolation
    {
        public override float Interpolate(float from, float to, float t)
        {
            t = Mathf.Clamp01(t);
            return Mathf.Lerp(from, to, 1f - (1f - t) * (1f - t));
        }
    }
}
