// Stand-in for Unity's 2D physics (UnityEngine): Rigidbody2D moving by its velocity, box and circle
// colliders, overlap queries under a layer mask, and trigger and collision messages to both objects.
// No gravity, drag or collision response.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        [SerializeField] Vector2 velocity;
        public Vector2 linearVelocity { get => velocity; set => velocity = value; }
        public float linearVelocityX { get => velocity.x; set => velocity.x = value; }
        /// <summary>
        /// Mass is ignored, as if every body weighed 1, and velocity changes at once, whereas Unity
        /// divides by mass and applies the force in the next physics step.
        /// </summary>
        public void AddForce(Vector2 force) => velocity += force * Time.fixedDeltaTime;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody2D>() is Rigidbody2D body) return body;
                return null;
            }
        }

        internal Vector3 worldCenter => transform.position;

        public abstract Bounds bounds { get; }

        /// <summary>The nearest distance from the shape to a point, 0 inside.</summary>
        internal virtual float Distance(Vector2 p)
        {
            Bounds b = bounds;
            float dx = Math.Max(Math.Max(b.min.x - p.x, 0), p.x - b.max.x), dy = Math.Max(Math.Max(b.min.y - p.y, 0), p.y - b.max.y);
            return Mathf.Sqrt(dx * dx + dy * dy);
        }

        internal bool Touches(Collider2D other) => this is CircleCollider2D c
            ? other.Distance(c.worldCenter) <= c.worldRadius
            : other is CircleCollider2D ? other.Touches(this) : Overlap(bounds, other.bounds);

        internal static bool Overlap(Bounds a, Bounds b) => a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        /// <summary>
        /// Bounds here are centred on the transform with no offset and ignore its rotation, unlike
        /// Unity, whose BoxCollider2D has an offset and turns with its object.
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(worldCenter, new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y)));
            }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float worldRadius => radius * Math.Max(Math.Abs(transform.lossyScale.x), Math.Abs(transform.lossyScale.y));
        public override Bounds bounds => new Bounds(worldCenter, Vector3.one * 2 * worldRadius);
        internal override float Distance(Vector2 p) => Math.Max(0, Vector2.Distance(p, worldCenter) - worldRadius);
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
    }

    public static class Physics2D
    {
        static readonly bool[,] ignored = new bool[32, 32];
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset()
        {
            Array.Clear(ignored, 0, ignored.Length);
            contacts.Clear();
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) =>
            ignored[layer1, layer2] = ignored[layer2, layer1] = ignore;

        static List<Collider2D> Colliders(int mask) => Host.Live().OfType<Collider2D>()
            .Where(c => (mask & (1 << c.gameObject.layer)) != 0).ToList();

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) => OverlapCircleAll(point, radius, layerMask).FirstOrDefault();

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask) =>
            Colliders(layerMask).Where(c => c.Distance(point) <= radius).ToArray();

        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask)
        {
            var area = new Bounds((Vector3)((pointA + pointB) / 2), new Vector3(Math.Abs(pointA.x - pointB.x), Math.Abs(pointA.y - pointB.y)));
            return Colliders(layerMask).Where(c => Collider2D.Overlap(c.bounds, area)).ToArray();
        }

        /// <summary>One fixed step: bodies move by their velocity, then contacts begin, stay and end.</summary>
        internal static void Step()
        {
            var live = Host.Live();
            foreach (var body in live.OfType<Rigidbody2D>())
                body.transform.position += (Vector3)(body.linearVelocity * Time.fixedDeltaTime);
            var colliders = live.OfType<Collider2D>().ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || ra == rb || ignored[a.gameObject.layer, b.gameObject.layer] || !a.Touches(b)) continue;
                    now.Add((a, b));
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!contacts.Contains((a, b))) Tell(a, b, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D");
                    else if (trigger) Tell(a, b, "OnTriggerStay2D");
                }
            foreach (var (a, b) in contacts.Where(p => !now.Contains(p)).ToList())
                Tell(a, b, a.isTrigger || b.isTrigger ? "OnTriggerExit2D" : "OnCollisionExit2D");
            contacts = now;
        }

        static void Tell(Collider2D a, Collider2D b, string message)
        {
            bool trigger = message.StartsWith("OnTrigger");
            if (!a.destroyed) Host.SendAll(a.gameObject, message, trigger ? b : new Collision2D { collider = b });
            if (!b.destroyed) Host.SendAll(b.gameObject, message, trigger ? a : new Collision2D { collider = a });
        }
    }
}
