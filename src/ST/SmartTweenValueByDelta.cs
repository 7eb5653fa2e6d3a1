/*
 * Steps a number toward toValue at a fixed rate and reports each new value to the callback.
 */
using System;
using System.Collections;
using UnityEngine;

namespace ST{
    public class SmartTweenValueByDelta:SmartTweenByDelta<SmartTweenValueByDelta, float?>
    {
        public Action<float> callback;

        public override IEnumerator GetRoutine()
        {
            fromValue = fromValue != null ? fromValue : 0;
            toValue = toValue != null ? toValue : 0;
            var current = fromValue.Value;
            // If fromValue equals toValue the callback is never called; for example, 0 to 1 at
            // velocity 0.4 and speed 1 reports for about 2.5 seconds.
            while(!current.Equals(toValue.Value)){
                current = Mathf.MoveTowards(current, toValue.Value, velocity * speed * Time.deltaTime);
                callback(current);
                yield return null;
            }
        }
    }
}
