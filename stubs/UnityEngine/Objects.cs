// Stand-in for the Unity engine's object model and player loop (UnityEngine): scene objects, components,
// script messages found by name, coroutines, and the frame loop that the host (example/) drives.
// Destroy takes effect at once rather than at the end of the frame. Frames run as fast as they can, but a
// frame in which a coroutine waits for a web request lasts up to its frame time of real time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName;
        public virtual string name { get => objectName; set => objectName = value; }

        static bool Dead(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override string ToString() => name;

        internal Object Clone() => (Object)MemberwiseClone();

        /// <summary>
        /// Only a GameObject original works here, because the cast throws for a Component. Unity
        /// accepts a component and returns the matching component of the cloned object.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            var copy = GameObject.Copy((GameObject)(Object)original, null, map);
            foreach (var pair in map)
                if (pair.Value is Component c && !(c is Transform)) Remap(c, map);
            copy.transform.localPosition = position;
            copy.transform.localRotation = rotation;
            copy.WakeSubtree(new HashSet<GameObject>());
            return (T)(Object)copy;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (var t = c.GetType(); t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var v = f.GetValue(c);
                    if (v is Object o && map.TryGetValue(o, out var n)) f.SetValue(c, n);
                    else if (v is Events.UnityEventBase e) f.SetValue(c, e.Copy());
                    else if (v is Object[] a)
                    {
                        var b = (Object[])a.Clone();
                        for (int i = 0; i < b.Length; i++)
                            if (!(b[i] is null) && map.TryGetValue(b[i], out var m)) b[i] = m;
                        f.SetValue(c, b);
                    }
                }
        }

        /// <summary>
        /// No script message such as OnDisable or OnDestroy is sent here, while Unity sends them to
        /// the scripts being destroyed.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
            {
                foreach (var g in go.Subtree()) { g.destroyed = true; GameObject.all.Remove(g); foreach (var c in g.components) c.destroyed = true; }
                go.transform.parent0?.children.Remove(go.transform);
                go.transform.parent0 = null;
            }
            else if (obj is Component c) { c.gameObject.components.Remove(c); c.destroyed = true; }
        }

        /// <summary>
        /// Empty in this stub. In Unity it keeps the target's root object alive when a new scene
        /// loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object =>
            GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        public int layer;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name = "New Game Object", params Type[] types)
        {
            this.name = name;
            all.Add(this);
            var t = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            t.gameObject = this;
            components.Add(t);
            foreach (var type in types) if (type != typeof(RectTransform)) AddComponent(type);
        }

        public Transform transform => (Transform)components[0];
        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        internal IEnumerable<GameObject> Subtree() =>
            new[] { this }.Concat(transform.children.ToArray().SelectMany(c => c.gameObject.Subtree()));

        internal static GameObject Copy(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(parent is null ? src.name + "(Clone)" : src.name) { layer = src.layer, tag = src.tag, activeSelf = src.activeSelf };
            map[src] = go;
            go.components.Clear();
            foreach (var c in src.components)
            {
                var copy = (Component)c.Clone();
                copy.gameObject = go;
                if (copy is Transform t) { t.parent0 = null; t.children = new List<Transform>(); }
                if (copy is MonoBehaviour m) { m.awoken = m.started = false; m.routines = new List<MonoBehaviour.Routine>(); }
                go.components.Add(copy);
                map[c] = copy;
            }
            if (!(parent is null)) go.transform.SetParent(parent, false);
            foreach (var child in src.transform.children) Copy(child.gameObject, go.transform, map);
            return go;
        }

        // Runs Awake and OnEnable for objects of the subtree that are now active and were not before.
        internal void WakeSubtree(HashSet<GameObject> wasActive)
        {
            foreach (var g in Subtree().ToArray())
                if (g.activeInHierarchy && !wasActive.Contains(g))
                    foreach (var b in g.components.OfType<MonoBehaviour>().ToArray()) b.Wake();
        }

        internal HashSet<GameObject> ActiveSubtree() => new HashSet<GameObject>(Subtree().Where(g => g.activeInHierarchy));

        /// <summary>
        /// Deactivating sends no OnDisable here, unlike Unity.
        /// </summary>
        public void SetActive(bool value)
        {
            var before = ActiveSubtree();
            activeSelf = value;
            WakeSubtree(before);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (activeInHierarchy && c is MonoBehaviour b) b.Wake();
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive) =>
            Subtree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();

        /// <summary>
        /// A message that no script handles is skipped silently here. By default Unity logs an
        /// error when a sent message has no receiver.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (var b in components.OfType<MonoBehaviour>().ToArray()) b.Call(methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal Transform parent0;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => parent0; set => SetParent(value, true); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public Vector3 lossyScale => parent0 is null ? localScale : Vector3.Scale(parent0.lossyScale, localScale);
        public Vector3 position
        {
            get => parent0 is null ? localPosition : parent0.position + parent0.rotation * Vector3.Scale(parent0.lossyScale, localPosition);
            set
            {
                if (parent0 is null) { localPosition = value; return; }
                var p = Quaternion.Inverse(parent0.rotation) * (value - parent0.position);
                var s = parent0.lossyScale;
                localPosition = new Vector3(p.x / s.x, p.y / s.y, p.z / s.z);
            }
        }
        public Quaternion rotation
        {
            get => parent0 is null ? localRotation : parent0.rotation * localRotation;
            set => localRotation = parent0 is null ? value : Quaternion.Inverse(parent0.rotation) * value;
        }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;

        public void SetParent(Transform p, bool worldPositionStays)
        {
            var before = gameObject.ActiveSubtree();
            Vector3 pos = position, scale = lossyScale;
            var rot = rotation;
            parent0?.children.Remove(this);
            parent0 = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                var s = p is null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(scale.x / s.x, scale.y / s.y, scale.z / s.z);
            }
            gameObject.WakeSubtree(before);
        }

        public void Translate(Vector3 translation, Space relativeTo = Space.Self) =>
            position += relativeTo == Space.World ? translation : rotation * translation;

        public void Rotate(Vector3 axis, float angle) => localRotation = localRotation * Quaternion.AngleAxis(angle, axis);

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get => isEnabled;
            // Disabling sends no OnDisable here, unlike Unity.
            set
            {
                var wake = value && !isEnabled && gameObject.activeInHierarchy;
                isEnabled = value;
                if (wake && this is MonoBehaviour m) m.Wake();
            }
        }
        internal bool isActiveAndEnabled => isEnabled && !destroyed && gameObject.activeInHierarchy;
    }

    public class Coroutine { }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal List<Routine> routines = new List<Routine>();

        internal class Routine
        {
            public IEnumerator e;
            public object wait;
            public float until;
        }

        internal void Wake()
        {
            if (!awoken) { awoken = true; Call("Awake"); }
            if (enabled && !destroyed) Call("OnEnable");
        }

        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        // Finds a script message by name as Unity does: private ones too, the most derived one first.
        internal void Call(string method, params object[] args)
        {
            var key = (GetType(), method, args.Length);
            if (!methods.TryGetValue(key, out var m))
            {
                for (var t = GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
                methods[key] = m;
            }
            if (m == null) return;
            try { m.Invoke(this, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var r = new Routine { e = routine };
            routines.Add(r);
            Step(r);
            return new Coroutine();
        }

        public void StopAllCoroutines() => routines.Clear();

        void Step(Routine r)
        {
            try
            {
                if (!r.e.MoveNext()) { routines.Remove(r); return; }
            }
            catch (Exception e) { Debug.LogException(e); routines.Remove(r); return; }
            r.wait = r.e.Current;
            if (r.wait is WaitForSeconds w) r.until = Time.time + w.seconds;
        }

        internal void StepRoutines()
        {
            foreach (var r in routines.ToArray())
            {
                // Coroutines of a disabled script wait here and go on once it is enabled again. In
                // Unity, disabling a script does not pause its coroutines, while deactivating its
                // object stops them.
                if (!isActiveAndEnabled) return;
                if (!routines.Contains(r)) continue;
                // Any yielded value other than WaitForSeconds or WWW, WaitForEndOfFrame included,
                // resumes in the next frame's step after Update. Unity resumes WaitForEndOfFrame
                // at the end of the same frame.
                var ready = r.wait is WaitForSeconds ? Time.time >= r.until
                    : r.wait is WWW www ? www.request.Wait(TimeSpan.FromSeconds(PlayerLoop.FrameTime)) : true;
                if (ready) Step(r);
            }
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame { }

    /// <summary>The host's side of the engine: runs frames of the player loop.</summary>
    public static class PlayerLoop
    {
        public const float FrameTime = 1f / 30;
        public static bool quit;

        static IEnumerable<MonoBehaviour> Live() =>
            GameObject.all.ToArray().SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray()).Where(b => b.isActiveAndEnabled);

        public static void Frame()
        {
            // deltaTime is fixed at one thirtieth of a second times timeScale, while Unity
            // measures it from each frame's real duration.
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.frameCount++;
            GUI.labels.Clear();
            foreach (var b in Live().ToArray())
                if (!b.started && b.isActiveAndEnabled) { b.started = true; b.Call("Start"); }
            foreach (var b in Live()) if (b.started) b.Call("Update");
            foreach (var b in Live()) b.StepRoutines();
            foreach (var b in Live()) if (b.started) b.Call("LateUpdate");
            // OnGUI runs once per frame here, while Unity can call it several times a frame, once
            // per GUI event.
            foreach (var b in Live()) b.Call("OnGUI");
            Input.EndFrame();
        }

        public static void Run(float seconds)
        {
            for (int i = 0, n = (int)Math.Round(seconds / FrameTime); i < n && !quit; i++) Frame();
        }

        internal static void Quit()
        {
            foreach (var b in Live()) b.Call("OnApplicationQuit");
            quit = true;
        }

        /// <summary>Empties the scene and the clocks, as a fresh start of the player does (saved prefs stay).</summary>
        public static void Reset()
        {
            foreach (var g in GameObject.all.ToArray()) Object.Destroy(g);
            Time.time = 0; Time.frameCount = 0; Time.timeScale = 1;
            quit = false;
            Input.Reset();
            Application.ResetListeners();
            SceneManagement.SceneManager.ResetListeners();
        }
    }

    public static class Time
    {
        public static float deltaTime, time, timeScale = 1;
        public static int frameCount;
    }
}
