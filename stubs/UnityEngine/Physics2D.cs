// Stand-in for Unity's 2D physics (Rigidbody2D, DistanceJoint2D, colliders, Physics2D queries), written for this
// project: not Unity's or Box2D's code. Bodies move by velocity with linear drag, an enabled distance joint holds its
// body on a circle round a world anchor, and overlaps of a body's colliders send trigger messages. 2D only: z is ignored.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// This stub applies no gravity, so a body moves only by its velocity and drag. Unity pulls
    /// every dynamic body by Physics2D.gravity times its gravityScale.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public float drag;

        public Rigidbody2D() { Physics2D.bodies.Add(this); }

        public Vector2 velocity { get; set; }

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        public float rotation
        {
            get { return transform.eulerAngles.z; }
            set { transform.rotation = Quaternion.Euler(0f, 0f, value); }
        }

        public void MoveRotation(float angle) { rotation = angle; }
    }

    public class DistanceJoint2D : Behaviour
    {
        public Vector2 connectedAnchor;
        public float distance = 1f;
        public bool autoConfigureDistance = true;
        public bool maxDistanceOnly;
        internal bool wasOn;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        protected Collider2D() { Physics2D.colliders.Add(this); }

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D b = t.GetComponent<Rigidbody2D>();
                    if (b != null) return b;
                }
                return null;
            }
        }

        internal bool Live => this != null && gameObject != null && isActiveAndEnabled;
        internal abstract Physics2D.Shape WorldShape();
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Physics2D.Shape WorldShape()
        {
            Matrix4x4 m = transform.localToWorldMatrix;
            float hx = size.x * 0.5f, hy = size.y * 0.5f;
            Vector2[] p =
            {
                m.MultiplyPoint3x4(new Vector3(offset.x - hx, offset.y - hy, 0f)),
                m.MultiplyPoint3x4(new Vector3(offset.x + hx, offset.y - hy, 0f)),
                m.MultiplyPoint3x4(new Vector3(offset.x + hx, offset.y + hy, 0f)),
                m.MultiplyPoint3x4(new Vector3(offset.x - hx, offset.y + hy, 0f)),
            };
            return new Physics2D.Shape(p);
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Physics2D.Shape WorldShape()
        {
            Matrix4x4 m = transform.localToWorldMatrix;
            float s = Mathf.Max(m.GetColumn3(0).magnitude, m.GetColumn3(1).magnitude);
            return new Physics2D.Shape(m.MultiplyPoint3x4(new Vector3(offset.x, offset.y, 0f)), radius * s);
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
        public static implicit operator bool(RaycastHit2D h) => h.collider != null;
    }

    public static class Physics2D
    {
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        static List<Pair> touching = new List<Pair>();

        // A collider's outline in world space: a convex polygon (p) or a circle (c, r).
        internal sealed class Shape
        {
            public readonly Vector2[] p;
            public readonly Vector2 c;
            public readonly float r;

            public Shape(Vector2[] points)
            {
                p = points;
                foreach (Vector2 q in points) c += q;
                c /= points.Length;
            }

            public Shape(Vector2 centre, float radius) { c = centre; r = radius; }
        }

        readonly struct Pair : System.IEquatable<Pair>
        {
            public readonly Collider2D a, b;
            public Pair(Collider2D a, Collider2D b) { this.a = a; this.b = b; }
            public bool Equals(Pair o) => (ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b)) || (ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a));
            public override bool Equals(object o) => o is Pair q && Equals(q);
            public override int GetHashCode() => RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b);
        }

        static List<Collider2D> LiveColliders()
        {
            colliders.RemoveAll(c => c == null);
            return colliders.Where(c => c.Live).ToList();
        }

        /// <summary>
        /// This stub takes no layer mask and tests every live collider, whereas Unity's Raycast by
        /// default skips colliders on the Ignore Raycast layer.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity)
        {
            RaycastHit2D[] all = RaycastAll(origin, direction, distance);
            return all.Length > 0 ? all[0] : default;
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity)
        {
            var hits = new List<RaycastHit2D>();
            if (direction.sqrMagnitude < 1e-12f) return hits.ToArray();
            Vector2 d = direction.normalized;
            foreach (Collider2D c in LiveColliders())
            {
                if (RayHits(origin, d, c.WorldShape(), out float t) && t <= distance)
                    hits.Add(new RaycastHit2D { collider = c, point = origin + d * t, distance = t });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB)
        {
            float x0 = Mathf.Min(pointA.x, pointB.x), x1 = Mathf.Max(pointA.x, pointB.x);
            float y0 = Mathf.Min(pointA.y, pointB.y), y1 = Mathf.Max(pointA.y, pointB.y);
            var area = new Shape(new[] { new Vector2(x0, y0), new Vector2(x1, y0), new Vector2(x1, y1), new Vector2(x0, y1) });
            return LiveColliders().Where(c => Overlap(area, c.WorldShape())).ToArray();
        }

        public static bool Simulate(float step)
        {
            if (step <= 0f) return false;
            bodies.RemoveAll(b => b == null);
            foreach (Rigidbody2D b in bodies.ToArray())
            {
                if (b == null || b.gameObject == null || !b.gameObject.activeInHierarchy) continue;
                DistanceJoint2D joint = b.GetComponent<DistanceJoint2D>();
                bool held = joint != null && joint.isActiveAndEnabled;
                if (held && !joint.wasOn && joint.autoConfigureDistance)
                    joint.distance = Vector2.Distance(b.position, joint.connectedAnchor);
                if (joint != null) joint.wasOn = held;

                b.velocity *= 1f / (1f + step * b.drag);
                Vector2 v = b.velocity;
                if (v.sqrMagnitude == 0f && !held) continue;
                Vector2 p = b.position + v * step;
                if (held)
                {
                    Vector2 r = p - joint.connectedAnchor;
                    float len = r.magnitude;
                    if (len > 1e-6f && (!joint.maxDistanceOnly || len > joint.distance))
                        p = joint.connectedAnchor + r * (joint.distance / len);
                }
                b.position = p;
            }
            UpdateTriggers();
            return true;
        }

        // Pairs of (a body's collider, another live collider not on the same body) that overlap now, compared with the
        // last step's: the ones that ended send OnTriggerExit2D, then the new ones OnTriggerEnter2D, to both sides.
        static void UpdateTriggers()
        {
            List<Collider2D> live = LiveColliders();
            var body = live.Select(c => c.attachedRigidbody).ToArray();
            var shape = live.Select(c => c.WorldShape()).ToArray();
            var now = new List<Pair>();
            for (int i = 0; i < live.Count; i++)
            {
                if ((object)body[i] == null) continue;
                for (int j = 0; j < live.Count; j++)
                {
                    if (j == i || ReferenceEquals(body[i], body[j]) || ((object)body[j] != null && j < i)) continue;
                    // Here overlap alone makes a pair: isTrigger is never checked and no collider
                    // stops a body. In Unity, two colliders that are both non-triggers collide and
                    // get OnCollisionEnter2D instead of trigger messages.
                    if (Overlap(shape[i], shape[j])) now.Add(new Pair(live[i], live[j]));
                }
            }
            var before = new HashSet<Pair>(touching);
            var after = new HashSet<Pair>(now);
            List<Pair> old = touching;
            touching = now;
            foreach (Pair p in old)
            {
                if (after.Contains(p)) continue;
                Send(p.a, "OnTriggerExit2D", p.b);
                Send(p.b, "OnTriggerExit2D", p.a);
            }
            foreach (Pair p in now)
            {
                if (before.Contains(p)) continue;
                Send(p.a, "OnTriggerEnter2D", p.b);
                Send(p.b, "OnTriggerEnter2D", p.a);
            }
        }

        static void Send(Collider2D to, string message, Collider2D other)
        {
            if (to != null && to.gameObject != null && to.gameObject.activeInHierarchy)
                to.gameObject.SendMessage(message, other);
        }

        static float Cross(Vector2 a, Vector2 b) => a.x * b.y - a.y * b.x;

        internal static bool Overlap(Shape a, Shape b)
        {
            if (a.p != null && b.p != null) return !Separated(a.p, b.p, a.p) && !Separated(a.p, b.p, b.p);
            if (a.p == null && b.p == null) return (a.c - b.c).sqrMagnitude <= (a.r + b.r) * (a.r + b.r);
            Shape circle = a.p == null ? a : b, poly = a.p == null ? b : a;
            if (Inside(poly.p, circle.c)) return true;
            for (int i = 0; i < poly.p.Length; i++)
            {
                Vector2 q = poly.p[i], e = poly.p[(i + 1) % poly.p.Length] - q;
                float t = e.sqrMagnitude > 0f ? Mathf.Clamp01(Vector2.Dot(circle.c - q, e) / e.sqrMagnitude) : 0f;
                if ((q + e * t - circle.c).sqrMagnitude <= circle.r * circle.r) return true;
            }
            return false;
        }

        // Separating axis test on the edge normals of 'edges' (plus x and y, so flat boxes still separate).
        static bool Separated(Vector2[] a, Vector2[] b, Vector2[] edges)
        {
            for (int i = -2; i < edges.Length; i++)
            {
                Vector2 axis = i == -2 ? Vector2.right : i == -1 ? Vector2.up : edges[(i + 1) % edges.Length] - edges[i];
                axis = new Vector2(-axis.y, axis.x);
                if (axis.sqrMagnitude < 1e-12f) continue;
                Project(a, axis, out float a0, out float a1);
                Project(b, axis, out float b0, out float b1);
                if (a1 < b0 || b1 < a0) return true;
            }
            return false;
        }

        static void Project(Vector2[] pts, Vector2 axis, out float min, out float max)
        {
            min = float.PositiveInfinity;
            max = float.NegativeInfinity;
            foreach (Vector2 q in pts)
            {
                float d = Vector2.Dot(q, axis);
                min = Mathf.Min(min, d);
                max = Mathf.Max(max, d);
            }
        }

        static bool Inside(Vector2[] poly, Vector2 q)
        {
            bool neg = false, pos = false;
            for (int i = 0; i < poly.Length; i++)
            {
                float s = Cross(poly[(i + 1) % poly.Length] - poly[i], q - poly[i]);
                neg |= s < 0f;
                pos |= s > 0f;
            }
            return !(neg && pos);
        }

        // Ray (unit direction d) against a shape; a ray that starts inside hits at t = 0.
        static bool RayHits(Vector2 o, Vector2 d, Shape s, out float t)
        {
            t = 0f;
            if (s.p == null)
            {
                Vector2 m = o - s.c;
                float b = Vector2.Dot(m, d), c = m.sqrMagnitude - s.r * s.r;
                if (c <= 0f) return true;
                float disc = b * b - c;
                if (b > 0f || disc < 0f) return false;
                t = -b - Mathf.Sqrt(disc);
                return true;
            }
            float tMin = 0f, tMax = float.PositiveInfinity;
            for (int i = 0; i < s.p.Length; i++)
            {
                Vector2 q = s.p[i], e = s.p[(i + 1) % s.p.Length] - q;
                Vector2 n = new Vector2(e.y, -e.x);
                if (n.sqrMagnitude < 1e-12f) continue;
                if (Vector2.Dot(n, s.c - q) > 0f) n = -n;   // outward
                float num = Vector2.Dot(n, q - o), den = Vector2.Dot(n, d);
                if (den == 0f)
                {
                    if (num < 0f) return false;
                }
                else if (den > 0f) tMax = Mathf.Min(tMax, num / den);
                else tMin = Mathf.Max(tMin, num / den);
                if (tMin > tMax) return false;
            }
            t = tMin;
            return true;
        }
    }
}
