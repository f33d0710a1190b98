// Stand-in for the Unity player: the host-side driver that does what the Unity player does between
// frames (scene loading from registered builders, prefabs, Awake/OnEnable/Start, FixedUpdate, Update,
// coroutines, Invoke, end of frame, destroys), plus SendMessage and Instantiate. Not a Unity API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int waitFrame;
        internal float waitUntil;
        internal bool done;
    }

    public static class EngineLoop
    {
        class InvokeEntry { public MonoBehaviour owner; public string method; public float due; public float rate; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static int buildingPrefab;
        static int deferDepth;
        static readonly List<Component> pendingAwake = new List<Component>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<string> sceneOrder = new List<string>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
        static readonly List<KeyCode> pressed = new List<KeyCode>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        static string pendingScene;
        static bool inEndOfFrame;

        /// <summary>Errors logged by scripts (exceptions and Debug.LogError), oldest first.</summary>
        public static readonly List<string> Errors = new List<string>();
        /// <summary>The last URL given to Application.OpenURL.</summary>
        public static string OpenedURL;
        internal static int frameCount { get; private set; }
        internal static Action beforeStart;
        internal static Action afterUpdate;
        internal static Action onReset;

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
            if (!sceneOrder.Contains(name)) sceneOrder.Add(name);
        }

        /// <summary>Builds a prefab now, kept out of the scene; Resources.Load(name) returns it.</summary>
        public static GameObject RegisterPrefab(string name, Func<GameObject> build)
        {
            buildingPrefab++;
            try { prefabs[name] = build(); }
            finally { buildingPrefab--; }
            prefabs[name].name = name.Substring(name.LastIndexOf('/') + 1);
            return prefabs[name];
        }

        internal static GameObject FindPrefab(string name)
        {
            GameObject go;
            return prefabs.TryGetValue(name, out go) ? go : null;
        }

        internal static int SceneIndex(string name)
        {
            if (!sceneOrder.Contains(name)) sceneOrder.Add(name);
            return sceneOrder.IndexOf(name);
        }
        internal static string SceneName(int index) { return index >= 0 && index < sceneOrder.Count ? sceneOrder[index] : string.Empty; }

        internal static void RequestLoad(string name) { pendingScene = name; }

        /// <summary>Destroys the current scene's objects and builds the scene registered under that name.</summary>
        public static void LoadScene(string name)
        {
            pendingScene = null;
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && ReferenceEquals(go.transform.parentInternal, null)) DestroyNow(go);
            Application.loadedLevelName = name;
            Application.loadedLevel = SceneIndex(name);
            Action build;
            deferDepth++;
            try { if (scenes.TryGetValue(name, out build)) build(); }
            catch (Exception e) { LogException(e); }
            finally { deferDepth--; }
            FlushAwake();
        }

        public static void PressKey(KeyCode key) { pressed.Add(key); }

        public static void Frame(float deltaTime = 0.02f)
        {
            frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            keysUp.Clear();
            keysUp.UnionWith(keysDown);
            keysDown.Clear();
            keysDown.UnionWith(pressed);
            pressed.Clear();

            if (beforeStart != null) beforeStart();
            foreach (MonoBehaviour b in LiveBehaviours())
            {
                if (b.started || !b.awoken || !b.enabled || !b.gameObject.Live) continue;
                b.started = true;
                Call(b, "Start", null, false);
            }
            // FixedUpdate runs exactly once per Frame call, whatever deltaTime is; Unity runs it
            // zero or more times per frame to keep pace with its fixed timestep.
            foreach (MonoBehaviour b in LiveBehaviours())
                if (b.started && b.enabled && b.gameObject.Live) Call(b, "FixedUpdate", null, false);
            foreach (MonoBehaviour b in LiveBehaviours())
                if (b.started && b.enabled && b.gameObject.Live) Call(b, "Update", null, false);
            if (afterUpdate != null) afterUpdate();

            foreach (Coroutine co in coroutines.ToArray())
                if (!co.done && !(co.wait is WaitForEndOfFrame) && Ready(co)) Step(co);
            coroutines.RemoveAll(c => c.done);

            foreach (InvokeEntry inv in invokes.ToArray())
            {
                if (!invokes.Contains(inv) || inv.due > Time.time + 1e-5f) continue;
                if (Object.IsNull(inv.owner)) { invokes.Remove(inv); continue; }
                if (inv.rate < 0) invokes.Remove(inv);
                else inv.due += Math.Max(inv.rate, 1e-4f);
                Call(inv.owner, inv.method, null, false, true);
            }

            inEndOfFrame = true;
            foreach (Coroutine co in coroutines.ToArray())
                if (!co.done && co.wait is WaitForEndOfFrame && Alive(co)) Step(co);
            inEndOfFrame = false;
            coroutines.RemoveAll(c => c.done || !Alive(c));

            foreach (var d in destroyQueue.ToArray())
            {
                if (d.Value > Time.time + 1e-5f) continue;
                destroyQueue.Remove(d);
                if (d.Key is GameObject go) { if (!go.destroyed) DestroyNow(go); }
                else if (d.Key is Component c && !c.destroyed) DestroyComponent(c);
            }
            if (pendingScene != null) LoadScene(pendingScene);
        }

        public static void Run(float seconds, float deltaTime = 0.02f)
        {
            int n = (int)Math.Round(seconds / deltaTime);
            for (int i = 0; i < n; i++) Frame(deltaTime);
        }

        /// <summary>Runs frames until the condition holds; false when maxSeconds pass first.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds, float deltaTime = 0.02f)
        {
            float end = Time.time + maxSeconds;
            while (!condition())
            {
                if (Time.time >= end) return false;
                Frame(deltaTime);
            }
            return true;
        }

        /// <summary>Clears every engine state: scene, prefabs, time, prefs, caches, errors, network.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
            objects.Clear(); pendingAwake.Clear(); scenes.Clear(); sceneOrder.Clear(); prefabs.Clear();
            coroutines.Clear(); invokes.Clear(); destroyQueue.Clear(); pressed.Clear(); keysDown.Clear(); keysUp.Clear();
            Errors.Clear();
            pendingScene = null; OpenedURL = null; deferDepth = 0; buildingPrefab = 0; frameCount = 0;
            Time.time = 0; Time.deltaTime = 0;
            PlayerPrefs.DeleteAll();
            Resources.cache.Clear();
            WWW.cache.Clear();
            QualitySettings.level = 0;
            Application.loadedLevelName = string.Empty; Application.loadedLevel = -1;
            Random.Reset();
            if (onReset != null) onReset();
        }

        // ---------------------------------------------------------------- lifecycle

        static IEnumerable<MonoBehaviour> LiveBehaviours()
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed)
                    foreach (Component c in go.components.ToArray())
                        if (c is MonoBehaviour b && !b.destroyed) yield return b;
        }

        internal static void ComponentAdded(Component c)
        {
            if (!c.gameObject.Live) return;
            if (deferDepth > 0) pendingAwake.Add(c);
            else Wake(c);
        }

        static void Wake(Component c)
        {
            if (c.destroyed || !c.gameObject.Live) return;
            var b = c as MonoBehaviour;
            if (b != null && !b.awoken) { b.awoken = true; Call(b, "Awake", null, false); }
            if (b != null && b.enabled && !b.destroyed && b.gameObject.Live) Call(b, "OnEnable", null, false);
        }

        static void FlushAwake()
        {
            while (deferDepth == 0 && pendingAwake.Count > 0)
            {
                Component c = pendingAwake[0];
                pendingAwake.RemoveAt(0);
                Wake(c);
            }
        }

        internal static void CollectActive(GameObject go, List<GameObject> into)
        {
            foreach (Transform t in go.transform.Descendants(false))
                if (t.gameObject.inScene) into.Add(t.gameObject);
        }

        internal static void BecameActive(List<GameObject> gos)
        {
            foreach (GameObject go in gos)
                foreach (Component c in go.components.ToArray())
                {
                    var b = c as MonoBehaviour;
                    if (b == null) continue;
                    if (deferDepth > 0) pendingAwake.Add(b);
                    else if (!b.awoken) Wake(b);
                    else if (b.enabled) Call(b, "OnEnable", null, false);
                }
        }

        internal static void BecameInactive(List<GameObject> gos)
        {
            foreach (GameObject go in gos)
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour b && b.awoken && b.enabled) Call(b, "OnDisable", null, false);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            var mb = b as MonoBehaviour;
            if (mb == null || !mb.awoken || !b.gameObject.Live) return;
            Call(mb, b.enabled ? "OnEnable" : "OnDisable", null, false);
        }

        internal static void ScheduleDestroy(Object obj, float time)
        {
            if (obj is GameObject go && !go.inScene) return;
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, time));
        }

        static void DestroyNow(GameObject go)
        {
            var all = go.transform.Descendants(true).Select(t => t.gameObject).ToList();
            if (go.activeInHierarchy)
                BecameInactive(all.Where(g => g.activeInHierarchy).ToList());
            foreach (GameObject g in all)
            {
                foreach (Component c in g.components.ToArray())
                    if (c is MonoBehaviour b && b.awoken) Call(b, "OnDestroy", null, false);
            }
            foreach (GameObject g in all)
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
                objects.Remove(g);
            }
            if (!ReferenceEquals(go.transform.parentInternal, null)) go.transform.parentInternal.children.Remove(go.transform);
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour b && b.awoken && b.enabled && b.gameObject.Live) Call(b, "OnDisable", null, false);
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }

        // ---------------------------------------------------------------- messages

        static MethodInfo[] Methods(Type type, string name)
        {
            MethodInfo[] found;
            if (methodCache.TryGetValue((type, name), out found)) return found;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod) list.Add(m);
            found = list.ToArray();
            methodCache[(type, name)] = found;
            return found;
        }

        /// <summary>Calls the method of that name on the behaviour; false when it has none.</summary>
        internal static bool Call(MonoBehaviour b, string name, object arg, bool hasArg, bool requireReceiver = false)
        {
            MethodInfo m = null;
            foreach (MethodInfo cand in Methods(b.GetType(), name))
            {
                ParameterInfo[] ps = cand.GetParameters();
                if (hasArg && ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) { m = cand; break; }
                if (ps.Length == 0 && m == null) m = cand;
            }
            if (m == null)
            {
                if (requireReceiver) LogScriptError("Trying to call " + name + " on " + b.GetType().Name + ", which has no such method");
                return false;
            }
            try
            {
                object result = m.Invoke(b, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (result is IEnumerator routine) StartCoroutine(b, routine);
            }
            catch (TargetInvocationException e) { LogException(e.InnerException ?? e); }
            catch (Exception e) { LogException(e); }
            return true;
        }

        internal static bool Send(GameObject go, string name, object arg, bool hasArg, SendMessageOptions options)
        {
            bool found = false;
            if (!Object.IsNull(go) && go.activeInHierarchy)
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour b && !b.destroyed) found |= Call(b, name, arg, hasArg);
            if (!found && options == SendMessageOptions.RequireReceiver)
                LogScriptError("SendMessage " + name + " has no receiver!");
            return found;
        }

        // ---------------------------------------------------------------- coroutines and invokes

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            if (!owner.gameObject.Live)
            {
                LogScriptError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static bool Alive(Coroutine co) { return !co.done && !Object.IsNull(co.owner) && co.owner.gameObject.Live; }

        static bool Ready(Coroutine co)
        {
            if (!Alive(co)) { co.done = true; return false; }
            if (frameCount <= co.waitFrame) return false;
            if (co.wait is WaitForSeconds) return Time.time + 1e-5f >= co.waitUntil;
            if (co.wait is Coroutine inner) return inner.done;
            return true;
        }

        static void Step(Coroutine co)
        {
            while (true)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { LogException(e); co.done = true; return; }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = y;
                co.waitFrame = frameCount;
                if (y is WaitForEndOfFrame && !inEndOfFrame) co.waitFrame = frameCount - 1;
                if (y is WaitForSeconds w) co.waitUntil = Time.time + w.seconds;
                return;
            }
        }

        /// <summary>A coroutine waiting on this one resumes as soon as it ends, as in Unity.</summary>
        static void Finish(Coroutine co)
        {
            co.done = true;
            foreach (Coroutine waiting in coroutines.ToArray())
                if (ReferenceEquals(waiting.wait, co) && Alive(waiting) && frameCount > waiting.waitFrame) Step(waiting);
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, due = Time.time + time, rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => ReferenceEquals(i.owner, owner) && (method == null || i.method == method));
        }

        // ---------------------------------------------------------------- errors

        internal static void LogException(Exception e)
        {
            Errors.Add(e.GetType().Name + ": " + e.Message);
            Console.Error.WriteLine(e);
        }

        internal static void LogScriptError(string message)
        {
            Errors.Add(message);
            Console.Error.WriteLine(message);
        }

        // ---------------------------------------------------------------- instantiate

        internal static GameObject Clone(GameObject original, Action<GameObject> beforeAwake)
        {
            deferDepth++;
            GameObject clone;
            try
            {
                var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
                clone = CloneTree(original, null, map);
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component src) CopyFields(src, (Component)pair.Value, map);
                if (beforeAwake != null) beforeAwake(clone);
            }
            finally { deferDepth--; }
            FlushAwake();
            return clone;
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.tag = src.tag;
            go.layer = src.layer;
            if (!src.activeSelf) go.SetActive(false);
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            if (parent != null) go.transform.SetParent(parent, false);
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                map[c] = copy;
                copy._gameObject = go;
                go.components.Add(copy);
            }
            foreach (Transform child in src.transform.children.ToArray())
                CloneTree(child.gameObject, go.transform, map);
            foreach (Component c in go.components.ToArray())
                if (!(c is Transform)) ComponentAdded(c);
            return go;
        }

        static readonly Type[] internalTypes = { typeof(Object), typeof(Component), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform) };

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            if (src is Transform) return;
            bool engineType = src.GetType().Assembly == typeof(Object).Assembly;
            for (Type t = src.GetType(); t != null && Array.IndexOf(internalTypes, t) < 0; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
            }
            if (src is Behaviour b) ((Behaviour)dst)._enabled = b._enabled;
        }

        /// <summary>As Unity's serializer does for a new script: null arrays and strings become empty.</summary>
        internal static void InitSerialized(Component c)
        {
            if (c.GetType().Assembly == typeof(Object).Assembly) return;
            for (Type t = c.GetType(); t != null && Array.IndexOf(internalTypes, t) < 0; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.GetValue(c) != null) continue;
                    if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                    else if (f.FieldType == typeof(string)) f.SetValue(c, string.Empty);
                }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            if (v is Array a)
            {
                var copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++)
                    if (copy.GetValue(i) is Object) copy.SetValue(CopyValue(copy.GetValue(i), map), i);
                return copy;
            }
            // A UnityEvent field becomes a new empty event, so the clone loses the persistent
            // listeners that Unity's Instantiate copies.
            if (v is UnityEngine.Events.UnityEventBase e) return Activator.CreateInstance(e.GetType(), true);
            // Anything else is returned as is, so a List or plain class instance in a field ends
            // up shared by original and clone; Unity gives the clone its own copy of serializable
            // lists and classes.
            return v;
        }
    }

    static class Cloner
    {
        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation, Action<GameObject> beforeAwake)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original is Component c ? c.gameObject : (GameObject)original;
            GameObject clone = EngineLoop.Clone(src, go =>
            {
                go.name = src.name + "(Clone)";
                if (position.HasValue) go.transform.position = position.Value;
                if (rotation.HasValue) go.transform.rotation = rotation.Value;
                if (beforeAwake != null) beforeAwake(go);
            });
            return original is Component oc ? (Object)clone.GetComponent(oc.GetType()) : clone;
        }
    }
}
