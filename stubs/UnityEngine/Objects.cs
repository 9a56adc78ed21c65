// Stand-in for the Unity engine (UnityEngine): Object, GameObject, Component, Behaviour,
// MonoBehaviour and the script attributes. A destroyed Object compares equal to null.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's core object model. GameObjects register with the static Engine and hold a
    /// component list whose Transform links parents and children. Behaviour.Refresh turns a
    /// component's active and enabled state into one Awake and paired OnEnable/OnDisable calls.
    /// MonoBehaviour sends those callbacks, and its Invoke requests, to the Engine by method name.
    /// </summary>
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type[] types;
        public RequireComponent(Type requiredComponent) { types = new[] { requiredComponent }; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { types = new[] { requiredComponent, requiredComponent2 }; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3)
        {
            types = new[] { requiredComponent, requiredComponent2, requiredComponent3 };
        }
    }

    public class Object
    {
        static int nextId;
        int id = ++nextId;
        string m_Name = "";
        internal bool destroyed;

        public virtual string name { get { return m_Name; } set { m_Name = value; } }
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
        public override bool Equals(object o) { return (o == null || o is Object) && this == (o as Object); }
        public override int GetHashCode() { return id; }
        public override string ToString() { return destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

        /// <summary>Destroys obj at the end of the frame, or t seconds (scaled time) later.</summary>
        public static void Destroy(Object obj) { Engine.Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
        public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Instantiate(original, position, rotation);
        }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { Object[] all = FindObjectsOfType(type); return all.Length > 0 ? all[0] : null; }
        public static T[] FindObjectsOfType<T>() where T : Object { return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o); }
        /// <summary>The active GameObjects, or the components on active GameObjects, of that type.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject g in Engine.objects.ToArray())
            {
                if (!g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) found.Add(g);
                foreach (Component c in g.components) if (type.IsInstanceOfType(c)) found.Add(c);
            }
            return found.ToArray();
        }

        /// <summary>Copy of an Object that is not part of a GameObject (Material, Mesh, AudioClip ...).</summary>
        internal virtual Object CloneObject()
        {
            Object c = (Object)MemberwiseClone();
            c.id = ++nextId;
            c.name = name + "(Clone)";
            return c;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true, isPrefab;
        Transform t;

        /// <summary>
        /// Any string can be stored here, because tag is a plain field with no check. Unity, by
        /// contrast, throws when a tag that is not defined in its tag manager is assigned.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            Engine.objects.Add(this);
            Attach(new Transform());
        }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type c in components) AddComponent(c);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            if (c is Transform) t = (Transform)c;
        }

        public Transform transform { get { return t; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfField; } }
        public bool activeInHierarchy
        {
            get { return !destroyed && activeSelfField && (t.parentField == null || t.parentField.go.activeInHierarchy); }
        }
        /// <summary>Legacy form: reads activeInHierarchy, writes SetActive.</summary>
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        /// <summary>
        /// A root object deactivated before any of its scripts ever ran becomes a prefab (see Host.Prefab);
        /// activating it makes it an ordinary object again.
        /// </summary>
        public void SetActive(bool value)
        {
            if (destroyed) return;
            if (!value && t.parentField == null && !Engine.EverAwoken(this)) isPrefab = true;
            if (value) isPrefab = false;
            if (activeSelfField == value) return;
            activeSelfField = value;
            Engine.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        /// <summary>Adds the component (and first any [RequireComponent] it lacks); Awake/OnEnable run now if active.</summary>
        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return t;
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type r in rc.types)
                    if (r != null && GetComponent(r) == null) AddComponent(r);
            Component c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            c.Refresh();
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
        public Component GetComponent(string type)
        {
            foreach (Component c in components) if (!c.destroyed && c.GetType().Name == type) return c;
            return null;
        }
        public Component[] GetComponents(Type type) { return components.FindAll(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }
        public T[] GetComponents<T>() where T : Component { return Array.ConvertAll(GetComponents(typeof(T)), c => (T)c); }

        /// <summary>This object and its children, depth first; inactive children (and theirs) are skipped unless includeInactive.</summary>
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            List<Component> found = new List<Component>();
            Collect(this, type, includeInactive, found);
            return found.ToArray();
        }
        static void Collect(GameObject g, Type type, bool includeInactive, List<Component> found)
        {
            foreach (Component c in g.components) if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
            foreach (Transform ch in g.t.children)
                if (includeInactive || ch.go.activeSelfField) Collect(ch.go, type, includeInactive, found);
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
        {
            return Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => (T)c);
        }
        public Component GetComponentInChildren(Type type) { Component[] all = GetComponentsInChildren(type); return all.Length > 0 ? all[0] : null; }
        public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }
        public Component GetComponentInParent(Type type)
        {
            for (Transform p = t; p != null; p = p.parentField) { Component c = p.go.GetComponent(type); if (c != null) return c; }
            return null;
        }
        public T GetComponentInParent<T>() where T : Component { return (T)GetComponentInParent(typeof(T)); }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            Engine.Send(new List<GameObject> { this }, methodName, value, options);
        }
        public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            List<GameObject> targets = new List<GameObject>();
            for (Transform p = t; p != null; p = p.parentField) targets.Add(p.go);
            Engine.Send(targets, methodName, value, options);
        }
        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object value) { BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
        public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
        {
            List<GameObject> targets = new List<GameObject>();
            foreach (Transform x in GetComponentsInChildren<Transform>()) targets.Add(x.go);
            Engine.Send(targets, methodName, value, options);
        }

        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Light light { get { return GetComponent<Light>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

        /// <summary>The first active object with that name, or a path "parent/child" from a root.</summary>
        public static GameObject Find(string name)
        {
            string[] path = name.Trim('/').Split('/');
            foreach (GameObject g in Engine.objects)
            {
                if (!g.activeInHierarchy || g.name != path[0] || (path.Length > 1 && g.t.parentField != null)) continue;
                if (path.Length == 1) return g;
                Transform x = g.t.Find(string.Join("/", path, 1, path.Length - 1));
                if (x != null && x.go.activeInHierarchy) return x.go;
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        /// <summary>
        /// A tag that is not defined gives null here, and an empty array from
        /// FindGameObjectsWithTag, unlike Unity, which throws for a tag that is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject g in Engine.objects) if (g.tag == tag && g.activeInHierarchy) return g;
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.objects.FindAll(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go == null ? null : go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }

        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Light light { get { return GetComponent<Light>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
        public Component GetComponent(string type) { return go.GetComponent(type); }
        public Component[] GetComponents(Type type) { return go.GetComponents(type); }
        public T[] GetComponents<T>() where T : Component { return go.GetComponents<T>(); }
        public Component GetComponentInChildren(Type type) { return go.GetComponentInChildren(type); }
        public T GetComponentInChildren<T>() where T : Component { return go.GetComponentInChildren<T>(); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return go.GetComponentsInChildren(type, includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component { return go.GetComponentsInChildren<T>(includeInactive); }
        public Component GetComponentInParent(Type type) { return go.GetComponentInParent(type); }
        public T GetComponentInParent<T>() where T : Component { return go.GetComponentInParent<T>(); }

        public void SendMessage(string methodName) { go.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
        public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }
        public void SendMessageUpwards(string methodName) { go.SendMessageUpwards(methodName); }
        public void SendMessageUpwards(string methodName, object value) { go.SendMessageUpwards(methodName, value); }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) { go.SendMessageUpwards(methodName, options); }
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { go.SendMessageUpwards(methodName, value, options); }
        public void BroadcastMessage(string methodName) { go.BroadcastMessage(methodName); }
        public void BroadcastMessage(string methodName, object value) { go.BroadcastMessage(methodName, value); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { go.BroadcastMessage(methodName, options); }
        public void BroadcastMessage(string methodName, object value, SendMessageOptions options) { go.BroadcastMessage(methodName, value, options); }

        /// <summary>Brings the life cycle up to date with the component's and its object's state.</summary>
        internal virtual void Refresh() { }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        internal bool onEnabled; // between OnEnable and OnDisable

        public bool enabled
        {
            get { return m_Enabled; }
            set { if (m_Enabled == value) return; m_Enabled = value; Refresh(); }
        }
        public bool isActiveAndEnabled { get { return onEnabled; } }

        internal override void Refresh()
        {
            if (destroyed || go == null) return;
            bool act = go.activeInHierarchy;
            if (act && !awoken)
            {
                awoken = true;
                EngineAwake();
                if (destroyed) return;
                act = go.activeInHierarchy;
            }
            bool on = act && m_Enabled;
            if (on && !onEnabled) { onEnabled = true; EngineEnable(); }
            else if (!on && onEnabled) { onEnabled = false; EngineDisable(); }
        }
        internal virtual void EngineAwake() { }
        internal virtual void EngineEnable() { }
        internal virtual void EngineDisable() { }
    }

    /// <summary>
    /// Scripts. Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnGUI, OnDisable, OnDestroy and the
    /// physics and mouse messages are found by name (any visibility, base classes too) and called by the Host.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        internal override void EngineAwake() { Engine.Call(this, "Awake"); }
        internal override void EngineEnable() { Engine.Call(this, "OnEnable"); }
        internal override void EngineDisable() { Engine.Call(this, "OnDisable"); }

        /// <summary>Calls methodName after time seconds of scaled time (after Update).</summary>
        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(new Engine.Invocation { target = this, method = methodName, due = Time.time + time });
        }
        public void CancelInvoke() { Engine.invokes.RemoveAll(i => ReferenceEquals(i.target, this)); }
        public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => ReferenceEquals(i.target, this) && i.method == methodName); }
        public bool IsInvoking() { return Engine.invokes.Exists(i => ReferenceEquals(i.target, this)); }
        public bool IsInvoking(string methodName) { return Engine.invokes.Exists(i => ReferenceEquals(i.target, this) && i.method == methodName); }

        public static void print(object message) { Debug.Log(message); }
    }
}
