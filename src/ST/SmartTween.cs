/*
 * Static entry point for the tween library. Factory methods wrap a component's transform or a UI
 * element in a new tween object, Run overloads wrap actions, coroutines and routines, and
 * RunParallel groups tweens. The Get methods store a baseline value for each object, keyed by
 * instance ID, the first time they are called; later calls return that stored value instead of the
 * live one. The scale tweens use these baselines as their default start and end values. The Save
 * methods overwrite a baseline with the current value.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using ST.Utils;

namespace ST{
    public class SmartTween
    {
        /// <summary>
        /// The stores are separate dictionaries, so one object can hold a position, a rotation and
        /// a scale baseline at the same time.
        /// </summary>
        private static readonly SmartTweenStore<Vector3> localPositions = new SmartTweenStore<Vector3>();
        private static readonly SmartTweenStore<Vector3> worldPositions = new SmartTweenStore<Vector3>();
        private static readonly SmartTweenStore<Vector3> localRotations = new SmartTweenStore<Vector3>();
        private static readonly SmartTweenStore<Vector3> scales = new SmartTweenStore<Vector3>();
        private static readonly SmartTweenStore<Vector2> sizes = new SmartTweenStore<Vector2>();
        private static readonly SmartTweenStore<Color> colors = new SmartTweenStore<Color>();
        private static readonly SmartTweenStore<float> alphas = new SmartTweenStore<float>();

        #region Get / Save
        /// <summary>
        /// Returns only x and y; the full Vector3 is stored, but z is dropped by the conversion.
        /// </summary>
        public static Vector2 GetLocalPosition(Transform target)
        {
            return localPositions.Get(target, () => target.localPosition);
        }

        /// <summary>
        /// Overwrites the stored baseline with the current local position, so later calls to
        /// GetLocalPosition return the new spot.
        /// </summary>
        public static void SaveLocalPosition(Transform target)
        {
            localPositions.Save(target, target.localPosition);
        }

        /// <summary>
        /// World-space baseline, also reduced to x and y.
        /// </summary>
        public static Vector2 GetWorldPosition(Transform target)
        {
            return worldPositions.Get(target, () => target.position);
        }

        /// <summary>
        /// Stored exactly as localEulerAngles reports them, which is in the 0 to 360 degree range.
        /// </summary>
        public static Vector3 GetLocalRotation(Transform target)
        {
            return localRotations.Get(target, () => target.localEulerAngles);
        }

        /// <summary>
        /// Baseline that the scale tweens use when their start or end value is left unset.
        /// </summary>
        public static Vector3 GetScale(Transform target)
        {
            return scales.Get(target, () => target.localScale);
        }

        public static void SaveScale(Transform target)
        {
            scales.Save(target, target.localScale);
        }

        /// <summary>
        /// Reads rect.size, the size after anchoring, rather than sizeDelta.
        /// </summary>
        public static Vector2 GetRectTransformSize(RectTransform target)
        {
            return sizes.Get(target, () => target.rect.size);
        }

        public static float GetCanvasGroupAlpha(CanvasGroup target)
        {
            return alphas.Get(target, () => target.alpha);
        }

        /// <summary>
        /// Image, Text and SpriteRenderer share one color store; each entry is still separate
        /// because each component has its own instance ID.
        /// </summary>
        public static Color GetImageColor(Image target)
        {
            return colors.Get(target, () => target.color);
        }

        public static Color GetTextColor(Text target)
        {
            return colors.Get(target, () => target.color);
        }

        public static Color GetSpriteColor(SpriteRenderer target)
        {
            return colors.Get(target, () => target.color);
        }
        #endregion

        #region Tweens
        /// <summary>
        /// Each factory only builds the tween object and sets its target to the given component's
        /// transform.
        /// </summary>
        public static SmartTweenLocalPositionXY TweenLocalPosition(Component target)
        {
            return new SmartTweenLocalPositionXY { target = target.transform };
        }

        public static SmartTweenLocalPositionX TweenLocalPositionX(Component target)
        {
            return new SmartTweenLocalPositionX { target = target.transform };
        }

        public static SmartTweenLocalPositionY TweenLocalPositionY(Component target)
        {
            return new SmartTweenLocalPositionY { target = target.transform };
        }

        public static SmartTweenWorldPositionXY TweenWorldPositionXY(Component target)
        {
            return new SmartTweenWorldPositionXY { target = target.transform };
        }

        public static SmartTweenDistanceX TweenDistanceX(Component target)
        {
            return new SmartTweenDistanceX { target = target.transform };
        }

        public static SmartTweenDistanceY TweenDistanceY(Component target)
        {
            return new SmartTweenDistanceY { target = target.transform };
        }

        public static SmartTweenDistanceXY TweenDistanceXY(Component target)
        {
            return new SmartTweenDistanceXY { target = target.transform };
        }

        public static SmartTweenLocalRotationZ TweenRotationZ(Component target)
        {
            return new SmartTweenLocalRotationZ { target = target.transform };
        }

        public static SmartTweenScaleX TweenScaleX(Component target)
        {
            return new SmartTweenScaleX { target = target.transform };
        }

        public static SmartTweenScaleY TweenScaleY(Component target)
        {
            return new SmartTweenScaleY { target = target.transform };
        }

        public static SmartTweenScaleXY TweenScaleXY(Component target)
        {
            return new SmartTweenScaleXY { target = target.transform };
        }

        /// <summary>
        /// Takes a RectTransform directly instead of any component.
        /// </summary>
        public static SmartTweenHeight TweenSizeY(RectTransform target)
        {
            return new SmartTweenHeight { target = target };
        }

        /// <summary>
        /// The overloads choose the tween class from the target's component type.
        /// </summary>
        public static SmartTweenCanvasGroupAlpha TweenAlpha(CanvasGroup target)
        {
            return new SmartTweenCanvasGroupAlpha { target = target };
        }

        public static SmartTweenImageAlpha TweenAlpha(Image target)
        {
            return new SmartTweenImageAlpha { target = target };
        }

        public static SmartTweenTextAlpha TweenAlpha(Text target)
        {
            return new SmartTweenTextAlpha { target = target };
        }

        public static SmartTweenImageColor TweenColor(Image target)
        {
            return new SmartTweenImageColor { target = target };
        }

        /// <summary>
        /// Stores the callback on the tween; no component target is set.
        /// </summary>
        public static SmartTweenValue TweenValue(Action<float> callback)
        {
            return new SmartTweenValue { callback = callback };
        }
        #endregion

        #region Run
        /// <summary>
        /// Each Run overload wraps its argument in a different class, chosen by the argument's
        /// type.
        /// </summary>
        public static SmartTweenRunAction Run(Action action)
        {
            return new SmartTweenRunAction(action);
        }

        /// <summary>
        /// Takes a function instead of a Coroutine, so nothing is started by this call, unlike a
        /// Coroutine passed to the overload below.
        /// </summary>
        public static TweenCoroutineRunFunction Run(Func<Coroutine> coroutineFunction)
        {
            return new TweenCoroutineRunFunction(coroutineFunction);
        }

        public static SmartTweenRunCoroutine Run(Coroutine coroutine)
        {
            return new SmartTweenRunCoroutine(coroutine);
        }

        public static SmartTweenRunRoutine Run(IEnumerator routine)
        {
            return new SmartTweenRunRoutine(routine);
        }

        /// <summary>
        /// Null entries are skipped when the group runs.
        /// </summary>
        public static SmartTweenParallel RunParallel(params SmartTweenBase[] tweens)
        {
            return new SmartTweenParallel(tweens);
        }
        #endregion
    }
}
