// Stand-in for the Unity engine: plain physics. Rigidbodies integrate velocity into position and take
// forces and impulses; colliders are their world bounds (boxes for boxes, spheres for spheres); each
// fixed step sends trigger and collision messages for bounds that begin, keep or stop overlapping.
// A joint holds its body where it was against the connected body until a force past breakForce
// reaches it. No solver, no bounce.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Rigidbodies collect forces and impulses between steps, and Step spends them, holds joints
    /// and moves bodies. Step then pairs the enabled colliders and sends Enter, Stay and Exit by
    /// comparing the pairs with last step's touching set. Raycasts, box casts and sphere queries
    /// test the same world bounds.
    /// </summary>
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    public abstract class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool isTrigger;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        public abstract Bounds bounds { get; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                var b = new Bounds(transform.TransformPoint(center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    var corner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
                    b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(corner, size)));
                }
                return b;
            }
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        float WorldRadius { get { var s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); } }
        public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.one * WorldRadius * 2f); } }
        internal bool Contains(Vector3 p) { return (p - transform.TransformPoint(center)).sqrMagnitude <= WorldRadius * WorldRadius; }
    }

    public sealed class Rigidbody : Component
    {
        internal Vector3 force, impulse, lastChange;
        public float mass = 1f;
        public float drag;
        public bool useGravity = true;
        public bool isKinematic;
        public bool detectCollisions = true;
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        public void MovePosition(Vector3 p) { transform.position = p; }
        public void MoveRotation(Quaternion r) { transform.rotation = r; }

        public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: force += f / mass; break;
                case ForceMode.Acceleration: force += f; break;
                case ForceMode.Impulse: impulse += f / mass; break;
                default: impulse += f; break;
            }
        }
        public void AddRelativeForce(Vector3 f, ForceMode mode = ForceMode.Force) { AddForce(transform.TransformDirection(f), mode); }
        /// <summary>
        /// The position is ignored, so no torque results, whereas Unity also turns a force applied
        /// off the centre of mass into torque.
        /// </summary>
        public void AddForceAtPosition(Vector3 f, Vector3 position, ForceMode mode = ForceMode.Force) { AddForce(f, mode); }

        /// <summary>Unit inertia: a torque changes the angular velocity as a force changes the velocity.</summary>
        public void AddTorque(Vector3 t, ForceMode mode = ForceMode.Force)
        {
            float scale = mode == ForceMode.Force ? Time.fixedDeltaTime / mass : mode == ForceMode.Acceleration ? Time.fixedDeltaTime : mode == ForceMode.Impulse ? 1f / mass : 1f;
            angularVelocity += t * scale;
        }
        public void AddRelativeTorque(Vector3 t, ForceMode mode = ForceMode.Force) { AddTorque(transform.TransformDirection(t), mode); }
        public void AddRelativeTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddRelativeTorque(new Vector3(x, y, z), mode); }

        /// <summary>A push away from the centre that falls off linearly to nothing at the radius; none at the centre itself.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            var d = transform.position - (explosionPosition - Vector3.up * upwardsModifier);
            float distance = d.magnitude;
            if (explosionRadius > 0f && distance > explosionRadius) return;
            float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            AddForce(d.normalized * explosionForce * falloff, mode);
        }
    }

    public class Joint : Component
    {
        internal bool anchored;
        internal Vector3 localPosition;
        internal Quaternion localRotation;
        public Rigidbody connectedBody;
        public Vector3 connectedAnchor;
        public float breakForce = float.PositiveInfinity;
        /// <summary>
        /// breakTorque is never read here, while Unity also breaks a joint whose torque passes it.
        /// </summary>
        public float breakTorque = float.PositiveInfinity;
    }

    public class FixedJoint : Joint { }

    /// <summary>
    /// spring, damper and maxDistance are never read, since Hold pins every joint like a fixed
    /// joint. A Unity spring joint instead lets the body move and pulls it back.
    /// </summary>
    public class SpringJoint : Joint
    {
        public float spring = 10f;
        public float damper = 0.2f;
        public float maxDistance;
    }

    public class ConfigurableJoint : Joint { }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public Vector3 relativeVelocity { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;
        public const int AllLayers = -1;
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Reset()
        {
            ignored.Clear();
            touching.Clear();
            gravity = new Vector3(0f, -9.81f, 0f);
        }

        public static void IgnoreCollision(Collider a, Collider b, bool ignore = true)
        {
            if (ignore) { ignored.Add((a, b)); ignored.Add((b, a)); }
            else { ignored.Remove((a, b)); ignored.Remove((b, a)); }
        }

        static IEnumerable<Collider> Colliders(int layerMask, QueryTriggerInteraction triggers = QueryTriggerInteraction.UseGlobal)
        {
            return Object.FindObjectsOfType<Collider>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0
                && !(c.isTrigger && triggers == QueryTriggerInteraction.Ignore));
        }

        static bool Hit(Collider c, Ray ray, Bounds b, float maxDistance, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            float distance;
            if (!b.IntersectRay(ray, out distance) || distance > maxDistance) return false;
            var point = ray.GetPoint(distance);
            var local = point - b.center;
            var e = b.extents;
            var n = new Vector3(local.x / Mathf.Max(e.x, 1E-06f), local.y / Mathf.Max(e.y, 1E-06f), local.z / Mathf.Max(e.z, 1E-06f));
            // Spheres are hit as their bounding box here, and the normal is always an axis of that
            // box. Unity hits the sphere itself and gives its surface normal.
            var normal = Mathf.Abs(n.x) >= Mathf.Abs(n.y) && Mathf.Abs(n.x) >= Mathf.Abs(n.z) ? new Vector3(Mathf.Sign(n.x), 0, 0)
                : Mathf.Abs(n.y) >= Mathf.Abs(n.z) ? new Vector3(0, Mathf.Sign(n.y), 0) : new Vector3(0, 0, Mathf.Sign(n.z));
            hit = new RaycastHit { point = point, distance = distance, normal = normal, collider = c };
            return true;
        }

        /// <summary>The nearest collider the ray reaches within maxDistance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            foreach (var c in Colliders(layerMask))
            {
                RaycastHit hit;
                if (Hit(c, ray, c.bounds, maxDistance, out hit) && (!found || hit.distance < hitInfo.distance))
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }
        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Raycast(ray, out hit, maxDistance, layerMask);
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(origin, direction), maxDistance, layerMask);
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }

        /// <summary>A sweep of the box's bounds: each collider's bounds grown by the box, hit by the centre's ray.</summary>
        public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, out RaycastHit hitInfo, Quaternion orientation, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var box = new Bounds(center, Vector3.zero);
            for (int i = 0; i < 8; i++)
                box.Encapsulate(center + orientation * Vector3.Scale(halfExtents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1)));
            var ray = new Ray(center, direction);
            hitInfo = default(RaycastHit);
            bool found = false;
            foreach (var c in Colliders(layerMask))
            {
                var b = c.bounds;
                b.extents += box.extents;
                RaycastHit hit;
                if (Hit(c, ray, b, maxDistance, out hit) && (!found || hit.distance < hitInfo.distance))
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            // Spheres and boxes count by their bounding box here, unlike Unity, which tests each
            // collider's actual shape.
            return Colliders(layerMask).Where(c => c.bounds.SqrDistance(position) <= radius * radius).ToArray();
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers)
        {
            return Colliders(layerMask).Any(c => c.bounds.SqrDistance(position) <= radius * radius);
        }

        static bool Overlap(Collider a, Collider b)
        {
            var ba = a.bounds;
            var bb = b.bounds;
            if (!ba.Intersects(bb)) return false;
            var sa = a as SphereCollider;
            var sb = b as SphereCollider;
            if (sa != null) return sa.Contains(bb.ClosestPoint(ba.center)) || bb.Contains(ba.center);
            if (sb != null) return sb.Contains(ba.ClosestPoint(bb.center)) || ba.Contains(bb.center);
            return true;
        }

        /// <summary>One fixed step: forces, gravity and joints, then positions, then contact messages.</summary>
        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            var bodies = Object.FindObjectsOfType<Rigidbody>();
            foreach (var b in bodies)
            {
                var before = b.velocity;
                if (!b.isKinematic)
                {
                    b.velocity += b.force * dt + b.impulse;
                    if (b.useGravity) b.velocity += gravity * dt;
                    if (b.drag > 0f) b.velocity *= Mathf.Clamp01(1f - b.drag * dt);
                }
                b.lastChange = b.velocity - before - (b.useGravity && !b.isKinematic ? gravity * dt : Vector3.zero);
                b.force = b.impulse = Vector3.zero;
            }
            foreach (var joint in Object.FindObjectsOfType<Joint>()) Hold(joint, dt);
            foreach (var b in bodies)
            {
                if (b.isKinematic || b.destroyed) continue;
                b.transform.position += b.velocity * dt;
                var w = b.angularVelocity;
                if (w.sqrMagnitude > 0f) b.transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * b.transform.rotation;
            }
            Contacts();
        }

        static void Hold(Joint joint, float dt)
        {
            var body = joint.GetComponent<Rigidbody>();
            var other = joint.connectedBody;
            if (body == null || other == null) return;
            if (joint.anchored)
            {
                float force = body.mass * (body.lastChange - other.lastChange).magnitude / dt;
                if (force > joint.breakForce)
                {
                    var go = joint.gameObject;
                    // The joint is destroyed before OnJointBreak runs here, whereas in Unity the
                    // callback comes first and the joint is removed after it.
                    Engine.DestroyNow(joint);
                    foreach (var b in go.GetComponents<MonoBehaviour>()) Engine.Send(b, "OnJointBreak", force);
                    return;
                }
            }
            else
            {
                joint.anchored = true;
                joint.localPosition = other.transform.InverseTransformPoint(body.transform.position);
                joint.localRotation = Quaternion.Inverse(other.transform.rotation) * body.transform.rotation;
            }
            body.transform.position = other.transform.TransformPoint(joint.localPosition);
            body.transform.rotation = other.transform.rotation * joint.localRotation;
            body.velocity = other.velocity;
        }

        static void Contacts()
        {
            var colliders = Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    var a = colliders[i];
                    var b = colliders[j];
                    var ra = a.attachedRigidbody;
                    var rb = b.attachedRigidbody;
                    if (ra == null && rb == null || ra == rb || ignored.Contains((a, b))) continue;
                    if (ra != null && !ra.detectCollisions || rb != null && !rb.detectCollisions) continue;
                    if (!Overlap(a, b)) continue;
                    now.Add((a, b));
                    Notify(a, b, touching.Contains((a, b)) || touching.Contains((b, a)) ? "Stay" : "Enter");
                }
            }
            foreach (var pair in touching)
                if (!now.Contains(pair) && !now.Contains((pair.Item2, pair.Item1)) && pair.Item1 && pair.Item2)
                    Notify(pair.Item1, pair.Item2, "Exit");
            touching = now;
        }

        static void Notify(Collider a, Collider b, string phase)
        {
            if (a.isTrigger || b.isTrigger)
            {
                Tell(a, "OnTrigger" + phase, b);
                Tell(b, "OnTrigger" + phase, a);
                return;
            }
            // Pairs with no dynamic body, such as a kinematic body against a static collider,
            // still get collision messages here. Unity sends OnCollision messages only when at
            // least one rigidbody is not kinematic.
            Tell(a, "OnCollision" + phase, MakeCollision(a, b));
            Tell(b, "OnCollision" + phase, MakeCollision(b, a));
        }

        static Collision MakeCollision(Collider self, Collider other)
        {
            var mine = self.attachedRigidbody;
            var theirs = other.attachedRigidbody;
            var point = other.bounds.ClosestPoint(self.bounds.center);
            var normal = (self.bounds.center - point).normalized;
            return new Collision
            {
                collider = other,
                rigidbody = theirs,
                relativeVelocity = (theirs == null ? Vector3.zero : theirs.velocity) - (mine == null ? Vector3.zero : mine.velocity),
                contacts = new[] { new ContactPoint { point = point, normal = normal } }
            };
        }

        /// <summary>To the collider's object and, when it differs, the object of its rigidbody.</summary>
        static void Tell(Collider c, string message, object argument)
        {
            if (!c) return;
            var targets = new List<GameObject> { c.gameObject };
            var body = c.attachedRigidbody;
            if (body != null && body.gameObject != c.gameObject) targets.Add(body.gameObject);
            foreach (var go in targets)
                foreach (var b in go.GetComponents<MonoBehaviour>())
                    if (b.isActiveAndEnabled) Engine.Send(b, message, argument);
        }
    }
}
