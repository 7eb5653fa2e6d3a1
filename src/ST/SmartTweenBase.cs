/*
 * Common base for tweens. A subclass supplies GetRoutine, the routine property builds that routine
 * once and caches it, and StartCoroutine runs the cached routine on a MonoBehaviour, by default
 * the shared persistent runner. A started routine keeps its position, so running a tween again
 * needs ResetRoutine or ClearRoutine first.
 */
using System.Collections;
using UnityEngine;

namespace ST{
    public abstract class SmartTweenBase
    {
        public MonoBehaviour starter;
        /// <summary>
        /// Multiplies elapsed time in the scale tweens; a speed of 2 halves the duration.
        /// </summary>
        public float speed = 1f;
        protected IEnumerator _routine;

        protected SmartTweenBase()
        {
            starter = ST.Util.SmartTweenRunner.Instance;
        }

        public virtual IEnumerator routine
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

        public abstract IEnumerator GetRoutine();

        public virtual Coroutine StartCoroutine(MonoBehaviour newStarter = null)
        {
            // A starter passed here replaces the stored one, so later starts use it too.
            starter = newStarter != null ? newStarter : starter;
            return starter.StartCoroutine(routine);
        }

        public virtual void ClearRoutine()
        {
            _routine = null;
        }

        public IEnumerator ResetRoutine()
        {
            ClearRoutine();
            return routine;
        }
    }
}
