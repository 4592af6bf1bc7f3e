// Stand-in for the Unity engine (UnityEngine): assets (Sprite, Texture2D, Material, ...) and built-in components as plain state holders; Input (what the host's taps press), Physics2D (raycasts against the 2D colliders' outlines).
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Texture : Object
    {
        internal int w = 1, h = 1;
        internal Texture() { }
        public virtual int width { get => w; set => w = value; }
        public virtual int height { get => h; set => h = value; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;
        internal Texture2D() { }
        public Texture2D(int width, int height) { w = Math.Max(width, 0); h = Math.Max(height, 0); }
        Color[] Pixels => pixels ??= new Color[w * h];
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var res = new Color[Math.Max(0, blockWidth) * Math.Max(0, blockHeight)];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    if (x + i < w && y + j < h && x + i >= 0 && y + j >= 0) res[j * blockWidth + i] = Pixels[(y + j) * w + x + i];
            return res;
        }
        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != w * h) throw new ArgumentException("Array size must be at least width*height");
            pixels = (Color[])colors.Clone();
        }
        /// <summary>
        /// Apply does nothing in this stub, unlike Unity, which uploads the changed pixels to the
        /// GPU.
        /// </summary>
        public void Apply() { }
        internal override Object CloneAsset() { var c = (Texture2D)base.CloneAsset(); c.pixels = (Color[])pixels?.Clone(); return c; }
    }

    public sealed class Sprite : Object
    {
        Texture2D tex;
        Rect r;
        Vector2 pivot;
        internal Sprite() { tex = new Texture2D(1, 1); r = new Rect(0, 0, 1, 1); pivot = new Vector2(0.5f, 0.5f); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
            => new Sprite { tex = texture, r = rect, pivot = pivot, objName = texture != null ? texture.name : "" };
        public Texture2D texture => tex;
        public Rect rect => r;
        public Rect textureRect => r;
        public Bounds bounds => new Bounds(new Vector3((0.5f - pivot.x) * r.width / 100f, (0.5f - pivot.y) * r.height / 100f, 0), new Vector3(r.width / 100f, r.height / 100f, 0));
    }

    public sealed class Shader : Object { internal Shader() { } }

    public class Material : Object
    {
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>(), scales = new Dictionary<string, Vector2>();
        internal Material() { }
        /// <summary>
        /// The shader argument is ignored in this stub, unlike Unity, which builds the material on
        /// that shader.
        /// </summary>
        public Material(Shader shader) { }
        /// <summary>
        /// Only the name and color are copied in this stub, unlike Unity, which copies every
        /// property of the source. Texture offsets and scales set on the source therefore start
        /// empty here.
        /// </summary>
        public Material(Material source) { objName = source.name; color = source.color; }
        public Color color { get; set; } = Color.white;
        public Vector2 GetTextureOffset(string propertyName) => offsets.TryGetValue(propertyName, out var v) ? v : Vector2.zero;
        public void SetTextureOffset(string propertyName, Vector2 offset) => offsets[propertyName] = offset;
        public void SetTextureScale(string propertyName, Vector2 scale) => scales[propertyName] = scale;
    }

    public sealed class Font : Object
    {
        public Font() { }
        public Font(string name) { objName = name; }
        public string[] fontNames { get; set; } = new string[0];
    }

    public sealed class AudioClip : Object
    {
        internal AudioClip() { }
        /// <summary>
        /// Always 0 in this stub, unlike Unity, which gives the clip's length in seconds.
        /// </summary>
        public float length => 0f;
    }

    public class TextAsset : Object
    {
        internal byte[] data = new byte[0];
        public TextAsset() { }
        public string text
        {
            get
            {
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return System.Text.Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }
        public byte[] bytes => data;
        public override string ToString() => text;
    }

    public sealed class Mesh : Object
    {
        public Mesh() { }
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];
    }

    public class Renderer : Component
    {
        Material[] mats = { new Material() };
        public bool enabled { get; set; } = true;
        public bool castShadows { get; set; } = true;
        public bool receiveShadows { get; set; } = true;
        /// <summary>
        /// The getter hands back the shared instance in this stub. Unity, on first access, replaces
        /// it with a copy owned by this renderer.
        /// </summary>
        public Material material { get => mats.Length > 0 ? mats[0] : null; set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; } }
        public Material[] materials { get => (Material[])mats.Clone(); set => mats = value ?? new Material[0]; }
    }
    public class MeshRenderer : Renderer { }
    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }
    public sealed class MeshFilter : Component
    {
        Mesh m;
        public Mesh mesh { get => m ??= new Mesh(); set => m = value; }
    }

    public class Collider : Component { public bool enabled { get; set; } = true; }
    public sealed class BoxCollider : Collider { }
    // A 2D collider is its outline in world points (the stand-in's transforms only move), for Physics2D.Raycast.
    public class Collider2D : Behaviour { internal virtual Vector2[] Outline() => new Vector2[0]; }
    public sealed class PolygonCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = new Vector2[0];
        internal override Vector2[] Outline() => Array.ConvertAll(points, p => p + (Vector2)transform.position);
    }
    // A prefab sets its box in the editor ("fields": {"size": "w,h", "offset": "x,y"}).
    public sealed class BoxCollider2D : Collider2D
    {
        internal Vector2 size = Vector2.one, offset;
        internal override Vector2[] Outline()
        {
            Vector2 c = (Vector2)transform.position + offset, e = size * 0.5f;
            return new[] { c - e, new Vector2(c.x + e.x, c.y - e.y), c + e, new Vector2(c.x - e.x, c.y + e.y) };
        }
    }

    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        internal readonly HashSet<string> triggers = new HashSet<string>();
        internal string state;
        public float speed { get; set; } = 1f;
        public bool GetBool(string name) => bools.TryGetValue(name, out var b) && b;
        public void SetBool(string name, bool value) => bools[name] = value;
        public void SetTrigger(string name) => triggers.Add(name);
        /// <summary>
        /// Only the state name is recorded in this stub. The layer and normalizedTime are ignored,
        /// unlike Unity, which plays from that time on that layer.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => state = stateName;
    }

    public sealed class AudioSource : Behaviour
    {
        bool playing;
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        // Placeholder clips last 0 s: one that does not loop has ended as soon as it starts.
        public bool isPlaying => playing && (loop || clip?.length > 0);
        public void Play() => playing = clip != null;
        /// <summary>
        /// The delay is ignored in this stub, unlike Unity, which starts playback after it.
        /// </summary>
        public void Play(ulong delay) => Play();
        /// <summary>
        /// Does nothing in this stub, unlike Unity, which plays the clip once over whatever is
        /// already playing.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
        public void Stop() => playing = false;
    }
    public sealed class AudioListener : Behaviour { }

    public sealed class GUIText : Behaviour { public string text { get; set; } = ""; }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float orthographicSize { get; set; } = 5f;
        /// <summary>
        /// Unity returns null when no enabled camera is tagged MainCamera. This stub falls back to
        /// the first active, enabled camera it finds.
        /// </summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (var c in Engine.FindAll<Camera>())
                {
                    if (!c.isActiveAndEnabled) continue;
                    if (c.CompareTag("MainCamera")) return c;
                    first ??= c;
                }
                return first;
            }
        }
        /// <summary>
        /// Both conversions return their input unchanged in this stub, unlike Unity, which maps
        /// through the camera's position and projection.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
        public Vector3 WorldToScreenPoint(Vector3 position) => position;
    }

    public struct RaycastHit2D
    {
        internal RaycastHit2D(Vector2 point, Collider2D collider) { this.point = point; this.collider = collider; }
        public Vector2 point { get; }
        public Collider2D collider { get; }
        public Transform transform => collider?.transform;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        // The nearest active collider along the ray (one that holds the origin is hit there, at
        // distance 0); of equal ones the topmost, nearest the camera (least z). A zero direction
        // asks only what lies under the origin.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            RaycastHit2D best = default;
            float bestDistance = float.MaxValue, bestZ = 0f;
            // Every enabled 2D collider is tested regardless of its layer in this stub, unlike
            // Unity, whose default raycast skips the "Ignore Raycast" layer.
            foreach (var c in Engine.FindAll<Collider2D>())
            {
                if (!c.isEnabled) continue;
                Vector2[] o = c.Outline();
                float d = Holds(o, origin) ? 0f : direction == Vector2.zero ? float.MaxValue : Along(o, origin, direction / direction.magnitude);
                float z = c.transform.position.z;
                if (d < bestDistance || d == bestDistance && d < float.MaxValue && z < bestZ)
                {
                    best = new RaycastHit2D(origin + direction * (direction == Vector2.zero ? 0f : d / direction.magnitude), c);
                    bestDistance = d;
                    bestZ = z;
                }
            }
            return best;
        }

        static float Cross(Vector2 a, Vector2 b) => a.x * b.y - a.y * b.x;

        // Even-odd rule; a point on a bottom or left edge counts as inside.
        static bool Holds(Vector2[] o, Vector2 p)
        {
            bool inside = false;
            for (int i = 0, j = o.Length - 1; i < o.Length; j = i++)
                if ((o[i].y > p.y) != (o[j].y > p.y) && p.x < (o[j].x - o[i].x) * (p.y - o[i].y) / (o[j].y - o[i].y) + o[i].x) inside = !inside;
            return inside;
        }

        // The distance along a unit direction to the outline's nearest edge, or float.MaxValue.
        static float Along(Vector2[] o, Vector2 origin, Vector2 dir)
        {
            float best = float.MaxValue;
            for (int i = 0, j = o.Length - 1; i < o.Length; j = i++)
            {
                Vector2 e = o[i] - o[j], w = o[j] - origin;
                float den = Cross(dir, e);
                if (Math.Abs(den) < 1e-6f) continue;
                float t = Cross(w, e) / den, s = Cross(w, dir) / den;
                if (t >= 0f && s >= 0f && s <= 1f && t < best) best = t;
            }
            return best;
        }
    }

    public struct LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>
            { ["Default"] = 0, ["TransparentFX"] = 1, ["Ignore Raycast"] = 2, ["Water"] = 4, ["UI"] = 5, ["Tutorial"] = 16 };
        // The project's layers: the battle's enemies are on 10, the tutorial's guided one on "Tutorial", 16
        // (EventListener's immovable layer); other names its tag manager would define get the free user
        // layers 8..31 as first asked for.
        public static int NameToLayer(string layerName)
        {
            // Unity returns -1 for any name the project does not define. Here an unknown name is
            // handed a layer: the first new name gets 8, the next 9, and the one after that 11,
            // since 10 is skipped.
            if (string.IsNullOrEmpty(layerName)) return -1;
            lock (layers)
            {
                if (layers.TryGetValue(layerName, out var l)) return l;
                int n = 8;
                while (n == 10 || layers.ContainsValue(n)) n++;
                return n > 31 ? -1 : layers[layerName] = n;
            }
        }
    }

    public enum TouchPhase { Began = 0, Moved = 1, Ended = 3 }
    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
    }

    public enum KeyCode { Escape = 27, Space = 32, Keypad1 = 257, Keypad2 = 258, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276 }

    public static class Input
    {
        // What the host's taps press (Runner.Tap): one frame's key down and touch each, in turn. A touch
        // is mouse button 0 too, as Unity's player makes of a touch; a key stays held until the next tap.
        internal sealed class State { public KeyCode? down; public Touch? touch; }
        internal static readonly Queue<State> queued = new Queue<State>();
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static State now = new State();
        static Vector3 mouse;

        internal static void NextFrame()
        {
            now = queued.Count > 0 ? queued.Dequeue() : new State();
            if (now.touch.HasValue) mouse = now.touch.Value.position;
        }

        internal static void Reset()
        {
            queued.Clear(); held.Clear(); now = new State(); mouse = Vector3.zero;
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => now.down == key;
        public static bool GetMouseButtonDown(int button) => button == 0 && now.touch?.phase == TouchPhase.Began;
        public static bool GetMouseButtonUp(int button) => button == 0 && now.touch?.phase == TouchPhase.Ended;
        public static int touchCount => now.touch.HasValue ? 1 : 0;
        public static Touch GetTouch(int index) => index == 0 && now.touch.HasValue ? now.touch.Value : throw new ArgumentException("Index out of bounds.");
        public static Vector3 mousePosition => mouse;
    }
}
