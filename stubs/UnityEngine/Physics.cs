// A stand-in for the Unity engine (plain physics: bounds, queries, triggers, bodies), not the engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 origin { get; set; }
        /// <summary>
        /// The setter keeps the vector as given; Unity's Ray normalizes a direction set here, as
        /// the constructor does.
        /// </summary>
        public Vector3 direction { get; set; }
        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
    }

    public struct LayerMask
    {
        private static readonly Dictionary<string, int> Layers = new Dictionary<string, int> { { "Default", 0 } };

        /// <summary>Each name gets a stable index of its own on first use (the layer table is a project setting).</summary>
        public static int NameToLayer(string layerName)
        {
            // Unity returns -1 for a name not in its layer table and gives built-in layers fixed
            // indices such as Water 4 and UI 5; here the first new name gets 1.
            if (!Layers.TryGetValue(layerName, out var layer)) Layers[layerName] = layer = Layers.Count;
            return layer;
        }

        public static int GetMask(params string[] layerNames) => layerNames.Aggregate(0, (mask, n) => mask | 1 << NameToLayer(n));
    }

    public struct Bounds
    {
        public Vector3 min, max;
        /// <summary>
        /// Takes the min and max corners; Unity's Bounds constructor takes center and size.
        /// </summary>
        public Bounds(Vector3 min, Vector3 max) { this.min = min; this.max = max; }
        public Vector3 center => (min + max) * 0.5f;
        public bool Contains(Vector3 p) => p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;
        public bool Intersects(Bounds o) => min.x <= o.max.x && max.x >= o.min.x && min.y <= o.max.y && max.y >= o.min.y && min.z <= o.max.z && max.z >= o.min.z;
        public Vector3 ClosestPoint(Vector3 p) => new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z));
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody => gameObject.GetComponentInParent<Rigidbody>();
        public virtual Bounds bounds => new Bounds(transform.position, transform.position);

        internal static Bounds Box(Transform t, Vector3 center, Vector3 size)
        {
            var min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            var max = -min;
            for (int i = 0; i < 8; i++)
            {
                var corner = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                var p = t.TransformPoint(corner);
                min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
            }
            return new Bounds(min, max);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public override Bounds bounds => Box(transform, center, size);
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public override Bounds bounds => Box(transform, center, new Vector3(radius * 2, Math.Max(height, radius * 2), radius * 2));
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public override Bounds bounds => Box(transform, center, Vector3.one * radius * 2);
    }

    public enum RigidbodyConstraints { None = 0, FreezeRotation = 112 }
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public sealed class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        public bool isKinematic;
        public bool useGravity = true;
        public RigidbodyConstraints constraints;

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode)
        {
            // Velocity changes at once; Unity stores the force and applies it in the next physics
            // step.
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }
    }

    public class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        private static readonly HashSet<(Collider, Collider)> Ignored = new HashSet<(Collider, Collider)>();
        private static HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();

        internal static void Clear()
        {
            Ignored.Clear();
            _touching.Clear();
        }

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (ignore) { Ignored.Add((collider1, collider2)); Ignored.Add((collider2, collider1)); }
            else { Ignored.Remove((collider1, collider2)); Ignored.Remove((collider2, collider1)); }
        }

        internal static List<Collider> Colliders() => Engine.Active<Collider>().Where(c => c.enabled).ToList();

        private static bool InMask(Collider c, int mask) => (mask & (1 << c.gameObject.layer)) != 0;

        /// <summary>Distance along the ray to the collider's bounds, or -1; a ray starting inside does not hit.</summary>
        internal static float Intersect(Bounds b, Vector3 origin, Vector3 dir)
        {
            if (b.Contains(origin)) return -1f;
            float tmin = 0f, tmax = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float o = i == 0 ? origin.x : i == 1 ? origin.y : origin.z;
                float d = i == 0 ? dir.x : i == 1 ? dir.y : dir.z;
                float lo = i == 0 ? b.min.x : i == 1 ? b.min.y : b.min.z;
                float hi = i == 0 ? b.max.x : i == 1 ? b.max.y : b.max.z;
                if (Math.Abs(d) < 1e-8f)
                {
                    if (o < lo || o > hi) return -1f;
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
                if (tmin > tmax) return -1f;
            }
            return tmin;
        }

        private static bool Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, float radius, out RaycastHit hitInfo)
        {
            hitInfo = default;
            var dir = direction.normalized;
            float best = float.MaxValue;
            foreach (var c in Colliders())
            {
                if (!InMask(c, layerMask)) continue;
                var b = c.bounds;
                var grow = new Vector3(radius, radius, radius);
                // Tests the world-space bounding box grown by the radius, so spheres and capsules
                // are hit as boxes; Unity tests the collider's real shape.
                var d = Intersect(new Bounds(b.min - grow, b.max + grow), origin, dir);
                if (d < 0 || d > maxDistance || d >= best) continue;
                best = d;
                hitInfo = new RaycastHit { collider = c, distance = d, point = origin + dir * d };
            }
            return hitInfo.collider != null;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = -1) =>
            Cast(origin, direction, maxDistance, layerMask, 0f, out hitInfo);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = -1) =>
            Cast(ray.origin, ray.direction, maxDistance, layerMask, 0f, out hitInfo);
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = -1) =>
            Cast(start, end - start, (end - start).magnitude, layerMask, 0f, out hitInfo);
        public static bool SphereCast(Ray ray, float radius, float maxDistance = Mathf.Infinity, int layerMask = -1) =>
            Cast(ray.origin, ray.direction, maxDistance, layerMask, radius, out _);

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1) =>
            Colliders().Where(c => InMask(c, layerMask) && Vector3.Distance(c.bounds.ClosestPoint(position), position) <= radius).ToArray();

        /// <summary>One physics step: bodies move and rest, particles hit, triggers enter, stay and exit.</summary>
        internal static void Step(float dt)
        {
            var colliders = Colliders();
            foreach (var body in Engine.Active<Rigidbody>())
                if (!body.isKinematic) MoveBody(body, colliders, dt);

            foreach (var ps in Engine.Active<ParticleSystem>()) ps.Spray(colliders);

            // The contacts of this step, as the colliders stand before any message moves them.
            var bodies = colliders.Select(c => c.attachedRigidbody).ToArray();
            var bounds = colliders.Select(c => c.bounds).ToArray();
            var touching = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // Pairs with no trigger are skipped, so solid contacts send no
                    // OnCollisionEnter, Stay or Exit messages, which Unity does send.
                    if (!(a.isTrigger || b.isTrigger) || (bodies[i] == null && bodies[j] == null)) continue;
                    if (bodies[i] != null && bodies[i] == bodies[j]) continue;
                    if (!bounds[i].Intersects(bounds[j])) continue;
                    touching.Add((a, b));
                    var message = _touching.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter";
                    Notify(a, b, message);
                }
            foreach (var pair in _touching.Where(p => !touching.Contains(p)).ToList())
                Notify(pair.Item1, pair.Item2, "OnTriggerExit");
            _touching = touching;
        }

        private static void Notify(Collider a, Collider b, string message)
        {
            if (Object.Alive(a) && Object.Alive(b.gameObject)) SendTo(a, b, message);
            if (Object.Alive(b) && Object.Alive(a.gameObject)) SendTo(b, a, message);
        }

        private static void SendTo(Collider self, Collider other, string message)
        {
            if (!Object.Alive(self.gameObject)) return;
            Engine.Send(self.gameObject, message, other);
            var body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) Engine.Send(body.gameObject, message, other);
        }

        private static void MoveBody(Rigidbody body, List<Collider> colliders, float dt)
        {
            if (body.useGravity) body.velocity += gravity * dt;
            body.transform.position += body.velocity * dt;
            var own = body.GetComponentsInChildren<Collider>().Where(c => c.enabled && !c.isTrigger).ToList();
            bool resting = false;
            foreach (var mine in own)
                foreach (var other in colliders)
                {
                    if (other.isTrigger || other.attachedRigidbody == body || Ignored.Contains((mine, other))) continue;
                    Bounds a = mine.bounds, b = other.bounds;
                    if (!a.Intersects(b)) continue;
                    // The smallest way out along one axis.
                    float[] push = { b.max.x - a.min.x, a.max.x - b.min.x, b.max.y - a.min.y, a.max.y - b.min.y, b.max.z - a.min.z, a.max.z - b.min.z };
                    int k = Array.IndexOf(push, push.Min());
                    var v = body.velocity;
                    var p = body.transform.position;
                    switch (k)
                    {
                        case 0: p.x += push[0]; v.x = Math.Max(v.x, 0); break;
                        case 1: p.x -= push[1]; v.x = Math.Min(v.x, 0); break;
                        case 2: p.y += push[2]; v.y = Math.Max(v.y, 0); resting = true; break;
                        case 3: p.y -= push[3]; v.y = Math.Min(v.y, 0); break;
                        case 4: p.z += push[4]; v.z = Math.Max(v.z, 0); break;
                        default: p.z -= push[5]; v.z = Math.Min(v.z, 0); break;
                    }
                    body.transform.position = p;
                    body.velocity = v;
                }
            if (resting)
            {
                // Friction while resting on a solid collider.
                var v = body.velocity;
                // A fixed damping: for example, dt 0.02 keeps 90% of horizontal speed. Unity's
                // friction comes from the colliders' physics materials.
                float keep = Math.Max(0f, 1f - 5f * dt);
                body.velocity = new Vector3(v.x * keep, v.y, v.z * keep);
            }
        }
    }
}
