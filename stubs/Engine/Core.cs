// Stand-in for the game engine (UnityEngine), which no registry serves: objects, components,
// messages, coroutines, scenes and the frame loop that the host (example/, tests/) drives.
// Plain C# with no rendering, holding only what the scripts, the other stand-ins and the host call.
// Scale does not reach children; SetParent keeps the local position.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, this class does not override ==, so a destroyed object still compares unequal
    /// to null; only activeInHierarchy and FindObjectsOfType see the destroyed flag.
    /// </summary>
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        internal Object Copy() { return (Object)MemberwiseClone(); }

        public static GameObject Instantiate(GameObject original)
        {
            return Instantiate(original, original.transform.position, original.transform.rotation);
        }

        /// <summary>
        /// A copy of the whole hierarchy, placed before its Awake and OnEnable run.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = Engine.Clone(original, map);
            copy.name = original.name + "(Clone)";
            foreach (Component c in map.Values.OfType<Component>())
            {
                for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(c, Remap(f.GetValue(c), map));
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Engine.Wake(copy);
            return copy;
        }

        // Points a copied field at the matching part of the clone.
        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.ContainsKey(o))
                return map[o];
            if (value is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
            {
                Array copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            return value;
        }

        /// <summary>
        /// Only a GameObject is removed: a component passed here gives null and nothing happens,
        /// unlike Unity, which removes the component. With no delay the removal is immediate, while
        /// Unity waits until the end of the frame.
        /// </summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (t > 0)
                Engine.destroys.Add((obj as GameObject, Time.time + t));
            else
                Engine.Remove(obj as GameObject);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        public Transform transform;
        public string tag = "Untagged";
        public int layer;
        bool active = true;

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            Engine.objects.Add(this);
            Attach(types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            foreach (Type t in types.Where(t => !typeof(Transform).IsAssignableFrom(t)))
                AddComponent(t);
        }

        internal GameObject(GameObject source)
        {
            name = source.name;
            tag = source.tag;
            layer = source.layer;
            active = source.active;
            Engine.objects.Add(this);
        }

        internal Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is Transform t)
                transform = t;
            return c;
        }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Deactivating calls no OnDisable, unlike Unity. Activation wakes only when the object
        /// turns active in the hierarchy.
        /// </summary>
        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy)
                Engine.Wake(this);
        }

        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(o => o.activeInHierarchy && o.name == name);
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindWithTag(string tag)
        {
            return Engine.objects.FirstOrDefault(o => o.activeInHierarchy && o.tag == tag);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        Component AddComponent(Type type)
        {
            Component c = Attach((Component)Activator.CreateInstance(type));
            if (c is MonoBehaviour b)
                Engine.Wake(this, new[] { b });
            return c;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>(components.OfType<T>());
            foreach (Transform child in transform.children.Where(c => c.gameObject.activeInHierarchy))
                found.AddRange(child.gameObject.GetComponentsInChildren<T>());
            return found.ToArray();
        }

        /// <summary>
        /// A missing method is skipped silently, unlike Unity, whose default option logs an error
        /// when no behaviour receives the message.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
                Engine.Call(b, methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }

        public T GetComponentInParent<T>()
        {
            T found = GetComponent<T>();
            return found != null || transform.parent == null ? found : transform.parent.GetComponentInParent<T>();
        }

        // A clone's own copy of what a plain field copy would share with the original.
        internal virtual void Cloned() { }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here: setting it calls neither OnEnable nor OnDisable, unlike Unity. Frame
        /// still stops calling Update and FixedUpdate for the behaviour.
        /// </summary>
        public bool enabled = true;

        public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Begin(routine, null);
        }

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            return Begin((IEnumerator)Engine.Call(this, methodName, value), methodName);
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in Engine.routines.Where(c => c.owner == this && c.name == methodName).ToList())
                c.Stop();
        }

        Coroutine Begin(IEnumerator routine, string methodName)
        {
            Coroutine c = new Coroutine { owner = this, routine = routine, name = methodName };
            Engine.routines.Add(c);
            c.Advance();
            return c;
        }

        internal override void Cloned() { awoken = started = false; }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string name;
        internal bool done;
        object wait;

        internal void Tick()
        {
            if (done)
                return;
            if (!owner.gameObject.activeInHierarchy)
                Stop();
            else if (wait is WaitForSeconds w ? (w.seconds -= Time.deltaTime) <= 0 : !(wait is Coroutine c) || c.done)
                Advance();
        }

        internal void Advance()
        {
            if (routine.MoveNext())
                wait = routine.Current;
            else
                Stop();
        }

        internal void Stop()
        {
            done = true;
            Engine.routines.Remove(this);
        }
    }

    public sealed class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return parentTransform; } }

        public void SetParent(Transform p)
        {
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
        }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
            set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
        }

        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public int childCount { get { return children.Count; } }

        public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
        public Transform GetChild(int index) { return children[index]; }
        /// <summary>
        /// Only the names of direct children are matched; a path such as "a/b" finds nothing here,
        /// unlike Unity.
        /// </summary>
        public Transform Find(string childName) { return children.FirstOrDefault(c => c.name == childName); }
        public bool IsChildOf(Transform t) { return this == t || (parent != null && parent.IsChildOf(t)); }

        internal override void Cloned()
        {
            parentTransform = null;
            children = new List<Transform>();
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    /// <summary>
    /// The host's side of the engine: scene builders by build index, the live objects, and frames
    /// of 0.02 s (Start, one fixed step with FixedUpdate and physics, Update, coroutines, tweens,
    /// delayed destroys, a pending scene load).
    /// </summary>
    public static class Engine
    {
        public const float step = 0.02f;
        public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<(GameObject go, float at)> destroys = new List<(GameObject, float)>();
        internal static int nextLevel = -1;
        static bool building;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Loads a scene afresh at time scale 1; with a file named, saved progress is read from it
        /// and kept in it, else the prefs in memory stay.
        /// </summary>
        public static void Start(int scene, string prefsFile = null)
        {
            PlayerPrefs.Open(prefsFile);
            Time.timeScale = 1;
            Load(scene);
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / step); i++)
                Frame();
        }

        public static void Frame()
        {
            List<Coroutine> waiting = routines.ToList();
            Time.deltaTime = step * Time.timeScale;
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.started || !b.isActiveAndEnabled)
                    continue;
                b.started = true;
                Call(b, "Start");
            }
            // Each frame runs exactly one fixed step whenever timeScale is above zero. At
            // timeScale 0.5, for example, a fixed step comes every 0.01 s of game time, unlike
            // Unity, which spaces fixed steps by game time.
            if (Time.timeScale > 0)
            {
                Time.deltaTime = step;
                Send("FixedUpdate");
                Physics.Simulate();
                Time.deltaTime = step * Time.timeScale;
            }
            Send("Update");
            Time.time += Time.deltaTime;
            foreach (Coroutine c in waiting)
                c.Tick();
            LeanTween.Update();
            foreach (var d in destroys.Where(d => d.at <= Time.time).ToList())
            {
                destroys.Remove(d);
                Remove(d.go);
            }
            Input.touches = new Touch[0];
            Input.keysDown.Clear();
            if (nextLevel >= 0)
                Load(nextLevel);
        }

        static List<MonoBehaviour> Behaviours()
        {
            return Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.enabled).ToList();
        }

        static void Send(string message)
        {
            foreach (MonoBehaviour b in Behaviours().Where(b => b.started))
                if (b.isActiveAndEnabled)
                    Call(b, message);
        }

        static void Load(int index)
        {
            nextLevel = -1;
            foreach (GameObject go in objects.Where(o => o.transform.parent == null).ToList())
                Remove(go);
            routines.Clear();
            destroys.Clear();
            Input.touches = new Touch[0];
            Application.loadedLevel = index;
            building = true;
            scenes[index]();
            building = false;
            foreach (GameObject go in objects.Where(o => o.transform.parent == null).ToList())
                Wake(go);
        }

        /// <summary>
        /// Awake (the first time) and OnEnable for the behaviours of an object that has become
        /// active, or for the one given; held back while a scene is being built.
        /// </summary>
        internal static void Wake(GameObject go, MonoBehaviour[] behaviours = null)
        {
            if (building || !go.activeInHierarchy)
                return;
            foreach (MonoBehaviour b in behaviours ?? go.GetComponentsInChildren<MonoBehaviour>())
            {
                if (!b.gameObject.activeInHierarchy)
                    continue;
                if (!b.awoken)
                {
                    b.awoken = true;
                    Call(b, "Awake");
                }
                if (b.enabled)
                    Call(b, "OnEnable");
            }
        }

        /// <summary>
        /// Calls a message by name, found in the behaviour's type or its base types, private ones
        /// too; returns what it returns, or null when there is no such method.
        /// </summary>
        internal static object Call(MonoBehaviour b, string name, object arg = null)
        {
            if (!methods.TryGetValue((b.GetType(), name), out MethodInfo m))
            {
                for (Type t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
                methods[(b.GetType(), name)] = m;
            }
            object[] args = m == null || m.GetParameters().Length == 0 ? null : new[] { arg };
            return m?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        internal static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source);
            map[source] = copy;
            foreach (Component c in source.components)
            {
                Component twin = (Component)c.Copy();
                twin.Cloned();
                map[c] = copy.Attach(twin);
            }
            foreach (Transform child in source.transform.children)
                Clone(child.gameObject, map).transform.SetParent(copy.transform);
            return copy;
        }

        /// <summary>
        /// Removal calls neither OnDisable nor OnDestroy, unlike Unity.
        /// </summary>
        internal static void Remove(GameObject go)
        {
            if (go == null || go.destroyed)
                return;
            foreach (Transform child in go.transform.children.ToList())
                Remove(child.gameObject);
            go.destroyed = true;
            go.transform.SetParent(null);
            objects.Remove(go);
        }
    }
}
