// Stand-in for the Unity player loop (not part of Unity's API): runs frames by a time step, keeps the scene's
// objects, calls Awake/Start/Update, runs coroutines, tweens and animations, loads scenes with the builders
// registered by name, and makes the blank placeholder parts that stand in for editor-made assets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>A stand-in component that is advanced every frame while its object is active.</summary>
    public interface ITickable
    {
        void Tick(float dt);
    }

    public static class Engine
    {
        public const float FrameTime = 1f / 30f;

        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Component> tickables = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<KeyValuePair<float, Object>> timedDestroy = new List<KeyValuePair<float, Object>>();
        static readonly Dictionary<string, Action<GameObject>> scenes = new Dictionary<string, Action<GameObject>>();
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static string pendingScene;
        static AsyncOperation loading;
        static bool inEndOfFrame;

        /// <summary>Tweens and skeleton animations advance here, once a frame, after Update and the coroutines.</summary>
        public static event Action<float> Ticked;
        /// <summary>Raised by Reset, so that the other stand-ins forget their state too.</summary>
        public static event Action Resetting;
        /// <summary>Name of the scene last loaded.</summary>
        public static string ActiveScene { get; private set; }
        /// <summary>Exceptions thrown by the game's code during frames (the game goes on, as in Unity).</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        /// <summary>Component types the editor attaches to prefab parts: asking a placeholder part for one adds it.</summary>
        public static readonly HashSet<Type> EditorParts = new HashSet<Type>();
        /// <summary>The game's animation-event relay component and the method a clip's end event calls on it.</summary>
        public static Type AnimationRelay;
        public static string AnimationRelayMethod;
        /// <summary>The int a placeholder clip's end event carries, by animator and state (0 unless set).</summary>
        public static Func<Animator, string, int> ClipEventValue = (a, s) => 0;
        /// <summary>Seconds a placeholder animation clip lasts.</summary>
        public static float ClipLength = 0.5f;
        /// <summary>Seconds an asynchronous scene load takes.</summary>
        public static float SceneLoadTime = 0.5f;
        /// <summary>The type of the asset at a Resources path loaded without a type (null: a prefab), as the project's files are.</summary>
        public static Func<string, Type> AssetType = p => null;

        static Engine() { ResetParts(); }

        static void ResetParts()
        {
            EditorParts.Clear();
            foreach (var t in new[] { typeof(UI.Graphic), typeof(UI.Selectable), typeof(UI.ScrollRect), typeof(UI.LayoutGroup),
                typeof(UI.ContentSizeFitter), typeof(UI.BaseMeshEffect), typeof(UI.Mask), typeof(UI.ToggleGroup), typeof(Canvas),
                typeof(CanvasGroup), typeof(Animator), typeof(Renderer), typeof(AudioSource), typeof(Camera) })
                EditorParts.Add(t);
        }

        public static void RegisterScene(string name, Action<GameObject> build) { scenes[name] = build; }

        /// <summary>Forgets every object, scene and setting (a new start).</summary>
        public static void Reset()
        {
            roots.Clear(); behaviours.Clear(); tickables.Clear(); coroutines.Clear(); destroyQueue.Clear(); timedDestroy.Clear();
            scenes.Clear(); assets.Clear(); Errors.Clear(); pendingScene = null; loading = null; ActiveScene = null;
            Resetting?.Invoke();
            AnimationRelay = null; AnimationRelayMethod = null; ClipEventValue = (a, s) => 0; AssetType = p => null;
            ResetParts();
            Time.Reset();
            WWW.Reset();
        }

        /// <summary>Loads a scene now (the first scene of a start).</summary>
        public static void LoadFirstScene(string name) { SwitchScene(name); }

        /// <summary>Runs frames for the given seconds of game time.</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames; i++) Step(FrameTime);
        }

        /// <summary>Runs one frame. Requests in flight finish first, so runs repeat.</summary>
        public static void Step(float dt)
        {
            WWW.WaitAll();
            Time.Advance(dt);

            foreach (var b in behaviours.ToList())
                if (Live(b) && b.awoken && !b.started && b.enabled && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            foreach (var b in behaviours.ToList())
                if (Live(b) && b.started && b.enabled && b.gameObject.activeInHierarchy)
                    Call(b, "Update");

            RunCoroutines(false);
            foreach (var t in tickables.ToList())
                if (Live(t) && t.gameObject.activeInHierarchy && (!(t is Behaviour bh) || bh.enabled))
                    Guard(() => ((ITickable)t).Tick(dt));
            var ticked = Ticked;
            if (ticked != null) Guard(() => ticked(dt));

            inEndOfFrame = true;
            RunCoroutines(true);
            inEndOfFrame = false;

            foreach (var p in timedDestroy.ToList())
                if (Time.time >= p.Key) { timedDestroy.Remove(p); destroyQueue.Add(p.Value); }
            foreach (var o in destroyQueue.ToList()) DestroyNow(o);
            destroyQueue.Clear();

            if (loading != null)
            {
                loading.elapsed += dt;
                // The load takes SceneLoadTime of game time whatever the scene, with progress
                // rising in step with elapsed time up to 0.9: at the default 0.5 s it reads 0.45
                // after 0.25 s. When activation is allowed, the scene is switched in the step
                // where 0.9 is reached, and isDone is set only after the new scene has been built.
                loading.progress = Math.Min(0.9f, loading.elapsed / SceneLoadTime * 0.9f);
                if (loading.progress >= 0.9f && loading.allowSceneActivation)
                {
                    var op = loading;
                    loading = null;
                    SwitchScene(op.sceneName);
                    op.progress = 1f;
                    op.isDone = true;
                }
            }
            if (pendingScene != null)
            {
                var name = pendingScene;
                pendingScene = null;
                SwitchScene(name);
            }
        }

        internal static void LoadScene(string name) { pendingScene = name; }
        internal static AsyncOperation LoadSceneAsync(string name)
        {
            loading = new AsyncOperation { sceneName = name };
            return loading;
        }

        static void SwitchScene(string name)
        {
            if (!scenes.TryGetValue(name, out var build))
                throw new InvalidOperationException("No scene named " + name);
            foreach (var r in roots.ToList())
                if (!r.dontDestroy) DestroyNow(r);
            ActiveScene = name;
            // Every scene is built under one object named after the scene and made as a
            // placeholder. What a Unity scene holds at its top level is therefore a child here,
            // and asking that object for an editor-made part adds the part. A Unity scene has no
            // such object.
            var root = CreatePlaceholder(name, false);
            Guard(() => build(root));
        }

        // ---------------------------------------------------------------- objects

        static bool Live(Component c) { return c != null && !c.destroyed && c.gameObject != null && !c.gameObject.destroyed; }

        internal static void AddRoot(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { roots.Remove(go); }
        internal static int RootIndex(GameObject go) { return roots.IndexOf(go); }
        public static IEnumerable<GameObject> Roots { get { return roots.Where(r => !r.destroyed).ToList(); } }

        internal static IEnumerable<GameObject> AllSceneObjects()
        {
            foreach (var r in roots.ToList())
                foreach (var go in Walk(r, true)) yield return go;
        }
        /// <summary>The object and its descendants, depth first in sibling order.</summary>
        public static IEnumerable<GameObject> Walk(GameObject go, bool includeInactive)
        {
            if (go.destroyed || (!includeInactive && !go.activeSelf)) yield break;
            yield return go;
            foreach (var c in go.transform.children.ToList())
                foreach (var d in Walk(c.gameObject, includeInactive)) yield return d;
        }

        /// <summary>The object's path of names from its root, "a/b/c".</summary>
        public static string PathOf(GameObject go)
        {
            var names = new List<string>();
            for (var t = go.transform; t != null; t = t.parent) names.Add(t.gameObject.name);
            names.Reverse();
            return string.Join("/", names);
        }
        internal static bool PathEndsWith(GameObject go, string path)
        {
            var parts = path.Split('/');
            var t = go.transform;
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (t == null || t.gameObject.name != parts[i]) return false;
                t = t.parent;
            }
            return true;
        }

        internal static GameObject CreatePlaceholder(string name, bool asset)
        {
            var go = new GameObject(name, asset);
            go.placeholder = true;
            return go;
        }
        internal static GameObject CreatePart(GameObject parent, string name)
        {
            var go = CreatePlaceholder(name, parent.isAsset);
            go.transform.SetParent(parent.transform, false);
            go.layer = parent.layer;
            return go;
        }

        /// <summary>A blank asset of the asked type, named after the last part of its path (the same one each time).</summary>
        internal static Object LoadAsset(string path, Type type)
        {
            if (type == typeof(Object)) type = AssetType(path) ?? type;
            string key = type.FullName + ":" + path;
            // Any path gives an asset, made blank on first use and returned again for the same
            // type and path until it is destroyed. A Unity load of a path with nothing there gives
            // null.
            if (assets.TryGetValue(key, out var o) && !o.destroyed) return o;
            string name = path.Replace('\\', '/');
            name = name.Substring(name.LastIndexOf('/') + 1);
            int dot = name.LastIndexOf('.');
            if (dot > 0) name = name.Substring(0, dot);
            if (type == typeof(GameObject) || type == typeof(Object))
                o = CreatePlaceholder(name, true);
            else if (type == typeof(TextAsset))
                o = new TextAsset(Resources.ReadText(path));
            else if (type == typeof(Sprite))
                o = Sprite.Create(new Texture2D(1, 1) { name = name }, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
            else if (typeof(Component).IsAssignableFrom(type))
                o = CreatePlaceholder(name, true).GetComponent(type) ?? CreatePlaceholder(name, true).AddComponent(type);
            else
                o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            assets[key] = o;
            return o;
        }

        internal static bool IsEditorPart(Type type)
        {
            if (type.IsAbstract || type.IsInterface || !typeof(Component).IsAssignableFrom(type)) return false;
            foreach (var t in EditorParts) if (t.IsAssignableFrom(type)) return true;
            return AnimationRelay != null && AnimationRelay.IsAssignableFrom(type);
        }

        /// <summary>Adds a component as the editor set it up: its serialized fields point at blank parts, then Awake.</summary>
        public static Component AddEditorComponent(GameObject go, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = go;
            go.components.Add(c);
            FillSerialized(c);
            Added(c);
            return c;
        }
        public static T AddEditorComponent<T>(GameObject go) where T : Component { return (T)AddEditorComponent(go, typeof(T)); }

        /// <summary>
        /// Unity leaves a reference that the scene or prefab did not set as null. Here each empty
        /// serialized reference on a game component is filled instead: from the child named like
        /// the field, or, for other Unity objects, from a blank asset of that name. Arrays and
        /// lists of Unity objects become empty, as Unity makes them.
        /// </summary>
        static void FillSerialized(Component c)
        {
            if (!(c is MonoBehaviour) || c.GetType().Assembly == typeof(Engine).Assembly) return;
            for (var t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(HideInInspector))
                        || f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly || f.GetValue(c) != null) continue;
                    var ft = f.FieldType;
                    if (ft == typeof(GameObject))
                        f.SetValue(c, c.transform.Find(f.Name).gameObject);
                    else if (typeof(Transform).IsAssignableFrom(ft))
                        f.SetValue(c, c.transform.Find(f.Name));
                    else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract)
                    {
                        var part = c.transform.Find(f.Name).gameObject;
                        f.SetValue(c, part.GetComponent(ft) ?? AddEditorComponent(part, ft));
                    }
                    else if (typeof(Object).IsAssignableFrom(ft) && !ft.IsAbstract)
                        f.SetValue(c, LoadAsset(f.Name, ft));
                    else if (ft.IsArray && typeof(Object).IsAssignableFrom(ft.GetElementType()))
                        f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)
                             && typeof(Object).IsAssignableFrom(ft.GetGenericArguments()[0]))
                        f.SetValue(c, Activator.CreateInstance(ft));
                }
        }

        internal static void Added(Component c)
        {
            if (c is ITickable) tickables.Add(c);
            // an image of a placeholder prefab has the blank sprite the editor would have set
            if (c is UI.Image img && img.sprite == null && c.gameObject.placeholder)
                img.sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
            if (AnimationRelay != null && AnimationRelay.IsInstanceOfType(c) && c.gameObject.placeholder)
                c.gameObject.GetComponent<Animator>();
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
                if (c.gameObject.activeInHierarchy) Awake(mb);
            }
            else if (c is Animator an && c.gameObject.activeInHierarchy) an.Begin();
        }

        static void Awake(MonoBehaviour mb)
        {
            if (mb.awoken) return;
            mb.awoken = true;
            Call(mb, "Awake");
        }

        internal static void Activated(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var o in Walk(go, false).ToList())
                foreach (var c in o.components.ToList())
                {
                    if (c is MonoBehaviour mb && !mb.destroyed) Awake(mb);
                    else if (c is Animator an) an.Begin();
                }
        }
        // hidden: the animators under it stop, to start again when shown
        internal static void Deactivated(GameObject go)
        {
            foreach (var o in Walk(go, true))
                foreach (var c in o.components)
                    if (c is Animator an) an.End();
        }

        internal static Object Clone(Object original, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go)
            {
                var map = new Dictionary<Object, Object>();
                var copy = CloneTree(go, map);
                copy.name = go.name + "(Clone)";
                foreach (var pair in map.ToList())
                    if (pair.Key is Component oc && !(oc is Transform)) CopyFields(oc, (Component)pair.Value, map);
                if (parent != null) copy.transform.SetParent(parent, false);
                foreach (var pair in map)
                    if (pair.Value is Component nc && !(nc is Transform)) Added(nc);
                return copy;
            }
            if (original is Component comp)
            {
                var copy = (GameObject)Clone(comp.gameObject, parent);
                int i = comp.gameObject.components.IndexOf(comp);
                return copy.components[i];
            }
            // Any other object, such as a texture, is copied with MemberwiseClone, so the copy
            // shares every array or object its fields refer to. Unity's Instantiate makes an
            // independent copy of the asset.
            var m = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
            var o = (Object)m.Invoke(original, null);
            o.name = original.name + "(Clone)";
            return o;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, false);
            go.placeholder = src.placeholder;
            go.layer = src.layer;
            go.tag = src.tag;
            map[src] = go;
            var st = (RectTransform)src.transform;
            var dt = (RectTransform)go.transform;
            dt.localPosition = st.localPosition; dt.localScale = st.localScale; dt.localEulerAngles = st.localEulerAngles;
            dt.sizeDelta = st.sizeDelta; dt.anchorMin = st.anchorMin; dt.anchorMax = st.anchorMax; dt.pivot = st.pivot;
            map[st] = dt;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.gameObject = go;
                go.components.Add(nc);
                map[c] = nc;
            }
            foreach (var child in src.transform.children.ToList())
            {
                if (child.destroyed) continue;
                var cc = CloneTree(child.gameObject, map);
                RemoveRoot(cc);
                cc.transform._parent = go.transform;
                go.transform.children.Add(cc.transform);
            }
            if (!src.activeSelf) go.SetActive(false);
            return go;
        }

        // copies what Unity would serialize: every field of a stand-in component, the public ones of the game's
        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            bool engine = src.GetType().Assembly == typeof(Engine).Assembly;
            for (var t = src.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly && !engine) continue;
                    if (!engine && !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
                    // The copy keeps whatever event its own field initializer made, or null if
                    // there is none, so the persistent listeners set on the original are not
                    // carried over as Unity's Instantiate would carry them.
                    if (typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType)) continue;
                    var v = f.GetValue(src);
                    if (v is Object ov && map.TryGetValue(ov, out var nv)) v = nv;
                    // A reference to a Unity object inside the copied tree is pointed at that
                    // object's copy, and every other value is assigned as it is. A list, an array
                    // or a serializable class instance is therefore shared by the original and the
                    // copy, where Unity's Instantiate gives the copy its own.
                    f.SetValue(dst, v);
                }
            if (src is Behaviour sb) ((Behaviour)dst).enabled = sb.enabled;
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            if (t > 0) timedDestroy.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
            else if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                var all = Walk(go, true).ToList();
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                else RemoveRoot(go);
                foreach (var o in all)
                    foreach (var c in o.components.ToList())
                        if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
                foreach (var o in all)
                {
                    o.destroyed = true;
                    foreach (var c in o.components) c.destroyed = true;
                }
                behaviours.RemoveAll(b => b.destroyed);
                tickables.RemoveAll(b => b.destroyed);
            }
            else if (obj is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                behaviours.Remove(c as MonoBehaviour);
                tickables.Remove(c);
            }
            else obj.destroyed = true;
        }

        // ---------------------------------------------------------------- calls

        static MethodInfo Method(Type type, string name, int args)
        {
            string key = type.FullName + "." + name + "/" + args;
            if (methods.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            methods[key] = m;
            return m;
        }

        static void Call(MonoBehaviour mb, string name)
        {
            var m = Method(mb.GetType(), name, 0);
            if (m == null) return;
            Guard(() =>
            {
                var r = m.Invoke(mb, null);
                // Any method called here that returns an IEnumerator is run as a coroutine,
                // including Awake, Update and OnDestroy. Unity runs Start that way, but not Awake
                // or Update.
                if (r is IEnumerator e) StartCoroutine(mb, e);
            });
        }

        /// <summary>Calls a method by name with one argument (or none), as SendMessage and animation events do.</summary>
        internal static void CallMessage(Component c, string name, object value)
        {
            var m = Method(c.GetType(), name, 1);
            if (m != null) { Guard(() => m.Invoke(c, new[] { Convert.ChangeType(value, m.GetParameters()[0].ParameterType) })); return; }
            m = Method(c.GetType(), name, 0);
            if (m != null) Guard(() => m.Invoke(c, null));
        }

        /// <summary>Sends OnApplicationPause to every behaviour (the player was paused or resumed).</summary>
        public static void Pause(bool paused)
        {
            foreach (var b in behaviours.ToList())
                if (Live(b)) CallMessage(b, "OnApplicationPause", paused);
        }

        /// <summary>Runs game code as a frame would: an exception is kept and written out, and the game goes on.</summary>
        public static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Errors.Add(e);
                Debug.LogException(e);
            }
        }

        // ---------------------------------------------------------------- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }
        internal static void StopCoroutine(Coroutine c) { if (c != null) { c.done = true; coroutines.Remove(c); } }
        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var c in coroutines.ToList())
                if (c.owner == owner && c.stack.Contains(routine)) StopCoroutine(c);
        }
        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (var c in coroutines.ToList())
                if (c.owner == owner) StopCoroutine(c);
        }
        internal static IEnumerator InvokeLater(MonoBehaviour mb, string name, float time)
        {
            yield return new WaitForSeconds(time);
            Call(mb, name);
        }

        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool moved = false;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Errors.Add(e);
                    Debug.LogException(e);
                    c.done = true;
                    break;
                }
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.done = true;
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.waiting = y;
                c.resumeFrame = Time.frameCount + (inEndOfFrame || !(y is WaitForEndOfFrame) ? 1 : 0);
                if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
                return;
            }
            coroutines.Remove(c);
        }

        static bool Ready(Coroutine c)
        {
            switch (c.waiting)
            {
                case WaitForSeconds _: return Time.time >= c.resumeAt - 1e-4f;
                case WWW w: return w.isDone;
                case AsyncOperation a: return a.isDone;
                case Coroutine other: return other.done;
                default: return Time.frameCount >= c.resumeFrame;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToList())
            {
                if (c.done) { coroutines.Remove(c); continue; }
                if (!Live(c.owner) || !c.owner.gameObject.activeInHierarchy) { StopCoroutine(c); continue; }
                if ((c.waiting is WaitForEndOfFrame) != endOfFrame) continue;
                if (Ready(c)) Advance(c);
            }
        }
    }
}
