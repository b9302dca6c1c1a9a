// A plain stand-in for the Unity engine: the host API (start, frames, scene-less loading) that the start and tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static List<Component> loading;
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static double lastFrame;
        internal static int frameCount;
        internal static float time, deltaTime;
        internal static Touch[] touches = new Touch[0];
        internal static Vector3 mousePosition;
        internal static bool mouseDown;
        static bool wasDown;
        static Vector3 lastMouse;
        internal static Event currentEvent;

        public static readonly List<string> OpenedURLs = new List<string>();
        public static bool QuitRequested;
        public static string CameraImagePath;
        /// The web requests (WWW, UnityWebRequest) not yet answered.
        public static int RequestsInFlight { get { return HttpFetch.inFlight; } }

        /// Starts afresh: every object gone, time at 0, paths and PlayerPrefs in dataFolder, the screen size given.
        public static void Init(string dataFolder, int width = 1125, int height = 2436)
        {
            foreach (GameObject go in all.ToArray())
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            all.Clear(); coroutines.Clear(); toDestroy.Clear();
            Resources.cache.Clear();
            RenderTexture.active = null;
            frameCount = 0; time = deltaTime = 0; lastFrame = clock.Elapsed.TotalSeconds;
            touches = new Touch[0]; mouseDown = wasDown = false; currentEvent = null;
            OpenedURLs.Clear(); QuitRequested = false;
            Application.persistentDataPath = Path.Combine(Path.GetFullPath(dataFolder), "persistent").Replace('\\', '/');
            Application.streamingAssetsPath = Path.Combine(Path.GetFullPath(dataFolder), "StreamingAssets").Replace('\\', '/');
            Directory.CreateDirectory(Application.persistentDataPath);
            Directory.CreateDirectory(Application.streamingAssetsPath);
            PlayerPrefs.Open(Path.Combine(dataFolder, "PlayerPrefs.txt"));
            Screen.width = width; Screen.height = height;
        }

        /// What loading a scene does: the objects build makes get their fields filled, then Awake/OnEnable, once all exist.
        /// arrange, if given, sets what the scene file would have set once the fields are filled (objects left inactive).
        public static void LoadScene(Action build, Action arrange = null)
        {
            var pending = new List<Component>();
            loading = pending;
            try
            {
                build();
                for (int i = 0; i < pending.Count; i++) Fill(pending[i]);
            }
            finally { loading = null; }
            arrange?.Invoke();
            foreach (Component c in pending) Wake(c);
        }

        public static void SetTouches(params Touch[] t) { touches = t ?? new Touch[0]; }
        public static void SetMouse(Vector3 pos, bool down) { mousePosition = pos; mouseDown = down; }

        /// A placeholder object (one that takes the components and children asked of it), as scene-less loading makes.
        public static GameObject Placeholder(string name, Transform parent = null)
        {
            var go = new GameObject(name) { placeholder = true };
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        // ---- frames ----

        /// One frame: Start, Update, coroutines, LateUpdate, OnGUI, end-of-frame coroutines, then the destroys asked for.
        public static void Frame()
        {
            double now = clock.Elapsed.TotalSeconds;
            deltaTime = (float)Math.Min(now - lastFrame, 0.3333);
            lastFrame = now;
            time += deltaTime;
            frameCount++;
            EventType input = mouseDown ? (!wasDown ? EventType.MouseDown : mousePosition != lastMouse ? EventType.MouseDrag : EventType.Layout)
                : wasDown ? EventType.MouseUp : EventType.Layout;
            wasDown = mouseDown;
            lastMouse = mousePosition;
            currentEvent = GuiEvent(input);
            // No FixedUpdate is sent and no physics step runs in a frame here, unlike Unity, which
            // sends FixedUpdate at its fixed time step.
            foreach (MonoBehaviour mb in Live())
                if (!mb.started && mb.isActiveAndEnabled) { mb.started = true; Message(mb, "Start", null, false); }
            foreach (MonoBehaviour mb in Live()) if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) Message(mb, "Update", null, false);
            RunCoroutines(false);
            foreach (MonoBehaviour mb in Live()) if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) Message(mb, "LateUpdate", null, false);
            // OnGUI never sees a Layout event here, unlike Unity, which sends one before each
            // other event it passes to OnGUI.
            if (input != EventType.Layout) Gui();
            currentEvent = GuiEvent(EventType.Repaint);
            Gui();
            RunCoroutines(true);
            foreach (var d in toDestroy.ToArray())
                if (d.Value <= time) { toDestroy.Remove(d); DestroyNow(d.Key); }
        }

        /// IMGUI is not drawn, but OnGUI gets this frame's mouse event (as Update sees it in Event.current) and a repaint.
        static Event GuiEvent(EventType type) { return new Event { type = type, mousePosition = new Vector2(mousePosition.x, Screen.height - mousePosition.y) }; }
        static void Gui() { foreach (MonoBehaviour mb in Live()) if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) Message(mb, "OnGUI", null, false); }

        public static void RunFor(float seconds)
        {
            var end = clock.Elapsed.TotalSeconds + seconds;
            do { Frame(); Thread.Sleep(5); } while (clock.Elapsed.TotalSeconds < end);
        }

        public static bool RunUntil(Func<bool> done, float timeoutSeconds)
        {
            var end = clock.Elapsed.TotalSeconds + timeoutSeconds;
            while (!done())
            {
                if (clock.Elapsed.TotalSeconds > end) return false;
                Frame();
                Thread.Sleep(5);
            }
            return true;
        }

        /// The scene's root objects (the start's screen and its taps walk down from them).
        public static List<GameObject> RootObjects() { return all.FindAll(go => go.InScene && !go.destroyed && go.transform.parent == null); }

        /// The enabled MonoBehaviours on active objects in the scene, awake, in a fixed copy.
        static List<MonoBehaviour> Live()
        {
            var list = new List<MonoBehaviour>();
            foreach (Component c in SceneComponents())
                if (c is MonoBehaviour mb && mb.awoken && mb.enabled) list.Add(mb);
            return list;
        }

        /// The components on active objects in the scene.
        internal static List<Component> SceneComponents()
        {
            var list = new List<Component>();
            foreach (GameObject go in all.ToArray())
                if (go.InScene && go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray()) if (!c.destroyed) list.Add(c);
            return list;
        }

        // ---- messages ----

        internal static MethodInfo FindMethod(Type type, string name, bool withArg)
        {
            string key = type.FullName + ":" + name + ":" + withArg;
            lock (methods)
            {
                if (methods.TryGetValue(key, out MethodInfo found)) return found;
                for (Type t = type; t != null && found == null; t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name != name || m.IsGenericMethod) continue;
                        int n = m.GetParameters().Length;
                        if (n == 1 && withArg) { found = m; break; }
                        if (n == 0 && found == null) found = m;
                    }
                methods[key] = found;
                return found;
            }
        }

        /// Calls a message method (private too) on a component, as the engine does; false when it has none.
        internal static bool Message(Component c, string name, object arg, bool withArg)
        {
            MethodInfo m = FindMethod(c.GetType(), name, withArg);
            if (m == null) return false;
            try
            {
                object r = m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null);
                // Any message that returns an IEnumerator is run as a coroutine here, Update
                // included, unlike Unity, where Update cannot be a coroutine.
                if (r is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e, null);
            }
            catch (Exception ex) { LogException(ex); }
            return true;
        }

        internal static void LogException(Exception ex)
        {
            while (ex is TargetInvocationException && ex.InnerException != null) ex = ex.InnerException;
            Debug.LogError(ex.GetType().Name + ": " + ex.Message + "\n" + ex.StackTrace);
        }

        // ---- life cycle ----

        internal static void Added(Component c)
        {
            if (loading != null) { loading.Add(c); return; }
            Fill(c);
            Wake(c);
        }

        static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.awoken || mb.destroyed || !c.gameObject.InScene || !c.gameObject.activeInHierarchy) return;
            mb.awoken = true;
            Message(mb, "Awake", null, false);
            if (mb.enabled && !mb.destroyed) Message(mb, "OnEnable", null, false);
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (loading != null || !go.InScene || wasActive == go.activeInHierarchy) return;
            Walk(go.transform, go.activeInHierarchy, true);
        }

        /// Awake/OnEnable or OnDisable down the part of the tree whose activeInHierarchy changed.
        static void Walk(Transform t, bool now, bool top)
        {
            GameObject go = t.gameObject;
            if (!top && !go.activeSelf) return;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                if (now && !mb.awoken) Wake(mb);
                else if (mb.awoken && mb.enabled) Message(mb, now ? "OnEnable" : "OnDisable", null, false);
                if (!now) StopCoroutines(mb, co => true);
            }
            foreach (Transform child in t.children.ToArray()) Walk(child, now, false);
        }

        internal static void RequestDestroy(Object obj, float delay) { toDestroy.Add(new KeyValuePair<Object, float>(obj, time + delay)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                bool active = go.activeInHierarchy && go.InScene;
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) DestroyComponent(c, active);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                all.Remove(go);
            }
            else if (obj is Component c) { DestroyComponent(c, c.gameObject.activeInHierarchy && c.gameObject.InScene); c.gameObject.components.Remove(c); }
            obj.destroyed = true;
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c is MonoBehaviour mb && mb.awoken)
            {
                if (active && mb.enabled) Message(mb, "OnDisable", null, false);
                Message(mb, "OnDestroy", null, false);
                StopCoroutines(mb, co => true);
            }
            c.destroyed = true;
        }

        /// Sends OnApplicationPause(paused) or, with quit, OnApplicationQuit to every live MonoBehaviour.
        public static void Pause(bool paused) { foreach (MonoBehaviour mb in Live()) Message(mb, "OnApplicationPause", paused, true); }
        public static void Quit() { foreach (MonoBehaviour mb in Live()) Message(mb, "OnApplicationQuit", null, false); }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (co.owner == (object)owner && which(co)) { co.done = true; coroutines.Remove(co); }
        }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { LogException(ex); more = false; co.stack.Clear(); }
                if (!more)
                {
                    if (co.stack.Count > 0) co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; coroutines.Remove(co); }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = y;
                co.waitFrame = frameCount;
                co.waitUntil = y is WaitForSeconds w ? time + w.seconds : 0;
                return;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                object w = co.wait;
                bool ready;
                if (w is WaitForEndOfFrame) ready = endOfFrame;
                else if (endOfFrame) ready = false;
                else if (w is WaitForSeconds) ready = time >= co.waitUntil;
                else if (w is AsyncOperation op) ready = op.isDone;
                else if (w is Coroutine other) ready = other.done;
                else ready = frameCount > co.waitFrame;
                if (ready) Step(co);
            }
        }

        // ---- scene-less loading ----

        static bool IsApp(Type t) { return t.Assembly != typeof(Engine).Assembly; }

        /// What GetComponent may add to a placeholder: app MonoBehaviours and NGUI components.
        internal static bool Addable(Type t)
        {
            return typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && t != typeof(MonoBehaviour)
                && (IsApp(t) || t.Namespace == null);
        }

        /// Gives the app MonoBehaviour's null public or [SerializeField] fields what the scene file would have given.
        static void Fill(Component c)
        {
            if (!(c is MonoBehaviour) || !IsApp(c.GetType()) || c.destroyed) return;
            for (Type t = c.GetType(); IsApp(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f) || f.GetValue(c) != null) continue;
                    object v = SceneValue(f.FieldType, f.Name, c, f.IsDefined(typeof(HideInInspector), true));
                    if (v != null) f.SetValue(c, v);
                }
        }

        internal static bool Serialized(FieldInfo f)
        {
            return (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false);
        }

        /// A [HideInInspector] field gets only what serializing gives ("" or an empty list); no scene holds an AssetBundle
        /// or a WebCamTexture, which are made at run time.
        static object SceneValue(Type ft, string name, Component owner, bool hidden)
        {
            if (ft == typeof(string)) return "";
            if (ft.IsArray) return Array.CreateInstance(ft.GetElementType(), 0);
            if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(ft);
            if (hidden || ft == typeof(AssetBundle) || ft == typeof(WebCamTexture)) return null;
            if (ft == typeof(GameObject)) return Placeholder(name, owner.transform);
            if (ft == typeof(Transform)) return Placeholder(name, owner.transform).transform;
            if (typeof(Component).IsAssignableFrom(ft))
            {
                if (IsApp(ft))
                {
                    foreach (GameObject go in all.ToArray())
                        if (go.InScene) foreach (Component c in go.components) if (!c.destroyed && ft.IsInstanceOfType(c)) return c;
                }
                else if (ft == typeof(Component) || ft == typeof(Behaviour) || ft == typeof(MonoBehaviour)) return null;
                Type concrete = Concrete(ft);
                return concrete == null ? null : Placeholder(name, owner.transform).AddComponent(concrete);
            }
            if (typeof(Object).IsAssignableFrom(ft)) return Resources.Blank(ft, name);
            return null;
        }

        static Type Concrete(Type t)
        {
            if (!t.IsAbstract) return t;
            foreach (Type s in t.Assembly.GetTypes()) if (t.IsAssignableFrom(s) && !s.IsAbstract) return s;
            return null;
        }

        // ---- Instantiate ----

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            if (original is Component oc)
            {
                var copyGo = (GameObject)Instantiate(oc.gameObject, parent, worldPositionStays);
                return copyGo.components[oc.gameObject.components.IndexOf(oc)];
            }
            if (!(original is GameObject src))
            {
                // The MemberwiseClone copy shares its arrays, lists and other reference fields
                // with the original, unlike Unity, whose Instantiate gives a copied asset its own
                // serialized data.
                var copy = (Object)CloneObject(original);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>();
            var pending = new List<Component>();
            var outer = loading;
            loading = pending;
            GameObject root;
            try
            {
                root = CopyTree(src, map);
                root.name = src.name + "(Clone)";
                if (parent != null) root.transform.SetParent(parent, false);
                if (parent != null && worldPositionStays) root.transform.position = src.transform.position;
                // A copy holds what its original holds: a field the original's code left empty stays empty, as in a prefab.
                foreach (var pair in map)
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            }
            finally { loading = outer; }
            foreach (Component c in pending) if (outer != null) outer.Add(c); else Wake(c);
            return root;
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name) { placeholder = src.placeholder, layer = src.layer };
            go.SetActive(src.activeSelf);
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
                if (c is Behaviour b) ((Behaviour)copy).enabledQuiet = b.enabled;
                Added(copy);
            }
            foreach (Transform child in src.transform.children)
                if (!child.destroyed) CopyTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        /// The app's fields are copied as the engine serializes them (public or [SerializeField]); a stand-in's keep all
        /// theirs, as their private fields hold what the engine would have serialized. Delegates are not copied.
        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (IsApp(t) && !Serialized(f)) continue;
                    f.SetValue(to, CloneValue(f.GetValue(from), map, 0));
                }
        }

        /// Copies a field's value as the engine's serializer would: objects of the copied tree re-pointed to their copies,
        /// arrays, lists and [Serializable] classes copied, other values kept.
        static object CloneValue(object v, Dictionary<object, object> map, int depth)
        {
            // A null field stays null in the copy, unlike Unity's serializer, which gives a null
            // field of a [Serializable] class a new instance.
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object) return map.TryGetValue(v, out object to) ? to : v;
            if (depth > 7) return v;
            if (v is Array a)
            {
                var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CloneValue(a.GetValue(i), map, depth + 1), i);
                return copy;
            }
            Type type = v.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)v) copy.Add(CloneValue(item, map, depth + 1));
                return copy;
            }
            if (!type.IsDefined(typeof(SerializableAttribute), false) || typeof(Delegate).IsAssignableFrom(type) || type.Namespace != null && type.Namespace.StartsWith("System")) return v;
            object clone = CloneObject(v);
            for (Type t = type; t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(clone, CloneValue(f.GetValue(v), map, depth + 1));
            return clone;
        }

        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static object CloneObject(object o)
        {
            var copy = memberwiseClone.Invoke(o, null);
            if (copy is Object uo) uo.destroyed = false;
            return copy;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int waitFrame;
        internal float waitUntil;
        internal bool done;
    }
}
