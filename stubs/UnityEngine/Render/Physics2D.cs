// A stand-in for the Unity engine: Physics2D queries and the trigger and collision messages, answered from the
// enabled colliders of active scene objects. Unlike Unity, a trigger pair needs no Rigidbody2D on either side (the
// game's bullets and monsters must meet whatever bodies their views carry), but colliders of one object, or of an
// object and its descendants, never meet. A collision message (both colliders solid) still needs a Dynamic
// Rigidbody2D on one side; no collision response is simulated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Every query and step works from fresh outlines: Gather rebuilds the bodies from the scene
    /// each call. Step moves rigidbodies, pairs overlapping bodies by a sweep along x, then
    /// compares the pairs with the last frame's to send Enter, Stay and Exit.
    /// </summary>
    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public static bool queriesHitTriggers = true;
        public static bool queriesStartInColliders = true;
        /// <summary>
        /// This is kept but never applied, since Rigidbody2D.Integrate moves bodies by velocity
        /// alone, while in Unity this acceleration pulls dynamic bodies each physics step.
        /// </summary>
        public static Vector2 gravity = new Vector2(0f, -9.81f);

        // ---- queries ----
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return Raycast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) { return Raycast(origin, direction, distance, DefaultRaycastLayers); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D[] hits = RaycastAll(origin, direction, distance, layerMask);
            return hits.Length > 0 ? hits[0] : new RaycastHit2D();
        }
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) { return RaycastAll(origin, direction, float.PositiveInfinity, DefaultRaycastLayers); }
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance) { return RaycastAll(origin, direction, distance, DefaultRaycastLayers); }
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hits = new List<RaycastHit2D>();
            if (direction.sqrMagnitude == 0f) return hits.ToArray();
            Vector2 dir = direction.normalized;
            foreach (Body b in Gather())
            {
                if (!InMask(b.collider, layerMask) || (b.collider.isTrigger && !queriesHitTriggers)) continue;
                float best = float.PositiveInfinity;
                Vector2 normal = Vector2.zero;
                foreach (Shape s in b.shapes)
                {
                    float t; Vector2 n;
                    if (RayShape(origin, dir, s, out t, out n) && t < best && (t > 0f || queriesStartInColliders)) { best = t; normal = n; }
                }
                if (best <= distance)
                    hits.Add(new RaycastHit2D { collider = b.collider, distance = best, point = origin + dir * best, normal = normal, fraction = float.IsInfinity(distance) ? 0f : best / distance });
            }
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits.ToArray();
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius) { return OverlapCircle(point, radius, DefaultRaycastLayers); }
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            Collider2D[] all = OverlapCircleAll(point, radius, layerMask);
            return all.Length > 0 ? all[0] : null;
        }
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) { return OverlapCircleAll(point, radius, DefaultRaycastLayers); }
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            var found = new List<Collider2D>();
            Shape circle = Shape.Circle(point, radius);
            foreach (Body b in Gather())
            {
                if (!InMask(b.collider, layerMask) || (b.collider.isTrigger && !queriesHitTriggers)) continue;
                foreach (Shape s in b.shapes) if (Overlap(s, circle)) { found.Add(b.collider); break; }
            }
            return found.ToArray();
        }

        static bool InMask(Collider2D c, int layerMask) { return (layerMask & (1 << c.gameObject.layer)) != 0; }

        // ---- the colliders of the scene ----
        internal class Body
        {
            public Collider2D collider;
            public Rigidbody2D rigidbody;
            public List<Shape> shapes = new List<Shape>();
            public Vector2 min, max;
        }

        internal static List<Body> Gather()
        {
            var bodies = new List<Body>();
            foreach (GameObject go in EngineLoop.SceneObjects())
            {
                if (go.isAsset || !go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    var col = c as Collider2D;
                    if (col == null || col.destroyed || !col.enabled) continue;
                    // A collider whose Rigidbody2D has simulated set to false is still gathered
                    // here, so queries and trigger messages still see it; in Unity such colliders
                    // take no part in physics.
                    var b = new Body { collider = col, rigidbody = col.attachedRigidbody };
                    col.AddWorldShapes(b.shapes);
                    if (b.shapes.Count == 0) continue;
                    b.min = b.shapes[0].min; b.max = b.shapes[0].max;
                    foreach (Shape s in b.shapes) { b.min = Vector2.Min(b.min, s.min); b.max = Vector2.Max(b.max, s.max); }
                    bodies.Add(b);
                }
            }
            return bodies;
        }

        // ---- the messages, once a frame after FixedUpdate ----
        class Contact { public Collider2D a, b; public bool trigger; }
        static Dictionary<(int, int), Contact> contacts = new Dictionary<(int, int), Contact>();

        internal static void Step()
        {
            foreach (GameObject go in EngineLoop.SceneObjects())
            {
                if (go.isAsset || !go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (c is Rigidbody2D rb && !rb.destroyed) rb.Integrate(Time.deltaTime);
            }

            List<Body> bodies = Gather();
            bodies.Sort((x, y) => x.min.x.CompareTo(y.min.x));
            var now = new Dictionary<(int, int), Contact>();
            for (int i = 0; i < bodies.Count; i++)
            {
                Body p = bodies[i];
                for (int j = i + 1; j < bodies.Count && bodies[j].min.x <= p.max.x; j++)
                {
                    Body q = bodies[j];
                    if (q.min.y > p.max.y || q.max.y < p.min.y) continue;
                    if (SameBranch(p.collider.transform, q.collider.transform)) continue;
                    if (p.rigidbody != null && p.rigidbody == q.rigidbody) continue;
                    bool trigger = p.collider.isTrigger || q.collider.isTrigger;
                    if (!trigger && !IsDynamic(p.rigidbody) && !IsDynamic(q.rigidbody)) continue;
                    if (!Overlaps(p, q)) continue;
                    int ia = p.collider.GetInstanceID(), ib = q.collider.GetInstanceID();
                    var key = ia < ib ? (ia, ib) : (ib, ia);
                    now[key] = new Contact { a = p.collider, b = q.collider, trigger = trigger };
                }
            }

            var previous = contacts;
            contacts = now;
            foreach (var e in previous)
                if (!now.ContainsKey(e.Key) || now[e.Key].trigger != e.Value.trigger) Send(e.Value, "Exit");
            foreach (var e in now)
            {
                Contact c = e.Value;
                if (!Live(c.a) || !Live(c.b)) continue;
                Contact old;
                Send(c, previous.TryGetValue(e.Key, out old) && old.trigger == c.trigger ? "Stay" : "Enter");
            }
        }

        // A collider that is disabled or deactivated leaves its contacts at once, so that it meets them anew when it is back.
        internal static void Forget(Collider2D c)
        {
            foreach (var e in new List<KeyValuePair<(int, int), Contact>>(contacts))
                if (e.Value.a == c || e.Value.b == c) { contacts.Remove(e.Key); Send(e.Value, "Exit"); }
        }

        // Colliders on one object, or on an object and its descendant, belong to one body and never meet.
        static bool SameBranch(Transform a, Transform b)
        {
            for (Transform t = a; t != null; t = t.parent) if (t == b) return true;
            for (Transform t = b; t != null; t = t.parent) if (t == a) return true;
            return false;
        }
        static bool IsDynamic(Rigidbody2D rb) { return rb != null && rb.simulated && rb.bodyType == RigidbodyType2D.Dynamic; }
        static bool Live(Collider2D c) { return c != null && c.enabled && c.gameObject.activeInHierarchy; }

        static void Send(Contact c, string phase)
        {
            if (c.trigger)
            {
                SendTo(c.a, "OnTrigger" + phase + "2D", c.b);
                SendTo(c.b, "OnTrigger" + phase + "2D", c.a);
            }
            else
            {
                SendTo(c.a, "OnCollision" + phase + "2D", MakeCollision(c.b, c.a));
                SendTo(c.b, "OnCollision" + phase + "2D", MakeCollision(c.a, c.b));
            }
        }
        static Collision2D MakeCollision(Collider2D other, Collider2D self)
        {
            if (other == null || self == null) return new Collision2D { collider = other, otherCollider = self, contacts = new ContactPoint2D[0] };
            Rigidbody2D ro = other.attachedRigidbody, rs = self.attachedRigidbody;
            Vector2 v = (ro != null ? ro.velocity : Vector2.zero) - (rs != null ? rs.velocity : Vector2.zero);
            // The relative velocity comes from the bodies, but the contact point is the midpoint
            // of the two transforms and the normal points from the other object's position toward
            // this one, not from where the outlines touch as in Unity.
            Vector3 po = other.transform.position, ps = self.transform.position;
            Vector2 normal = new Vector2(ps.x - po.x, ps.y - po.y).normalized;
            var point = new ContactPoint2D { point = new Vector2((po.x + ps.x) / 2f, (po.y + ps.y) / 2f), normal = normal, collider = other, otherCollider = self };
            return new Collision2D { collider = other, otherCollider = self, relativeVelocity = v, contacts = new[] { point } };
        }
        // Sent to every MonoBehaviour (enabled or not) on the collider's object and on its Rigidbody2D's object.
        static void SendTo(Collider2D self, string message, object arg)
        {
            if (ReferenceEquals(self, null) || self.destroyed || self.gameObject == null) return;
            GameObject go = self.gameObject;
            SendToObject(go, message, arg);
            Rigidbody2D rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != go) SendToObject(rb.gameObject, message, arg);
        }
        internal static void SendToObject(GameObject go, string message, object arg)
        {
            if (go == null || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour && !c.destroyed) EngineLoop.SendMessage(c, message, arg);
        }

        // ---- geometry ----
        internal struct Shape
        {
            public bool isCircle;
            public Vector2 center;
            public float radius;
            public Vector2[] points;
            public Vector2 min, max;

            public static Shape Circle(Vector2 center, float radius)
            {
                return new Shape { isCircle = true, center = center, radius = radius, min = center - new Vector2(radius, radius), max = center + new Vector2(radius, radius) };
            }
            public static Shape Polygon(Vector2[] points) { return Polygon(points, 0f); }
            // A convex outline (two points: a segment), thickened by radius.
            public static Shape Polygon(Vector2[] points, float radius)
            {
                var s = new Shape { points = points, radius = radius, min = points[0], max = points[0] };
                foreach (Vector2 p in points) { s.min = Vector2.Min(s.min, p); s.max = Vector2.Max(s.max, p); }
                s.min -= new Vector2(radius, radius); s.max += new Vector2(radius, radius);
                return s;
            }
        }

        static bool Overlaps(Body p, Body q)
        {
            foreach (Shape a in p.shapes)
                foreach (Shape b in q.shapes)
                    if (Overlap(a, b)) return true;
            return false;
        }

        internal static bool Overlap(Shape a, Shape b)
        {
            if (a.max.x < b.min.x || b.max.x < a.min.x || a.max.y < b.min.y || b.max.y < a.min.y) return false;
            if (a.isCircle && b.isCircle) return (a.center - b.center).sqrMagnitude <= (a.radius + b.radius) * (a.radius + b.radius);
            if (a.isCircle) return CirclePolygon(a.center, a.radius + b.radius, b.points);
            if (b.isCircle) return CirclePolygon(b.center, b.radius + a.radius, a.points);
            if (a.radius > 0f || b.radius > 0f) return PolygonDistance(a.points, b.points) <= a.radius + b.radius;
            return PolygonsOverlap(a.points, b.points);
        }

        static bool CirclePolygon(Vector2 c, float r, Vector2[] pts)
        {
            if (pts.Length >= 3 && Inside(c, pts)) return true;
            return DistanceToOutline(c, pts) <= r;
        }

        static bool Inside(Vector2 p, Vector2[] pts)
        {
            int sign = 0;
            for (int i = 0; i < pts.Length; i++)
            {
                Vector2 a = pts[i], b = pts[(i + 1) % pts.Length];
                float cross = (b.x - a.x) * (p.y - a.y) - (b.y - a.y) * (p.x - a.x);
                if (cross == 0f) continue;
                int s = cross > 0f ? 1 : -1;
                if (sign == 0) sign = s; else if (s != sign) return false;
            }
            return sign != 0;
        }

        static float DistanceToOutline(Vector2 p, Vector2[] pts)
        {
            if (pts.Length == 1) return (p - pts[0]).magnitude;
            float best = float.PositiveInfinity;
            int edges = pts.Length == 2 ? 1 : pts.Length;
            for (int i = 0; i < edges; i++) best = Math.Min(best, DistanceToSegment(p, pts[i], pts[(i + 1) % pts.Length]));
            return best;
        }

        static float DistanceToSegment(Vector2 p, Vector2 a, Vector2 b)
        {
            Vector2 ab = b - a;
            float len = ab.sqrMagnitude;
            float t = len > 0f ? Mathf.Clamp01(Vector2.Dot(p - a, ab) / len) : 0f;
            return (p - (a + ab * t)).magnitude;
        }

        static float PolygonDistance(Vector2[] a, Vector2[] b)
        {
            if (PolygonsOverlap(a, b)) return 0f;
            float best = float.PositiveInfinity;
            foreach (Vector2 p in a) best = Math.Min(best, DistanceToOutline(p, b));
            foreach (Vector2 p in b) best = Math.Min(best, DistanceToOutline(p, a));
            return best;
        }

        // Separating axis test of two convex outlines (a two-point outline is a segment).
        static bool PolygonsOverlap(Vector2[] a, Vector2[] b)
        {
            return !Separated(a, a, b) && !Separated(b, a, b);
        }
        static bool Separated(Vector2[] axesFrom, Vector2[] a, Vector2[] b)
        {
            int edges = axesFrom.Length == 2 ? 1 : axesFrom.Length;
            for (int i = 0; i < edges; i++)
            {
                Vector2 e = axesFrom[(i + 1) % axesFrom.Length] - axesFrom[i];
                if (e.sqrMagnitude == 0f) continue;
                if (Gap(new Vector2(-e.y, e.x), a, b)) return true;
                if (axesFrom.Length == 2 && Gap(e, a, b)) return true;
            }
            return false;
        }
        static bool Gap(Vector2 axis, Vector2[] a, Vector2[] b)
        {
            float amin = float.PositiveInfinity, amax = float.NegativeInfinity, bmin = float.PositiveInfinity, bmax = float.NegativeInfinity;
            foreach (Vector2 p in a) { float d = Vector2.Dot(p, axis); amin = Math.Min(amin, d); amax = Math.Max(amax, d); }
            foreach (Vector2 p in b) { float d = Vector2.Dot(p, axis); bmin = Math.Min(bmin, d); bmax = Math.Max(bmax, d); }
            return amax < bmin || bmax < amin;
        }

        // Distance along a unit direction to where the ray enters the shape (0 when it starts inside).
        static bool RayShape(Vector2 o, Vector2 d, Shape s, out float t, out Vector2 normal)
        {
            t = float.PositiveInfinity; normal = Vector2.zero;
            if (s.isCircle)
            {
                Vector2 m = o - s.center;
                float c = m.sqrMagnitude - s.radius * s.radius;
                if (c <= 0f) { t = 0f; normal = -d; return true; }
                float bq = Vector2.Dot(m, d), disc = bq * bq - c;
                if (bq > 0f || disc < 0f) return false;
                t = -bq - (float)Math.Sqrt(disc);
                normal = (o + d * t - s.center).normalized;
                return true;
            }
            Vector2[] pts = s.points;
            if ((pts.Length >= 3 && Inside(o, pts)) || (s.radius > 0f && DistanceToOutline(o, pts) <= s.radius)) { t = 0f; normal = -d; return true; }
            int edges = pts.Length == 2 ? 1 : pts.Length;
            for (int i = 0; i < edges; i++)
            {
                Vector2 a = pts[i], b = pts[(i + 1) % pts.Length], e = b - a;
                float denom = d.x * e.y - d.y * e.x;
                if (denom == 0f) continue;
                Vector2 ao = a - o;
                float ti = (ao.x * e.y - ao.y * e.x) / denom;
                float u = (ao.x * d.y - ao.y * d.x) / denom;
                if (ti < 0f || u < 0f || u > 1f || ti >= t) continue;
                t = ti;
                Vector2 n = new Vector2(-e.y, e.x).normalized;
                normal = Vector2.Dot(n, d) > 0f ? -n : n;
            }
            return !float.IsPositiveInfinity(t);
        }
    }

    public static partial class EngineLoop
    {
        static partial void PhysicsStep() { Physics2D.Step(); }
    }
}
