/*
 * Eases in and out through Mathf.SmoothStep, which clamps t and is flat at both ends.
 */
using UnityEngine;

namespace ST{
    public class SmartTweenInterpolationSmoothStep:SmartTweenInterpolation
    {
        public override float Interpolate(float from, float to, float t)
        {
            return Mathf.SmoothStep(from, to, t);
        }
    }
}
