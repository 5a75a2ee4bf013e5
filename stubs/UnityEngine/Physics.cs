// Stand-in for UnityEngine.Physics, RaycastHit and LayerMask (Unity engine API). Queries are answered from the colliders'
// simple shapes; each physics step moves the bodies, applies joints and sends OnTriggerEnter/Stay/Exit like Unity
// (a pair needs a trigger and a Rigidbody on one side).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        internal Collider m_Collider;
        internal Vector3 m_Point;
        internal Vector3 m_Normal;
        internal float m_Distance;

        public Collider collider { get { return m_Collider; } }
        public Vector3 point { get { return m_Point; } set { m_Point = value; } }
        public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
        public float distance { get { return m_Distance; } set { m_Distance = value; } }
    }

    public struct LayerMask
    {
        /// <summary>The project's layers (Unity's built-in ones, then the user layers the code names).</summary>
        static readonly string[] s_Names =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "Ground", "Player", "Enemies", "PlayerInactive", "EnemiesInactive", "Loot", "AttackLayer", "AttackPlayerLayer",
            "AttackEnemyLayer", "PlayerHitBox", "EnemyHitBox", "Level", "Effects", "", "", "",
            "", "", "", "", "", "", "", ""
        };

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            return Array.IndexOf(s_Names, layerName);
        }
        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null) throw new ArgumentNullException("layerNames");
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        internal static readonly List<Collider> s_Colliders = new List<Collider>();
        internal static readonly List<Rigidbody> s_Bodies = new List<Rigidbody>();
        internal static readonly List<Joint> s_Joints = new List<Joint>();
        static readonly HashSet<long> s_Touching = new HashSet<long>();
        static readonly Dictionary<long, KeyValuePair<Collider, Collider>> s_Pairs = new Dictionary<long, KeyValuePair<Collider, Collider>>();

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers { get; set; } = true;

        static bool Usable(Collider c, int layerMask, QueryTriggerInteraction q)
        {
            if (!c.ActiveForPhysics) return false;
            if ((layerMask & (1 << c.gameObject.layer)) == 0) return false;
            if (c.isTrigger)
            {
                if (q == QueryTriggerInteraction.Ignore) return false;
                if (q == QueryTriggerInteraction.UseGlobal && !queriesHitTriggers) return false;
            }
            return true;
        }

        internal static bool RaycastCollider(Collider c, Vector3 origin, Vector3 direction, float maxDistance, float radius, out RaycastHit hit)
        {
            hit = new RaycastHit();
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero) return false;
            float t;
            Vector3 n;
            if (!c.IntersectRay(origin, dir, radius, out t, out n)) return false;
            // Like Unity, a cast that starts inside a collider does not report it.
            if (t <= 0f || t > maxDistance) return false;
            hit.m_Collider = c;
            hit.m_Distance = t;
            hit.m_Normal = n;
            hit.m_Point = origin + dir * t - n * radius;
            return true;
        }

        static List<RaycastHit> CastAll(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask, QueryTriggerInteraction q)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in s_Colliders.ToArray())
            {
                if (!Usable(c, layerMask, q)) continue;
                RaycastHit h;
                if (RaycastCollider(c, origin, direction, maxDistance, radius, out h)) hits.Add(h);
            }
            return hits;
        }

        static bool CastFirst(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask, QueryTriggerInteraction q, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (RaycastHit h in CastAll(origin, direction, radius, maxDistance, layerMask, q))
            {
                if (!found || h.distance < hitInfo.distance)
                {
                    hitInfo = h;
                    found = true;
                }
            }
            return found;
        }

        #region Raycast
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return CastFirst(origin, direction, 0f, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal, out hitInfo);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            return CastAll(ray.origin, ray.direction, 0f, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal).ToArray();
        }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            return CastAll(origin, direction, 0f, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal).ToArray();
        }

        static int Fill(List<RaycastHit> hits, RaycastHit[] results)
        {
            int n = Math.Min(hits.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = hits[i];
            return n;
        }
        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance, int layerMask)
        {
            return Fill(CastAll(ray.origin, ray.direction, 0f, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal), results);
        }
        #endregion

        #region SphereCast
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return CastFirst(origin, direction, radius, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal, out hitInfo);
        }
        public static int SphereCastNonAlloc(Ray ray, float radius, RaycastHit[] results, float maxDistance, int layerMask)
        {
            return Fill(CastAll(ray.origin, ray.direction, radius, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal), results);
        }
        #endregion

        #region Simulation
        static long PairKey(Collider a, Collider b)
        {
            int ia = a.GetInstanceID(), ib = b.GetInstanceID();
            if (ia > ib) { int t = ia; ia = ib; ib = t; }
            return ((long)ia << 32) ^ (uint)ib;
        }

        static bool Overlap(Collider a, Collider b)
        {
            Bounds ba = a.WorldBounds(), bb = b.WorldBounds();
            if (!ba.Intersects(bb)) return false;
            // refine with the shapes: the closest point of one shape to the other's centre lies in the other
            Vector3 pa = a.ClosestPoint(bb.center);
            if (b.ContainsPoint(pa, 0f)) return true;
            Vector3 pb = b.ClosestPoint(ba.center);
            if (a.ContainsPoint(pb, 0f)) return true;
            Vector3 pab = a.ClosestPoint(pb);
            return b.ContainsPoint(pab, 0f);
        }

        /// <summary>One physics step: MovePosition, velocity and gravity, push-out from solid colliders, joints, trigger messages.</summary>
        internal static void Simulate(float dt)
        {
            s_Colliders.RemoveAll(c => c.m_Destroyed);
            s_Bodies.RemoveAll(b => b.m_Destroyed);
            s_Joints.RemoveAll(j => j.m_Destroyed);

            foreach (Rigidbody rb in s_Bodies.ToArray())
            {
                if (rb.m_Destroyed || !rb.gameObject.activeInHierarchy) continue;
                if (rb.m_MoveTarget.HasValue)
                {
                    rb.transform.position = rb.m_MoveTarget.Value;
                    rb.m_MoveTarget = null;
                }
                if (rb.isKinematic || rb.Sleeping) continue;
                Vector3 v = rb.velocity;
                if (rb.useGravity) v += gravity * dt;
                rb.SetVelocityRaw(v);
                // Unlike Unity, the step never turns a body: angular velocity is not integrated,
                // and no drag ever slows the velocity.
                rb.transform.position += v * dt;
                if (rb.detectCollisions) PushOut(rb);
            }
            foreach (Joint j in s_Joints.ToArray())
            {
                if (!j.m_Destroyed) j.Apply();
            }
            // Unlike Unity, which also sends OnCollisionEnter, OnCollisionStay and OnCollisionExit
            // for solid contacts, this step sends only the trigger messages.
            UpdateTriggers();
        }

        /// <summary>Moves a body out of the solid colliders it overlaps, along the axis of least overlap (a box's own axes,
        /// else the world's), and stops it on that axis.</summary>
        static void PushOut(Rigidbody rb)
        {
            Collider[] own = rb.GetComponentsInChildren<Collider>();
            foreach (Collider mine in own)
            {
                if (!mine.ActiveForPhysics || mine.isTrigger) continue;
                foreach (Collider other in s_Colliders.ToArray())
                {
                    if (!other.ActiveForPhysics || other.isTrigger || other.attachedRigidbody == rb) continue;
                    // A body that detects no collisions (a frozen ragdoll) stops nothing.
                    if (other.attachedRigidbody != null && !other.attachedRigidbody.detectCollisions) continue;
                    if (IsIgnored(mine, other)) continue;
                    Bounds a = mine.WorldBounds(), b = other.WorldBounds();
                    if (!a.Intersects(b) || !Overlap(mine, other)) continue;
                    BoxCollider box = other as BoxCollider;
                    Quaternion r = box != null ? box.transform.rotation : Quaternion.identity;
                    Vector3 h = box != null ? box.HalfExtents(0f) : b.extents;
                    Vector3 d = a.center - (box != null ? box.transform.TransformPoint(box.center) : b.center);
                    Vector3 push = Vector3.zero, axis = Vector3.zero;
                    float best = float.PositiveInfinity;
                    for (int i = 0; i < 3; i++)
                    {
                        Vector3 u = Vector3.zero;
                        u[i] = 1f;
                        u = r * u;
                        float dist = Vector3.Dot(d, u);
                        // Unlike Unity, which tests the real shapes, the moving collider enters
                        // this overlap sum as its world-aligned bounds box, whatever its own shape
                        // or rotation.
                        float overlap = h[i] + Mathf.Abs(u.x) * a.extents.x + Mathf.Abs(u.y) * a.extents.y + Mathf.Abs(u.z) * a.extents.z - Mathf.Abs(dist);
                        if (overlap < best) { best = overlap; axis = u; push = u * (dist >= 0f ? overlap : -overlap); }
                    }
                    // Only this body moves. If the other collider belongs to another dynamic body,
                    // Unity's solver would push both apart, but here that body stays where it is.
                    rb.transform.position += push;
                    Vector3 v = rb.velocity;
                    if (Vector3.Dot(v, push) < 0f) v -= axis * Vector3.Dot(v, axis);
                    rb.SetVelocityRaw(v);
                }
            }
        }

        static readonly HashSet<long> s_Ignored = new HashSet<long>();
        /// <summary>The layer collision matrix: bit l2 of s_IgnoredLayers[l1] set when the two layers do not collide.</summary>
        static readonly int[] s_IgnoredLayers = new int[32];
        static bool IsIgnored(Collider a, Collider b)
        {
            return s_Ignored.Contains(PairKey(a, b)) || (s_IgnoredLayers[a.gameObject.layer] & (1 << b.gameObject.layer)) != 0;
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore)
            {
                s_IgnoredLayers[layer1] |= 1 << layer2;
                s_IgnoredLayers[layer2] |= 1 << layer1;
            }
            else
            {
                s_IgnoredLayers[layer1] &= ~(1 << layer2);
                s_IgnoredLayers[layer2] &= ~(1 << layer1);
            }
        }

        static void UpdateTriggers()
        {
            Collider[] all = s_Colliders.ToArray();
            HashSet<long> now = new HashSet<long>();
            List<KeyValuePair<Collider, Collider>> entered = new List<KeyValuePair<Collider, Collider>>();
            List<KeyValuePair<Collider, Collider>> stayed = new List<KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < all.Length; i++)
            {
                Collider a = all[i];
                if (!a.ActiveForPhysics) continue;
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider b = all[j];
                    if (!b.ActiveForPhysics || (!a.isTrigger && !b.isTrigger)) continue;
                    Rigidbody ra = a.attachedRigidbody, rbb = b.attachedRigidbody;
                    if (ra == null && rbb == null) continue;
                    if (ra != null && ra == rbb) continue;
                    if (IsIgnored(a, b) || !Overlap(a, b)) continue;
                    long key = PairKey(a, b);
                    now.Add(key);
                    KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(a, b);
                    if (s_Touching.Contains(key)) stayed.Add(pair);
                    else entered.Add(pair);
                    s_Pairs[key] = pair;
                }
            }
            List<KeyValuePair<Collider, Collider>> exited = new List<KeyValuePair<Collider, Collider>>();
            foreach (long key in s_Touching)
            {
                if (!now.Contains(key)) exited.Add(s_Pairs[key]);
            }
            s_Touching.Clear();
            foreach (long key in now) s_Touching.Add(key);
            foreach (KeyValuePair<Collider, Collider> p in exited) s_Pairs.Remove(PairKey(p.Key, p.Value));

            foreach (KeyValuePair<Collider, Collider> p in entered) SendTrigger("OnTriggerEnter", p.Key, p.Value);
            foreach (KeyValuePair<Collider, Collider> p in stayed) SendTrigger("OnTriggerStay", p.Key, p.Value);
            foreach (KeyValuePair<Collider, Collider> p in exited) SendTrigger("OnTriggerExit", p.Key, p.Value);
        }

        /// <summary>Sends the message to the MonoBehaviours of both objects (and of the Rigidbody's object), each with the other collider.</summary>
        static void SendTrigger(string message, Collider a, Collider b)
        {
            SendTo(a, message, b);
            SendTo(b, message, a);
        }
        static void SendTo(Collider self, string message, Collider other)
        {
            if (self.m_Destroyed || other.m_Destroyed) return;
            List<GameObject> targets = new List<GameObject> { self.gameObject };
            Rigidbody rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) targets.Add(rb.gameObject);
            foreach (GameObject go in targets)
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && !mb.m_Destroyed) Messages.Send(mb, message, other); // disabled behaviours get them too, like Unity
                }
            }
        }

        internal static void Reset()
        {
            s_Colliders.Clear();
            s_Bodies.Clear();
            s_Joints.Clear();
            s_Touching.Clear();
            s_Pairs.Clear();
            s_Ignored.Clear();
            Array.Clear(s_IgnoredLayers, 0, s_IgnoredLayers.Length);
            gravity = new Vector3(0f, -9.81f, 0f);
            queriesHitTriggers = true;
        }
        #endregion
    }

    public enum QueryTriggerInteraction
    {
        UseGlobal = 0,
        Ignore = 1,
        Collide = 2
    }
}
