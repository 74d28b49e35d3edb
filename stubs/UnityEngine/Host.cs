// Stand-in for the Unity engine (not Unity): the host's part. Builds scenes, steps frames at 60 a
// second with fixed steps and 2D triggers, runs life-cycle messages, coroutines and invokes, takes
// input from the start program and prints what a player would see or hear as events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameTime = 1f / 60f, FixedTime = 0.02f;
        internal static List<GameObject> roots = new List<GameObject>();
        internal static HashSet<GameObject> kept = new HashSet<GameObject>();
        internal static List<(Object obj, float due)> destroyQueue = new List<(Object, float)>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<(MonoBehaviour owner, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static bool building;
        internal static int frame;
        internal static float fixedAccumulator;
        internal static HashSet<(Collider2D, Collider2D)> overlaps = new HashSet<(Collider2D, Collider2D)>();
        internal static List<string> guiLabels = new List<string>();
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static string pendingScene;

        public static float RealTime => frame * FrameTime;
        public static readonly List<string> Events = new List<string>();
        public static bool Echo = true;
        public static bool QuitRequested;
        public static string SceneName { get; private set; }

        public static void Log(string text)
        {
            string line = $"[{RealTime,7:0.00}] {text}";
            Events.Add(line);
            if (Echo) Console.WriteLine(line);
        }

        public static void AddScene(string name, Action build) => scenes.Add((name, build));
        public static string SceneAt(int index) => scenes[index].name;

        // Forgets every object and all engine state, as a fresh start of the program.
        public static void Reset()
        {
            foreach (GameObject go in roots.ToList()) Kill(go);
            roots.Clear(); kept.Clear(); destroyQueue.Clear(); coroutines.Clear(); invokes.Clear(); overlaps.Clear();
            scenes.Clear(); Events.Clear(); pendingScene = null; frame = 0; fixedAccumulator = 0; QuitRequested = false;
            Time.time = 0; Time.timeScale = 1; Input.Reset(); PlayerPrefs.Reload();
        }

        public static void LoadScene(string name) => pendingScene = name;

        // Takes an object out of the scene, so that it serves as a prefab for Instantiate.
        public static GameObject Prefab(GameObject go)
        {
            roots.Remove(go);
            return go;
        }

        public static void Start(string name)
        {
            var scene = scenes.FirstOrDefault(s => s.name == name);
            if (scene.build == null) throw new ArgumentException("no scene " + name);
            foreach (GameObject go in roots.ToList())
                if (!kept.Contains(go)) Kill(go);
            SceneName = name;
            Log("scene loaded: " + name);
            building = true;
            try { scene.build(); } finally { building = false; }
            foreach (GameObject go in roots.ToList())
                if (go.activeSelf) Activate(go);
        }

        // Awake (once) and OnEnable for every behaviour that has just become active.
        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (go.destroyed || !go.activeInHierarchy) return;
                if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
                if (b.enabled && !b.onEnabled && go.activeInHierarchy) { b.onEnabled = true; Call(b, "OnEnable"); }
            }
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) Activate(child.gameObject);
        }

        // Deactivation stops the coroutines of the behaviours that are no longer active.
        internal static void Deactivate(GameObject go)
        {
            // This only clears the flag, so OnDisable is never sent, unlike Unity, which calls it
            // on each enabled behaviour of an object that is deactivated.
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>()) b.onEnabled = false;
            coroutines.RemoveAll(c => ReferenceEquals(c.owner.gameObject, go));
            foreach (Transform child in go.transform.children.ToList()) Deactivate(child.gameObject);
        }

        static void Kill(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToList()) Kill(child.gameObject);
            // No OnDisable or OnDestroy message is sent here, unlike Unity, which calls both on
            // the behaviours of an object as it is destroyed.
            foreach (Component c in go.components) c.destroyed = true;
            go.destroyed = true;
            coroutines.RemoveAll(c => ReferenceEquals(c.owner.gameObject, go));
            invokes.RemoveAll(i => ReferenceEquals(i.owner.gameObject, go));
            kept.Remove(go);
            if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform); else roots.Remove(go);
        }

        internal static IEnumerable<GameObject> ActiveObjects()
        {
            var stack = new Stack<GameObject>(roots.Where(r => r.activeSelf).Reverse());
            while (stack.Count > 0)
            {
                GameObject go = stack.Pop();
                yield return go;
                for (int i = go.transform.children.Count - 1; i >= 0; i--)
                    if (go.transform.children[i].gameObject.activeSelf) stack.Push(go.transform.children[i].gameObject);
            }
        }

        static List<MonoBehaviour> Behaviours() =>
            ActiveObjects().SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static object Call(MonoBehaviour b, string method, params object[] args)
        {
            var key = (b.GetType(), method);
            if (!methods.TryGetValue(key, out MethodInfo m))
                methods[key] = m = b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
            if (m == null) return null;
            try { return m.Invoke(b, args); }
            catch (TargetInvocationException e)
            {
                // As in Unity, an exception in a script is logged and the frame goes on.
                Log($"exception in {b.GetType().Name}.{method}: {e.InnerException.GetType().Name}: {e.InnerException.Message}");
                return null;
            }
        }

        // Runs a coroutine to its next yield.
        internal static void Step(Coroutine c)
        {
            if (c.done) return;
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e)
            {
                Log($"exception in coroutine of {c.owner.GetType().Name}: {e.GetType().Name}: {e.Message}");
                more = false;
            }
            if (!more) { c.done = true; coroutines.Remove(c); return; }
            object y = c.routine.Current;
            c.waitFor = y;
            c.resumeFrame = frame + 1;
            if (y is WaitForSeconds w) c.resumeTime = Time.time + w.seconds;
            else if (y is IEnumerator nested) c.waitFor = c.owner.StartCoroutine(nested);
        }

        static bool Ready(Coroutine c)
        {
            if (frame < c.resumeFrame) return false;
            switch (c.waitFor)
            {
                case WaitForSeconds _: return Time.time >= c.resumeTime;
                case WaitUntil u: return u.predicate();
                case Coroutine nested: return nested.done;
                default: return true;
            }
        }

        public static void Frame()
        {
            frame++;
            float dt = FrameTime * Time.timeScale;
            Time.deltaTime = dt;
            foreach (MonoBehaviour b in Behaviours())
                if (!b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    if (Call(b, "Start") is IEnumerator routine) b.StartCoroutine(routine);
                }
            fixedAccumulator += dt;
            while (fixedAccumulator >= FixedTime - 1e-6f)
            {
                fixedAccumulator -= FixedTime;
                // Time.deltaTime keeps the frame's value while FixedUpdate runs, unlike Unity,
                // which returns the fixed step there.
                foreach (MonoBehaviour b in Behaviours())
                    if (b.started && b.isActiveAndEnabled) Call(b, "FixedUpdate");
                Physics2D.Simulate(FixedTime);
            }
            Time.time += dt;
            foreach (MonoBehaviour b in Behaviours())
                if (b.started && b.isActiveAndEnabled) Call(b, "Update");
            // Invokes that fall due run after every Update and before the coroutines resume, and
            // an invoke whose owner was destroyed in the meantime is dropped without being called.
            foreach (var i in invokes.Where(i => i.due <= Time.time).ToList())
            {
                if (!invokes.Remove(i) || i.owner.destroyed) continue;
                Call(i.owner, i.method);
            }
            foreach (Coroutine c in coroutines.ToList())
                if (!c.done && coroutines.Contains(c) && Ready(c)) Step(c);
            guiLabels.Clear();
            // OnGUI runs once a frame, unlike Unity, which calls it at least twice a frame, once
            // for layout and once for repaint.
            foreach (MonoBehaviour b in Behaviours())
                if (b.started && b.isActiveAndEnabled) Call(b, "OnGUI");
            Input.EndFrame();
            foreach (var d in destroyQueue.Where(d => d.due <= Time.time).ToList())
            {
                destroyQueue.Remove(d);
                if (d.obj.destroyed) continue;
                // Destroying an object sends no message to its scripts; this only marks it and its
                // children as destroyed and drops their coroutines and invokes.
                if (d.obj is GameObject go) Kill(go);
                else if (d.obj is Component c) { c.destroyed = true; c.gameObject.components.Remove(c); coroutines.RemoveAll(k => ReferenceEquals(k.owner, c)); }
            }
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                Start(name);
            }
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        // Prints the active objects under the named one (all of them without a name).
        public static void Show(string name = null)
        {
            GameObject top = name == null ? null : GameObject.Find(name);
            if (name != null && top == null) { Console.WriteLine($"no active object named {name}"); return; }
            foreach (GameObject go in top == null ? roots.Where(r => r.activeSelf).ToList() : new List<GameObject> { top })
                ShowTree(go, 0);
            if (top == null) foreach (string label in guiLabels) Console.WriteLine("GUI: " + label);
        }

        // The colour the game set, where it is not the opaque white a graphic starts with.
        static string Colour(Color c) => c.r == 1 && c.g == 1 && c.b == 1 && c.a == 1 ? "" : " color=" + c;

        static void ShowTree(GameObject go, int depth)
        {
            string line = new string(' ', depth * 2) + go.name + " " + go.transform.position;
            foreach (Component c in go.components)
            {
                if (c is UI.Text t && t.enabled) line += $" text=\"{t.text.Replace("\n", "\\n")}\"";
                if (c is UI.Image i && i.sprite != null) line += " sprite=" + i.sprite.name;
                if (c is SpriteRenderer s && s.sprite != null) line += " sprite=" + s.sprite.name;
                if (c is UI.RawImage r && r.texture != null) line += " texture=" + r.texture.name;
                if (c is UI.Graphic g) line += Colour(g.color);
                if (c is SpriteRenderer sr) line += Colour(sr.color);
                if (c is Camera cam) line += " background=" + cam.backgroundColor;
            }
            Console.WriteLine(line);
            foreach (Transform child in go.transform.children)
                if (child.gameObject.activeSelf) ShowTree(child.gameObject, depth + 1);
        }
    }
}
