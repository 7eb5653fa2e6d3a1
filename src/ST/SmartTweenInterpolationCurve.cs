/*
 * Eases along an AnimationCurve after clamping t to the 0 to 1 range. The curve's output is not
 * clamped, so a curve that rises above 1 overshoots the end value. With no curve the result is
 * linear.
 */
using UnityEngine;

namespace ST{
    public class SmartTweenInterpolationCurve:SmartTweenInterpolation
    {
        public AnimationCurve curve;

        public override float Interpolate(float from, float to, float t)
        {
            t = Mathf.Clamp01(t);
            return Mathf.LerpUnclamped(from, to, curve != null ? curve.Evaluate(t) : t);
        }
    }
}
