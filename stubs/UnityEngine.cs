// Stand-in for the Unity engine (UnityEngine): a plain engine without rendering. It keeps the
// scene hierarchy, runs MonoBehaviour's lifecycle, coroutines and invokes, copies objects and
// loads scenes. The host drives it through Engine: Step once a frame, Scenes for the builders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>
        /// Only this conversion treats a destroyed object as missing; unlike Unity, == and != are
        /// not overloaded, so a destroyed object still compares unequal to null.
        /// </summary>
        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Engine.Instantiate(original);
        }

        /// <summary>
        /// Destruction is immediate here, unlike Unity, which waits until after the current frame's
        /// Update loop; OnDestroy is never called, and a destroyed component stays in its
        /// GameObject's component list, where GetComponent still returns it.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
                Engine.Destroy(go);
            else
                obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            (target as GameObject ?? ((Component)target).gameObject).kept = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.ActiveComponents().OfType<T>().FirstOrDefault();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;

        public Transform transform { get; private set; }
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy
        {
            get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }
        public GameObject gameObject
        {
            get { return this; }
        }

        public GameObject(string name, params Type[] components)
            : this(name, components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform())
        {
            foreach (Type type in components.Where(t => t != typeof(RectTransform)))
            {
                AddComponent(type);
            }
        }

        internal GameObject(string name, Transform transform)
        {
            this.name = name;
            this.transform = transform;
            Attach(transform);
            Engine.roots.Add(this);
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            // The name is copied once, unlike Unity, where a component's name is always its
            // GameObject's; renaming the GameObject later, as Instantiate does with (Clone),
            // leaves its components with the old name.
            component.name = name;
            components.Add(component);
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            Engine.Sync(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            Engine.Sync(this);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localEulerAngles;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>
        /// worldPositionStays is ignored and position is a plain field, unlike Unity, where
        /// position is the world position and SetParent with true changes the local values to keep
        /// it.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Move(newParent);
            Engine.Sync(gameObject);
        }

        internal void Move(Transform newParent)
        {
            if (parent != null) parent.children.Remove(this); else Engine.roots.Remove(gameObject);
            parent = newParent;
            if (parent != null) parent.children.Add(this); else Engine.roots.Add(gameObject);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    public class MonoBehaviour : Component
    {
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal bool awoken, live, started;

        /// <summary>
        /// Returns nothing, unlike Unity, which returns a Coroutine; as in Unity, the routine runs
        /// to its first yield before this call returns.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Advance(new Engine.Routine { owner = this, body = routine });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.invokes.Add(new Engine.Invoke { owner = this, method = methodName, at = Engine.now + time, rate = repeatRate });
        }

        /// <summary>
        /// Calls a message such as Awake or Update, private or public, the way Unity finds it.
        /// </summary>
        internal void Call(string message)
        {
            MethodInfo method;
            if (!methods.TryGetValue((GetType(), message), out method))
            {
                for (Type type = GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                methods[(GetType(), message)] = method;
            }
            method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    /// <summary>
    /// The host's side of the engine: the frame step, the scene builders and a fresh start.
    /// </summary>
    public static class Engine
    {
        internal class Routine { public MonoBehaviour owner; public IEnumerator body; public object wait; public double at; public int frame; }
        internal class Invoke { public MonoBehaviour owner; public string method; public double at; public float rate; }

        /// <summary>
        /// What each scene name builds; SceneManager.LoadScene runs it.
        /// </summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> live = new List<MonoBehaviour>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<Invoke> invokes = new List<Invoke>();
        internal static string pendingScene;
        internal static double now;
        private static int frame;
        private static bool building;

        public static void Step(float dt)
        {
            frame++;
            now += dt;
            Time.deltaTime = dt;
            Time.time = (float)now;
            foreach (MonoBehaviour b in live.ToArray())
            {
                if (b.live && !b.started)
                {
                    b.started = true;
                    b.Call("Start");
                }
            }
            Message("Update");
            foreach (Routine r in routines.ToArray())
            {
                if (routines.Contains(r) && !(r.wait is WaitForEndOfFrame) && (r.wait is WaitForSeconds ? now + 1e-6 >= r.at : frame > r.frame))
                {
                    Advance(r);
                }
            }
            foreach (Invoke i in invokes.ToArray())
            {
                if (invokes.Contains(i) && now + 1e-6 >= i.at)
                {
                    i.at += i.rate;
                    i.owner.Call(i.method);
                }
            }
            Message("LateUpdate");
            DG.Tweening.DOTween.Step(dt);
            foreach (Routine r in routines.Where(r => r.wait is WaitForEndOfFrame).ToArray())
            {
                Advance(r);
            }
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                foreach (GameObject go in roots.Where(go => !go.kept).ToArray())
                {
                    Destroy(go);
                }
                Build(Scenes[scene]);
            }
        }

        /// <summary>
        /// Runs a builder as a scene load does: Awake and OnEnable only once all is built.
        /// </summary>
        public static void Build(Action builder)
        {
            building = true;
            try
            {
                builder();
            }
            finally
            {
                building = false;
            }
            foreach (GameObject go in roots.ToArray())
            {
                Sync(go);
            }
        }

        public static void Reset()
        {
            foreach (GameObject go in roots.ToArray())
            {
                Destroy(go);
            }
            routines.Clear();
            invokes.Clear();
            Scenes.Clear();
            DG.Tweening.DOTween.active.Clear();
            pendingScene = null;
            now = frame = 0;
        }

        /// <summary>
        /// Every component of every object active in the hierarchy, parents first.
        /// </summary>
        public static IEnumerable<Component> ActiveComponents()
        {
            return roots.ToArray().SelectMany(Active).SelectMany(go => go.components.ToArray());
        }

        private static IEnumerable<GameObject> Active(GameObject go)
        {
            return go.activeInHierarchy ? new[] { go }.Concat(go.transform.children.ToArray().SelectMany(t => Active(t.gameObject))) : Enumerable.Empty<GameObject>();
        }

        private static void Message(string message)
        {
            foreach (MonoBehaviour b in live.ToArray())
            {
                if (b.live && b.started)
                {
                    b.Call(message);
                }
            }
        }

        /// <summary>
        /// Brings every behaviour below go in line with whether it is active in the hierarchy.
        /// </summary>
        internal static void Sync(GameObject go)
        {
            if (building)
            {
                return;
            }
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
            {
                bool active = go.activeInHierarchy;
                if (active && !b.live)
                {
                    b.live = true;
                    live.Add(b);
                    if (!b.awoken)
                    {
                        b.awoken = true;
                        b.Call("Awake");
                    }
                    b.Call("OnEnable");
                }
                else if (!active && b.live)
                {
                    b.live = false;
                    live.Remove(b);
                    routines.RemoveAll(r => r.owner == b);
                    invokes.RemoveAll(i => i.owner == b);
                    b.Call("OnDisable");
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Sync(child.gameObject);
            }
        }

        internal static void Advance(Routine r)
        {
            routines.Remove(r);
            if (r.body.MoveNext())
            {
                r.wait = r.body.Current;
                r.frame = frame;
                r.at = now + ((r.wait as WaitForSeconds)?.seconds ?? 0);
                routines.Add(r);
            }
        }

        internal static void Destroy(GameObject go)
        {
            Mark(go);
            Sync(go);
            go.transform.Move(null);
            roots.Remove(go);
        }

        private static void Mark(GameObject go)
        {
            go.destroyed = true;
            go.components.ForEach(c => c.destroyed = true);
            go.transform.children.ForEach(t => Mark(t.gameObject));
        }

        /// <summary>
        /// Copies the hierarchy and the serialized fields of its components (public or
        /// [SerializeField]); references into the original point into the copy.
        /// </summary>
        internal static Object Instantiate(Object original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            GameObject copy = Clone(source, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component))
            {
                for (Type type = pair.Key.GetType(); type != typeof(Object); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsDefined(typeof(NonSerializedAttribute)) && !field.IsInitOnly)
                        {
                            object value = field.GetValue(pair.Key);
                            // Values that are not engine objects are shared, not copied, so a list
                            // or array field of the copy is the same instance as the original's,
                            // unlike Unity, which gives the copy its own serialized data.
                            field.SetValue(pair.Value, value is Object o && map.ContainsKey(o) ? map[o] : value);
                        }
                    }
                }
            }
            Sync(copy);
            return map[original];
        }

        private static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, (Transform)Activator.CreateInstance(source.transform.GetType(), true)) { activeSelf = source.activeSelf };
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component component in source.components.Skip(1))
            {
                Component copied = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.Attach(copied);
                map[component] = copied;
            }
            foreach (Transform child in source.transform.children)
            {
                Clone(child.gameObject, map).transform.Move(copy.transform);
            }
            return copy;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// The load happens at the end of the frame, as in Unity.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Engine.pendingScene = sceneName;
        }
    }
}
