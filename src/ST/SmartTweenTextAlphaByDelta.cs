/*
 * Steps a UI Text's alpha toward toValue by velocity * speed * deltaTime each frame, starting from
 * its current alpha.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace ST{
    public class SmartTweenTextAlphaByDelta:SmartTweenByDelta<SmartTweenTextAlphaByDelta, float?>
    {
        public Text target;

        public override IEnumerator GetRoutine()
        {
            fromValue = fromValue != null ? fromValue : SmartTween.GetTextColor(target).a;
            toValue = toValue != null ? toValue : SmartTween.GetTextColor(target).a;
            var current = target.color;
            // The loop ends only when alpha equals toValue exactly, which MoveTowards reaches once
            // within one step; a zero velocity or speed keeps it running.
            while(!current.a.Equals(toValue.Value)){
                current = target.color;
                current.a = Mathf.MoveTowards(current.a, toValue.Value, velocity * speed * Time.deltaTime);
                target.color = current;
                
                yield return null;
            }
        }
    }
}
