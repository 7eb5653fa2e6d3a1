// A stand-in for the Unity engine: 2D colliders, Rigidbody2D and the values the physics messages and queries carry.
// A collider's world shape comes from its transform (TransformPoint of its local points, radius by lossyScale).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Each collider hands Physics2D its world outline through AddWorldShapes, recomputed from the
    /// transform on every call; Rigidbody2D moves only when the physics step calls Integrate, which
    /// also ignores drag and mass, unlike Unity.
    /// </summary>
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        void OnDisable() { Physics2D.Forget(this); }

        public Rigidbody2D attachedRigidbody { get { return gameObject != null ? GetComponentInParent<Rigidbody2D>() : null; } }

        public Bounds bounds
        {
            get
            {
                var shapes = new List<Physics2D.Shape>();
                AddWorldShapes(shapes);
                if (shapes.Count == 0) return new Bounds(transform.position, Vector3.zero);
                Vector2 min = shapes[0].min, max = shapes[0].max;
                foreach (Physics2D.Shape s in shapes) { min = Vector2.Min(min, s.min); max = Vector2.Max(max, s.max); }
                Vector2 c = (min + max) * 0.5f, size = max - min;
                return new Bounds(new Vector3(c.x, c.y, transform.position.z), new Vector3(size.x, size.y, 0f));
            }
        }


        internal virtual void AddWorldShapes(List<Physics2D.Shape> shapes) { }

        internal Vector2 WorldPoint(Vector2 local)
        {
            Vector3 p = transform.TransformPoint(new Vector3(local.x + offset.x, local.y + offset.y, 0f));
            return new Vector2(p.x, p.y);
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override void AddWorldShapes(List<Physics2D.Shape> shapes)
        {
            Vector3 s = transform.lossyScale;
            shapes.Add(Physics2D.Shape.Circle(WorldPoint(Vector2.zero), radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y))));
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override void AddWorldShapes(List<Physics2D.Shape> shapes)
        {
            float x = size.x / 2f, y = size.y / 2f;
            shapes.Add(Physics2D.Shape.Polygon(new[] { WorldPoint(new Vector2(-x, -y)), WorldPoint(new Vector2(x, -y)), WorldPoint(new Vector2(x, y)), WorldPoint(new Vector2(-x, y)) }));
        }
    }

    // Its points are taken as one convex outline.
    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];

        internal override void AddWorldShapes(List<Physics2D.Shape> shapes)
        {
            if (points == null || points.Length == 0) return;
            var world = new Vector2[points.Length];
            for (int i = 0; i < points.Length; i++) world[i] = WorldPoint(points[i]);
            shapes.Add(world.Length == 1 ? Physics2D.Shape.Circle(world[0], 0f) : Physics2D.Shape.Polygon(world));
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };
        public float edgeRadius;


        internal override void AddWorldShapes(List<Physics2D.Shape> shapes)
        {
            if (points == null || points.Length == 0) return;
            if (points.Length == 1) { shapes.Add(Physics2D.Shape.Circle(WorldPoint(points[0]), edgeRadius)); return; }
            for (int i = 0; i + 1 < points.Length; i++)
                shapes.Add(Physics2D.Shape.Polygon(new[] { WorldPoint(points[i]), WorldPoint(points[i + 1]) }, edgeRadius));
        }
    }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public float mass = 1f;
        public float drag;
        public bool simulated = true;
        public bool freezeRotation;
        [NonSerialized] Vector2 velocityValue;
        [NonSerialized] float angularVelocityValue;
        [NonSerialized] bool sleeping;

        public Vector2 velocity { get { return velocityValue; } set { velocityValue = value; sleeping = false; } }
        public float angularVelocity { get { return angularVelocityValue; } set { angularVelocityValue = value; sleeping = false; } }

        public Vector2 position
        {
            get { Vector3 p = transform.position; return new Vector2(p.x, p.y); }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }
        public float rotation
        {
            get { return transform.eulerAngles.z; }
            set { Vector3 e = transform.eulerAngles; transform.eulerAngles = new Vector3(e.x, e.y, value); }
        }

        /// <summary>
        /// This sets the position at once, whereas Unity's MovePosition and MoveRotation move the
        /// body during the next physics update.
        /// </summary>
        public void MovePosition(Vector2 position) { this.position = position; sleeping = false; }
        public void MoveRotation(float angle) { rotation = angle; sleeping = false; }
        public void Sleep() { sleeping = true; }

        // Moves by velocity and angularVelocity; gravity, forces and collision response are not simulated.
        internal void Integrate(float dt)
        {
            if (sleeping || !simulated || bodyType == RigidbodyType2D.Static) return;
            if (velocityValue != Vector2.zero) position += velocityValue * dt;
            if (angularVelocityValue != 0f && !freezeRotation) rotation += angularVelocityValue * dt;
        }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Vector2 relativeVelocity { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; }
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float distance { get; internal set; }
        public float fraction { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody2D rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }
}
