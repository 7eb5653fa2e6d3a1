/*
 * Base for tweens that move toward toValue at a fixed rate rather than over a fixed time. The
 * routine is built on first read and reused, and copies can be made plain or with the endpoints
 * swapped.
 */
using System.Collections;
using UnityEngine;

namespace ST{
    public abstract class SmartTweenByDelta<T, T2> : SmartTweenBasic<T2> where T : SmartTweenByDelta<T, T2>
    {
        /// <summary>
        /// Units per second before scaling: subclasses step by velocity * speed * Time.deltaTime
        /// each frame.
        /// </summary>
        public float velocity = 0.4f;

        protected SmartTweenByDelta()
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

        public T Reverse
        {
            get
            {
                // Shallow copy; ClearRoutine makes the reversed copy build its own routine instead
                // of sharing this one's enumerator.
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
                var clone = (T)MemberwiseClone();
                return clone;
            }
        }

        public virtual void Ready()
        {

        }
    }
}
