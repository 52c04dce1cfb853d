// Stands in for the engine's rendering types: they keep the values set on them and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAlignment { Left = 0, Center = 1, Right = 2 }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        /// <summary>
        /// Unity returns null for a shader name it cannot find, but this returns a new shader for
        /// any name.
        /// </summary>
        public static Shader Find(string name) { Shader s = new Shader(); s.name = name; return s; }
        public static int PropertyToID(string name)
        {
            int id;
            lock (ids) if (!ids.TryGetValue(name, out id)) ids[name] = id = ids.Count + 1;
            return id;
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        // nothing is decoded; the size comes from a PNG header when there is one
        public bool LoadImage(byte[] bytes)
        {
            if (bytes != null && bytes.Length >= 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G')
            {
                width = bytes[16] << 24 | bytes[17] << 16 | bytes[18] << 8 | bytes[19];
                height = bytes[20] << 24 | bytes[21] << 16 | bytes[22] << 8 | bytes[23];
            }
            // Unity returns false for data it cannot decode, but this returns true for any
            // non-null array, whether it is a PNG or not.
            return bytes != null;
        }
    }

    public class RenderTexture : Texture
    {
        public int depth;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        public void Release() { }
    }

    public class Font : Object { }

    public class Material : Object
    {
        readonly Dictionary<int, object> props = new Dictionary<int, object>();
        public Shader shader;
        public int renderQueue = 2000;
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            renderQueue = source.renderQueue;
            props = new Dictionary<int, object>(source.props);
        }
        public Material() { }
        T Get<T>(string name, T otherwise) { object v; return props.TryGetValue(Shader.PropertyToID(name), out v) && v is T ? (T)v : otherwise; }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
        public void SetFloat(string name, float value) { props[Shader.PropertyToID(name)] = value; }
        public void SetVector(int id, Vector4 value) { props[id] = value; }
        public void SetTextureOffset(string name, Vector2 value) { props[Shader.PropertyToID(name + "_ST.offset")] = value; }
        public Vector2 GetTextureOffset(string name) { return Get(name + "_ST.offset", Vector2.zero); }
        public void SetTextureScale(string name, Vector2 value) { props[Shader.PropertyToID(name + "_ST.scale")] = value; }
        public Vector2 GetTextureScale(string name) { return Get(name + "_ST.scale", Vector2.one); }
    }

    public class Renderer : Component
    {
        bool m_Enabled = true;
        Material m_Material, m_Shared;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        // like the engine: the first access makes this renderer's own copy of the shared material
        public Material material
        {
            get
            {
                if (m_Material == null) { m_Material = m_Shared != null ? new Material(m_Shared) : new Material(); m_Shared = m_Material; }
                return m_Material;
            }
            set { m_Material = m_Shared = value; }
        }
        // seen when enabled, active and in front of an enabled camera inside its view
        public bool isVisible
        {
            get
            {
                if (!enabled || !gameObject.activeInHierarchy) return false;
                foreach (Camera c in Camera.allCameras)
                {
                    // Only the transform's position is tested, not the renderer's bounds as in
                    // Unity, so a large object whose pivot is off screen counts as unseen.
                    Vector3 v = c.WorldToViewportPoint(transform.position);
                    if (v.z > c.nearClipPlane && v.z < c.farClipPlane && v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f) return true;
                }
                return false;
            }
        }
    }

    public class SkinnedMeshRenderer : Renderer { }

    public class MeshFilter : Component
    {
    }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[2];
        public float startWidth = 1f, endWidth = 1f;
        public Color startColor = Color.white, endColor = Color.white;
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
    }

    public class ParticleSystem : Component
    {
        bool? m_Playing;
        public bool playOnAwake = true;
        public bool enableEmission = true;
        public float startLifetime = 5f;
        public int particleCount;
        public float time;
        public bool isPlaying { get { return m_Playing ?? playOnAwake; } }
        public void Play() { m_Playing = true; }
        public void Clear() { particleCount = 0; }
        public void Emit(int count) { particleCount += count; }
        public void Simulate(float t) { time = t; }
        /// <summary>
        /// Particles never expire here and only Clear lowers the count, so after Emit this stays
        /// true, while Unity's particles die after their lifetime.
        /// </summary>
        public bool IsAlive(bool withChildren = true) { return isPlaying || particleCount > 0; }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { }
    }

    // batching only speeds up drawing; nothing is drawn here
    public static class StaticBatchingUtility
    {
        public static void Combine(GameObject staticBatchRoot) { }
    }

    public static class GL
    {
        public static bool wireframe;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float depth;
        public RenderTexture targetTexture;

        // enabled cameras on active objects, lowest depth first
        public static Camera[] allCameras
        {
            get
            {
                List<Camera> list = new List<Camera>();
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                    if (c.enabled && c.gameObject.activeInHierarchy) list.Add(c);
                list.Sort((a, b) => a.depth.CompareTo(b.depth));
                return list.ToArray();
            }
        }
        public static Camera main
        {
            get
            {
                foreach (Camera c in allCameras) if (c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }
        /// <summary>
        /// Uses the screen size even when targetTexture is set, while Unity's aspect follows the
        /// render target.
        /// </summary>
        public float aspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }

        // half the view's height at distance z (perspective) or the fixed half height (orthographic)
        float HalfHeight(float z) { return orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = HalfHeight(local.z);
            if (h == 0f) return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3((local.x / (h * aspect) + 1f) * 0.5f, (local.y / h + 1f) * 0.5f, local.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float h = HalfHeight(v.z);
            Vector3 local = new Vector3((v.x * 2f - 1f) * h * aspect, (v.y * 2f - 1f) * h, v.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
        public Ray ViewportPointToRay(Vector3 v)
        {
            Vector3 near = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
            return new Ray(near, orthographic ? transform.rotation * Vector3.forward : near - transform.position);
        }
        public Ray ScreenPointToRay(Vector3 p) { return ViewportPointToRay(ScreenToViewportPoint(p)); }
    }
}
