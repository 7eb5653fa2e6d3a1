/*
 * Straight-line interpolation; Mathf.Lerp clamps t, so any t above 1 gives exactly the end value.
 */
using UnityEngine;

namespace ST{
    public class SmartTweenInterpolationLinear:SmartTweenInterpolation
    {
        public override float Interpolate(float from, float to, float t)
        {
            return Mathf.Lerp(from, to, t);
        }
    }
}
