/*
 * Moves a transform's local x by offsets from where it sits when the routine runs, handing the
 * motion to a local-x tween.
 */
using System.Collections;
using UnityEngine;

namespace ST{
    public class SmartTweenDistanceX:SmartTweenByDuration<SmartTweenDistanceX, float?>
    {
        public Transform target;
        

        public override IEnumerator GetRoutine()
        {
            var moveLocal = SmartTween.TweenLocalPositionX(target);

            // Both ends add to x as read at start: with x = 10, fromValue -5 and toValue 5 it
            // moves from 5 to 15, and a null end means no offset.
            moveLocal.fromValue = fromValue != null ?
                SmartTween.GetLocalPosition(target).x + fromValue.Value :
                SmartTween.GetLocalPosition(target).x;

            moveLocal.toValue = toValue != null ?
                SmartTween.GetLocalPosition(target).x + toValue.Value :
                SmartTween.GetLocalPosition(target).x;

            moveLocal.interpolation = this.interpolation;
            moveLocal.duration = this.duration;

            // Yielding the inner coroutine keeps this routine alive until the inner tween
            // finishes.
            yield return moveLocal.StartCoroutine(starter);
        }
    }
}
