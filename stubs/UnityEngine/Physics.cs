// Stand-in for Unity's engine: colliders as simple shapes, CharacterController, ray/overlap queries and trigger messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        int m;
        public static implicit operator int(LayerMask mask) => mask.m;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m = intVal };
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public float distance { get; set; }
        public Transform transform => collider?.transform;
    }

    public class Collider : Component
    {
        bool _enabled = true;
        public bool enabled { get => _enabled; set => _enabled = value; }
        public bool isTrigger;
        internal override void Attached() => Physics.all.Add(this);
        internal bool Live => _enabled && !destroyed && go.activeInHierarchy;
        internal bool IsBody => this is CharacterController;

        // shape: a capsule segment a-b with radius r (a sphere when a == b), or an oriented box
        internal virtual bool IsBox => false;
        internal virtual void Segment(out Vector3 a, out Vector3 b, out float r) { a = b = transform.position; r = 0f; }
        public virtual Bounds bounds { get { Segment(out var a, out var b, out var r); var bo = new Bounds(a, Vector3.one * 2f * r); bo.Encapsulate(new Bounds(b, Vector3.one * 2f * r)); return bo; } }
        public virtual Vector3 ClosestPoint(Vector3 p)
        {
            Segment(out var a, out var b, out var r);
            var c = Physics.OnSegment(a, b, p); var d = p - c;
            return d.magnitude <= r ? p : c + d.normalized * r;
        }
        internal virtual bool Raycast(Vector3 o, Vector3 dir, out float t)
        {
            Segment(out var a, out var b, out var r);
            return Physics.RayCapsule(o, dir, a, b, r, out t);
        }
        internal static float MaxAbs(float x, float y) => Math.Max(Math.Abs(x), Math.Abs(y));
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override void Segment(out Vector3 a, out Vector3 b, out float r)
        {
            a = b = transform.position;
            var s = transform.lossyScale; r = radius * Math.Max(Math.Abs(s.z), MaxAbs(s.x, s.y));
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, height = 2f;
        /// <summary>
        /// The capsule always runs along the local y axis here; Unity's CapsuleCollider has a
        /// direction setting that can turn it to x or z.
        /// </summary>
        internal override void Segment(out Vector3 a, out Vector3 b, out float r) => Physics.Capsule(transform, center, radius, height, out a, out b, out r);
    }

    // A unit cube around the object's origin, sized and turned by its transform.
    public class BoxCollider : Collider
    {
        internal override bool IsBox => true;
        internal override void Segment(out Vector3 a, out Vector3 b, out float r) { a = b = transform.position; r = 0f; }
        static Vector3 Min => Vector3.one * -0.5f;
        static Vector3 Max => Vector3.one * 0.5f;
        public override Bounds bounds
        {
            get
            {
                var bo = new Bounds(transform.position, Vector3.zero);
                Vector3 lo = Min, hi = Max;
                for (int i = 0; i < 8; i++) bo.Encapsulate(transform.TransformPoint(new Vector3((i & 1) == 0 ? lo.x : hi.x, (i & 2) == 0 ? lo.y : hi.y, (i & 4) == 0 ? lo.z : hi.z)));
                return bo;
            }
        }
        public override Vector3 ClosestPoint(Vector3 p) => transform.TransformPoint(Vector3.Max(Min, Vector3.Min(Max, transform.InverseTransformPoint(p))));
        internal override bool Raycast(Vector3 o, Vector3 dir, out float t)
        {
            t = 0f;
            var lo = transform.InverseTransformPoint(o);
            var ld = transform.InverseTransformPoint(o + dir) - lo;
            Vector3 min = Min, max = Max;
            float tin = float.NegativeInfinity, tout = float.PositiveInfinity; int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                float di = Physics.Get(ld, i), oi = Physics.Get(lo, i), mn = Physics.Get(min, i), mx = Physics.Get(max, i);
                if (Math.Abs(di) < 1e-9f) { if (oi < mn || oi > mx) return false; continue; }
                float t1 = (mn - oi) / di, t2 = (mx - oi) / di;
                if (t1 > t2) { var x = t1; t1 = t2; t2 = x; }
                if (t1 > tin) { tin = t1; axis = i; }
                tout = Math.Min(tout, t2);
            }
            if (tin > tout || tin < 0f || axis < 0) return false;
            t = tin;
            return true;
        }
    }

    public class CharacterController : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, height = 2f, stepOffset = 0.3f;
        internal override void Segment(out Vector3 a, out Vector3 b, out float r) => Physics.Capsule(transform, center, radius, height, out a, out b, out r);

        /// <summary>
        /// The motion is applied whole, and only horizontal overlap is pushed back out; nothing
        /// stops vertical motion, so the controller passes through floors and ceilings. It returns
        /// no CollisionFlags and sends no OnControllerColliderHit, unlike Unity's Move.
        /// </summary>
        public void Move(Vector3 motion)
        {
            var t = transform;
            t.position += motion;
            for (int iter = 0; iter < 3; iter++)
            {
                bool pushed = false;
                Segment(out var a, out var b, out var r);
                foreach (var c in Physics.all)
                {
                    if (c == this || c.isTrigger || !c.Live || c.transform.IsChildOf(t) || t.IsChildOf(c.transform)) continue;
                    var bo = c.bounds;
                    if (bo.max.y <= Math.Min(a.y, b.y) - r + stepOffset || bo.min.y >= Math.Max(a.y, b.y) + r) continue;
                    var mid = new Vector3(a.x, Mathf.Clamp((bo.min.y + bo.max.y) * 0.5f, Math.Min(a.y, b.y), Math.Max(a.y, b.y)), a.z);
                    var p = c.ClosestPoint(mid);
                    var d = new Vector3(mid.x - p.x, 0f, mid.z - p.z);
                    float dist = d.magnitude;
                    if (dist >= r) continue;
                    if (dist < 1e-5f)
                    {
                        var back = new Vector3(-motion.x, 0f, -motion.z);
                        d = back.sqrMagnitude > 1e-10f ? back.normalized : Vector3.forward; dist = 0f;
                    }
                    else d /= dist;
                    t.position += d * (r - dist + 1e-4f);
                    pushed = true;
                }
                if (!pushed) break;
            }
        }
    }

    public static class Physics
    {
        const int DefaultRaycastLayers = ~(1 << 2);
        internal static readonly List<Collider> all = new List<Collider>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        // Every object is on layer 0 (nothing sets another); queries hit triggers too, as with Unity's default setting.
        static bool Accept(Collider c, int mask) => c.Live && (mask & 1) != 0;

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var d = direction.normalized;
            var hits = new List<RaycastHit>();
            if (d == Vector3.zero) return hits.ToArray();
            foreach (var c in all.ToArray())
                if (Accept(c, layerMask) && c.Raycast(origin, d, out var t) && t <= maxDistance)
                    hits.Add(new RaycastHit { collider = c, distance = t });
            // Hits come sorted nearest first; Unity's RaycastAll gives them in no set order.
            return hits.OrderBy(h => h.distance).ToArray();
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var h = RaycastAll(origin, direction, maxDistance, layerMask);
            hitInfo = h.Length > 0 ? h[0] : default;
            return h.Length > 0;
        }

        /// <summary>
        /// This takes no layer mask, unlike Unity's overloads, and tests every live collider.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            all.Where(c => Accept(c, ~0) && (c.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();

        internal static void Clear() { all.Clear(); touching.Clear(); }

        // ---- trigger messages, once per fixed step: each trigger collider against each CharacterController ----
        internal static void Simulate()
        {
            // Only trigger-versus-CharacterController pairs are tested, and a pair that stops
            // touching gets no OnTriggerExit. Unity also reports triggers against rigidbodies and
            // sends OnTriggerExit.
            all.RemoveAll(c => c.destroyed);
            var live = all.Where(c => c.Live).ToArray();
            var triggers = live.Where(c => c.isTrigger).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            if (triggers.Length > 0)
            {
                var bodies = live.Where(c => c.IsBody && !c.isTrigger).ToArray();
                foreach (var t in triggers)
                {
                    var tb = t.bounds;
                    foreach (var o in bodies)
                        if (!t.transform.IsChildOf(o.transform) && !o.transform.IsChildOf(t.transform) && tb.Intersects(o.bounds) && Overlap(t, o))
                            now.Add((t, o));
                }
            }
            // a pair whose collider an earlier message switched off (a box picked up) gets no message
            foreach (var p in now) if (p.Item1.Live && p.Item2.Live) Send(p, touching.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
            touching = now;
        }
        static void Send((Collider t, Collider o) p, string msg)
        {
            p.t.go.SendMessage(msg, p.o);
            if (!p.o.destroyed && !p.t.destroyed) p.o.go.SendMessage(msg, p.t);
        }
        // triggers are spheres, bodies capsules: segment against segment
        static bool Overlap(Collider x, Collider y)
        {
            // A BoxCollider gives a point of radius zero, so a box trigger counts as overlapping
            // only when its centre lies inside the body's capsule; Unity tests the whole box.
            x.Segment(out var a, out var b, out var r); y.Segment(out var a2, out var b2, out var r2);
            return SegmentDistance(a, b, a2, b2) <= r + r2;
        }

        // ---- geometry helpers ----
        // an upright capsule (along the local y axis)
        internal static void Capsule(Transform t, Vector3 center, float radius, float height, out Vector3 a, out Vector3 b, out float r)
        {
            var s = t.lossyScale;
            r = radius * Collider.MaxAbs(s.z, s.x);
            float half = Math.Max(0f, height * Math.Abs(s.y) * 0.5f - r);
            var c = t.TransformPoint(center);
            var w = t.TransformDirection(Vector3.up).normalized * half;
            a = c - w; b = c + w;
        }
        internal static float Get(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;
        internal static Vector3 OnSegment(Vector3 a, Vector3 b, Vector3 p)
        {
            var ab = b - a; float l = Vector3.Dot(ab, ab);
            return l < 1e-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / l);
        }
        internal static float SegmentDistance(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2)
        {
            Vector3 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
            float a = Vector3.Dot(d1, d1), e = Vector3.Dot(d2, d2), f = Vector3.Dot(d2, r), s, t;
            if (a < 1e-12f && e < 1e-12f) return r.magnitude;
            if (a < 1e-12f) { s = 0f; t = Mathf.Clamp01(f / e); }
            else
            {
                float c = Vector3.Dot(d1, r);
                if (e < 1e-12f) { t = 0f; s = Mathf.Clamp01(-c / a); }
                else
                {
                    float b = Vector3.Dot(d1, d2), den = a * e - b * b;
                    s = den > 1e-12f ? Mathf.Clamp01((b * f - c * e) / den) : 0f;
                    t = (b * s + f) / e;
                    if (t < 0f) { t = 0f; s = Mathf.Clamp01(-c / a); } else if (t > 1f) { t = 1f; s = Mathf.Clamp01((b - c) / a); }
                }
            }
            return ((p1 + d1 * s) - (p2 + d2 * t)).magnitude;
        }
        static bool RaySphere(Vector3 o, Vector3 d, Vector3 c, float r, out float t)
        {
            var m = o - c; float b = Vector3.Dot(m, d), cc = Vector3.Dot(m, m) - r * r;
            t = 0f;
            float disc = b * b - cc;
            if (disc < 0f) return false;
            t = -b - (float)Math.Sqrt(disc);
            return true;
        }
        // hit when the ray enters the capsule from outside at t >= 0
        internal static bool RayCapsule(Vector3 o, Vector3 d, Vector3 a, Vector3 b, float r, out float t)
        {
            t = 0f;
            if ((OnSegment(a, b, o) - o).sqrMagnitude < r * r) return false;
            float best = float.PositiveInfinity;
            if (RaySphere(o, d, a, r, out var t1) && t1 >= 0f) best = t1;
            if (RaySphere(o, d, b, r, out var t2) && t2 >= 0f && t2 < best) best = t2;
            var ab = b - a; float len = ab.magnitude;
            if (len > 1e-6f)
            {
                var u = ab / len;
                var dp = d - u * Vector3.Dot(d, u); var op = (o - a) - u * Vector3.Dot(o - a, u);
                float A = Vector3.Dot(dp, dp), B = Vector3.Dot(op, dp), C = Vector3.Dot(op, op) - r * r;
                if (A > 1e-12f && B * B - A * C >= 0f)
                {
                    float tc = (-B - (float)Math.Sqrt(B * B - A * C)) / A;
                    float h = Vector3.Dot(o + d * tc - a, u);
                    if (tc >= 0f && h >= 0f && h <= len && tc < best) best = tc;
                }
            }
            if (float.IsPositiveInfinity(best)) return false;
            t = best;
            return true;
        }
    }
}
