// Stand-in for the Unity engine (not rebuilt): plain 2D physics: bodies, box-like colliders, contact and trigger messages
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class PhysicsMaterial2D : Object
    {
        public float bounciness, friction = 0.4f;
    }

    public sealed class Rigidbody2D : Component
    {
        [NonSerialized] public Vector2 velocity;
        [NonSerialized] public float angularVelocity;
        public float mass = 1f, gravityScale = 1f;
        public bool isKinematic, simulated = true;
        public PhysicsMaterial2D sharedMaterial;
        [NonSerialized] float angle;

        // Unwrapped degrees, kept in step with the transform's turn.
        public float rotation
        {
            get
            {
                float t = transform.eulerAngles.z;
                if (Mathf.Abs(Mathf.DeltaAngle(angle, t)) > 1E-03f) angle = t > 180f ? t - 360f : t;
                return angle;
            }
            set => MoveRotation(value);
        }
        public void MoveRotation(float angle) { this.angle = angle; transform.eulerAngles = new Vector3(0f, 0f, angle); }
        // A force acts for one fixed step.
        public void AddForce(Vector2 force) { if (!isKinematic) velocity += force / mass * Time.fixedDeltaTime; }
        /// <summary>
        /// Torque is divided by mass here, while Unity divides it by the body's rotational inertia,
        /// so turning rates differ from Unity's.
        /// </summary>
        public void AddTorque(float torque) { if (!isKinematic) angularVelocity += torque / mass * Time.fixedDeltaTime * Mathf.Rad2Deg; }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        internal abstract Vector2 LocalSize { get; }
        internal virtual bool Round => false;

        public Bounds bounds
        {
            get
            {
                var t = transform;
                var c = t.TransformPoint(offset);
                var s = t.lossyScale;
                float hx = Mathf.Abs(LocalSize.x * s.x) / 2f, hy = Mathf.Abs(LocalSize.y * s.y) / 2f;
                if (Round) hx = hy = Mathf.Max(hx, hy);
                else
                {
                    float a = t.eulerAngles.z * Mathf.Deg2Rad, cos = Mathf.Abs(Mathf.Cos(a)), sin = Mathf.Abs(Mathf.Sin(a));
                    (hx, hy) = (cos * hx + sin * hy, sin * hx + cos * hy);
                }
                return new Bounds(new Vector3(c.x, c.y, 0f), new Vector3(hx * 2f, hy * 2f, 0f));
            }
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 LocalSize => size;
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector2 LocalSize => new Vector2(radius * 2f, radius * 2f);
        internal override bool Round => true;
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    internal static class Physics2D
    {
        static readonly Vector2 gravity = new Vector2(0f, -9.81f);
        const float Skin = 0.01f;
        // Touching pairs of the last step: key from both ids, value (a, b, trigger).
        static readonly Dictionary<long, (Collider2D a, Collider2D b, bool trigger)> contacts = new Dictionary<long, (Collider2D, Collider2D, bool)>();

        internal static void Reset() { contacts.Clear(); }

        /// <summary>
        /// Every shape, circles and rotated boxes included, is tested as its axis-aligned bounds,
        /// unlike Unity, which tests the true outlines.
        /// </summary>
        static bool Touch(Bounds a, Bounds b, float skin) =>
            Mathf.Abs(a.center.x - b.center.x) <= a.extents.x + b.extents.x + skin && Mathf.Abs(a.center.y - b.center.y) <= a.extents.y + b.extents.y + skin;
        static bool Overlap(Bounds a, Bounds b) =>
            Mathf.Abs(a.center.x - b.center.x) < a.extents.x + b.extents.x && Mathf.Abs(a.center.y - b.center.y) < a.extents.y + b.extents.y;

        sealed class Shape { public Collider2D c; public Rigidbody2D rb; public Bounds b; }

        // One fixed step: bodies fall and move, a solid contact stops the mover, then the messages go out.
        internal static void Step(float dt)
        {
            var shapes = new List<Shape>();
            var bodies = new List<Rigidbody2D>();
            foreach (var go in Runtime.all)
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.comps)
                {
                    if (c is Collider2D col && col.m_enabled) { var rb = col.attachedRigidbody; if (rb == null || rb.simulated) shapes.Add(new Shape { c = col, rb = rb, b = col.bounds }); }
                    else if (c is Rigidbody2D body && body.simulated) bodies.Add(body);
                }
            }
            foreach (var rb in bodies)
            {
                if (!rb.isKinematic) rb.velocity += gravity * rb.gravityScale * dt;
                if (rb.angularVelocity != 0f) rb.MoveRotation(rb.rotation + rb.angularVelocity * dt);
                var t = rb.transform;
                var mine = shapes.FindAll(s => ReferenceEquals(s.rb, rb));
                if (rb.velocity != Vector2.zero)
                {
                    if (rb.isKinematic) t.position += (Vector3)(rb.velocity * dt);
                    else Move(rb, t, mine.FindAll(s => !s.c.isTrigger), shapes, dt);
                }
                foreach (var s in mine) s.b = s.c.bounds;
            }
            Contacts(shapes);
        }

        // Moves a dynamic body axis by axis; entering a solid it did not already overlap stops it just before.
        static void Move(Rigidbody2D rb, Transform t, List<Shape> mine, List<Shape> shapes, float dt)
        {
            var v = rb.velocity;
            var d = v * dt;
            var sweeps = mine.ConvertAll(m => new Bounds(m.b.center + (Vector3)(d / 2f), m.b.size + new Vector3(Mathf.Abs(d.x), Mathf.Abs(d.y), 0f)));
            var targets = new List<Bounds>();
            foreach (var o in shapes)
            {
                if (o.c.isTrigger || ReferenceEquals(o.rb, rb)) continue;
                bool inside = false, reach = false;
                for (int i = 0; i < mine.Count; i++)
                {
                    if (Overlap(mine[i].b, o.b)) inside = true;
                    else if (Overlap(sweeps[i], o.b)) reach = true;
                }
                if (reach && !inside) targets.Add(o.b);
            }
            if (targets.Count == 0) { t.position += (Vector3)d; return; }
            bool Blocked() { foreach (var m in mine) { var b = m.c.bounds; foreach (var o in targets) if (Overlap(b, o)) return true; } return false; }
            bool hit = false;
            for (int axis = 0; axis < 2; axis++)
            {
                float step = axis == 0 ? d.x : d.y;
                if (step == 0f) continue;
                var start = t.position;
                Vector3 At(float f) => axis == 0 ? new Vector3(start.x + step * f, start.y, start.z) : new Vector3(start.x, start.y + step * f, start.z);
                t.position = At(1f);
                if (!Blocked()) continue;
                float lo = 0f, hi = 1f;
                for (int i = 0; i < 10; i++) { float mid = (lo + hi) / 2f; t.position = At(mid); if (Blocked()) hi = mid; else lo = mid; }
                t.position = At(lo);
                hit = true;
            }
            // A blocked body stops dead on both axes and ignores friction and bounciness, unlike
            // Unity, which lets it slide or bounce.
            if (hit) { rb.velocity = Vector2.zero; rb.angularVelocity = 0f; }
        }

        static void Contacts(List<Shape> shapes)
        {
            var now = new Dictionary<long, (Collider2D a, Collider2D b, bool trigger)>();
            for (int i = 0; i < shapes.Count; i++)
                for (int j = i + 1; j < shapes.Count; j++)
                {
                    Shape a = shapes[i], b = shapes[j];
                    if (ReferenceEquals(a.rb, b.rb)) continue;
                    bool trigger = a.c.isTrigger || b.c.isTrigger;
                    // A trigger pair passes even when neither collider has a Rigidbody2D, while
                    // Unity sends no trigger messages between two colliders without one.
                    if (!trigger && (a.rb == null || a.rb.isKinematic) && (b.rb == null || b.rb.isKinematic)) continue;
                    if (Touch(a.b, b.b, trigger ? 0f : Skin)) now[Key(a.c, b.c)] = (a.c, b.c, trigger);
                }
            foreach (var kv in now)
            {
                var (a, b, trigger) = kv.Value;
                bool stay = contacts.ContainsKey(kv.Key);
                Send(a, b, trigger ? (stay ? "OnTriggerStay2D" : "OnTriggerEnter2D") : (stay ? "OnCollisionStay2D" : "OnCollisionEnter2D"), trigger);
            }
            foreach (var kv in contacts)
                if (!now.ContainsKey(kv.Key)) Send(kv.Value.a, kv.Value.b, kv.Value.trigger ? "OnTriggerExit2D" : "OnCollisionExit2D", kv.Value.trigger);
            contacts.Clear();
            foreach (var kv in now) contacts[kv.Key] = kv.Value;
        }

        static long Key(Collider2D a, Collider2D b) => a.id < b.id ? ((long)a.id << 32) | (uint)b.id : ((long)b.id << 32) | (uint)a.id;

        static void Send(Collider2D a, Collider2D b, string message, bool trigger)
        {
            Deliver(a, b, message, trigger);
            Deliver(b, a, message, trigger);
        }

        static void Deliver(Collider2D self, Collider2D other, string message, bool trigger)
        {
            if (!self || !self.go.activeInHierarchy) return;
            object arg = other;
            if (!trigger)
                arg = new Collision2D { collider = other };
            var targets = new List<GameObject> { self.go };
            var body = self.attachedRigidbody;
            if (body != null && body.go != self.go) targets.Add(body.go);
            foreach (var g in targets)
                foreach (var c in g.comps.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed) Runtime.Call(mb, message, arg);
        }
    }
}
