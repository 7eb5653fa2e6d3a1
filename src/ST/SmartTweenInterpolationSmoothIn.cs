/*
 * Ease-in by squaring t: at t = 0.5 the value has covered 0.25 of the distance, so it starts
 * slowly and speeds up.
 */
using UnityEngine;

namespace ST{
    public class SmartTweenInterpolationSmoothIn:SmartTweenInterpolation
    {
        public override float Interpolate(float from, float to, float t)
        {
            t = Mathf.Clamp01(t);
            return Mathf.Lerp(from, to, t * t);
        }
    }
}
