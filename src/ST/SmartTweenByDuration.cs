/*
 * Base for tweens that run over a fixed duration and shape progress through a swappable
 * interpolation object. Subclasses supply GetRoutine, and the routine property builds it once on
 * first read and caches it for StartCoroutine to run. The fluent setters return the concrete
 * subclass, so calls can be chained.
 */
using System.Collections;
using UnityEngine;

namespace ST{
    public abstract class SmartTweenByDuration<T, T2> : SmartTweenBasic<T2> where T : SmartTweenByDuration<T, T2>
    {
        /// <summary>
        /// Seconds at speed 1: subclasses add Time.smoothDeltaTime * speed / duration to progress
        /// each frame, so 0.4 at speed 1 with 0.02 s frames takes 20 frames.
        /// </summary>
        public float duration = 0.4f;
        private SmartTweenInterpolation _interpolation;

        protected SmartTweenByDuration()
        {

        }

        public override IEnumerator routine
        {
            get
            {
                return _routine ?? (_routine = GetRoutine());
            }
            set
            {
                _routine = value;
            }
        }

        public SmartTweenInterpolation interpolation
        {
            get
            {
                if (_interpolation == null)
                {
                    _interpolation = new SmartTweenInterpolationSmoothStep();
                }

                return _interpolation;
            }
            set
            {
                _interpolation = value;
            }
        }

        public T Lerp()
        {
            _interpolation = new SmartTweenInterpolationLinear();
            return (T)this;
        }

        public T SmoothStep()
        {
            _interpolation = new SmartTweenInterpolationSmoothStep();
            return (T)this;
        }

        public T SmoothIn()
        {
            _interpolation = new SmartTweenInterpolationSmoothIn();
            return (T)this;
        }

        public T SmoothOut()
        {
            _interpolation = new SmartTweenInterpolationSmoothOut();
            return (T)this;
        }
        /// <summary>
        /// Write-only: wraps the curve in a curve interpolation, replacing any earlier choice.
        /// </summary>
        public AnimationCurve curve
        {
            set
            {
                var interpolation = new SmartTweenInterpolationCurve();
                interpolation.curve = value;
                this.interpolation = interpolation;
            }
        }

        public T Reverse
        {
            get
            {
                // Shallow copy, so the interpolation object is shared. Subclass routines write
                // resolved endpoints back into fromValue and toValue, so reversing after a run
                // swaps those resolved values.
                var clone = (T)MemberwiseClone();
                clone.fromValue = toValue;
                clone.toValue = fromValue;
                clone.ClearRoutine();
                return clone;
            }
        }

        public T Clone
        {
            get
            {
                // Keeps the cached routine, so both objects hold the same enumerator until one is
                // cleared.
                var clone = (T)MemberwiseClone();
                return clone;
            }
        }

        public virtual void Ready()
        {

        }
    }
}
