// Stand-in for the Unity engine (UnityEngine): game objects, transforms, components, the frame loop
// that a host drives (Player), Invoke by name on game time, PlayerPrefs in memory, touches that the
// host feeds, and Debug.Log to the console. Written from the game's callers; no rendering.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * t;

        public override string ToString() => $"({x}, {y}, {z})";
    }

    /// <summary>A rotation, kept as its Euler angles.</summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public enum LogType
    {
        Error,
        Log
    }

    public class Object
    {
        public string name { get; set; }
        internal bool destroyed;

        public static implicit operator bool(Object o) => o != null && !o.destroyed;

        public static GameObject Instantiate(GameObject original) =>
            Player.Clone(original, original.transform.position, original.transform.rotation);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) =>
            Player.Clone(original, position, rotation);

        public static void Destroy(Object obj)
        {
            // Only game objects are queued, so destroying a component or any other object does
            // nothing in this stub, unlike Unity, which removes a destroyed component at the end
            // of the frame.
            if (obj is GameObject go && go) Player.destroyQueue.Add(go);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene;
        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name = "GameObject") : this(name, true)
        {
        }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            this.inScene = inScene;
            // Every game object gets a RectTransform here, unlike Unity, where a new GameObject
            // gets a plain Transform.
            transform = new RectTransform();
            Attach(transform);
            if (inScene) Player.roots.Add(this);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T) AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component) Activator.CreateInstance(type, true);
            Attach(c);
            if (inScene && activeInHierarchy) Player.Wake(this);
            return c;
        }

        public T GetComponent<T>() => (T) (object) GetComponent(typeof(T));

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            transform.SelfAndDescendants(includeInactive).SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();

        public void SetActive(bool value)
        {
            activeSelf = value;
            // Only Awake is sent on activation. Unity would also send OnEnable here, and OnDisable
            // on deactivation, but the frame loop in this stub never sends either.
            if (value && inScene && activeInHierarchy) Player.Wake(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public new string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Transform : Component
    {
        internal Transform mParent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localEulerAngles;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent
        {
            get => mParent;
            set
            {
                var world = position;
                if (mParent != null) mParent.children.Remove(this);
                else Player.roots.Remove(gameObject);
                mParent = value;
                if (value != null) value.children.Add(this);
                else if (gameObject.inScene) Player.roots.Add(gameObject);
                position = world;
            }
        }

        public Vector3 position
        {
            // The world position is the local one added to the parents' positions, and the
            // parents' rotation and scale are ignored, unlike Unity, which applies them.
            get => mParent == null ? localPosition : mParent.position + localPosition;
            set => localPosition = mParent == null ? value : value - mParent.position;
        }

        /// <summary>
        /// Both eulerAngles and rotation read and write the local angles here, unlike Unity, where
        /// they are world rotations that combine every parent's rotation.
        /// </summary>
        public Vector3 eulerAngles
        {
            get => localEulerAngles;
            set => localEulerAngles = value;
        }

        public Quaternion rotation
        {
            get => new Quaternion {eulerAngles = localEulerAngles};
            set => localEulerAngles = value.eulerAngles;
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }

        /// <summary>Finds a descendant by a path of names separated by "/", inactive ones too.</summary>
        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.gameObject.name == part);
                if (t == null) return null;
            }

            return t;
        }

        internal IEnumerable<Transform> SelfAndDescendants(bool includeInactive)
        {
            if (!includeInactive && !gameObject.activeInHierarchy) yield break;
            yield return this;
            foreach (var child in children)
            foreach (var t in child.SelfAndDescendants(includeInactive))
                yield return t;
        }
    }

    public class RectTransform : Transform
    {
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set => m_Enabled = value;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void Invoke(string methodName, float time) => Player.invokes.Add(new Player.Invocation
            {target = this, method = methodName, due = Player.time + time, repeat = -1});

        public void InvokeRepeating(string methodName, float time, float repeatRate) => Player.invokes.Add(
            new Player.Invocation {target = this, method = methodName, due = Player.time + time, repeat = repeatRate});
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Sprite : Object
    {
    }

    /// <summary>A bundle over one folder of res/: its assets are the files in it.</summary>
    public class AssetBundle : Object
    {
        internal string folder;

        public T LoadAsset<T>(string assetName) where T : Object
        {
            var path = System.IO.Path.Combine(folder, assetName);
            // Any type but TextAsset gives null in this stub, unlike Unity, which loads sprites,
            // prefabs and other asset types from a bundle.
            if (typeof(T) != typeof(TextAsset) || !System.IO.File.Exists(path)) return null;
            return (T) (Object) new TextAsset {name = assetName, text = System.IO.File.ReadAllText(path)};
        }
    }

    /// <summary>The game's UnityEngine.Random, here only so that its name resolves.</summary>
    public static class Random
    {
    }

    public static class Time
    {
        /// <summary>
        /// This is always 1/30 s once a frame has stepped, and 0 before the first Step, unlike
        /// Unity, where it is the measured length of the last frame.
        /// </summary>
        public static float deltaTime => Player.deltaTime;
    }

    public static class Screen
    {
        /// <summary>
        /// The size is a fixed portrait one, unlike Unity, which reports the real screen or window.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public enum TouchPhase
    {
        /// <summary>
        /// Only Began and Ended exist here, while Unity also has Moved, Stationary and Canceled, so
        /// no touch in this stub ever moves.
        /// </summary>
        Began,
        Ended
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static readonly List<Touch> touches = new List<Touch>();
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];
    }

    public static class Debug
    {
        public static void Log(object message) => Application.Write(message, LogType.Log);
        public static void LogError(object message) => Application.Write(message, LogType.Error);
    }

    public static class Application
    {
        private static NetworkReachability? reachability;

        public static event Action<string, string, LogType> logMessageReceived;

        /// <summary>This machine's network: reachable when an interface besides loopback is up. A host
        /// or a test may set it.</summary>
        public static NetworkReachability internetReachability
        {
            get => reachability ?? (NetworkInterface.GetAllNetworkInterfaces().Any(n =>
                n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                ? NetworkReachability.ReachableViaLocalAreaNetwork
                : NetworkReachability.NotReachable);
            set => reachability = value;
        }

        /// <summary>
        /// This only sets a flag that Wait and HasQuit read, and Step still runs when called,
        /// unlike Unity, where the player closes.
        /// </summary>
        public static void Quit() => Player.quitting = true;

        internal static void Write(object message, LogType type)
        {
            Console.WriteLine(type == LogType.Error ? "[error] " + message : message);
            // The stack trace is always empty here, unlike Unity, which passes one with each
            // message.
            logMessageReceived?.Invoke(message?.ToString(), "", type);
        }
    }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static void SetInt(string key, int value) => values[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void SetString(string key, string value) => values[key] = value;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteAll() => values.Clear();
    }

    /// <summary>
    /// The player's frame loop, driven by a host: Awake, Start, Update, OnDestroy and OnGUI are called
    /// by name as Unity does; Invoke runs on game time; tweens and armatures advance each frame.
    /// </summary>
    public static class Player
    {
        public const float FrameTime = 1 / 30f;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<GameObject> destroyQueue = new List<GameObject>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static float time, deltaTime;
        internal static bool quitting;
        private static readonly List<Touch> taps = new List<Touch>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float due, repeat;
        }

        /// <summary>True once Application.Quit has been called.</summary>
        public static bool HasQuit => quitting;

        public static IEnumerable<GameObject> Roots => roots.ToList();

        /// <summary>Forgets the whole scene and the saved prefs: a new start of the player.</summary>
        public static void Reset()
        {
            foreach (var go in roots.ToList()) MarkDestroyed(go.transform);
            roots.Clear();
            destroyQueue.Clear();
            invokes.Clear();
            taps.Clear();
            Input.touches.Clear();
            PlayerPrefs.DeleteAll();
            DG.Tweening.DOTween.KillAll();
            time = 0;
            quitting = false;
        }

        /// <summary>One finger touches at screen pixel x, y and lifts in the next frame.</summary>
        public static void Tap(float x, float y)
        {
            taps.Add(new Touch {position = new Vector2(x, y), phase = TouchPhase.Began});
            Step();
            Step();
        }

        public static void Wait(float seconds)
        {
            for (var t = 0f; t < seconds - 1e-4f && !quitting; t += FrameTime) Step();
        }

        public static void Step()
        {
            deltaTime = FrameTime;
            time += FrameTime;
            if (Input.touches.Count > 0 && Input.touches[0].phase == TouchPhase.Began)
                Input.touches[0] = new Touch {position = Input.touches[0].position, phase = TouchPhase.Ended};
            else
            {
                Input.touches.Clear();
                if (taps.Count > 0)
                {
                    Input.touches.Add(taps[0]);
                    taps.RemoveAt(0);
                }
            }

            foreach (var b in Behaviours())
            {
                if (!b.gameObject.activeInHierarchy || !b.enabled || b.destroyed) continue;
                if (!b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }

                Call(b, "Update");
            }

            foreach (var inv in invokes.Where(i => i.due <= time + 1e-4f).ToList())
            {
                if (inv.target.destroyed) invokes.Remove(inv);
                else
                {
                    if (inv.repeat < 0) invokes.Remove(inv);
                    else inv.due += inv.repeat;
                    Call(inv.target, inv.method);
                }
            }

            DG.Tweening.DOTween.Update(FrameTime);
            EndFrame();
        }

        /// <summary>Destroys what was destroyed during this frame, as Unity does at the frame's end.</summary>
        public static void EndFrame()
        {
            while (destroyQueue.Count > 0)
            {
                var go = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (go.destroyed) continue;
                foreach (var t in go.transform.SelfAndDescendants(true).ToList())
                foreach (var b in t.gameObject.components.OfType<MonoBehaviour>().ToList())
                    if (b.awoken) Call(b, "OnDestroy");
                MarkDestroyed(go.transform);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                roots.Remove(go);
            }
        }

        /// <summary>Destroys the whole scene, as Unity does when the player ends.</summary>
        public static void DestroyAll()
        {
            destroyQueue.AddRange(roots);
            EndFrame();
        }

        public static void DrawGUI()
        {
            foreach (var b in Behaviours())
                if (b.gameObject.activeInHierarchy && b.enabled)
                    Call(b, "OnGUI");
        }

        private static List<MonoBehaviour> Behaviours() => roots.ToList()
            .SelectMany(r => r.transform.SelfAndDescendants(false))
            .SelectMany(t => t.gameObject.components.OfType<MonoBehaviour>()).ToList();

        private static void MarkDestroyed(Transform t)
        {
            foreach (var d in t.SelfAndDescendants(true))
            {
                d.gameObject.destroyed = true;
                foreach (var c in d.gameObject.components) c.destroyed = true;
            }
        }

        internal static void Wake(GameObject go)
        {
            foreach (var t in go.transform.SelfAndDescendants(false).ToList())
            foreach (var b in t.gameObject.components.OfType<MonoBehaviour>().ToList())
                if (!b.awoken)
                {
                    b.awoken = true;
                    Call(b, "Awake");
                }
        }

        /// <summary>Calls a method by name, private ones of base classes too, as Unity's messages do.</summary>
        internal static void Call(object target, string name)
        {
            var type = target.GetType();
            if (!methods.TryGetValue((type, name), out var m))
            {
                for (var t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                        null, Type.EmptyTypes, null);
                methods[(type, name)] = m;
            }

            if (m != null) Guard(() => m.Invoke(target, null));
        }

        /// <summary>Runs a script's callback; what it throws is logged and the player goes on, as in Unity.</summary>
        public static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogError(e is TargetInvocationException t ? t.InnerException : e);
            }
        }

        /// <summary>
        /// A deep copy of a hierarchy: new components of the same types whose serialized fields are
        /// copied, references inside the hierarchy pointing at their copies, as Instantiate does.
        /// </summary>
        internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            var clone = CloneTree(original, map);
            clone.name = original.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
                CopyFields(pair.Key, pair.Value, map);
            clone.transform.SetPositionAndRotation(position, rotation);
            roots.Add(clone);
            foreach (var t in clone.transform.SelfAndDescendants(true)) t.gameObject.inScene = true;
            if (clone.activeSelf) Wake(clone);
            return clone;
        }

        private static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map)
        {
            var go = new GameObject(original.name, false);
            go.SetActive(original.activeSelf);
            map[original] = go;
            map[original.transform] = go.transform;
            go.transform.localPosition = original.transform.localPosition;
            go.transform.localEulerAngles = original.transform.localEulerAngles;
            go.transform.localScale = original.transform.localScale;
            foreach (var c in original.components.Where(c => !(c is Transform)))
            {
                var copy = (Component) Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }

            foreach (var child in original.transform.children)
            {
                var copy = CloneTree(child.gameObject, map);
                copy.transform.mParent = go.transform;
                go.transform.children.Add(copy.transform);
            }

            return go;
        }

        private static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                var v = f.GetValue(from);
                if (v is Object o) f.SetValue(to, map.TryGetValue(o, out var m) ? m : o);
                else if (v is Array a)
                {
                    var copy = (Array) a.Clone();
                    for (var i = 0; i < copy.Length; i++)
                        if (copy.GetValue(i) is Object e && map.TryGetValue(e, out var me))
                            copy.SetValue(me, i);
                    f.SetValue(to, copy);
                }
                else if (v == null || f.FieldType.IsValueType || v is string) f.SetValue(to, v);
            }
        }
    }
}
