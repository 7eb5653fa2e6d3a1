/*
 * Steps a UI Image's alpha toward toValue at a fixed rate, starting from its current alpha, until
 * it equals toValue exactly.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace ST{
    public class SmartTweenImageAlphaByDelta:SmartTweenByDelta<SmartTweenImageAlphaByDelta, float?>
    {
        public Image target;

        public override IEnumerator GetRoutine()
        {
            fromValue = fromValue != null ? fromValue : SmartTween.GetImageColor(target).a;
            toValue = toValue != null ? toValue : SmartTween.GetImageColor(target).a;
            var current = target.color;
            while(!current.a.Equals(toValue.Value)){
                current = target.color;
                // The step is velocity * speed * deltaTime; at 0.4 and speed 1, a full 0 to 1 fade
                // lasts 2.5 seconds.
                current.a = Mathf.MoveTowards(current.a, toValue.Value, velocity * speed * Time.deltaTime);
                target.color = current;

                yield return null;
            }
        }
    }
}
