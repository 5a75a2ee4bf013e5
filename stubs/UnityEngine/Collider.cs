// Stand-in for UnityEngine.Collider, BoxCollider, SphereCollider, CapsuleCollider (Unity engine API): simple world-space
// shapes that answer the Physics queries and the trigger messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(true); } }
        /// <summary>
        /// This is computed even when the collider is disabled or its GameObject is inactive,
        /// whereas Unity returns an empty bounding box in those cases.
        /// </summary>
        public Bounds bounds { get { return WorldBounds(); } }

        internal virtual Bounds WorldBounds() { return new Bounds(transform.position, Vector3.zero); }
        /// <summary>Ray (unit direction) against the shape grown by inflate; t is the entry distance (0 when starting inside).</summary>
        internal virtual bool IntersectRay(Vector3 origin, Vector3 dir, float inflate, out float t, out Vector3 normal)
        {
            t = 0f;
            normal = Vector3.zero;
            return false;
        }
        /// <summary>Is the world point inside the shape grown by inflate?</summary>
        internal virtual bool ContainsPoint(Vector3 p, float inflate) { return false; }
        /// <summary>Closest point of the shape to p (p itself when inside).</summary>
        public virtual Vector3 ClosestPoint(Vector3 position) { return transform.position; }

        internal bool ActiveForPhysics
        {
            get { return !m_Destroyed && m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; }
        }

        internal override void EngineAttached() { Physics.s_Colliders.Add(this); }

        internal static float MaxAbs(Vector3 v) { return Math.Max(Math.Abs(v.x), Math.Max(Math.Abs(v.y), Math.Abs(v.z))); }
        internal static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }

        /// <summary>Ray against a sphere; t = 0 if origin inside.</summary>
        internal static bool RaySphere(Vector3 origin, Vector3 dir, Vector3 center, float radius, out float t, out Vector3 normal)
        {
            t = 0f;
            normal = Vector3.zero;
            Vector3 oc = origin - center;
            float c = Vector3.Dot(oc, oc) - radius * radius;
            // An origin inside or on the sphere counts as a hit at distance 0, with the normal
            // pointing from the center to the origin (or back along the ray at the exact center);
            // Unity's raycasts and sphere casts do not report a collider that already contains or
            // overlaps their start.
            if (c <= 0f)
            {
                normal = oc.sqrMagnitude > 0f ? oc.normalized : -dir;
                return true;
            }
            float b = Vector3.Dot(oc, dir);
            if (b > 0f) return false;
            float disc = b * b - c;
            if (disc < 0f) return false;
            t = -b - (float)Math.Sqrt(disc);
            if (t < 0f) t = 0f;
            normal = (origin + dir * t - center).normalized;
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal Vector3 HalfExtents(float inflate)
        {
            Vector3 s = Abs(transform.lossyScale);
            return new Vector3(size.x * s.x * 0.5f + inflate, size.y * s.y * 0.5f + inflate, size.z * s.z * 0.5f + inflate);
        }

        internal override Bounds WorldBounds()
        {
            Vector3 c = transform.TransformPoint(center);
            Vector3 h = HalfExtents(0f);
            Quaternion r = transform.rotation;
            Vector3 ax = Abs(r * new Vector3(h.x, 0f, 0f)), ay = Abs(r * new Vector3(0f, h.y, 0f)), az = Abs(r * new Vector3(0f, 0f, h.z));
            return new Bounds(c, (ax + ay + az) * 2f);
        }

        internal override bool IntersectRay(Vector3 origin, Vector3 dir, float inflate, out float t, out Vector3 normal)
        {
            t = 0f;
            normal = Vector3.zero;
            Quaternion r = transform.rotation, inv = Quaternion.Inverse(r);
            Vector3 c = transform.TransformPoint(center);
            Vector3 o = inv * (origin - c), d = inv * dir;
            Vector3 h = HalfExtents(inflate);
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = -1;
            float sign = 0f;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1E-8f)
                {
                    if (o[i] < -h[i] || o[i] > h[i]) return false;
                    continue;
                }
                float t1 = (-h[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i];
                float s = -1f;
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; s = 1f; }
                if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            if (tmax < 0f) return false;
            // The box keeps the same rule: a start inside the inflated box is a hit at distance 0
            // facing back along the ray, where Unity's casts skip a collider they start in.
            if (tmin <= 0f || axis < 0)
            {
                t = 0f;
                normal = -dir;
                return true;
            }
            t = tmin;
            Vector3 n = Vector3.zero;
            n[axis] = sign;
            normal = r * n;
            return true;
        }

        internal override bool ContainsPoint(Vector3 p, float inflate)
        {
            Vector3 lp = Quaternion.Inverse(transform.rotation) * (p - transform.TransformPoint(center));
            Vector3 h = HalfExtents(inflate);
            return Math.Abs(lp.x) <= h.x && Math.Abs(lp.y) <= h.y && Math.Abs(lp.z) <= h.z;
        }

        public override Vector3 ClosestPoint(Vector3 position)
        {
            Quaternion r = transform.rotation;
            Vector3 c = transform.TransformPoint(center);
            Vector3 lp = Quaternion.Inverse(r) * (position - c);
            Vector3 h = HalfExtents(0f);
            lp = new Vector3(Mathf.Clamp(lp.x, -h.x, h.x), Mathf.Clamp(lp.y, -h.y, h.y), Mathf.Clamp(lp.z, -h.z, h.z));
            return c + r * lp;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        float WorldRadius { get { return radius * MaxAbs(transform.lossyScale); } }

        internal override Bounds WorldBounds()
        {
            float r = WorldRadius;
            return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r) * 2f);
        }
        internal override bool IntersectRay(Vector3 origin, Vector3 dir, float inflate, out float t, out Vector3 normal)
        {
            return RaySphere(origin, dir, transform.TransformPoint(center), WorldRadius + inflate, out t, out normal);
        }
        internal override bool ContainsPoint(Vector3 p, float inflate)
        {
            float r = WorldRadius + inflate;
            return (p - transform.TransformPoint(center)).sqrMagnitude <= r * r;
        }
        public override Vector3 ClosestPoint(Vector3 position)
        {
            Vector3 c = transform.TransformPoint(center);
            Vector3 d = position - c;
            float r = WorldRadius;
            return d.sqrMagnitude <= r * r ? position : c + d.normalized * r;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        /// <summary>0 = X, 1 = Y, 2 = Z.</summary>
        public int direction { get; set; } = 1;

        void Segment(out Vector3 a, out Vector3 b, out float r)
        {
            Vector3 s = Abs(transform.lossyScale);
            float axisScale = s[direction];
            float other = 0f;
            for (int i = 0; i < 3; i++) if (i != direction) other = Math.Max(other, s[i]);
            r = radius * other;
            float half = Math.Max(0f, height * axisScale * 0.5f - r);
            Vector3 axis = Vector3.zero;
            axis[direction] = 1f;
            Vector3 c = transform.TransformPoint(center);
            Vector3 dirWorld = transform.rotation * axis;
            a = c - dirWorld * half;
            b = c + dirWorld * half;
        }

        static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a;
            float len2 = ab.sqrMagnitude;
            if (len2 < 1E-12f) return a;
            float t = Mathf.Clamp01(Vector3.Dot(p - a, ab) / len2);
            return a + ab * t;
        }

        internal override Bounds WorldBounds()
        {
            Vector3 a, b;
            float r;
            Segment(out a, out b, out r);
            Bounds bounds = new Bounds(a, new Vector3(r, r, r) * 2f);
            bounds.Encapsulate(new Bounds(b, new Vector3(r, r, r) * 2f));
            return bounds;
        }

        internal override bool IntersectRay(Vector3 origin, Vector3 dir, float inflate, out float t, out Vector3 normal)
        {
            Vector3 a, b;
            float r;
            Segment(out a, out b, out r);
            r += inflate;
            t = 0f;
            normal = Vector3.zero;
            // A start inside the inflated capsule is likewise a hit at distance 0, which Unity's
            // casts would not report.
            if (ContainsPoint(origin, inflate))
            {
                normal = -dir;
                return true;
            }
            float best = float.PositiveInfinity;
            Vector3 bestN = Vector3.zero;
            // body (infinite cylinder clipped to the segment)
            Vector3 ba = b - a, oa = origin - a;
            float baba = Vector3.Dot(ba, ba);
            if (baba > 1E-12f)
            {
                float bard = Vector3.Dot(ba, dir), baoa = Vector3.Dot(ba, oa), rdoa = Vector3.Dot(dir, oa), oaoa = Vector3.Dot(oa, oa);
                float qa = baba - bard * bard, qb = baba * rdoa - baoa * bard, qc = baba * oaoa - baoa * baoa - r * r * baba;
                float h = qb * qb - qa * qc;
                if (qa > 1E-12f && h >= 0f)
                {
                    float tc = (-qb - (float)Math.Sqrt(h)) / qa;
                    float y = baoa + tc * bard;
                    if (tc >= 0f && y > 0f && y < baba)
                    {
                        best = tc;
                        Vector3 p = origin + dir * tc;
                        bestN = (p - ClosestOnSegment(a, b, p)).normalized;
                    }
                }
            }
            // caps
            float ts;
            Vector3 ns;
            if (RaySphere(origin, dir, a, r, out ts, out ns) && ts < best) { best = ts; bestN = ns; }
            if (RaySphere(origin, dir, b, r, out ts, out ns) && ts < best) { best = ts; bestN = ns; }
            if (float.IsPositiveInfinity(best)) return false;
            t = best;
            normal = bestN;
            return true;
        }

        internal override bool ContainsPoint(Vector3 p, float inflate)
        {
            Vector3 a, b;
            float r;
            Segment(out a, out b, out r);
            r += inflate;
            return (p - ClosestOnSegment(a, b, p)).sqrMagnitude <= r * r;
        }

        public override Vector3 ClosestPoint(Vector3 position)
        {
            Vector3 a, b;
            float r;
            Segment(out a, out b, out r);
            Vector3 c = ClosestOnSegment(a, b, position);
            Vector3 d = position - c;
            return d.sqrMagnitude <= r * r ? position : c + d.normalized * r;
        }
    }
}
