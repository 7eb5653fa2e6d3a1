/*
 * Works like the x-offset tween but for local x and y together, handing the motion to a
 * local-position tween built on each GetRoutine call.
 */
using System.Collections;
using UnityEngine;

namespace ST{
    public class SmartTweenDistanceXY:SmartTweenByDuration<SmartTweenDistanceXY, Vector2?>
    {
        public Transform target;
        

        public override IEnumerator GetRoutine()
        {
            var moveLocal = SmartTween.TweenLocalPosition(target);

            moveLocal.fromValue = fromValue != null ?
                SmartTween.GetLocalPosition(target) + fromValue.Value :
                SmartTween.GetLocalPosition(target);

            moveLocal.toValue = toValue != null ?
                SmartTween.GetLocalPosition(target) + toValue.Value :
                SmartTween.GetLocalPosition(target);

            // Interpolation and duration are copied so the inner tween shapes its motion like this
            // one.
            moveLocal.interpolation = this.interpolation;
            moveLocal.duration = this.duration;

            yield return moveLocal.StartCoroutine(starter);
        }

        /// <summary>
        /// Empty override, so nothing snaps the target to the start offset before the run.
        /// </summary>
        public override void Ready()
        {
            
        }
    }
}
