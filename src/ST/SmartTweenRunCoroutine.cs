/*
 * Lets a coroutine that is already running take a place in a tween sequence.
 */
using System.Collections;
using UnityEngine;

namespace ST{
    public class SmartTweenRunCoroutine:SmartTweenBase
    {
        public Coroutine coroutine;

        public SmartTweenRunCoroutine(Coroutine coroutine)
        {
            this.coroutine = coroutine;
        }
        
        public override IEnumerator GetRoutine()
        {
            yield return coroutine;
        }

        public override Coroutine StartCoroutine(MonoBehaviour starter = null)
        {
            // Nothing new is started: the host argument is ignored and the given coroutine is
            // returned.
            return coroutine;
        }
    }
}
