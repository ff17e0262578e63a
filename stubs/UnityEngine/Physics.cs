// Stand-in for Unity's 2D physics (not Unity's code): bodies move by their velocity each fixed step, with
// no gravity, bounce or push-back; colliders are axis-aligned circles and boxes that report contacts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4 }

    public enum ForceMode2D { Force, Impulse }

    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public RigidbodyConstraints2D constraints;
        /// <summary>Off: the body does not move and its colliders take part in nothing.</summary>
        public bool simulated = true;
        public float mass = 1;

        /// <summary>An impulse adds f / mass to the velocity, a force f / mass times the fixed step.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) =>
            velocity += (mode == ForceMode2D.Impulse ? force : force * Time.fixedDeltaTime) / mass;
    }

    public sealed class PhysicsMaterial2D : Object { }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public PhysicsMaterial2D sharedMaterial;

        /// <summary>The body on this object or its nearest parent.</summary>
        internal Rigidbody2D body
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var rb = t.gameObject.GetComponent<Rigidbody2D>();
                    if (rb) return rb;
                }
                return null;
            }
        }

        internal Vector2 centre => transform.position;
        internal Vector2 Scaled(Vector2 v) { var s = transform.lossyScale; return new Vector2(Math.Abs(v.x * s.x), Math.Abs(v.y * s.y)); }
        internal abstract float Radius { get; }
        internal virtual Vector2 HalfSize => new Vector2(0, 0);

        /// <summary>The nearest point of this collider to p.</summary>
        internal Vector2 Nearest(Vector2 p)
        {
            if (Radius > 0) { var d = p - centre; return d.magnitude <= Radius ? p : centre + d.normalized * Radius; }
            var h = HalfSize;
            return new Vector2(Mathf.Clamp(p.x, centre.x - h.x, centre.x + h.x), Mathf.Clamp(p.y, centre.y - h.y, centre.y + h.y));
        }

        internal bool Overlaps(Collider2D other)
        {
            if (Radius > 0) return (other.Nearest(centre) - centre).magnitude < Radius;
            if (other.Radius > 0) return other.Overlaps(this);
            Vector2 d = other.centre - centre, h = HalfSize + other.HalfSize;
            return Math.Abs(d.x) < h.x && Math.Abs(d.y) < h.y;
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override float Radius { get { var s = Scaled(new Vector2(1, 1)); return radius * Math.Max(s.x, s.y); } }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override float Radius => 0;
        internal override Vector2 HalfSize => Scaled(size) / 2;
    }

    /// <summary>Taken as a 1 x 1 box.</summary>
    public sealed class PolygonCollider2D : Collider2D
    {
        internal override float Radius => 0;
        internal override Vector2 HalfSize => Scaled(new Vector2(1, 1)) / 2;
    }

    public sealed class Collision2D
    {
        internal Collision2D(Collider2D other) { collider = other; }

        public Collider2D collider { get; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public static class Physics2D
    {
        internal static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>Enabled colliders on active objects in the scene whose body, if any, is simulated.</summary>
        static List<Collider2D> Colliders() => Host.Live().SelectMany(o => o.components.OfType<Collider2D>())
            .Where(c => c.enabled && (c.body == null || c.body.simulated)).ToList();

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) =>
            Colliders().FirstOrDefault(c => (layerMask & (1 << c.gameObject.layer)) != 0 && (c.Nearest(point) - point).magnitude < radius);

        /// <summary>The collider under a world point nearest the camera (lowest z).</summary>
        internal static Collider2D At(Vector2 point) =>
            Colliders().Where(c => (c.Nearest(point) - point).magnitude < 1e-4f).OrderBy(c => c.transform.position.z).FirstOrDefault();

        /// <summary>Moves the bodies, then sends Enter for pairs that start to overlap and Exit for those that stop.</summary>
        internal static void Step()
        {
            foreach (var rb in Host.Live().Select(o => o.GetComponent<Rigidbody2D>()).Where(rb => rb && rb.simulated).ToList())
            {
                var v = rb.velocity;
                if ((rb.constraints & RigidbodyConstraints2D.FreezePositionX) != 0) v.x = 0;
                if ((rb.constraints & RigidbodyConstraints2D.FreezePositionY) != 0) v.y = 0;
                rb.transform.position += (Vector3)(v * Time.fixedDeltaTime);
            }
            var colliders = Colliders();
            var bodies = colliders.Select(c => c.body).ToList();
            var now = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    if (bodies[i] != bodies[j] && colliders[i].Overlaps(colliders[j])) now.Add((colliders[i], colliders[j]));
            var ended = contacts.Where(p => !now.Contains(p)).ToList();
            var started = now.Where(p => !contacts.Contains(p)).ToList();
            contacts.Clear();
            contacts.UnionWith(now);
            foreach (var (a, b) in ended) if (a && b) Contact(a, b, "Exit2D");
            foreach (var (a, b) in started) Contact(a, b, "Enter2D");
        }

        static void Contact(Collider2D a, Collider2D b, string when)
        {
            bool trigger = a.isTrigger || b.isTrigger;
            Deliver(a, b, trigger, when);
            Deliver(b, a, trigger, when);
        }

        /// <summary>To the collider's object, and to its body's object where that is another one.</summary>
        static void Deliver(Collider2D self, Collider2D other, bool trigger, string when)
        {
            string message = (trigger ? "OnTrigger" : "OnCollision") + when;
            object arg = trigger ? (object)other : new Collision2D(other);
            Host.SendTo(self.gameObject, message, arg);
            var body = self.body;
            if (body && body.gameObject != self.gameObject) Host.SendTo(body.gameObject, message, arg);
        }
    }
}
