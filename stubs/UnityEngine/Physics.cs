// Stands in for the engine's physics: colliders as world-space boxes, ray and sphere queries, no dynamics.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        // the built-in layers and the layers this game names
        static readonly string[] names = {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "Player", "Enemy", "Scene", "cover", "Ragdoll", "NGUI" };
        int m_Mask;
        public static implicit operator int(LayerMask m) { return m.m_Mask; }
        public static implicit operator LayerMask(int i) { LayerMask m = new LayerMask(); m.m_Mask = i; return m; }
        public static int NameToLayer(string name)
        {
            if (string.IsNullOrEmpty(name)) return -1;
            // Only names in the fixed table resolve, where Unity reads the project's layer
            // settings; any other name gives -1.
            return System.Array.IndexOf(names, name);
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        public Collider collider;
        public ContactPoint[] contacts = new ContactPoint[0];
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
    }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        // the collider's box in its own space
        protected virtual Bounds LocalBox() { return new Bounds(Vector3.zero, Vector3.zero); }
        // world-space axis-aligned box around the local box
        public Bounds bounds
        {
            get
            {
                Bounds local = LocalBox();
                Vector3 min = local.min, max = local.max;
                Bounds b = new Bounds(transform.TransformPoint(min), Vector3.zero);
                for (int i = 1; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z)));
                return b;
            }
        }
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Physics.Hit(this, ray, 0f, maxDistance, out hitInfo);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        protected override Bounds LocalBox() { return new Bounds(center, size); }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        /// <summary>
        /// Queries test the cube around the sphere, so a ray through a corner of that cube hits
        /// where Unity's real sphere would miss.
        /// </summary>
        protected override Bounds LocalBox() { return new Bounds(center, Vector3.one * (radius * 2f)); }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;
        protected override Bounds LocalBox()
        {
            Vector3 s = Vector3.one * (radius * 2f);
            // The capsule is likewise reduced to its box, with no rounded ends.
            s[direction] = Mathf.Max(height, radius * 2f);
            return new Bounds(center, s);
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        public bool isKinematic;
        // no dynamics: a force applied for one physics step changes the kept velocity (unit mass)
        public void AddForceAtPosition(Vector3 force, Vector3 position) { if (!isKinematic) velocity += force * Time.fixedDeltaTime; }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        static IEnumerable<Collider> Active(int layerMask)
        {
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
                if (c.enabled && c.gameObject.activeInHierarchy && (layerMask & (1 << c.gameObject.layer)) != 0)
                    yield return c;
        }

        // ray (of thickness radius) against the collider's box; a ray starting inside the box misses it
        internal static bool Hit(Collider c, Ray ray, float radius, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            Bounds b = c.bounds;
            if (radius > 0f) b.Expand(radius * 2f);
            Vector3 o = ray.origin, d = ray.direction, min = b.min, max = b.max;
            if (b.Contains(o)) return false;
            float tmin = 0f, tmax = float.MaxValue;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                if (t1 > tmin) { tmin = t1; axis = i; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            if (axis < 0 || tmin > maxDistance) return false;
            hit.distance = tmin;
            hit.point = ray.GetPoint(tmin);
            Vector3 n = Vector3.zero;
            n[axis] = d[axis] > 0f ? -1f : 1f;
            hit.normal = n;
            hit.collider = c;
            return true;
        }

        static List<RaycastHit> Cast(Ray ray, float radius, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            RaycastHit h;
            foreach (Collider c in Active(layerMask))
                if (Hit(c, ray, radius, maxDistance, out h)) hits.Add(h);
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit> hits = Cast(ray, 0f, maxDistance, layerMask);
            hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
            return hits.Count > 0;
        }
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider c in Active(layerMask))
                if (c.bounds.SqrDistance(position) <= radius * radius) found.Add(c);
            return found.ToArray();
        }
    }
}
