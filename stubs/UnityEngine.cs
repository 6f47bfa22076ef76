// Stand-in for the Unity engine (UnityEngine): objects, components, their life cycle and
// coroutines, sphere triggers and scenes. Plain: nothing is drawn, no physics beyond the sphere
// rule. Engine, at the bottom, is the stand-in's own driver for the start and the tests.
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
        string own_name;

        public virtual string name { get { return own_name; } set { own_name = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>Copies the whole GameObject tree, unparented; references inside it point to the copies.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            var root = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            Clone(root, map);
            // Every field is copied, private unserialized ones too, and a reference to any other
            // object, such as a dictionary or a plain class, stays shared with the original; Unity
            // copies only serialized fields and gives serializable classes their own copy.
            foreach (var copy in map.Values)
                for (var type = copy.GetType(); type != typeof(Object); type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        field.SetValue(copy, CopyValue(field.GetValue(copy), map));
            var new_root = (GameObject)map[root];
            new_root.transform.parent_t = null;
            new_root.keep = false;
            new_root.name = root.name + "(Clone)";
            foreach (var b in map.Values.OfType<MonoBehaviour>())
            {
                b.awoken = b.started = false;
                b.routines = new List<MonoBehaviour.Routine>();
            }
            Engine.objects.AddRange(map.Values.OfType<GameObject>());
            Engine.Activate(new_root);
            return (T)map[original];
        }

        static void Clone(GameObject go, Dictionary<Object, Object> map)
        {
            map[go] = (Object)go.MemberwiseClone();
            foreach (var c in go.components) map[c] = (Object)c.MemberwiseClone();
            foreach (var child in go.transform.children) Clone(child.gameObject, map);
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            Object mapped;
            if (value is Object o) return map.TryGetValue(o, out mapped) ? mapped : o;
            if (value is Events.UnityEvent e) return e.Copy();
            if (value is Array a)
            {
                var array = (Array)a.Clone();
                for (int i = 0; i < array.Length; i++) array.SetValue(CopyValue(a.GetValue(i), map), i);
                return array;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            return value;
        }

        /// <summary>Destroys a GameObject and all below it, at once.</summary>
        public static void Destroy(Object obj)
        {
            // Only a GameObject may be passed: a component fails this cast, where Unity removes
            // just that component; Unity also waits until the end of the frame and sends
            // OnDestroy, which this stub never does.
            var go = (GameObject)obj;
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            Engine.DestroyTree(go);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var t = (target as GameObject ?? ((Component)target).gameObject).transform;
            while (t.parent != null) t = t.parent;
            t.gameObject.keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.Active<T>().FirstOrDefault();
        }
    }

    public class GameObject : Object
    {
        /// <summary>
        /// Any string is taken here; Unity throws for a tag not defined in the project.
        /// </summary>
        public string tag = "Untagged";
        public Transform transform;
        internal List<Component> components = new List<Component>();
        internal bool active_self = true;
        internal bool keep;

        /// <summary>Passing typeof(RectTransform) makes the object a UI one.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            Engine.objects.Add(this);
            foreach (var type in components.Where(t => t != typeof(RectTransform))) AddComponent(type);
        }

        public bool activeSelf { get { return active_self; } }

        public bool activeInHierarchy
        {
            get { return active_self && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// No OnEnable or OnDisable is sent, unlike Unity; turning an object on only sends Awake to
        /// behaviours not yet awoken.
        /// </summary>
        public void SetActive(bool value)
        {
            if (active_self == value) return;
            active_self = value;
            if (value) Engine.Activate(this);
            else Engine.StopRoutines(this);
        }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            Engine.Activate(this);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        /// <summary>Searches this object and its children, skipping inactive ones.</summary>
        public T GetComponentInChildren<T>()
        {
            if (!active_self) return default(T);
            var found = GetComponent<T>();
            if (found != null) return found;
            foreach (var child in transform.children)
            {
                found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default(T);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal List<Routine> routines = new List<Routine>();

        internal class Routine
        {
            public IEnumerator body;
            public string name;
            public float resume_at;
            public int frame;
        }

        public void StartCoroutine(string methodName)
        {
            Run(new Routine { body = (IEnumerator)Engine.Send(this, methodName), name = methodName });
        }

        public void StartCoroutine(IEnumerator routine) { Run(new Routine { body = routine }); }

        public void StopCoroutine(string methodName) { routines.RemoveAll(r => r.name == methodName); }

        void Run(Routine routine)
        {
            routines.Add(routine);
            Step(routine);
        }

        internal void Step(Routine routine)
        {
            routine.frame = Engine.frame;
            if (!routine.body.MoveNext())
            {
                routines.Remove(routine);
                return;
            }
            // Only WaitForSeconds delays here; anything else yielded, a nested IEnumerator or an
            // AsyncOperation included, resumes on the next frame, where Unity waits for it to
            // finish.
            var wait = routine.body.Current as WaitForSeconds;
            routine.resume_at = wait == null ? 0 : Time.time + wait.seconds;
        }

        public static void print(object message) { Debug.Log(message); }
    }

    /// <summary>The stand-in's own driver: frames, scenes, keys and the list of objects.</summary>
    public static class Engine
    {
        public const float FrameTime = 0.05f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static int frame;
        internal static KeyCode? pressed;
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static string pending_scene;
        static AsyncOperation pending_operation;
        static bool loading;

        public static string Scene { get; private set; }
        public static bool QuitRequested { get; set; }
        public static IEnumerable<GameObject> Objects { get { return objects; } }

        public static void Register(string scene, Action builder) { builders[scene] = builder; }

        /// <summary>Destroys what DontDestroyOnLoad did not keep and builds the scene at once.</summary>
        public static void Load(string scene)
        {
            foreach (var go in objects.Where(g => g.transform.parent == null && !g.keep).ToList()) DestroyTree(go);
            touching.Clear();
            Scene = builders.Keys.First(k => string.Equals(k, scene, StringComparison.OrdinalIgnoreCase));
            loading = true;
            var before = objects.Count;
            try { builders[scene](); }
            finally { loading = false; }
            foreach (var go in objects.Skip(before).Where(g => g.transform.parent == null).ToList()) Activate(go);
        }

        internal static AsyncOperation LoadAtEndOfFrame(string scene)
        {
            pending_scene = scene;
            return pending_operation = new AsyncOperation();
        }

        public static void Press(KeyCode key)
        {
            pressed = key;
            Frame();
        }

        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds && !QuitRequested; t += FrameTime) Frame();
        }

        public static void Frame()
        {
            frame++;
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            // Each frame runs Start, Update, coroutines, then triggers; Unity sends trigger
            // messages from its physics step before Update, and this loop has no FixedUpdate or
            // LateUpdate.
            foreach (var b in Live())
                if (!b.started && b.enabled && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    var body = Send(b, "Start") as IEnumerator;
                    if (body != null) b.StartCoroutine(body);
                }
            foreach (var b in Live())
                if (b.started && b.enabled && b.gameObject.activeInHierarchy) Send(b, "Update");
            foreach (var b in Live())
                foreach (var r in b.routines.ToList())
                    if (b.routines.Contains(r) && b.gameObject.activeInHierarchy && r.frame < frame && Time.time >= r.resume_at) b.Step(r);
            // Like Unity's physics step, triggers don't run while time is stopped.
            if (Time.timeScale > 0) Triggers();
            pressed = null;
            if (pending_scene == null) return;
            // Like Unity, a load held by allowSceneActivation stops at progress 0.9 until allowed.
            if (!pending_operation.allowSceneActivation)
            {
                pending_operation.progress = 0.9f;
                return;
            }
            var scene = pending_scene;
            var operation = pending_operation;
            pending_scene = null;
            Load(scene);
            operation.isDone = true;
            operation.progress = 1;
        }

        /// <summary>The components of type T on the objects that are active.</summary>
        public static IEnumerable<T> Active<T>()
        {
            return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>();
        }

        static List<MonoBehaviour> Live() { return Active<MonoBehaviour>().ToList(); }

        static float Radius(Collider c) { return c is SphereCollider s ? s.radius : 0; }

        static void Triggers()
        {
            var colliders = Active<Collider>().Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    float reach = Radius(a) + Radius(b);
                    // Only distance counts: a collider that is not a sphere is a point at its
                    // object's position, no isTrigger flag or Rigidbody is needed and the radius
                    // ignores scale; Unity needs a trigger and a rigidbody and uses each
                    // collider's real shape and scale.
                    if (a.gameObject != b.gameObject && (a is SphereCollider || b is SphereCollider)
                        && (a.transform.position - b.transform.position).sqrMagnitude <= reach * reach)
                        now.Add((a, b));
                }
            foreach (var pair in now.Where(p => !touching.Contains(p)).ToList()) Touch(pair, "OnTriggerEnter");
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToList()) Touch(pair, "OnTriggerExit");
            touching = now;
        }

        static void Touch((Collider, Collider) pair, string message)
        {
            SendToObject(pair.Item1.gameObject, message, pair.Item2);
            SendToObject(pair.Item2.gameObject, message, pair.Item1);
        }

        /// <summary>Sends a message to every MonoBehaviour of an active object.</summary>
        internal static void SendToObject(GameObject go, string message, object argument = null)
        {
            foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
                if (go.activeInHierarchy) Send(b, message, argument);
        }

        /// <summary>Calls a method found by name, private ones too; its exception is not swallowed.</summary>
        internal static object Send(object target, string name, object argument = null)
        {
            var key = (target.GetType(), name);
            MethodInfo method;
            if (!methods.TryGetValue(key, out method))
            {
                for (var type = target.GetType(); type != null && method == null; type = type.BaseType)
                    method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == name);
                methods[key] = method;
            }
            if (method == null) return null;
            var arguments = method.GetParameters().Length == 0 ? null : new[] { argument };
            return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, arguments, null);
        }

        /// <summary>Awake for each behaviour that is active for the first time, here and below.</summary>
        internal static void Activate(GameObject go)
        {
            if (loading || !go.activeInHierarchy) return;
            foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (b.awoken || !go.activeInHierarchy) continue;
                b.awoken = true;
                Send(b, "Awake");
            }
            foreach (var child in go.transform.children.ToList()) Activate(child.gameObject);
        }

        internal static void StopRoutines(GameObject go)
        {
            foreach (var b in go.components.OfType<MonoBehaviour>()) b.routines.Clear();
            foreach (var child in go.transform.children) StopRoutines(child.gameObject);
        }

        internal static void DestroyTree(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (var c in go.components) c.destroyed = true;
            foreach (var child in go.transform.children) DestroyTree(child.gameObject);
        }
    }
}
