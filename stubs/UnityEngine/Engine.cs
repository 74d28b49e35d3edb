// Stand-in for the Unity engine (not Unity): time, input, 2D physics, camera, sound, animation,
// sprites, prefs, resources and the device, as far as the game's scripts call them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time;
        public static float deltaTime;
        public static float timeScale = 1f;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended }
    public enum KeyCode { None, Escape }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static Touch? touch;
        static bool mouseDown;
        static KeyCode keyDown;

        public static int touchCount => touch == null ? 0 : 1;
        /// <summary>
        /// The index is ignored and the one stored touch is returned, unlike Unity, which tracks
        /// several fingers; with no touch, reading Value on the empty nullable throws
        /// InvalidOperationException.
        /// </summary>
        public static Touch GetTouch(int index) => touch.Value;
        /// <summary>
        /// Only the left button, number 0, ever reports a press, unlike Unity, which reports the
        /// other mouse buttons too.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => mouseDown && button == 0;
        public static bool GetKeyDown(KeyCode key) => keyDown == key;

        // The host's part: one finger, a mouse click and a key, each seen for the next frame.
        public static void SetTouch(float x, float y, TouchPhase phase) =>
            touch = new Touch { fingerId = 0, position = new Vector2(x, y), phase = phase };
        public static void Click() => mouseDown = true;
        public static void PressKey(KeyCode key) => keyDown = key;
        internal static void Reset() { touch = null; mouseDown = false; keyDown = KeyCode.None; }

        internal static void EndFrame()
        {
            mouseDown = false;
            keyDown = KeyCode.None;
            if (touch is Touch t)
                touch = t.phase == TouchPhase.Ended ? (Touch?)null : new Touch { fingerId = 0, position = t.position, phase = TouchPhase.Stationary };
        }
    }

    public static class Physics
    {
        // No 3D colliders exist: a ray hits the plane z = 0.
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = new RaycastHit();
            if (ray.direction.z == 0) return false;
            float t = -ray.origin.z / ray.direction.z;
            if (t < 0) return false;
            hit.point = ray.origin + ray.direction * t;
            return true;
        }
    }

    public static class Physics2D
    {
        internal static void Simulate(float step)
        {
            List<GameObject> active = Host.ActiveObjects().ToList();
            // Bodies move only by their own velocity, with no gravity, drag or collision response,
            // unlike Unity's Rigidbody2D, which by default falls under gravity and is pushed apart
            // by colliders.
            foreach (Rigidbody2D rb in active.SelectMany(g => g.components.OfType<Rigidbody2D>()).ToList())
                rb.position = rb.position + rb.velocity * step;
            List<Collider2D> cols = active.SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    Rigidbody2D ra = a.GetComponentInParent<Rigidbody2D>(), rbb = b.GetComponentInParent<Rigidbody2D>();
                    if ((ra == null && rbb == null) || ReferenceEquals(ra, rbb) || !a.Overlaps(b)) continue;
                    now.Add((a, b));
                    if (Host.overlaps.Contains((a, b))) continue;
                    // Only OnTriggerEnter2D is sent, for any pair that starts to overlap, unlike
                    // Unity, which also sends stay and exit messages and sends collision messages
                    // for colliders that are not triggers.
                    foreach (MonoBehaviour m in a.gameObject.components.OfType<MonoBehaviour>().ToList())
                        if (m.isActiveAndEnabled) Host.Call(m, "OnTriggerEnter2D", b);
                    foreach (MonoBehaviour m in b.gameObject.components.OfType<MonoBehaviour>().ToList())
                        if (m.isActiveAndEnabled) Host.Call(m, "OnTriggerEnter2D", a);
                }
            Host.overlaps = now;
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }
    }

    public class Collider2D : Behaviour
    {
        internal virtual Vector2 WorldSize => Vector2.zero;

        // Axis-aligned boxes; the world size takes the scale of every parent.
        internal bool Overlaps(Collider2D o)
        {
            Vector3 d = transform.position - o.transform.position; Vector2 s = (WorldSize + o.WorldSize) * 0.5f;
            return Math.Abs(d.x) < s.x && Math.Abs(d.y) < s.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 WorldSize
        {
            get { Vector3 l = transform.lossyScale; return new Vector2(Math.Abs(size.x * l.x), Math.Abs(size.y * l.y)); }
        }
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor;
        public float orthographicSize = 5f;

        public static Camera main =>
            GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        // The screen maps onto the camera's view; the ray looks along +z.
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float halfH = orthographicSize, halfW = halfH * Screen.width / Screen.height;
            Vector3 p = transform.position;
            return new Ray(new Vector3(p.x + (pos.x / Screen.width * 2 - 1) * halfW, p.y + (pos.y / Screen.height * 2 - 1) * halfH, p.z),
                new Vector3(0, 0, 1));
        }
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        Dictionary<string, bool> bools = new Dictionary<string, bool>();

        internal override void OnCloned() { bools = new Dictionary<string, bool>(); }

        /// <summary>
        /// The trigger is only logged, unlike Unity, which sets a parameter that the animation
        /// controller reads.
        /// </summary>
        public void SetTrigger(string name) => Host.Log($"animation {gameObject.name}: {name}");

        public void SetBool(string name, bool value)
        {
            if (bools.TryGetValue(name, out bool old) && old == value) return;
            bools[name] = value;
            Host.Log($"animation {gameObject.name}: {name} = {value.ToString().ToLower()}");
        }
    }

    public class AudioClip : Object
    {
        public float length = 1f;
        public AudioClip(string name, float length = 1f) { this.name = name; this.length = length; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        float endsAt = -1;

        public bool isPlaying => endsAt > Host.RealTime;

        public void Play()
        {
            if (clip == null) return;
            endsAt = loop ? float.MaxValue : Host.RealTime + clip.length;
            Heard(clip, volume);
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot == null) return;
            endsAt = Math.Max(endsAt, Host.RealTime + oneShot.length);
            Heard(oneShot, volume);
        }

        public void Stop()
        {
            if (isPlaying) Host.Log($"sound stopped: {clip?.name} on {gameObject.name}");
            endsAt = -1;
        }

        void Heard(AudioClip c, float v) =>
            Host.Log($"sound: {c.name} on {gameObject.name}" + (v <= 0 ? " (muted)" : $" volume {v:0.00}"));
    }

    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Sprite : Object { }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
    }

    public static class Screen
    {
        public static int width = 1080, height = 1920;
    }

    public enum TextAnchor { UpperLeft }

    public class GUIStyleState { public Color textColor; }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        /// <summary>
        /// Only the text is recorded, and the position and style are ignored, unlike Unity, which
        /// draws the label on screen.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) => Host.guiLabels.Add(text);
    }

    public enum RuntimePlatform { Android }
    public enum SystemLanguage { English, Korean }

    public static class Application
    {
        public static int targetFrameRate;
        /// <summary>
        /// This is always Android in this stub, unlike Unity, which reports the platform the player
        /// runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        /// <summary>
        /// The language is read from the LANG environment variable and can only be English or
        /// Korean, unlike Unity, which asks the operating system and knows many languages.
        /// </summary>
        public static SystemLanguage systemLanguage =
            (Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("ko") ? SystemLanguage.Korean : SystemLanguage.English;
        public static void OpenURL(string url) => Host.Log("open URL: " + url);
        public static void Quit()
        {
            Host.Log("quit");
            Host.QuitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Log("log: " + message);
        public static void LogError(object message) => Host.Log("error: " + message);
    }

    public static class Handheld
    {
        public static void Vibrate() => Host.Log("vibrate");
    }

    // Kept in a file, so that settings and progress survive a restart.
    public static class PlayerPrefs
    {
        public static string FilePath = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-standin", "playerprefs.txt");
        static Dictionary<string, int> values;

        static Dictionary<string, int> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, int>();
                if (File.Exists(FilePath))
                    foreach (string[] kv in File.ReadAllLines(FilePath).Select(l => l.Split('=')).Where(kv => kv.Length == 2))
                        values[kv[0]] = int.Parse(kv[1]);
                return values;
            }
        }

        internal static void Reload() { values = null; }
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value;

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllLines(FilePath, Values.Select(kv => kv.Key + "=" + kv.Value));
        }
    }

    // Finds the placeholder files under Resources/ beside the program, by path without extension.
    public static class Resources
    {
        /// <summary>
        /// When any file matches, this returns a new empty object that has only its name set to the
        /// path, unlike Unity, which loads the asset's content.
        /// </summary>
        public static T Load<T>(string path) where T : Object, new()
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(full), file = Path.GetFileName(full);
            if (!Directory.Exists(dir) || !Directory.EnumerateFiles(dir, file + ".*").Any()) return null;
            return new T { name = path };
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Host.LoadScene(sceneName);
        public static void LoadScene(int sceneBuildIndex) => Host.LoadScene(Host.SceneAt(sceneBuildIndex));
    }
}
