/*
 * Maps progress t to a value between from and to; each subclass chooses the easing.
 */
namespace ST{
    public abstract class SmartTweenInterpolation
    {
        public abstract float Interpolate(float from, float to, float t);
    }
}
