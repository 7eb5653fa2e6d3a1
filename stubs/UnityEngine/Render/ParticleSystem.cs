// A stand-in for the Unity engine: ParticleSystem and its modules, simulated in world space on the engine's clock (the
// frame loop steps each enabled system after Update, before LateUpdate, by Time.deltaTime times its playback speed).
// A playing system emits at its rate over time; Emit adds particles at once; Stop ends the emission (living particles
// fly on), Clear removes them. A particle starts at the system's position with the system's start speed, size, colour
// and lifetime, goes straight along the direction that Unity's cone shape gives it (from a point within the cone's
// radius around the system, along the system's forward axis, spread outward by the cone's angle) and dies at the end
// of its lifetime. With the collision module on, a particle that meets an enabled solid 2D collider on its way (as a
// circle half its size across, by Physics2D's overlap rules; as in Unity, trigger colliders are not met) dies there:
// the collider's object gets OnParticleCollision with the system's object, and GetCollisionEvents answers where each
// particle met it that frame, with its velocity. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct ParticleCollisionEvent
    {
        public Vector3 intersection;
        public Vector3 velocity;
    }

    public class ParticleSystem : Component
    {
        public float startLifetime = 5f;
        public float startSpeed = 5f;
        public float startSize = 1f;
        public float startRotation;
        public Color startColor = Color.white;
        public float playbackSpeed = 1f;
        internal bool emissionEnabled = true;
        internal float emissionRate = 10f;
        [SerializeField] internal float shapeRadius = 1f;
        [SerializeField] internal float shapeAngle = 25f;
        [SerializeField] internal bool collisionEnabled;
        [NonSerialized] bool playing;
        [NonSerialized] bool started;
        [NonSerialized] float toEmit;
        [NonSerialized] readonly List<Particle> particles = new List<Particle>();
        [NonSerialized] readonly List<KeyValuePair<GameObject, ParticleCollisionEvent>> collisions = new List<KeyValuePair<GameObject, ParticleCollisionEvent>>();
        static readonly List<ParticleSystem> enabledSystems = new List<ParticleSystem>();

        void OnEnable() { started = false; enabledSystems.Add(this); }
        void OnDisable() { enabledSystems.Remove(this); particles.Clear(); collisions.Clear(); }

        public EmissionModule emission { get { return new EmissionModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }
        public CollisionModule collision { get { return new CollisionModule(this); } }

        // Until Play or Stop is called, a system plays (on awake) while its object is in the scene.
        public bool isPlaying { get { return started ? playing : gameObject != null && gameObject.activeInHierarchy && !gameObject.isAsset; } }
        public bool isStopped { get { return !isPlaying; } }
        public int particleCount { get { return particles.Count; } }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            started = true; playing = true;
            if (withChildren) foreach (ParticleSystem p in Children()) p.Play(false);
        }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren)
        {
            started = true; playing = false;
            if (withChildren) foreach (ParticleSystem p in Children()) p.Stop(false);
        }
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren)
        {
            particles.Clear();
            if (withChildren) foreach (ParticleSystem p in Children()) p.Clear(false);
        }

        public void Emit(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Vector2 inBase = Random.insideUnitCircle;
                Vector3 offset = new Vector3(inBase.x, inBase.y, 0f);
                Vector3 direction = (Vector3.forward + offset * Mathf.Tan(shapeAngle * Mathf.Deg2Rad)).normalized;
                particles.Add(new Particle
                {
                    position = transform.TransformPoint(offset * shapeRadius),
                    velocity = transform.TransformDirection(direction) * startSpeed,
                    startSize = startSize,
                    startColor = startColor,
                    startLifetime = startLifetime,
                    remainingLifetime = startLifetime
                });
            }
        }

        public int GetParticles(Particle[] particles)
        {
            int n = Math.Min(particles.Length, this.particles.Count);
            this.particles.CopyTo(0, particles, 0, n);
            return n;
        }

        public int GetSafeCollisionEventSize() { return collisions.Count; }
        public int GetCollisionEvents(GameObject go, ParticleCollisionEvent[] collisionEvents)
        {
            int n = 0;
            foreach (var c in collisions)
                if (c.Key == go && n < collisionEvents.Length) collisionEvents[n++] = c.Value;
            return n;
        }

        IEnumerable<ParticleSystem> Children()
        {
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
                if (p != this) yield return p;
        }

        // ---- the simulation, once a frame ----
        internal static void StepAll()
        {
            List<Physics2D.Body> bodies = null;
            foreach (ParticleSystem p in enabledSystems.ToArray())
                if (!p.destroyed && p.gameObject.activeInHierarchy) p.Step(Time.deltaTime * p.playbackSpeed, ref bodies);
        }

        void Step(float dt, ref List<Physics2D.Body> bodies)
        {
            collisions.Clear();
            if (dt <= 0f) return;
            for (int i = 0; i < particles.Count; i++)
            {
                Particle p = particles[i];
                Vector3 from = p.position;
                p.remainingLifetime -= dt;
                p.position += p.velocity * dt;
                if (p.remainingLifetime <= 0f) { particles.RemoveAt(i--); continue; }
                if (collisionEnabled)
                {
                    if (bodies == null) bodies = Physics2D.Gather();
                    Collider2D met; Vector3 at;
                    if (Meet(bodies, from, p.position, p.startSize / 2f, out met, out at))
                    {
                        collisions.Add(new KeyValuePair<GameObject, ParticleCollisionEvent>(met.gameObject, new ParticleCollisionEvent { intersection = at, velocity = p.velocity }));
                        particles.RemoveAt(i--);
                        continue;
                    }
                }
                particles[i] = p;
            }
            if (isPlaying && emissionEnabled)
            {
                toEmit += emissionRate * dt;
                int n = (int)toEmit;
                toEmit -= n;
                Emit(n);
            }
            var told = new HashSet<GameObject>();
            foreach (var c in collisions.ToArray())
                if (told.Add(c.Key)) Physics2D.SendToObject(c.Key, "OnParticleCollision", gameObject);
        }

        // The first solid collider that a particle of this radius meets on its way from one point to the other, and
        // where: the way is tried in steps of at most its radius, then narrowed down between the last two.
        static bool Meet(List<Physics2D.Body> bodies, Vector3 from, Vector3 to, float radius, out Collider2D met, out Vector3 at)
        {
            met = null; at = to;
            float best = float.PositiveInfinity;
            int steps = Mathf.Max(1, Mathf.CeilToInt(Vector3.Distance(from, to) / Mathf.Max(radius, 0.05f)));
            foreach (Physics2D.Body b in bodies)
            {
                if (b.collider.isTrigger || !b.collider.enabled || !b.collider.gameObject.activeInHierarchy) continue;
                for (int k = 0; k <= steps; k++)
                {
                    float s = (float)k / steps;
                    if (!Touches(b, Vector3.Lerp(from, to, s), radius)) continue;
                    float lo = k == 0 ? s : (float)(k - 1) / steps;
                    for (int j = 0; j < 8 && k > 0; j++)
                    {
                        float mid = (lo + s) / 2f;
                        if (Touches(b, Vector3.Lerp(from, to, mid), radius)) s = mid; else lo = mid;
                    }
                    if (s < best) { best = s; met = b.collider; at = Vector3.Lerp(from, to, s); }
                    break;
                }
            }
            return met != null;
        }

        static bool Touches(Physics2D.Body b, Vector3 point, float radius)
        {
            Physics2D.Shape circle = Physics2D.Shape.Circle(new Vector2(point.x, point.y), radius);
            foreach (Physics2D.Shape s in b.shapes) if (Physics2D.Overlap(s, circle)) return true;
            return false;
        }

        public struct Particle
        {
            public Vector3 position;
            public Vector3 velocity;
            public float remainingLifetime;
            public float startLifetime;
            public float startSize;
            public Color32 startColor;
        }

        public struct MinMaxCurve
        {
            internal float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }

            public bool enabled { get { return system.emissionEnabled; } set { system.emissionEnabled = value; } }
            public MinMaxCurve rate { get { return system.emissionRate; } set { system.emissionRate = value.constant; } }
            public MinMaxCurve rateOverTime { get { return system.emissionRate; } set { system.emissionRate = value.constant; } }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem system;
            internal ShapeModule(ParticleSystem system) { this.system = system; }

            public float radius { get { return system.shapeRadius; } set { system.shapeRadius = value; } }
        }

        public struct CollisionModule
        {
            readonly ParticleSystem system;
            internal CollisionModule(ParticleSystem system) { this.system = system; }

            public bool enabled { get { return system.collisionEnabled; } set { system.collisionEnabled = value; } }
        }
    }

    public static partial class EngineLoop
    {
        static partial void ParticleStep() { ParticleSystem.StepAll(); }
    }
}
