// A stand-in for DOTween: tweens that advance each frame on the engine stand-in's clock.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent runner;

        public static void Init(bool recycleAllByDefault = false, bool useSafeMode = true)
        {
            // Both arguments are ignored here, and this stub's Init returns nothing, whereas
            // DOTween's returns an object for further settings.
            EnsureRunner();
        }

        internal static void Add(Tween t)
        {
            EnsureRunner();
            tweens.Add(t);
        }

        static void EnsureRunner()
        {
            if (runner != null) return;
            tweens.Clear();
            var go = new GameObject("[DOTween]");
            Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<DOTweenComponent>();
        }

        internal static void UpdateAll(float deltaTime)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.active) t.Advance(deltaTime);
            }
            tweens.RemoveAll(t => !t.active);
        }

        internal static void Clear() { tweens.Clear(); }
    }

    internal class DOTweenComponent : MonoBehaviour
    {
        void Update() { DOTween.UpdateAll(Time.deltaTime); }
        void OnDestroy() { DOTween.Clear(); }
    }

    public abstract class Tween
    {
        public float timeScale = 1f;

        internal bool active = true;
        internal bool playing = true;
        internal bool isSpeedBased;
        internal float delay;
        internal float duration;
        internal Ease easeType = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal TweenCallback<int> onWaypointChange;

        protected Object target;
        bool started;
        float delayElapsed;
        float elapsed;

        protected Tween(Object target, float duration)
        {
            this.target = target;
            this.duration = duration;
            DOTween.Add(this);
        }

        // Reads the start values when the tween starts (after its delay), as DOTween does.
        protected abstract void Startup();
        protected abstract void Apply(float easedPosition);

        internal void Advance(float deltaTime)
        {
            if (!playing) return;
            if (target == null) { active = false; return; }
            deltaTime *= timeScale;
            if (delayElapsed < delay)
            {
                delayElapsed += deltaTime;
                if (delayElapsed < delay) return;
                deltaTime = delayElapsed - delay;
            }
            if (!started)
            {
                started = true;
                Startup();
            }
            elapsed += deltaTime;
            float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
            Apply(EaseManager.Evaluate(easeType, t));
            if (t >= 1f && active)
            {
                active = false;
                if (onComplete != null) onComplete();
            }
        }
    }

    public class Tweener : Tween
    {
        readonly System.Action startup;
        readonly System.Action<float> apply;

        internal Tweener(Object target, float duration, System.Action startup, System.Action<float> apply) : base(target, duration)
        {
            this.startup = startup;
            this.apply = apply;
        }

        protected override void Startup() { startup(); }
        protected override void Apply(float easedPosition) { apply(easedPosition); }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.easeType = ease; return t; }
        public static T SetSpeedBased<T>(this T t) where T : Tween { t.isSpeedBased = true; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnWaypointChange<T>(this T t, TweenCallback<int> action) where T : Tween { t.onWaypointChange = action; return t; }
    }

    public static class TweenExtensions
    {
        public static bool IsPlaying(this Tween t) { return t.active && t.playing; }
        /// <summary>
        /// This stub's Kill takes no complete flag, so it never runs onComplete, unlike DOTween's
        /// Kill(true).
        /// </summary>
        public static void Kill(this Tween t) { t.active = false; }
        public static T Pause<T>(this T t) where T : Tween { t.playing = false; return t; }
        public static T Play<T>(this T t) where T : Tween { t.playing = true; return t; }
    }
}
