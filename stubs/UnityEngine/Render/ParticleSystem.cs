// A stand-in for the Unity engine: ParticleSystem and its modules. The modules keep their values on the system;
// no particle is simulated, so particleCount and GetParticles answer 0 and no collision event is reported.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }
    public enum ParticleSystemGradientMode { Color = 0, Gradient = 1, TwoColors = 2, TwoGradients = 3, RandomColor = 4 }

    public struct ParticleCollisionEvent
    {
        public Vector3 intersection;
        public Vector3 normal;
        public Vector3 velocity;
        public Component colliderComponent;
    }

    public class ParticleSystem : Component
    {
        internal MinMaxCurve startLifetimeCurve = 5f;
        internal MinMaxCurve startSpeedCurve = 5f;
        internal MinMaxCurve startSizeCurve = 1f;
        internal MinMaxCurve startRotationCurve = 0f;
        internal MinMaxGradient startColorGradient = Color.white;
        public float duration = 5f;
        public bool loop = true;
        public bool playOnAwake = true;
        public float playbackSpeed = 1f;
        internal bool emissionEnabled = true;
        internal MinMaxCurve emissionRate = 10f;
        internal bool shapeEnabled = true;
        internal float shapeRadius = 1f;
        internal float shapeAngle = 25f;
        internal bool collisionEnabled;
        [NonSerialized] bool playing;
        [NonSerialized] bool paused;
        [NonSerialized] bool started;

        void OnEnable() { started = false; }

        // Legacy properties of the system (constants of the main module).
        public float startLifetime { get { return startLifetimeCurve.constant; } set { startLifetimeCurve = value; } }
        public float startSpeed { get { return startSpeedCurve.constant; } set { startSpeedCurve = value; } }
        public float startSize { get { return startSizeCurve.constant; } set { startSizeCurve = value; } }
        public float startRotation { get { return startRotationCurve.constant; } set { startRotationCurve = value; } }
        public Color startColor { get { return startColorGradient.color; } set { startColorGradient = value; } }

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }
        public CollisionModule collision { get { return new CollisionModule(this); } }

        // Until Play, Stop or Pause is called, a system plays if it plays on awake and its object is in the scene.
        public bool isPlaying { get { return started ? playing && !paused : playOnAwake && gameObject != null && gameObject.activeInHierarchy && !gameObject.isAsset; } }
        public bool isPaused { get { return started && paused; } }
        public bool isStopped { get { return !isPlaying && !isPaused; } }
        public bool isEmitting { get { return isPlaying && emissionEnabled; } }
        public int particleCount { get { return 0; } }
        public float time { get; set; }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            started = true; playing = true; paused = false;
            if (withChildren) foreach (ParticleSystem p in Children()) p.Play(false);
        }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren)
        {
            started = true; paused = true;
            if (withChildren) foreach (ParticleSystem p in Children()) p.Pause(false);
        }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren)
        {
            started = true; playing = false; paused = false; time = 0f;
            if (withChildren) foreach (ParticleSystem p in Children()) p.Stop(false);
        }
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { }
        public void Simulate(float t) { }
        public void Emit(int count) { }
        public int GetParticles(Particle[] particles) { return 0; }
        public void SetParticles(Particle[] particles, int size) { }
        public int GetSafeCollisionEventSize() { return 0; }
        public int GetCollisionEvents(GameObject go, ParticleCollisionEvent[] collisionEvents) { return 0; }
        public int GetCollisionEvents(GameObject go, List<ParticleCollisionEvent> collisionEvents) { collisionEvents.Clear(); return 0; }

        IEnumerable<ParticleSystem> Children()
        {
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
                if (p != this) yield return p;
        }

        public struct Particle
        {
            public Vector3 position;
            public Vector3 velocity;
            public float rotation;
            public float remainingLifetime;
            public float startLifetime;
            public float startSize;
            public Color32 startColor;
        }

        [Serializable]
        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode;
            public float constantMin;
            public float constantMax;
            public float curveMultiplier;

            public MinMaxCurve(float constant) { mode = ParticleSystemCurveMode.Constant; constantMin = constantMax = constant; curveMultiplier = 1f; }
            public MinMaxCurve(float min, float max) { mode = ParticleSystemCurveMode.TwoConstants; constantMin = min; constantMax = max; curveMultiplier = 1f; }

            public float constant { get { return constantMax; } set { constantMax = value; } }
            public float Evaluate(float time) { return mode == ParticleSystemCurveMode.TwoConstants ? Mathf.Lerp(constantMin, constantMax, 0.5f) : constantMax; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        [Serializable]
        public struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode;
            public Color colorMin;
            public Color colorMax;

            public MinMaxGradient(Color color) { mode = ParticleSystemGradientMode.Color; colorMin = colorMax = color; }
            public MinMaxGradient(Color min, Color max) { mode = ParticleSystemGradientMode.TwoColors; colorMin = min; colorMax = max; }

            public Color color { get { return colorMax; } set { colorMax = value; } }
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }

            public float duration { get { return system.duration; } set { system.duration = value; } }
            public bool loop { get { return system.loop; } set { system.loop = value; } }
            public bool playOnAwake { get { return system.playOnAwake; } set { system.playOnAwake = value; } }
            public float simulationSpeed { get { return system.playbackSpeed; } set { system.playbackSpeed = value; } }
            public MinMaxCurve startLifetime { get { return system.startLifetimeCurve; } set { system.startLifetimeCurve = value; } }
            public MinMaxCurve startSpeed { get { return system.startSpeedCurve; } set { system.startSpeedCurve = value; } }
            public MinMaxCurve startSize { get { return system.startSizeCurve; } set { system.startSizeCurve = value; } }
            public MinMaxCurve startRotation { get { return system.startRotationCurve; } set { system.startRotationCurve = value; } }
            public MinMaxGradient startColor { get { return system.startColorGradient; } set { system.startColorGradient = value; } }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }

            public bool enabled { get { return system.emissionEnabled; } set { system.emissionEnabled = value; } }
            public MinMaxCurve rate { get { return system.emissionRate; } set { system.emissionRate = value; } }
            public MinMaxCurve rateOverTime { get { return system.emissionRate; } set { system.emissionRate = value; } }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem system;
            internal ShapeModule(ParticleSystem system) { this.system = system; }

            public bool enabled { get { return system.shapeEnabled; } set { system.shapeEnabled = value; } }
            public float radius { get { return system.shapeRadius; } set { system.shapeRadius = value; } }
            public float angle { get { return system.shapeAngle; } set { system.shapeAngle = value; } }
        }

        public struct CollisionModule
        {
            readonly ParticleSystem system;
            internal CollisionModule(ParticleSystem system) { this.system = system; }

            public bool enabled { get { return system.collisionEnabled; } set { system.collisionEnabled = value; } }
        }
    }
}
