// Stand-in for the game engine (UnityEngine): rigidbodies, sphere and axis-aligned box colliders
// with their enter messages, rays, layers, the perspective camera and renderer visibility.
// Bodies move but are not pushed apart; colliders sit centred on their objects and ignore scale.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float drag;
        public bool useGravity = true;
        public bool freezeRotation;

        public Quaternion rotation { get { return transform.rotation; } }

        /// <summary>
        /// A force on a mass of 1 over one fixed step.
        /// </summary>
        public void AddForce(Vector3 force) { velocity += force * Engine.step; }

        public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        internal Vector3 worldCenter { get { return transform.position; } }

        internal bool live { get { return enabled && gameObject.activeInHierarchy; } }

        /// <summary>
        /// The point of the collider nearest to p; p itself when inside.
        /// </summary>
        internal abstract Vector3 ClosestPoint(Vector3 p);

        /// <summary>
        /// Where the ray enters the collider; false when it starts inside.
        /// </summary>
        internal abstract bool Raycast(Ray ray, out float distance);

        internal bool Overlaps(Collider other)
        {
            if (this is SphereCollider s)
                return Vector3.Distance(other.ClosestPoint(s.worldCenter), s.worldCenter) <= s.radius;
            if (other is SphereCollider)
                return other.Overlaps(this);
            Vector3 d = worldCenter - other.worldCenter, e = (((BoxCollider)this).size + ((BoxCollider)other).size) / 2;
            return Math.Abs(d.x) <= e.x && Math.Abs(d.y) <= e.y && Math.Abs(d.z) <= e.z;
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        internal override Vector3 ClosestPoint(Vector3 p)
        {
            Vector3 d = p - worldCenter;
            return d.magnitude <= radius ? p : worldCenter + d.normalized * radius;
        }

        internal override bool Raycast(Ray ray, out float distance)
        {
            Vector3 o = ray.origin - worldCenter;
            float b = Vector3.Dot(o, ray.direction), c = Vector3.Dot(o, o) - radius * radius;
            distance = -b - (float)Math.Sqrt(Math.Max(0, b * b - c));
            return c > 0 && b * b >= c && distance >= 0;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal override Vector3 ClosestPoint(Vector3 p)
        {
            Vector3 min = worldCenter - size / 2, max = worldCenter + size / 2;
            return new Vector3(Math.Clamp(p.x, min.x, max.x), Math.Clamp(p.y, min.y, max.y), Math.Clamp(p.z, min.z, max.z));
        }

        internal override bool Raycast(Ray ray, out float distance)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            Vector3 min = worldCenter - size / 2 - ray.origin, max = worldCenter + size / 2 - ray.origin;
            float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z }, dir = { ray.direction.x, ray.direction.y, ray.direction.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dir[i]) < 1e-6f)
                {
                    if (lo[i] > 0 || hi[i] < 0)
                        far = -1;
                    continue;
                }
                float t1 = lo[i] / dir[i], t2 = hi[i] / dir[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = near;
            return near > 0 && near <= far;
        }
    }

    public class Collision
    {
        public Collider collider;
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }

        public Vector3 GetPoint(float distance) { return origin + direction * distance; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;

        public Transform transform { get { return collider.transform; } }
    }

    public struct Plane
    {
        Vector3 normal;
        float distance;

        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            normal = inNormal.normalized;
            distance = -Vector3.Dot(normal, inPoint);
        }

        public bool Raycast(Ray ray, out float enter)
        {
            float d = Vector3.Dot(ray.direction, normal);
            enter = Math.Abs(d) < 1e-6f ? 0 : -(Vector3.Dot(ray.origin, normal) + distance) / d;
            return enter > 0;
        }
    }

    public struct Bounds
    {
        public Vector3 center, size;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
    }

    /// <summary>
    /// The engine's own layers come first (Default is 0); the project's take numbers from 8 as
    /// they are first named.
    /// </summary>
    public static class LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        /// <summary>
        /// Unknown names get the next free number here and stay in the list; Unity returns -1 for a
        /// layer the project does not define.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            if (!names.Contains(layerName))
                names.Add(layerName);
            return names.IndexOf(layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            return layerNames.Aggregate(0, (mask, n) => mask | 1 << NameToLayer(n));
        }
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static Collider[] Live(int layerMask)
        {
            return Object.FindObjectsOfType<Collider>().Where(c => c.enabled && (layerMask & 1 << c.gameObject.layer) != 0).ToArray();
        }

        /// <summary>
        /// One fixed step: bodies move, then each pair of colliders that has begun to overlap, one
        /// of them on a body and not both on the same one, gets its enter message once.
        /// </summary>
        internal static void Simulate()
        {
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
            {
                if (body.useGravity)
                    body.velocity += new Vector3(0, -9.81f, 0) * Engine.step;
                body.velocity = body.velocity * Math.Max(0, 1 - body.drag * Engine.step);
                body.transform.position += body.velocity * Engine.step;
            }
            Collider[] all = Live(~0);
            Rigidbody[] bodies = all.Select(c => c.attachedRigidbody).ToArray();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                    if ((bodies[i] != null || bodies[j] != null) && bodies[i] != bodies[j] && all[i].Overlaps(all[j]))
                        now.Add((all[i], all[j]));
            foreach (var (a, b) in now.Where(p => !touching.Contains(p)).ToList())
            {
                Enter(a, b, a.isTrigger || b.isTrigger);
                Enter(b, a, a.isTrigger || b.isTrigger);
            }
            touching = now;
        }

        static void Enter(Collider self, Collider other, bool trigger)
        {
            if (!self.live || !other.live)
                return;
            string message = trigger ? "OnTriggerEnter" : "OnCollisionEnter";
            object arg = trigger ? other : new Collision { collider = other };
            self.gameObject.SendMessage(message, arg);
            Rigidbody body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject)
                body.gameObject.SendMessage(message, arg);
        }

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = new RaycastHit { distance = maxDistance };
            foreach (Collider c in Live(layerMask))
                if (c.Raycast(ray, out float d) && d <= hit.distance)
                    hit = new RaycastHit { collider = c, distance = d };
            return hit.collider != null;
        }

        /// <summary>
        /// The nearest collider on the ray, leaving out the "Ignore Raycast" layer.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit)
        {
            return Raycast(new Ray(origin, direction), out hit, float.PositiveInfinity, ~(1 << 2));
        }

        /// <summary>
        /// For a box, only the capsule axis point nearest the box's centre is tested, and that need
        /// not be the point nearest the box, so this stub can miss an overlap that Unity's exact
        /// capsule test finds.
        /// </summary>
        public static bool CheckCapsule(Vector3 start, Vector3 end, float radius, int layerMask)
        {
            Vector3 axis = end - start;
            foreach (Collider c in Live(layerMask))
            {
                Vector3 p = start + axis * Math.Clamp(Vector3.Dot(c.worldCenter - start, axis) / Vector3.Dot(axis, axis), 0, 1);
                if (Vector3.Distance(c.ClosestPoint(p), p) <= radius)
                    return true;
            }
            return false;
        }
    }

    /// <summary>
    /// A perspective camera on a portrait phone screen; fieldOfView is vertical, in degrees.
    /// </summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public int cullingMask = -1;

        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera"); }
        }

        float aspect { get { return (float)Screen.width / Screen.height; } }
        float tan { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }

        /// <summary>
        /// The ray starts at the camera's own position here; Unity starts it on the camera's near
        /// clip plane.
        /// </summary>
        public Ray ViewportPointToRay(Vector3 p)
        {
            return new Ray(transform.position, transform.rotation * new Vector3((2 * p.x - 1) * tan * aspect, (2 * p.y - 1) * tan, 1));
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            return ViewportPointToRay(new Vector3(p.x / Screen.width, p.y / Screen.height, 0));
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3((l.x / l.z / (tan * aspect) + 1) / 2, (l.y / l.z / tan + 1) / 2, l.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
    }

    public class Material
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        /// <summary>
        /// Unlike Unity, where reading material gives the renderer its own instance, this field is
        /// returned as it is, and only Cloned makes a copy.
        /// </summary>
        public Material material = new Material();

        /// <summary>
        /// The size of what it draws, set by the scene; its bounds are centred on its object.
        /// </summary>
        public Vector3 size = Vector3.one;

        public Bounds bounds { get { return new Bounds(transform.position, size); } }

        /// <summary>
        /// Whether a corner of its bounds is inside the main camera's view.
        /// </summary>
        public bool isVisible
        {
            // Unity reports whether any camera rendered it in the last frame; this stub checks
            // only the main camera's view at the moment of the call.
            get
            {
                Camera cam = Camera.main;
                if (!enabled || !gameObject.activeInHierarchy || cam == null)
                    return false;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 v = cam.WorldToViewportPoint(transform.position + new Vector3(((i & 1) - 0.5f) * size.x, ((i >> 1 & 1) - 0.5f) * size.y, ((i >> 2 & 1) - 0.5f) * size.z));
                    if (v.z > 0 && v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1)
                        return true;
                }
                return false;
            }
        }

        internal override void Cloned() { material = new Material { color = material.color }; }
    }

    public class MeshRenderer : Renderer
    {
    }
}
