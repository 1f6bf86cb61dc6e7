// Stand-in for UnityEngine device components (audio, particles, cameras, renderers, colliders, physics): they keep what is set and do nothing else.
using System;
using System.Linq;

namespace UnityEngine
{
    public partial class AudioSource : Behaviour
    {
        bool playing;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time { get; set; }
        // Without sound output a clip ends at once; only a looping one goes on until stopped.
        public bool isPlaying { get { return playing && loop; } }
        public void Play() { playing = true; }
        public void Play(ulong delay) { playing = true; }
        public void Stop() { playing = false; }
        public void Pause() { playing = false; }
    }

    public partial class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public partial class ParticleSystem : Component
    {
        bool playing;
        public bool loop { get; set; } = true;
        public float duration { get; set; } = 5f;
        public float emissionRate { get; set; } = 10f;
        public float time { get; set; }
        public bool isPlaying { get { return playing && loop; } }
        public void Play() { Play(true); }
        public void Play(bool withChildren) { playing = true; if (withChildren) Each(p => p.Play(false)); }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { playing = false; if (withChildren) Each(p => p.Stop(false)); }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { playing = false; if (withChildren) Each(p => p.Pause(false)); }
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { time = 0f; }
        public void Simulate(float t) { time = t; }
        public void Simulate(float t, bool withChildren, bool restart = true) { time = t; }
        public void Emit(int count) { }
        void Each(Action<ParticleSystem> a)
        {
            foreach (var p in gameObject.GetComponentsInChildren<ParticleSystem>(true)) if (p != this) a(p);
        }
    }

    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    [Flags] public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2 }

    public partial class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture { get; set; }
        public DepthTextureMode depthTextureMode { get; set; }
        public Rect pixelRect
        {
            get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
            set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
        }
        public int pixelWidth { get { return (int)pixelRect.width; } }
        public int pixelHeight { get { return (int)pixelRect.height; } }
        public float aspect { get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; } }

        public static Camera main
        {
            get { return allCameras.FirstOrDefault(c => c.CompareTag("MainCamera")); }
        }
        public static Camera current { get; internal set; }
        public static Camera[] allCameras { get { return FindObjectsOfType<Camera>().Where(c => c.enabled).OrderBy(c => c.depth).ToArray(); } }

        // Half extents of the view at distance z in camera space.
        Vector2 Half(float z)
        {
            float h = orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(h * aspect, h);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            var h = Half(v.z);
            return transform.TransformPoint(new Vector3((v.x * 2f - 1f) * h.x, (v.y * 2f - 1f) * h.y, v.z));
        }
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var l = transform.InverseTransformPoint(p);
            var h = Half(l.z);
            return new Vector3(h.x == 0 ? 0.5f : (l.x / h.x + 1f) / 2f, h.y == 0 ? 0.5f : (l.y / h.y + 1f) / 2f, l.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 s) { var r = pixelRect; return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z); }
        public Vector3 ViewportToScreenPoint(Vector3 v) { var r = pixelRect; return new Vector3(v.x * r.width + r.x, v.y * r.height + r.y, v.z); }
        public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
        public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
        public Ray ViewportPointToRay(Vector3 v)
        {
            if (orthographic) return new Ray(ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane)), transform.forward);
            var near = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
            return new Ray(near, near - transform.position);
        }
        public Ray ScreenPointToRay(Vector3 s) { return ViewportPointToRay(ScreenToViewportPoint(s)); }
    }

    public partial class Renderer : Component
    {
        Material[] shared = new Material[0];
        bool instanced;
        public bool enabled { get; set; } = true;
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
        public Material sharedMaterial { get { return shared.Length > 0 ? shared[0] : null; } set { shared = new[] { value }; instanced = false; } }
        // As Unity: the first use of material(s) gives this renderer its own copies.
        public Material material
        {
            get { Own(); if (shared.Length == 0) shared = new[] { new Material() }; return shared[0]; }
            set { sharedMaterial = value; instanced = true; }
        }
        void Own()
        {
            if (instanced) return;
            shared = shared.Select(m => m == null ? null : new Material(m)).ToArray();
            instanced = true;
        }
    }

    public partial class MeshRenderer : Renderer { }

    public partial class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
    }

    public partial class MeshFilter : Component
    {
        Mesh own;
        public Mesh sharedMesh { get; set; }
        public Mesh mesh
        {
            get { if (own == null) { own = sharedMesh != null ? Instantiate(sharedMesh) : new Mesh(); sharedMesh = own; } return own; }
            set { own = value; sharedMesh = value; }
        }
    }

    public partial class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            if (!Physics.Hit(bounds, ray, out float d) || d > maxDistance) return false;
            hitInfo = new RaycastHit { collider = this, distance = d, point = ray.GetPoint(d) };
            return true;
        }
    }

    public partial class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds
        {
            get
            {
                var b = new Bounds(transform.TransformPoint(center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
                return b;
            }
        }
    }

    public sealed partial class Physics
    {
        public const int DefaultRaycastLayers = -5;

        // Rays against the enabled colliders of active objects, by their world bounds.
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Object.FindObjectsOfType<Collider>()
                .Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0)
                .Select(c => { float d; return Hit(c.bounds, ray, out d) && d <= maxDistance ? new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) } : (RaycastHit?)null; })
                .Where(h => h.HasValue).Select(h => h.Value).OrderBy(h => h.distance).ToArray();
        }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return RaycastAll(new Ray(origin, direction), maxDistance, layerMask);
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var all = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = all.FirstOrDefault();
            return all.Length > 0;
        }
        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return RaycastAll(ray, maxDistance, layerMask).Length > 0;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }

        // Slab test of a ray against an axis-aligned box.
        internal static bool Hit(Bounds b, Ray r, out float dist)
        {
            float tmin = 0f, tmax = float.PositiveInfinity;
            dist = 0f;
            for (int i = 0; i < 3; i++)
            {
                float o = r.origin[i], d = r.direction[i], mn = b.min[i], mx = b.max[i];
                if (Math.Abs(d) < 1e-8f) { if (o < mn || o > mx) return false; continue; }
                float t1 = (mn - o) / d, t2 = (mx - o) / d;
                if (t1 > t2) { var t = t1; t1 = t2; t2 = t; }
                tmin = Math.Max(tmin, t1);
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            dist = tmin;
            return true;
        }
    }
}
