/*
 * Puts off creating a coroutine until the tween step runs, by calling a supplied function.
 */
using System;
using System.Collections;
using UnityEngine;

namespace ST{
    public class TweenCoroutineRunFunction : SmartTweenBase
    {
        public Func<Coroutine> coroutineFunction;

        public TweenCoroutineRunFunction(Func<Coroutine> coroutineFunction) {
            this.coroutineFunction = coroutineFunction;
        }

        public override IEnumerator GetRoutine()
        {
            yield return coroutineFunction();
        }

        public override Coroutine StartCoroutine(MonoBehaviour starter = null)
        {
            // Calls the function on each start, so every start can launch a new coroutine; the
            // host argument is not used.
            return coroutineFunction();
        }
    }
}
