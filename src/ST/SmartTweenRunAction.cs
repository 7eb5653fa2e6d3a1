/*
 * Wraps a callback as a tween step that calls it once when run and then finishes.
 */
using System;
using System.Collections;
using UnityEngine;

namespace ST{
    public class SmartTweenRunAction:SmartTweenBase
    {
        public Action action;

        public SmartTweenRunAction(Action action){
            this.action = action;
        }
        
        public override IEnumerator routine { 
            get {
                return _routine ?? (_routine = GetRoutine());
            }
            set {
                _routine = value;
            }
        }

        public override IEnumerator GetRoutine()
        {
            if (action != null)
                action();
            yield break;
        }

        public override Coroutine StartCoroutine(MonoBehaviour starter = null)
        {
            this.starter = starter != null ? starter : this.starter;
            this.starter.gameObject.SetActive(true);
            // A fresh enumerator is made on every start, so each start calls the action again;
            // Unity runs the body up to its first yield immediately, so the action fires during
            // this call.
            return this.starter.StartCoroutine(routine = GetRoutine());
        }
    }
}
