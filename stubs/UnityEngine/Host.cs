// Stand-in for the Unity engine (UnityEngine): the host that runs frames (Host) and the engine's
// insides - the scene, the life cycle of scripts, messages, Destroy, Invoke and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>What the start program and the tests drive the engine with.</summary>
    public static class Host
    {
        /// <summary>Set by Application.Quit().</summary>
        public static bool quitRequested;

        /// <summary>
        /// One frame of 1/60 s (Time.deltaTime = 1/60 * timeScale): input edges, pending Starts, the fixed
        /// steps (FixedUpdate, physics and its messages), OnMouseOver, Update, due Invokes, LateUpdate,
        /// OnGUI, then the due Destroys.
        /// </summary>
        public static void Frame() { Engine.Frame(); }
        public static void Frames(int n) { for (int i = 0; i < n; i++) Engine.Frame(); }

        /// <summary>
        /// Destroys every object at once without callbacks and resets Time, Input, Random (seeded), physics
        /// settings, quitRequested, AudioListener.volume; PlayerPrefs is read again from its file.
        /// </summary>
        public static void Clear(int seed = 0) { Engine.Clear(seed); }

        /// <summary>
        /// Marks go as a prefab: inactive and out of play (no callbacks, not found by Find*), and its
        /// Instantiate copies are active. Mark it before adding scripts to it or its children.
        /// </summary>
        public static GameObject Prefab(GameObject go)
        {
            go.isPrefab = true;
            go.activeSelfField = false;
            foreach (Behaviour b in go.GetComponentsInChildren<Behaviour>(true)) b.onEnabled = false;
            return go;
        }
    }

    internal static class Engine
    {
        internal class Invocation { public MonoBehaviour target; public string method; public float due; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static double fixedTime;
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static List<T> Snapshot<T>() where T : Component
        {
            List<T> list = new List<T>();
            foreach (GameObject g in objects)
                foreach (Component c in g.components)
                    if (c is T && !c.destroyed) list.Add((T)c);
            return list;
        }

        internal static void Frame()
        {
            Input.BeginFrame();
            // Every frame here lasts a fixed 1/60 s, however long it really takes, so deltaTime is
            // always 1/60 times timeScale. In Unity, deltaTime is the measured length of the last
            // frame.
            Time.unscaledDeltaTime = 1f / 60f;
            Time.deltaTime = Time.unscaledDeltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (AudioSource a in Snapshot<AudioSource>()) a.Advance(Time.unscaledDeltaTime);
            RunStarts();
            float dt = Time.deltaTime, fdt = Time.fixedDeltaTime;
            fixedTime += dt;
            // At most 50 fixed steps run in one frame, and fixedTime keeps any time left over.
            // Unity instead limits the catch-up with Time.maximumDeltaTime. The 1e-6 slack lets a
            // float sum that lands just short of fdt still count. With 1/60 s frames and a
            // fixedDeltaTime of 0.02, the sums run 0.0167 (no step), then 0.0333 (one step,
            // leaving 0.0133), and so on, so each frame runs one step or none.
            for (int steps = 0; fdt > 0f && fixedTime >= fdt - 1e-6 && steps < 50; steps++)
            {
                fixedTime -= fdt;
                Time.deltaTime = fdt;
                Each("FixedUpdate");
                Physics.Step(fdt);
                Time.deltaTime = dt;
                RunStarts();
            }
            MouseOver();
            RunStarts();
            Each("Update");
            RunInvokes();
            Each("LateUpdate");
            // OnGUI is called once per frame here. Unity calls it at least twice in each frame,
            // for a layout event and a repaint event, and again for each input event.
            Each("OnGUI");
            RunDestroys();
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour b in Snapshot<MonoBehaviour>())
                    if (b.onEnabled && !b.started && !b.destroyed) { any = true; b.started = true; Call(b, "Start"); }
                if (!any) return;
            }
        }

        static void Each(string method)
        {
            foreach (MonoBehaviour b in Snapshot<MonoBehaviour>())
                if (b.onEnabled && b.started && !b.destroyed) Call(b, method);
        }

        static void MouseOver()
        {
            Camera cam = Camera.main;
            Vector3 m = Input.mousePosition;
            RaycastHit hit;
            if (cam == null || m.x < 0f || m.y < 0f || m.x >= Screen.width || m.y >= Screen.height) return;
            if (Physics.Raycast(cam.ScreenPointToRay(m), out hit, Mathf.Infinity, Physics.DefaultRaycastLayers))
                Send(new List<GameObject> { hit.collider.gameObject }, "OnMouseOver", null, SendMessageOptions.DontRequireReceiver);
        }

        static void RunInvokes()
        {
            List<Invocation> due = invokes.FindAll(i => i.due <= Time.time + 1e-5f);
            due.Sort((a, b) => a.due.CompareTo(b.due));
            foreach (Invocation i in due)
            {
                if (!invokes.Remove(i) || i.target.destroyed) continue;
                MethodInfo m = Method(i.target.GetType(), i.method, null, false);
                if (m == null) Debug.LogError("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
                else Run(i.target, m, null);
            }
            invokes.RemoveAll(i => i.target.destroyed);
        }

        internal static void Destroy(Object obj, float t)
        {
            if ((object)obj != null) destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        static void RunDestroys()
        {
            for (int pass = 0; pass < 100; pass++)
            {
                List<Object> now = new List<Object>();
                destroys.RemoveAll(d => { if (d.Value > Time.time + 1e-5f) return false; now.Add(d.Key); return true; });
                if (now.Count == 0) return;
                foreach (Object o in now) DestroyNow(o);
            }
        }

        /// <summary>Destroys at once: a GameObject with its children (OnDisable, then OnDestroy), or one component.</summary>
        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed) return;
            GameObject g = obj as GameObject;
            Component comp = obj as Component;
            if (g != null)
            {
                List<Component> all = new List<Component>(g.GetComponentsInChildren<Component>(true));
                foreach (Component c in all) Disable(c);
                foreach (Component c in all)
                    if (c is MonoBehaviour && c.awoken && !c.destroyed) Call((MonoBehaviour)c, "OnDestroy");
                Transform t = g.transform;
                if (t.parentField != null) t.parentField.children.Remove(t);
                foreach (Transform x in g.GetComponentsInChildren<Transform>(true))
                {
                    foreach (Component c in x.go.components) c.destroyed = true;
                    x.go.destroyed = true;
                    objects.Remove(x.go);
                }
            }
            else if (comp != null)
            {
                if (comp is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
                Disable(comp);
                if (comp is MonoBehaviour && comp.awoken) Call((MonoBehaviour)comp, "OnDestroy");
                comp.destroyed = true;
                comp.go.components.Remove(comp);
            }
            else obj.destroyed = true;
        }

        static void Disable(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b != null && b.onEnabled && !b.destroyed) { b.onEnabled = false; b.EngineDisable(); }
        }

        internal static void Clear(int seed)
        {
            // Unloading the scene disables and destroys what is in play, as Unity does.
            foreach (GameObject g in objects.ToArray())
                if (!g.destroyed && g.transform.parent == null) Object.DestroyImmediate(g);
            foreach (GameObject g in objects)
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
            }
            objects.Clear();
            invokes.Clear();
            destroys.Clear();
            fixedTime = 0;
            Physics.Reset();
            Time.Reset();
            Input.Reset();
            Random.seed = seed;
            Host.quitRequested = false;
            AudioListener.volume = 1f;
            Application.targetFrameRate = -1;
            PlayerPrefs.Drop();
        }

        /// <summary>Brings the life cycle of go's components and children up to date (parents first).</summary>
        internal static void RefreshTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray()) c.Refresh();
            foreach (Transform ch in go.transform.children.ToArray()) RefreshTree(ch.go);
        }

        internal static bool EverAwoken(GameObject go)
        {
            foreach (Component c in go.GetComponentsInChildren<Component>(true)) if (c.awoken) return true;
            return false;
        }

        // ---- calling scripts ----

        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        /// <summary>
        /// The most derived method of that name (any visibility) taking no argument, or one taking an argument
        /// of argType (any reference type when argType is null); argFirst picks which is preferred.
        /// </summary>
        internal static MethodInfo Method(Type type, string name, Type argType, bool argFirst)
        {
            string key = type.FullName + "|" + name + "|" + (argType == null ? "" : argType.FullName) + "|" + argFirst;
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            MethodInfo none = null, one = null;
            for (Type k = type; k != null && k != typeof(MonoBehaviour); k = k.BaseType)
                foreach (MethodInfo m in k.GetMethods(All))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0 && none == null) none = m;
                    else if (ps.Length == 1 && one == null && (argType == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsAssignableFrom(argType)))
                        one = m;
                }
            found = argFirst ? one ?? none : none ?? one;
            methods[key] = found;
            return found;
        }

        internal static void Call(MonoBehaviour b, string name)
        {
            MethodInfo m = Method(b.GetType(), name, null, false);
            if (m != null) Run(b, m, null);
        }

        /// <summary>Runs a script method; an exception is logged and the frame goes on.</summary>
        static void Run(object target, MethodInfo m, object[] args)
        {
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
        }

        /// <summary>Calls methodName on every script of the targets, with value, or without it if the method takes none.</summary>
        internal static void Send(List<GameObject> targets, string methodName, object value, SendMessageOptions options)
        {
            int received = 0;
            foreach (GameObject g in targets)
                foreach (Component c in g.components.ToArray())
                {
                    if (!(c is MonoBehaviour) || c.destroyed) continue;
                    MethodInfo m = Method(c.GetType(), methodName, value == null ? null : value.GetType(), value != null);
                    if (m == null) continue;
                    received++;
                    Run(c, m, m.GetParameters().Length == 0 ? null : new[] { value });
                }
            if (received == 0 && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    /// <summary>Instantiate: copies a hierarchy the way Unity's serialisation does.</summary>
    internal static class Cloner
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        const int MaxDepth = 7;

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if ((object)original == null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject;
            if (src == null && original is Component) src = ((Component)original).gameObject;
            if (src == null) return original.CloneObject();

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyTree(src, null, map);
            foreach (KeyValuePair<object, object> kv in map)
                if (kv.Key is Component) CopyFields(kv.Key, kv.Value, kv.Key.GetType(), typeof(Object), map, 0);
            Transform rt = root.transform, st = src.transform;
            rt.m_LocalPosition = position ?? st.position;
            rt.m_LocalRotation = rotation ?? st.rotation;
            rt.m_LocalScale = st.m_LocalScale;
            root.name = src.name + "(Clone)";
            root.activeSelfField = src.isPrefab || src.activeSelfField;
            Engine.RefreshTree(root);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            GameObject g = new GameObject(src.name);
            g.tag = src.tag;
            g.layer = src.layer;
            g.activeSelfField = src.activeSelfField;
            if (parent != null) { g.transform.parentField = parent; parent.children.Add(g.transform); }
            map[src] = g;
            foreach (Component c in src.components)
            {
                if (c.destroyed) continue;
                if (c is Transform) { map[c] = g.transform; continue; }
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(n);
                map[c] = n;
            }
            foreach (Transform ch in src.transform.children) CopyTree(ch.go, g.transform, map);
            return g;
        }

        /// <summary>
        /// Copies the serialised fields (public or [SerializeField], not [NonSerialized], of a serialisable
        /// type) declared from type down to stop; with no source, the fresh instance's own values are used.
        /// </summary>
        static void CopyFields(object src, object dst, Type type, Type stop, Dictionary<object, object> map, int depth)
        {
            for (Type k = type; k != null && k != stop; k = k.BaseType)
                foreach (FieldInfo f in k.GetFields(All))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false) || !Serializable(f.FieldType, false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    f.SetValue(dst, Copy(f.GetValue(src ?? dst), f.FieldType, map, depth));
                }
        }

        static bool Serializable(Type t, bool element)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return !element && t.GetArrayRank() == 1 && Serializable(t.GetElementType(), true);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return !element && Serializable(t.GetGenericArguments()[0], true);
            if (t.IsGenericType || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false; // Hashtable, Type, decimal ...
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object Copy(object v, Type t, Dictionary<object, object> map, int depth)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return v;
            if (typeof(Object).IsAssignableFrom(t))
            {
                object c;
                return v != null && map.TryGetValue(v, out c) ? c : v;
            }
            if (t.IsArray)
            {
                Type et = t.GetElementType();
                Array a = v as Array;
                Array r = Array.CreateInstance(et, a == null ? 0 : a.Length);
                for (int i = 0; i < r.Length; i++) r.SetValue(Copy(a.GetValue(i), et, map, depth), i);
                return r;
            }
            if (t.IsGenericType)
            {
                Type et = t.GetGenericArguments()[0];
                IList r = (IList)Activator.CreateInstance(t);
                if (v != null) foreach (object e in (IList)v) r.Add(Copy(e, et, map, depth));
                return r;
            }
            if (t.IsValueType && t.Assembly == typeof(Object).Assembly) return v; // Vector3, Color, LayerMask ...
            if (depth >= MaxDepth) return t.IsValueType ? Activator.CreateInstance(t) : null;
            // a [Serializable] class or struct: a new instance (never null, as in Unity), copied field by field
            object n = t.IsValueType || t.GetConstructor(All & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, n, t, null, map, depth + 1);
            return n;
        }
    }
}
