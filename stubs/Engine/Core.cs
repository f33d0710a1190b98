// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform). Plain C#: no rendering and no physics. The player loop
// that drives these objects is in EngineLoop.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string _name = string.Empty;

        public virtual string name { get { return _name; } set { _name = value; } }

        internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        // Unity's "fake null": a destroyed object compares equal to null and is false as a bool.
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return o is Object ob ? this == ob : (o == null && IsNull(this)); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) EngineLoop.ScheduleDestroy(obj, Time.time + t); }

        public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Instantiate(original, position, rotation, null); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene;
        private bool _active = true;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
            inScene = EngineLoop.buildingPrefab == 0;
            if (inScene) EngineLoop.objects.Add(this);
            Attach(rect ? new RectTransform() : new Transform());
            foreach (Type t in components)
                if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }

        internal void Attach(Component c)
        {
            c._gameObject = this;
            if (c is Transform t) transform = t;
            components.Add(c);
            EngineLoop.ComponentAdded(c);
        }

        public bool activeSelf { get { return _active; } }
        public bool activeInHierarchy
        {
            get
            {
                if (!_active || destroyed) return false;
                Transform p = transform.parentInternal;
                return ReferenceEquals(p, null) || p.gameObject.activeInHierarchy;
            }
        }
        internal bool Live { get { return inScene && !destroyed && activeInHierarchy; } }

        public void SetActive(bool value)
        {
            if (_active == value) return;
            var before = new List<GameObject>();
            EngineLoop.CollectActive(this, before);
            _active = value;
            var after = new List<GameObject>();
            EngineLoop.CollectActive(this, after);
            if (value) EngineLoop.BecameActive(after);
            else EngineLoop.BecameInactive(before);
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components)
                if (!c.destroyed && c is T t) list.Add(t);
            return list.ToArray();
        }
        public T GetComponentInChildren<T>() { return transform.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return transform.GetComponentsInChildren<T>(includeInactive); }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            EngineLoop.InitSerialized(c);
            Attach(c);
            return c;
        }

        public static GameObject Find(string name)
        {
            string[] path = name.TrimStart('/').Split('/');
            foreach (GameObject go in EngineLoop.objects.ToArray())
            {
                if (!go.Live || go.name != path[path.Length - 1]) continue;
                Transform t = go.transform;
                bool ok = true;
                for (int i = path.Length - 2; i >= 0 && ok; i--)
                {
                    t = t.parentInternal;
                    ok = !ReferenceEquals(t, null) && t.gameObject.name == path[i];
                }
                if (ok && name.StartsWith("/") && !ReferenceEquals(t.parentInternal, null)) ok = false;
                if (ok) return go;
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in EngineLoop.objects.ToArray())
                if (go.Live && go.tag == tag) return go;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (GameObject go in EngineLoop.objects.ToArray())
                if (go.Live && go.tag == tag) list.Add(go);
            return list.ToArray();
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            // Adds a MeshRenderer and a plain Collider; Unity's CreatePrimitive also adds a
            // MeshFilter and a collider of the shape's own type, such as a BoxCollider for a cube.
            go.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
            go.AddComponent<Collider>();
            return go;
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { EngineLoop.Send(this, methodName, null, false, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { EngineLoop.Send(this, methodName, value, true, options); }

        public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
        {
            bool found = false;
            foreach (Transform t in transform.Descendants(false))
                found |= EngineLoop.Send(t.gameObject, methodName, value, true, SendMessageOptions.DontRequireReceiver);
            if (!found && options == SendMessageOptions.RequireReceiver)
                EngineLoop.LogScriptError("BroadcastMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object
    {
        internal GameObject _gameObject;
        public GameObject gameObject { get { return _gameObject; } }
        public Transform transform { get { return _gameObject.transform; } }
        public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }
        public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }

        public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>()
        {
            foreach (Transform t in transform.Descendants(false))
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            foreach (Transform t in transform.Descendants(includeInactive))
                list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }
        public void SendMessage(string methodName, object value) { _gameObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { _gameObject.SendMessage(methodName, value, options); }
        public void SendMessage(string methodName, SendMessageOptions options) { _gameObject.SendMessage(methodName, options); }
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;
        public bool enabled
        {
            get { return _enabled; }
            set { if (_enabled != value) { _enabled = value; EngineLoop.EnabledChanged(this); } }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.StartCoroutine(this, routine); }
        public void Invoke(string methodName, float time) { EngineLoop.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineLoop.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { EngineLoop.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { EngineLoop.CancelInvoke(this, methodName); }
        public static void print(object message) { Debug.Log(message); }
    }

    public class Transform : Component
    {
        internal Transform parentInternal;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Vector3 position
        {
            // World position here is the parent's position plus the local position, ignoring the
            // parent's rotation and scale; Unity's Transform applies both when converting between
            // local and world space.
            get { return ReferenceEquals(parentInternal, null) ? localPosition : parentInternal.position + localPosition; }
            set { localPosition = ReferenceEquals(parentInternal, null) ? value : value - parentInternal.position; }
        }
        public Quaternion rotation
        {
            get { return ReferenceEquals(parentInternal, null) ? localRotation : parentInternal.rotation * localRotation; }
            set { localRotation = ReferenceEquals(parentInternal, null) ? value : Quaternion.Inverse(parentInternal.rotation) * value; }
        }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

        public Transform parent { get { return parentInternal; } set { SetParent(value, true); } }
        public Transform root { get { return ReferenceEquals(parentInternal, null) ? this : parentInternal.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            Quaternion worldRot = rotation;
            if (!ReferenceEquals(parentInternal, null)) parentInternal.children.Remove(this);
            parentInternal = p;
            if (!ReferenceEquals(p, null)) p.children.Add(this);
            // Only world position and rotation are restored; Unity's SetParent with
            // worldPositionStays also adjusts the local scale to keep the world scale.
            if (worldPositionStays) { position = world; rotation = worldRot; }
        }

        public Transform FindChild(string path) { return Find(path); }
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children)
                    if (!c.destroyed && c.gameObject.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public void Translate(Vector3 translation) { position = position + rotation * translation; }

        internal IEnumerable<Transform> Descendants(bool includeInactive)
        {
            if (destroyed || (!includeInactive && !gameObject.activeInHierarchy && gameObject.inScene)) yield break;
            yield return this;
            foreach (Transform c in children.ToArray())
                foreach (Transform d in c.Descendants(includeInactive))
                    yield return d;
        }
    }

    public class RectTransform : Transform { }

    public sealed class HideInInspector : Attribute { }
    public sealed class SerializeField : Attribute { }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
    /// <summary>
    /// Holds only three keys, far fewer than Unity's KeyCode.
    /// </summary>
    public enum KeyCode { None, Escape, J }
    public enum RuntimePlatform
    {
        OSXEditor, OSXPlayer, WindowsPlayer, OSXWebPlayer, WindowsWebPlayer, WindowsEditor, IPhonePlayer,
        Android, LinuxPlayer, WebGLPlayer, MetroPlayerX86, MetroPlayerX64, MetroPlayerARM, WP8Player, BB10Player
    }
    public static class SleepTimeout { public const int NeverSleep = -1; }
}
