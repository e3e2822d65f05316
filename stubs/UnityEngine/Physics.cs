// Stand-in for UnityEngine's physics as far as the project needs it: colliders as boxes (BoxCollider's
// center/size, a MeshCollider's mesh bounds), Physics.Raycast against the active ones, RaycastHit,
// LayerMask, CharacterController.Move and a plain Rigidbody. No simulation runs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }
    [Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public class Collider : Component
    {
        bool isEnabled = true;
        public bool enabled { get => isEnabled; set => isEnabled = value; }
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        public Material sharedMaterial { get; set; }

        /// <summary>The collider's box in the transform's local space.</summary>
        internal virtual Bounds LocalBox => Mesh.UnitBounds;
        internal virtual bool Raycastable => true;
        public Bounds bounds => enabled && gameObject.activeInHierarchy ? Bounds.Transformed(LocalBox, transform) : new Bounds();

        /// <summary>Ray against this collider's (oriented, scaled) box; a ray that starts inside does not hit.</summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            var t = transform;
            var s = t.lossyScale;
            if (Math.Abs(s.x) < 1e-9f || Math.Abs(s.y) < 1e-9f || Math.Abs(s.z) < 1e-9f) return false;
            var lo = t.InverseTransformPoint(ray.origin);
            var ld = t.InverseTransformPoint(ray.origin + ray.direction) - lo;
            var lray = new Ray(lo, ld);
            if (!LocalBox.IntersectRay(lray, out var ldist)) return false;
            var lp = lray.GetPoint(ldist);
            var wp = t.TransformPoint(lp);
            var dist = Vector3.Distance(ray.origin, wp);
            if (dist > maxDistance) return false;
            hitInfo = new RaycastHit { collider = this, point = wp, distance = dist, normal = t.TransformDirection(FaceNormal(lp, LocalBox)).normalized };
            return true;
        }

        static Vector3 FaceNormal(Vector3 p, Bounds b)
        {
            var d = p - b.center;
            var e = b.extents;
            float ax = e.x > 0 ? Math.Abs(d.x / e.x) : 0, ay = e.y > 0 ? Math.Abs(d.y / e.y) : 0, az = e.z > 0 ? Math.Abs(d.z / e.z) : 0;
            if (ax >= ay && ax >= az) return new Vector3(Math.Sign(d.x), 0, 0);
            if (ay >= az) return new Vector3(0, Math.Sign(d.y), 0);
            return new Vector3(0, 0, Math.Sign(d.z));
        }

        /// <summary>
        /// The point is clamped to the world axis-aligned bounds, so for a rotated collider the
        /// result can lie off its real shape, unlike Unity, which gives the nearest point on the
        /// oriented collider.
        /// </summary>
        public Vector3 ClosestPoint(Vector3 position)
        {
            var b = bounds;
            return Vector3.Min(Vector3.Max(position, b.min), b.max);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Bounds LocalBox => new Bounds(center, size);
    }



    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        /// <summary>The mesh's bounds: sharedMesh, else the MeshFilter's mesh (as Unity takes it when added), else a unit cube.</summary>
        internal override Bounds LocalBox => Mesh.BoundsOf(sharedMesh ?? GetComponent<MeshFilter>()?.sharedMesh);
    }

    /// <summary>Moves its transform; it does not collide with anything here. Rays do not hit it.</summary>
    public class CharacterController : Collider
    {
        public float height { get; set; } = 2f;
        public float radius { get; set; } = 0.5f;
        public Vector3 center { get; set; }
        public float slopeLimit { get; set; } = 45f;
        public float stepOffset { get; set; } = 0.3f;
        public float skinWidth { get; set; } = 0.08f;
        public bool detectCollisions { get; set; } = true;
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }
        public CollisionFlags collisionFlags { get; private set; }
        /// <summary>
        /// Unity's physics queries do hit a CharacterController's capsule, but this stub leaves it
        /// out of every raycast.
        /// </summary>
        internal override bool Raycastable => false;

        /// <summary>
        /// Unity's CharacterController slides along the colliders it meets, but here the whole
        /// motion is applied with no collision test, so isGrounded always comes back false and
        /// collisionFlags always None.
        /// </summary>
        public CollisionFlags Move(Vector3 motion)
        {
            if (!enabled || !gameObject.activeInHierarchy) return CollisionFlags.None;
            transform.position += motion;
            velocity = Time.deltaTime > 0 ? motion / Time.deltaTime : Vector3.zero;
            isGrounded = false;
            return collisionFlags = CollisionFlags.None;
        }
        /// <summary>
        /// Unity applies gravity in SimpleMove, but here the vertical part is dropped and no fall
        /// happens, so the result is always false.
        /// </summary>
        public bool SimpleMove(Vector3 speed)
        {
            Move(new Vector3(speed.x, 0, speed.z) * Time.deltaTime);
            return isGrounded;
        }
    }

    public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }
    public enum ForceMode { Force, Impulse, VelocityChange, Acceleration }

    /// <summary>Holds its settings; no simulation runs, so velocities only move it when MovePosition is called.</summary>
    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
        public void MovePosition(Vector3 p) => transform.position = p;
        public void MoveRotation(Quaternion r) => transform.rotation = r;
        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
        /// <summary>
        /// Force and Acceleration change nothing here, while in Unity they add to the velocity over
        /// the physics step.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            if (mode == ForceMode.VelocityChange) velocity += force;
            else if (mode == ForceMode.Impulse) velocity += force / mass;
        }
        public void Sleep() { velocity = Vector3.zero; angularVelocity = Vector3.zero; }
        public void WakeUp() { }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
    }

    public struct LayerMask
    {
        static readonly string[] builtin = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        /// <summary>Layer names beyond the built-in ones (the project's tag manager); the host may add to it.</summary>
        public static readonly Dictionary<int, string> Names = new Dictionary<int, string>();

        int mask;
        public int value { get => mask; set => mask = value; }
        public static implicit operator int(LayerMask m) => m.mask;
        public static implicit operator LayerMask(int i) => new LayerMask { mask = i };
        public static string LayerToName(int layer)
        {
            if (Names.TryGetValue(layer, out var n)) return n;
            return layer >= 0 && layer < builtin.Length ? builtin[layer] : "";
        }
        public static int NameToLayer(string name)
        {
            foreach (var p in Names) if (p.Value == name) return p.Key;
            var i = Array.IndexOf(builtin, name);
            return string.IsNullOrEmpty(name) ? -1 : i;
        }
        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (var n in layerNames) { var l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
            return m;
        }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;
        public static bool queriesHitTriggers { get; set; } = true;
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

        /// <summary>Every hit of the ray on active, enabled colliders of the given layers, nearest first.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var hits = new List<RaycastHit>();
            if (ray.direction.sqrMagnitude < 1e-12f) return hits.ToArray();
            bool triggers = queryTriggerInteraction == QueryTriggerInteraction.Collide || (queryTriggerInteraction == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || !c.Raycastable || (c.isTrigger && !triggers)) continue;
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.Raycast(ray, out var hit, maxDistance)) hits.Add(hit);
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
            => RaycastAll(new Ray(origin, direction), maxDistance, layerMask);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var hits = RaycastAll(ray, maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = hits.Length > 0 ? hits[0] : default;
            return hits.Length > 0;
        }
        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(ray, out _, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(new Ray(origin, direction), out _, maxDistance, layerMask);
    }
}
