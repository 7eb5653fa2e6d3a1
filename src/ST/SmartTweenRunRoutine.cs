/*
 * Wraps an existing enumerator so it runs as a tween on a host MonoBehaviour.
 */
using System.Collections;
using UnityEngine;

namespace ST{
    public class SmartTweenRunRoutine:SmartTweenBase
    {
        public SmartTweenRunRoutine(IEnumerator newRoutine){
            routine = newRoutine;
        }
        
        /// <summary>
        /// Nothing is built on demand: the wrapped enumerator is the routine, and starting again
        /// resumes that same object.
        /// </summary>
        public override IEnumerator routine { 
            get {
                return _routine;
            }
            set {
                _routine = value;
            }
        }

        /// <summary>
        /// Returns the same enumerator rather than a new one.
        /// </summary>
        public override IEnumerator GetRoutine()
        {
            return _routine;
        }

        public override Coroutine StartCoroutine(MonoBehaviour starter = null)
        {
            this.starter = starter != null ? starter : this.starter;
            this.starter.gameObject.SetActive(true);
            return this.starter.StartCoroutine(routine);
        }
    }
}
