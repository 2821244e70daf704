// Stand-in for Unity's 2D physics: box and circle colliders in world space, point and circle-cast
// queries, Rigidbody2D motion by velocity and gravity, and trigger/collision messages for contacts
// that begin, stay and end between colliders one of which has a non-static body. There is no
// collision response.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        internal bool Live => enabled && !_destroyed && gameObject.activeInHierarchy &&
            (body == null || body.simulated);

        internal Rigidbody2D body
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D rb = t.GetComponent<Rigidbody2D>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        internal Vector2 Center => transform.TransformPoint(offset);
        internal Vector2 Scale => new Vector2(Math.Abs(transform.lossyScale.x), Math.Abs(transform.lossyScale.y));
        internal virtual float Radius => -1;
        internal virtual Vector2 HalfSize => Vector2.zero;

        internal bool OverlapPoint(Vector2 p)
        {
            Vector2 d = p - Center;
            if (Radius >= 0) return d.magnitude <= Radius;
            // Boxes are tested as axis-aligned here and ignore the transform's rotation, while
            // Unity's BoxCollider2D turns with its object.
            return Math.Abs(d.x) <= HalfSize.x && Math.Abs(d.y) <= HalfSize.y;
        }

        internal bool Overlaps(Collider2D o)
        {
            if (Radius >= 0 && o.Radius >= 0) return Vector2.Distance(Center, o.Center) <= Radius + o.Radius;
            if (Radius < 0 && o.Radius < 0)
            {
                Vector2 d = Center - o.Center;
                return Math.Abs(d.x) <= HalfSize.x + o.HalfSize.x && Math.Abs(d.y) <= HalfSize.y + o.HalfSize.y;
            }
            Collider2D box = Radius < 0 ? this : o, circle = Radius < 0 ? o : this;
            Vector2 c = circle.Center, b = box.Center, h = box.HalfSize;
            Vector2 nearest = new Vector2(Math.Clamp(c.x, b.x - h.x, b.x + h.x), Math.Clamp(c.y, b.y - h.y, b.y + h.y));
            return Vector2.Distance(c, nearest) <= circle.Radius;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal override Vector2 HalfSize => new Vector2(size.x * Scale.x / 2, size.y * Scale.y / 2);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override float Radius => radius * Math.Max(Scale.x, Scale.y);
    }

    public enum RigidbodyType2D
    {
        Dynamic,
        Kinematic,
        Static,
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        public bool simulated = true;
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;

        /// <summary>One fixed step of the force on a body of unit mass.</summary>
        public void AddForce(Vector2 force)
        {
            if (bodyType == RigidbodyType2D.Dynamic) velocity = velocity + force * Time.FixedDeltaTime;
        }

        public void Sleep() => velocity = Vector2.zero;
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    public struct RaycastHit2D
    {
        internal Collider2D collider;

        public Transform transform => collider.transform;
    }

    public static class Physics2D
    {
        private static readonly HashSet<(Collider2D, Collider2D)> _contacts = new HashSet<(Collider2D, Collider2D)>();
        private static readonly Vector2 Gravity = new Vector2(0, -9.81f);

        internal static void Reset() => _contacts.Clear();

        private static IEnumerable<Collider2D> Colliders(int mask) =>
            Engine.Objects.Where(g => g.activeInHierarchy && (mask & (1 << g.layer)) != 0)
                .SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.Live);

        /// <summary>The collider at a point nearest the camera (lowest z, then the newest).</summary>
        internal static Collider2D Pick(Vector2 point, int mask) =>
            Colliders(mask).Where(c => c.OverlapPoint(point))
                .OrderBy(c => c.transform.position.z).ThenByDescending(c => c.gameObject._order).FirstOrDefault();

        /// <summary>
        /// Without a mask every layer is searched, Ignore Raycast included, whereas Unity's default
        /// mask leaves that layer out.
        /// </summary>
        public static Collider2D OverlapPoint(Vector2 point) => Pick(point, -1);
        public static Collider2D OverlapPoint(Vector2 point, int layerMask) => Pick(point, layerMask);

        /// <summary>
        /// Direction is ignored: only colliders touching the circle at its origin are returned,
        /// where Unity sweeps the circle along the direction.
        /// </summary>
        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction)
        {
            GameObject probe = new GameObject("CircleCast", false);
            probe.transform.position = origin;
            CircleCollider2D circle = new CircleCollider2D { radius = radius, _gameObject = probe };
            RaycastHit2D[] hits = Colliders(-1).Where(c => c.Overlaps(circle)).Select(c => new RaycastHit2D { collider = c }).ToArray();
            Engine.Objects.Remove(probe);
            probe._destroyed = true;
            return hits;
        }

        internal static void Step(float dt)
        {
            foreach (Rigidbody2D rb in Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Rigidbody2D>()).ToList())
            {
                if (!rb.simulated || rb.bodyType == RigidbodyType2D.Static) continue;
                if (rb.bodyType == RigidbodyType2D.Dynamic) rb.velocity = rb.velocity + Gravity * (rb.gravityScale * dt);
                rb.transform.position = rb.transform.position + (Vector3)(rb.velocity * dt);
            }
            List<Collider2D> all = Colliders(-1).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    Rigidbody2D ra = a.body, rb = b.body;
                    bool moving = (ra != null && ra.bodyType != RigidbodyType2D.Static) || (rb != null && rb.bodyType != RigidbodyType2D.Static);
                    // Any pair with a kinematic body counts as a contact here, so a kinematic body
                    // meeting a static or kinematic collider gets collision messages, which,
                    // triggers aside, Unity by default sends only when one of the bodies is
                    // dynamic.
                    if (!moving || (ra != null && ra == rb)) continue;
                    if (a.Overlaps(b)) now.Add(a._order < b._order ? (a, b) : (b, a));
                }
            }
            foreach (var pair in now)
            {
                Send(pair, _contacts.Contains(pair) ? "Stay2D" : "Enter2D");
            }
            foreach (var pair in _contacts.Where(p => !now.Contains(p)).ToList())
            {
                Send(pair, "Exit2D");
            }
            _contacts.Clear();
            _contacts.UnionWith(now);
        }

        private static void Send((Collider2D a, Collider2D b) pair, string phase)
        {
            bool trigger = pair.a.isTrigger || pair.b.isTrigger;
            Deliver(pair.a, pair.b, trigger, phase);
            Deliver(pair.b, pair.a, trigger, phase);
        }

        private static void Deliver(Collider2D self, Collider2D other, bool trigger, string phase)
        {
            if (self._destroyed) return;
            if (trigger) Engine.SendToObject(self.gameObject, "OnTrigger" + phase, other);
            else Engine.SendToObject(self.gameObject, "OnCollision" + phase, new Collision2D { gameObject = other.gameObject });
        }
    }
}
