// Stand-in for the Unity engine (UnityEngine): plain physics - Rigidbody, colliders as world
// axis-aligned boxes, ConfigurableJoint's velocity drive, trigger and collision messages, raycasts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    /// <summary>
    /// Moved each fixed step: forces, drag, constraints, joint drives, then velocity and angular velocity
    /// (radians/s) move the transform. There is no gravity: the game's scene has none.
    /// </summary>
    public class Rigidbody : Component
    {
        public float mass = 1f, drag = 0f, angularDrag = 0.05f;
        public bool isKinematic;
        public RigidbodyConstraints constraints;
        Vector3 v, w, force;

        public Vector3 velocity { get { return v; } set { v = value; } }
        public Vector3 angularVelocity { get { return w; } set { w = value; } }

        public void AddForce(Vector3 f) { force += f; }

        internal bool Dynamic { get { return !isKinematic && !destroyed && go.activeInHierarchy; } }
        internal bool Frozen(int axis) { return ((int)constraints & (2 << axis)) != 0; }

        internal void Step(float dt)
        {
            v += force / mass * dt;
            force = Vector3.zero;
            v *= Mathf.Clamp01(1f - drag * dt);
            w *= Mathf.Clamp01(1f - angularDrag * dt);
            foreach (ConfigurableJoint j in GetComponents<ConfigurableJoint>()) j.Drive(this);
            for (int i = 0; i < 3; i++)
            {
                if (Frozen(i)) v[i] = 0f;
                if (Frozen(i + 3)) w[i] = 0f;
            }
            Transform t = transform;
            t.position += v * dt;
            if (w.sqrMagnitude > 0f) t.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * t.rotation;
        }
    }

    public enum JointDriveMode { None = 0, Position = 1, Velocity = 2, PositionAndVelocity = 3 }
    [Serializable]
    public struct JointDrive
    {
        public JointDriveMode mode;
        public float positionSpring, positionDamper, maximumForce;
    }

    /// <summary>Only the YZ angular drive in Velocity mode acts: it sets the body's angular velocity about y and z to targetAngularVelocity's.</summary>
    [RequireComponent(typeof(Rigidbody))]
    public class ConfigurableJoint : Component
    {
        public bool configuredInWorldSpace;
        public Vector3 targetAngularVelocity;
        public JointDrive angularYZDrive = new JointDrive { maximumForce = float.MaxValue };

        internal void Drive(Rigidbody body)
        {
            Quaternion frame = configuredInWorldSpace ? Quaternion.identity : transform.rotation;
            Vector3 local = Quaternion.Inverse(frame) * body.angularVelocity;
            // The drive sets the y and z speeds outright, whatever positionDamper is and whatever
            // positive maximumForce is given. Unity's drive instead pulls toward the target speed
            // with a force capped by maximumForce.
            if ((angularYZDrive.mode & JointDriveMode.Velocity) != 0 && angularYZDrive.maximumForce > 0f)
            {
                local.y = targetAngularVelocity.y;
                local.z = targetAngularVelocity.z;
            }
            body.angularVelocity = frame * local;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        /// <summary>The Rigidbody on this object or the nearest parent.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parentField) { Rigidbody r = t.GetComponent<Rigidbody>(); if (r != null) return r; }
                return null;
            }
        }
        /// <summary>World axis-aligned box: the transformed center, the size scaled by lossyScale.</summary>
        public Bounds bounds { get { return new Bounds(transform.TransformPoint(Center), WorldSize); } }
        internal virtual Vector3 Center { get { return Vector3.zero; } }
        internal virtual Vector3 WorldSize { get { return Abs(transform.lossyScale); } }
        internal bool Live { get { return !destroyed && enabled && go.activeInHierarchy; } }
        internal static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Vector3 Center { get { return center; } }
        /// <summary>
        /// The size ignores the object's rotation, so a turned box gets the same world box as an
        /// unturned one. Unity's Collider.bounds grows to enclose the rotated shape, and its
        /// contacts follow the true shape.
        /// </summary>
        internal override Vector3 WorldSize { get { return Abs(Vector3.Scale(size, transform.lossyScale)); } }
    }

    /// <summary>Treated as the box around the sphere.</summary>
    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override Vector3 Center { get { return center; } }
        internal override Vector3 WorldSize
        {
            get { Vector3 s = Abs(transform.lossyScale); return Vector3.one * (2f * radius * Math.Max(s.x, Math.Max(s.y, s.z))); }
        }
    }

    public struct ContactPoint
    {
        public Vector3 point, normal;
        public Collider thisCollider, otherCollider;
    }

    /// <summary>What a body hit: the other collider and its rigidbody, their relative velocity and the contact.</summary>
    public class Collision
    {
        public Vector3 relativeVelocity { get; internal set; }
        public Rigidbody rigidbody { get; internal set; }
        public Collider collider { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
        public Transform transform { get { return rigidbody != null ? rigidbody.transform : collider.transform; } }
        public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
        public Transform transform
        {
            get { Rigidbody r = rigidbody; return r != null ? r.transform : collider != null ? collider.transform : null; }
        }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4, DefaultRaycastLayers = ~4, AllLayers = ~0;
        const float ContactOffset = 0.01f;

        static Dictionary<long, Collider[]> contacts = new Dictionary<long, Collider[]>();

        static long Key(Collider a, Collider b)
        {
            long x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? (x << 32) | (uint)y : (y << 32) | (uint)x;
        }

        internal static void Reset()
        {
            contacts.Clear();
        }

        /// <summary>
        /// One fixed step: moves the bodies, then finds the overlapping pairs (one at least with a rigidbody),
        /// pushes solid ones apart (stopping their approach), and sends OnTrigger/OnCollision Enter, Stay, Exit.
        /// </summary>
        internal static void Step(float dt)
        {
            foreach (Rigidbody rb in Engine.Snapshot<Rigidbody>()) if (rb.Dynamic) rb.Step(dt);
            List<Collider> cols = Engine.Snapshot<Collider>().FindAll(c => c.Live);
            Dictionary<long, Collider[]> now = new Dictionary<long, Collider[]>();
            List<KeyValuePair<string, object[]>> messages = new List<KeyValuePair<string, object[]>>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || (ra != null && ra == rb)) continue;
                    long key = Key(a, b);
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && !(ra != null && !ra.isKinematic) && !(rb != null && !rb.isKinematic)) continue;
                    Bounds ba = a.bounds, bb = b.bounds;
                    Vector3 d = ba.center - bb.center, overlap = ba.extents + bb.extents - Collider.Abs(d);
                    if (overlap.x <= -ContactOffset || overlap.y <= -ContactOffset || overlap.z <= -ContactOffset) continue;
                    bool was = contacts.ContainsKey(key);
                    if (!was && (overlap.x <= 0f || overlap.y <= 0f || overlap.z <= 0f)) continue;
                    now[key] = new[] { a, b };
                    if (trigger) { Pair(messages, a, b, was ? "OnTriggerStay" : "OnTriggerEnter", b, a); continue; }
                    Vector3 va = ra != null ? ra.velocity : Vector3.zero, vb = rb != null ? rb.velocity : Vector3.zero;
                    Vector3 normal = Resolve(ra, rb, d, overlap);
                    // Each contact gets one point, at the middle of the overlap box, and an
                    // axis-aligned normal. Unity reports the actual contact points of the two
                    // shapes, often several, with normals from their surfaces.
                    Vector3 lo = Vector3.Max(ba.min, bb.min), hi = Vector3.Min(ba.max, bb.max);
                    Vector3 point = (lo + hi) * 0.5f;
                    string name = was ? "OnCollisionStay" : "OnCollisionEnter";
                    Pair(messages, a, b, name, Hit(a, b, rb, vb - va, point, normal), Hit(b, a, ra, va - vb, point, -normal));
                }
            foreach (KeyValuePair<long, Collider[]> old in contacts)
            {
                if (now.ContainsKey(old.Key)) continue;
                Collider a = old.Value[0], b = old.Value[1];
                if (!a.Live || !b.Live) continue; // Unity sends no Exit for a destroyed or deactivated collider
                if (a.isTrigger || b.isTrigger) { Pair(messages, a, b, "OnTriggerExit", b, a); continue; }
                Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                Vector3 va = ra != null ? ra.velocity : Vector3.zero, vb = rb != null ? rb.velocity : Vector3.zero;
                Vector3 p = (a.bounds.center + b.bounds.center) * 0.5f, n = (a.bounds.center - b.bounds.center).normalized;
                Pair(messages, a, b, "OnCollisionExit", Hit(a, b, rb, vb - va, p, n), Hit(b, a, ra, va - vb, p, -n));
            }
            contacts = now;
            foreach (KeyValuePair<string, object[]> m in messages)
                Engine.Send((List<GameObject>)m.Value[0], m.Key, m.Value[1], SendMessageOptions.DontRequireReceiver);
        }

        static Collision Hit(Collider self, Collider other, Rigidbody otherBody, Vector3 relativeVelocity, Vector3 point, Vector3 normal)
        {
            Collision c = new Collision { collider = other, rigidbody = otherBody, relativeVelocity = relativeVelocity };
            c.contacts = new[] { new ContactPoint { point = point, normal = normal, thisCollider = self, otherCollider = other } };
            return c;
        }

        // Each side's message goes to its collider's object and, if different, to its rigidbody's object.
        static void Pair(List<KeyValuePair<string, object[]>> messages, Collider a, Collider b, string name, object forA, object forB)
        {
            messages.Add(new KeyValuePair<string, object[]>(name, new object[] { Receivers(a), forA }));
            messages.Add(new KeyValuePair<string, object[]>(name, new object[] { Receivers(b), forB }));
        }
        static List<GameObject> Receivers(Collider c)
        {
            List<GameObject> list = new List<GameObject> { c.go };
            Rigidbody r = c.attachedRigidbody;
            if (r != null && r.go != c.go) list.Add(r.go);
            return list;
        }

        /// <summary>Pushes the dynamic bodies apart along the axis of least overlap and stops their approach; returns the normal toward a.</summary>
        static Vector3 Resolve(Rigidbody ra, Rigidbody rb, Vector3 d, Vector3 overlap)
        {
            float ia = ra != null && !ra.isKinematic ? 1f / ra.mass : 0f, ib = rb != null && !rb.isKinematic ? 1f / rb.mass : 0f;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if ((ia > 0f && ra.Frozen(i)) || (ib > 0f && rb.Frozen(i))) continue;
                if (axis < 0 || overlap[i] < overlap[axis]) axis = i;
            }
            if (axis < 0) axis = overlap.x < overlap.y ? 0 : 1;
            Vector3 n = Vector3.zero;
            n[axis] = d[axis] >= 0f ? 1f : -1f;
            if (ia + ib <= 0f || overlap[axis] <= 0f) return n;
            Vector3 push = n * overlap[axis] / (ia + ib);
            if (ia > 0f) ra.transform.position += push * ia;
            if (ib > 0f) rb.transform.position -= push * ib;
            float approach = Vector3.Dot((ra != null ? ra.velocity : Vector3.zero) - (rb != null ? rb.velocity : Vector3.zero), n);
            if (approach < 0f)
            {
                float j = -approach / (ia + ib);
                if (ia > 0f) ra.velocity += n * (j * ia);
                if (ib > 0f) rb.velocity -= n * (j * ib);
            }
            return n;
        }

        // ---- queries: the nearest live collider in the layer mask (triggers too, as in Unity 4) ----

        public static bool Raycast(Vector3 origin, Vector3 direction) { RaycastHit h; return Cast(origin, direction, Mathf.Infinity, DefaultRaycastLayers, out h); }
        public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit h; return Cast(origin, direction, distance, layerMask, out h);
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, direction, distance, layerMask, out hitInfo);
        }
        public static bool Raycast(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit h; return Cast(ray.origin, ray.direction, distance, layerMask, out h);
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(ray.origin, ray.direction, distance, layerMask, out hitInfo);
        }
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit h; return Cast(start, end - start, (end - start).magnitude, layerMask, out h);
        }
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
        {
            return Cast(start, end - start, (end - start).magnitude, layerMask, out hitInfo);
        }

        /// <summary>Slab test against each box; a box holding the origin is not hit.</summary>
        static bool Cast(Vector3 origin, Vector3 direction, float distance, int layerMask, out RaycastHit hit)
        {
            hit = new RaycastHit();
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero) return false;
            float best = distance;
            foreach (Collider c in Engine.Snapshot<Collider>())
            {
                if (!c.Live || (layerMask & (1 << c.go.layer)) == 0) continue;
                Bounds b = c.bounds;
                Vector3 lo = b.min, hi = b.max;
                float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
                int axis = -1;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    if (Math.Abs(dir[i]) < 1e-9f) { miss = origin[i] < lo[i] || origin[i] > hi[i]; continue; }
                    float t1 = (lo[i] - origin[i]) / dir[i], t2 = (hi[i] - origin[i]) / dir[i];
                    if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
                    if (t1 > tmin) { tmin = t1; axis = i; }
                    tmax = Math.Min(tmax, t2);
                    miss = tmin > tmax;
                }
                if (miss || axis < 0 || tmin < 0f || tmin > best) continue;
                best = tmin;
                hit.collider = c;
                hit.distance = tmin;
                hit.point = origin + dir * tmin;
                hit.normal = Vector3.zero;
                Vector3 n = Vector3.zero;
                n[axis] = dir[axis] > 0f ? -1f : 1f;
                hit.normal = n;
            }
            return hit.collider != null;
        }
    }
}
