// Stand-in for Unity's built-in components (Camera, Animator, renderers, 2D and box colliders, physics, audio,
// text meshes) and assets (Sprite, Texture2D, Material, ScriptableObject). Nothing is drawn; each keeps the
// values the game sets and reads.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class ScriptableObject : Object
    {
    }

    /// <summary>An orthographic camera: the screen's height spans 2 * orthographicSize world units.</summary>
    public partial class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public Rect rect = new Rect(0, 0, 1, 1);

        public static Camera main
        {
            get
            {
                return (Camera)FindObjectsOfType(typeof(Camera)).Cast<Camera>()
                    .FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");
            }
        }

        float UnitsPerPixel { get { return 2 * orthographicSize / Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            // Unlike Unity, the camera's rotation, its rect and any perspective projection are
            // ignored: with Screen.height 600 and orthographicSize 5 one pixel is 1/60 unit,
            // measured from the camera's position at the screen centre.
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
        }

        /// <summary>
        /// The ray always points along world +z from that point, not from the near clip plane along
        /// the camera's forward as in Unity.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(p), Vector3.forward); }
    }

    public partial struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public partial struct AnimatorStateInfo
    {
        internal string stateName;
        public float length { get; internal set; }
    }

    /// <summary>Plays named states: each lasts the length set in clipLengths (default 1 s). A state's clip sends
    /// its animation events (events) to the object's scripts when their time comes.</summary>
    public partial class Animator : Behaviour
    {
        /// <summary>An animation event of a state's clip: at time (seconds) the message goes to the object.</summary>
        [Serializable]
        public class ClipEvent
        {
            public string state;
            public float time;
            public string function;
            public object argument;
        }

        static readonly List<Animator> playing = new List<Animator>();
        public readonly Dictionary<string, float> clipLengths = new Dictionary<string, float>();
        public List<ClipEvent> events = new List<ClipEvent>();
        public float defaultLength = 1;
        public float speed = 1;
        public string currentState = "";
        float startedAt;
        int eventsSent;
        /// <summary>Every state played, in order.</summary>
        public readonly List<string> history = new List<string>();

        public void Play(string state)
        {
            currentState = state;
            startedAt = Time.time;
            history.Add(state);
            eventsSent = 0;
            if (!playing.Contains(this)) playing.Add(this);
        }

        /// <summary>Sends the animation events that came due in each playing state (the engine calls it each frame).</summary>
        internal static void SendEvents(bool reset)
        {
            if (reset) playing.Clear();
            foreach (Animator a in playing.ToArray())
            {
                string state = a.currentState;
                List<ClipEvent> due = a.events.Where(e => e.state == state).OrderBy(e => e.time).ToList();
                if (a.destroyed || a.eventsSent >= due.Count)
                {
                    playing.Remove(a);
                    continue;
                }
                // A disabled animator's clock keeps running, so when it is enabled again every
                // event that fell due meanwhile is sent at once; Unity's animator stops advancing.
                if (!a.enabled || !a.gameObject.activeInHierarchy) continue;
                // Speed scales the whole time since Play: after 1 s at speed 1, setting speed 2
                // puts the state at 2 s.
                float elapsed = (Time.time - a.startedAt) * a.speed;
                while (a.currentState == state && a.eventsSent < due.Count && due[a.eventsSent].time <= elapsed)
                {
                    ClipEvent e = due[a.eventsSent++];
                    // An event that no script receives is dropped silently, where Unity logs an
                    // error.
                    a.gameObject.SendMessage(e.function, e.argument, SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            float length;
            if (!clipLengths.TryGetValue(currentState, out length)) length = defaultLength;
            float elapsed = (Time.time - startedAt) * speed;
            return new AnimatorStateInfo { stateName = currentState, length = length };
        }

    }

    public partial class Texture : Object
    {
        public int width, height;
    }

    public enum TextureFormat { ARGB32 = 5, RGBA32 = 4 }

    public partial class Texture2D : Texture
    {
        Color[] pixels;
        public Texture2D(int width, int height) { Resize(width, height); }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) { Resize(width, height); }
        internal void Resize(int w, int h) { width = w; height = h; pixels = new Color[w * h]; }
        public Color[] GetPixels(int x, int y, int w, int h)
        {
            var block = new Color[w * h];
            for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) block[j * w + i] = pixels[(y + j) * width + x + i];
            return block;
        }
        /// <summary>
        /// Points outside the texture are ignored; Unity clamps or wraps them by the wrap mode.
        /// </summary>
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
        public void Apply() { }
    }

    public partial class Sprite : Object { }

    public partial class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public Color color = Color.white;
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0; }
    }

    public partial struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 extents { get { return size / 2; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }
        public bool Contains(Vector3 p)
        {
            // z is not tested, unlike Unity's Bounds.Contains.
            return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y;
        }
    }

    public partial class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
        public int sortingOrder;
        public int sortingLayerID;
    }

    public partial class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public partial class MeshRenderer : Renderer { }

    public partial class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public partial class GUIText : Behaviour
    {
        public Material material = new Material();
        public string text = "";
        public Color color = Color.white;
    }

    public partial class AudioClip : Object
    {
    }

    public partial class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true once set; nothing ends the sound when the clip would.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void PlayOneShot(AudioClip clip) { }
    }

    public partial class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    /// <summary>A 2D collider's bounds are its size around its object's position.</summary>
    public abstract partial class Collider2D : Behaviour
    {
        public Vector2 offset;
        internal abstract Vector2 Extents { get; }
        public Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector2 e = Extents;
                // Rotation is ignored, whereas Unity's bounds enclose the rotated shape.
                return new Bounds(transform.position + (Vector3)offset, new Vector3(2 * e.x * Mathf.Abs(scale.x), 2 * e.y * Mathf.Abs(scale.y), 0));
            }
        }
        public bool OverlapPoint(Vector2 point) { return enabled && gameObject.activeInHierarchy && bounds.Contains(point); }
    }

    public partial class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 Extents { get { return size / 2; } }
    }

    public partial struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    /// <summary>A box (centre and size in the object's space; rotation is ignored).</summary>
    public partial class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    /// <summary>Rays hit the nearest active box collider they cross within the distance.</summary>
    public static partial class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit, float distance)
        {
            hit = new RaycastHit();
            foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
            {
                Vector3 scale = box.transform.lossyScale, c = box.transform.position + Vector3.Scale(box.center, scale);
                float near = 0, far = distance;
                for (int i = 0; i < 3; i++)
                {
                    // The direction is not normalized, so the distance counts lengths of it rather
                    // than world units as in Unity.
                    float o = ray.origin[i] - c[i], d = ray.direction[i], e = Mathf.Abs(box.size[i] * scale[i]) / 2;
                    if (d == 0 && Mathf.Abs(o) > e) far = -1;
                    if (d == 0) continue;
                    // near starts at 0, so a ray that starts inside a box hits it at distance 0;
                    // Unity misses colliders that hold the ray's origin.
                    near = Mathf.Max(near, Mathf.Min((-e - o) / d, (e - o) / d));
                    far = Mathf.Min(far, Mathf.Max((-e - o) / d, (e - o) / d));
                }
                if (near > far) continue;
                distance = near;
                hit = new RaycastHit { collider = box };
            }
            return hit.collider != null;
        }
    }

    public partial struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    /// <summary>Rays hit the colliders whose bounds hold their origin (a tap on a 2D scene).</summary>
    public static partial class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            // The direction is ignored: only colliders at the origin count, where Unity casts
            // along the direction.
            return new RaycastHit2D { collider = OverlapPoint(origin), point = origin };
        }
        public static Collider2D OverlapPoint(Vector2 point)
        {
            return Object.FindObjectsOfType<Collider2D>().Where(c => c.OverlapPoint(point))
                .OrderBy(c => c.transform.position.z).FirstOrDefault();
        }
    }
}
