// Stand-in for the Unity engine (not Unity): objects, the object tree, components and MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class SerializeField : Attribute { }

    public enum Space { World }

    public class Object
    {
        public string name;
        internal bool destroyed;

        // Unity's null rule: a destroyed object equals null.
        public static bool operator ==(Object a, Object b)
        {
            bool an = ReferenceEquals(a, null) || a.destroyed, bn = ReferenceEquals(b, null) || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override string ToString() => name;

        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj != null) Host.destroyQueue.Add((obj, Time.time + t));
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null) Host.kept.Add(go.transform.root.gameObject);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T clone = Instantiate(original);
            ((GameObject)(Object)clone).transform.position = position;
            return clone;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            // The original is cast to GameObject, so passing a component throws
            // InvalidCastException in this stub. Unity instead clones the component's object and
            // returns the copied component.
            GameObject go = GameObject.Clone((GameObject)(Object)original, null);
            if (!Host.building && go.activeSelf) Host.Activate(go);
            return (T)(Object)go;
        }

        internal Object CloneRaw() => (Object)MemberwiseClone();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal bool active = true;
        internal List<Component> components = new List<Component>();
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Host.roots.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (Host.building || was == activeInHierarchy) return;
            if (value) Host.Activate(this); else Host.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>
        /// This stub matches the exact name only, so a path with slashes finds nothing, while Unity
        /// walks such a path down the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Host.ActiveObjects().FirstOrDefault(g => g.name == name);
        public static GameObject FindGameObjectWithTag(string tag) => Host.ActiveObjects().FirstOrDefault(g => g.tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Host.ActiveObjects().Where(g => g.tag == tag).ToArray();

        internal static GameObject Clone(GameObject src, Transform parent)
        {
            GameObject go = new GameObject(parent == null ? src.name + "(Clone)" : src.name);
            go.tag = src.tag;
            go.active = src.active;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localScale = src.transform.localScale;
            if (parent != null) go.transform.SetParentLocal(parent);
            foreach (Component c in src.components.Skip(1))
            {
                // This is a shallow copy: a cloned component's fields still point at the source's
                // objects. Unity instead redirects references to objects inside the cloned
                // hierarchy to their copies.
                Component copy = (Component)c.CloneRaw();
                copy.gameObject = go;
                copy.OnCloned();
                go.components.Add(copy);
            }
            foreach (Transform child in src.transform.children) Clone(child.gameObject, go.transform);
            return go;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public new string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parentT)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }
        internal virtual void OnCloned() { }
        public override string ToString() => name;
    }

    public class Transform : Component
    {
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);
        public Transform root => parentT == null ? this : parentT.root;

        public Vector3 position
        {
            // Rotation is ignored here, unlike Unity, where a parent's rotation also turns the
            // child's local offset.
            get => parentT == null ? localPosition : parentT.position + Vector3.Scale(parentT.lossyScale, localPosition);
            set
            {
                if (parentT == null) { localPosition = value; return; }
                Vector3 s = parentT.lossyScale, d = value - parentT.position;
                localPosition = new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
            }
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        // Setting the parent keeps the world position, as in Unity.
        public Transform parent
        {
            get => parentT;
            set { Vector3 p = position; SetParentLocal(value); position = p; }
        }

        internal void SetParentLocal(Transform p)
        {
            if (parentT != null) parentT.children.Remove(this); else Host.roots.Remove(gameObject);
            parentT = p;
            if (p != null) p.children.Add(this); else Host.roots.Add(gameObject);
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Transform FindChild(string name) => children.FirstOrDefault(c => c.name == name);
        public void Translate(Vector3 translation, Space relativeTo) { position = position + translation; }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy && !destroyed;
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitUntil : YieldInstruction
    {
        internal Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal int resumeFrame;
        internal float resumeTime;
        internal object waitFor;
        internal string methodName;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onEnabled;

        internal override void OnCloned() { awoken = started = onEnabled = false; }

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => StartCoroutine(routine, null);

        // Started by name, with at most one argument, as in Unity.
        public Coroutine StartCoroutine(string methodName, object value) =>
            StartCoroutine((IEnumerator)Host.Call(this, methodName, value), methodName);

        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            Coroutine c = new Coroutine { owner = this, routine = routine, methodName = methodName };
            Host.coroutines.Add(c);
            Host.Step(c);
            return c;
        }

        // As in Unity, this stops only the coroutines that were started by that name.
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in Host.coroutines.Where(c => ReferenceEquals(c.owner, this) && c.methodName == methodName).ToList()) StopCoroutine(c);
        }

        public void StopCoroutine(Coroutine c)
        {
            c.done = true;
            Host.coroutines.Remove(c);
        }

        public void Invoke(string methodName, float time) => Host.invokes.Add((this, methodName, Time.time + time));
        public bool IsInvoking(string methodName) => Host.invokes.Any(i => i.owner == this && i.method == methodName);
        public void CancelInvoke(string methodName) => Host.invokes.RemoveAll(i => ReferenceEquals(i.owner, this) && i.method == methodName);
    }
}
