/*
 * Offsets a transform's local y from its position at first use, through a cached inner local-y
 * tween that both Ready and the routine share.
 */
using System.Collections;
using UnityEngine;

namespace ST{
    using ST;
    
    public class SmartTweenDistanceY:SmartTweenByDuration<SmartTweenDistanceY, float?>
    {
        public Transform target;
        /// <summary>
        /// Built on first use and kept, so Ready and the run see the same offsets.
        /// </summary>
        private SmartTweenLocalPositionY _moveLocal;

        public override void ClearRoutine()
        {
            base.ClearRoutine();
            // Reverse calls ClearRoutine on its copy, so a reversed copy builds its own inner
            // tween from the position at that time.
            _moveLocal = null;
        }

        private SmartTweenLocalPositionY moveLocal {
            get {
                if (_moveLocal == null) {
                    _moveLocal = SmartTween.TweenLocalPositionY(target);

                    // Example: with y = 0, fromValue -100 and toValue 0, the inner tween goes from
                    // -100 to 0; Ready snaps to -100 and the run slides back.
                    _moveLocal.fromValue = fromValue != null ?
                        SmartTween.GetLocalPosition(target).y + fromValue.Value :
                        SmartTween.GetLocalPosition(target).y;

                    _moveLocal.toValue = toValue != null ?
                        SmartTween.GetLocalPosition(target).y + toValue.Value :
                        SmartTween.GetLocalPosition(target).y;

                    _moveLocal.interpolation = this.interpolation;
                    _moveLocal.duration = this.duration;
                }

                return _moveLocal;
            }
        }
        

        public override IEnumerator GetRoutine()
        {
            yield return moveLocal.StartCoroutine(starter);
        }

        public override void Ready()
        {
            moveLocal.Ready();
        }
    }
}
