// Stand-in for UnityEngine's object model: Object, GameObject, Component, Transform, RectTransform,
// Behaviour and MonoBehaviour. Nothing is drawn; the hierarchy, active flags and components are kept.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId = 1;
        readonly int id = nextId++;
        internal bool destroyed;
        string _name = string.Empty;
        public virtual string name { get { return _name; } set { _name = value; } }
        public int GetInstanceID() { return id; }

        static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && destroyed); }
        public override int GetHashCode() { return id; }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static Object Instantiate(Object original) { return Engine.Clone(original, null); }
        public static Object Instantiate(Object original, Transform parent) { return Engine.Clone(original, parent); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Engine.Clone(original, parent); }
        public static void Destroy(Object obj) { Engine.Destroy(obj, 0); }
        public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object obj)
        {
            var go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.dontDestroy = true;
        }
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in Engine.AllSceneObjects())
                foreach (var c in go.components)
                    if (c is T t && !c.destroyed) return t;
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool placeholder, isAsset, dontDestroy;
        bool _active = true;
        RectTransform _transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] types) : this(name, false)
        {
            foreach (var t in types) AddComponent(t);
        }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            // Every object here gets a RectTransform, even outside UI, while a new GameObject in
            // Unity has a plain Transform, so casts to RectTransform that fail there succeed here.
            _transform = new RectTransform();
            _transform.gameObject = this;
            components.Add(_transform);
            if (!asset) Engine.AddRoot(this);
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public bool CompareTag(string t) { return tag == t; }
        public bool activeSelf { get { return _active; } }
        public bool activeInHierarchy
        {
            get { return _active && !isAsset && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); }
        }
        /// <summary>Made by the stand-in in place of an editor-made asset: its parts are made when asked for.</summary>
        public bool isPlaceholder { get { return placeholder; } }

        public void SetActive(bool value)
        {
            if (_active == value) return;
            _active = value;
            if (value) Engine.Activated(this);
            else Engine.Deactivated(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return _transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Engine.Added(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (var c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            // Unity's GetComponent only finds components that exist, but on a placeholder this
            // stub adds the editor part that was asked for instead of returning null.
            if (placeholder && Engine.IsEditorPart(type))
                return Engine.AddEditorComponent(this, type);
            return null;
        }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (var go in Engine.Walk(this, includeInactive))
                foreach (var c in go.components)
                    if (!c.destroyed && c is T t) return t;
            // a placeholder's part has the child the editor gave it (a button's "Text"), made once
            if (placeholder && Engine.IsEditorPart(typeof(T)))
            {
                var made = includeInactive ? default(T) : GetComponentInChildren<T>(true);
                return made != null ? made : (T)(object)Engine.CreatePart(this, typeof(T).Name).GetComponent(typeof(T));
            }
            return default(T);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            foreach (var go in Engine.Walk(this, includeInactive))
                list.AddRange(go.components.Where(c => !c.destroyed).OfType<T>());
            if (list.Count == 0 && placeholder && Engine.IsEditorPart(typeof(T))) list.Add(GetComponentInChildren<T>());
            return list.ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = _transform; t != null; t = t.parent)
                foreach (var c in t.gameObject.components)
                    if (!c.destroyed && c is T r) return r;
            return default(T);
        }

        public void SendMessage(string methodName, object value = null)
        {
            foreach (var c in components.ToList())
                if (c is MonoBehaviour mb) Engine.CallMessage(mb, methodName, value);
        }

        /// <summary>An active object by name or by path ("a/b/c").</summary>
        public static GameObject Find(string name)
        {
            foreach (var go in Engine.AllSceneObjects())
                if (go.activeInHierarchy && Engine.PathEndsWith(go, name)) return go;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject _gameObject;
        public GameObject gameObject { get { return _gameObject; } internal set { _gameObject = value; } }
        public Transform transform { get { return _gameObject.transform; } }
        public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }
        public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }
        public bool CompareTag(string t) { return _gameObject.tag == t; }
        public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return _gameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return _gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return _gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return _gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return _gameObject.GetComponentInParent<T>(); }
        public void SendMessage(string methodName, object value = null) { _gameObject.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain flag: setting it calls no OnEnable or OnDisable, unlike Unity.
        /// </summary>
        public bool enabled { get; set; } = true;
        public bool isActiveAndEnabled { get { return enabled && gameObject != null && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public Coroutine StartCoroutine(string methodName)
        {
            var m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }
        public void StopCoroutine(Coroutine routine) { Engine.StopCoroutine(routine); }
        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutine(this, routine); }
        public void StopAllCoroutines() { Engine.StopAllCoroutines(this); }
        public void Invoke(string methodName, float time)
        {
            // The delayed call runs as a coroutine of this behaviour, whereas Unity schedules
            // Invoke apart from coroutines.
            StartCoroutine(Engine.InvokeLater(this, methodName, time));
        }
        public static void print(object message) { Debug.Log(message); }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Transform parent { get { return _parent; } set { SetParent(value); } }
        public Transform root { get { var t = this; while (t._parent != null) t = t._parent; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == _parent) return;
            Vector3 world = position;
            Vector3 worldScale = lossyScale;
            if (_parent != null) _parent.children.Remove(this);
            else Engine.RemoveRoot(gameObject);
            _parent = p;
            if (p != null) p.children.Add(this);
            else if (!gameObject.isAsset) Engine.AddRoot(gameObject);
            if (worldPositionStays)
            {
                position = world;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
            }
            if (gameObject.activeInHierarchy) Engine.Activated(gameObject);
            else Engine.Deactivated(gameObject);
        }
        static float Div(float a, float b) { return b == 0 ? a : a / b; }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
            set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }
        public Vector3 lossyScale
        {
            get
            {
                var s = _parent == null ? Vector3.one : _parent.lossyScale;
                return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
            }
        }
        /// <summary>
        /// Both eulerAngles and rotation give the local values here, while Unity combines the
        /// parents' rotations into world values.
        /// </summary>
        public Vector3 eulerAngles { get { return localEulerAngles; } set { localEulerAngles = value; } }
        public Quaternion localRotation { get { return Quaternion.Euler(localEulerAngles); } set { localEulerAngles = value.eulerAngles; } }
        public Quaternion rotation { get { return localRotation; } set { localRotation = value; } }

        /// <summary>
        /// Only position and scale are applied here, but Unity's TransformPoint also applies
        /// rotation, so the points differ once any transform in the chain is turned.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p)
        {
            var s = lossyScale;
            var o = position;
            return new Vector3(o.x + p.x * s.x, o.y + p.y * s.y, o.z + p.z * s.z);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var s = lossyScale;
            var o = position;
            return new Vector3(Div(p.x - o.x, s.x), Div(p.y - o.y, s.y), Div(p.z - o.z, s.z));
        }
        public void Translate(Vector3 v) { localPosition += v; }

        public int GetSiblingIndex() { return _parent == null ? Engine.RootIndex(gameObject) : _parent.children.IndexOf(this); }
        public void SetSiblingIndex(int index)
        {
            // A root object keeps its place here, whereas Unity reorders root objects within the
            // scene.
            if (_parent == null) return;
            _parent.children.Remove(this);
            _parent.children.Insert(Math.Max(0, Math.Min(index, _parent.children.Count)), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
        public bool IsChildOf(Transform t) { for (var p = this; p != null; p = p._parent) if (p == t) return true; return false; }

        /// <summary>A child by name or path. On a placeholder the missing parts are made.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (var c in t.children)
                    if (c.gameObject.name == part && !c.destroyed) { next = c; break; }
                if (next == null)
                {
                    if (!t.gameObject.placeholder) return null;
                    next = Engine.CreatePart(t.gameObject, part).transform;
                }
                t = next;
            }
            return t;
        }
        public Transform FindChild(string path) { return Find(path); }
        public void DetachChildren() { foreach (var c in children.ToList()) c.SetParent(null); }
    }

    public class RectTransform : Transform
    {
        public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }
        public enum Axis { Horizontal = 0, Vertical = 1 }

        // a new RectTransform is 100 x 100, as in the editor
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            // In this stub it is plain localPosition, so anchors and pivot play no part, unlike
            // Unity, where it is the pivot's offset from the anchor reference point.
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
        public Vector3 anchoredPosition3D
        {
            get { return localPosition; }
            set { localPosition = value; }
        }
        public Vector2 offsetMin
        {
            get { return anchoredPosition - new Vector2(sizeDelta.x * pivot.x, sizeDelta.y * pivot.y); }
            set { var d = value - offsetMin; sizeDelta -= d; anchoredPosition += new Vector2(d.x * (1 - pivot.x), d.y * (1 - pivot.y)); }
        }
        public Vector2 offsetMax
        {
            get { return anchoredPosition + new Vector2(sizeDelta.x * (1 - pivot.x), sizeDelta.y * (1 - pivot.y)); }
            set { var d = value - offsetMax; sizeDelta += d; anchoredPosition += new Vector2(d.x * pivot.x, d.y * pivot.y); }
        }
        /// <summary>
        /// The size comes from sizeDelta alone, while Unity adds the part of the parent's size that
        /// lies between the anchors, so stretched anchors give a different rect there.
        /// </summary>
        public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }

        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            var p = anchoredPosition;
            if (edge == Edge.Left || edge == Edge.Right)
            {
                float a = edge == Edge.Left ? 0 : 1;
                anchorMin = new Vector2(a, anchorMin.y); anchorMax = new Vector2(a, anchorMax.y);
                sizeDelta = new Vector2(size, sizeDelta.y);
                p.x = edge == Edge.Left ? inset + size * pivot.x : -inset - size * (1 - pivot.x);
            }
            else
            {
                float a = edge == Edge.Bottom ? 0 : 1;
                anchorMin = new Vector2(anchorMin.x, a); anchorMax = new Vector2(anchorMax.x, a);
                sizeDelta = new Vector2(sizeDelta.x, size);
                p.y = edge == Edge.Bottom ? inset + size * pivot.y : -inset - size * (1 - pivot.y);
            }
            anchoredPosition = p;
        }
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            // sizeDelta is set to size outright, whereas Unity subtracts the parent's span between
            // the anchors, so the results match only when anchorMin and anchorMax are equal on
            // that axis.
            sizeDelta = axis == Axis.Horizontal ? new Vector2(size, sizeDelta.y) : new Vector2(sizeDelta.x, size);
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waiting;
        internal float resumeAt;
        internal int resumeFrame;
        internal bool done;
    }
}
