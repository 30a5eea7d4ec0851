// Stand-in for the game engine (namespace UnityEngine): only the members that the scripts call, doing
// the engine's work in plain code. The class Host at the end is not engine API: it is the host's side,
// which registers scenes and prefabs and steps frames of game time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static Object Instantiate(Object original) { return Host.Copy(original); }

        /// <summary>
        /// The rotation argument is ignored in this stub; Unity applies it to the copy.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object copy = Host.Copy(original);
            Host.GameObjectOf(copy).transform.position = position;
            return copy;
        }

        /// <summary>
        /// Destroy takes effect at once in this stub, so the object counts as null and leaves the
        /// scene immediately. Unity delays the actual destruction until after the current Update
        /// loop.
        /// </summary>
        public static void Destroy(Object o) { Host.Destroy(o); }
        public static void Destroy(Object o, float seconds) { Host.After(seconds, null, null, () => Host.Destroy(o)); }
        public static void DontDestroyOnLoad(Object o) { Host.GameObjectOf(o).kept = true; }

        public static Object FindObjectOfType(Type type)
        {
            return Host.Active().SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);
        }

        /// <summary>As in the engine, a destroyed object equals null.</summary>
        public static bool operator ==(Object a, Object b)
        {
            return (object)a == (object)b || (((object)a == null || a.Gone) && ((object)b == null || b.Gone));
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return base.Equals(o); }
        public override int GetHashCode() { return base.GetHashCode(); }
        internal virtual bool Gone { get { return destroyed; } }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        internal bool awoken, started;
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() where T : class { return gameObject.GetComponentInChildren<T>(); }
        internal override bool Gone { get { return destroyed || gameObject.destroyed; } }
        internal Component Clone() { return (Component)MemberwiseClone(); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Calls a method of the script by name, private ones too, as the engine does.</summary>
        internal void Call(string method)
        {
            if (!methods.TryGetValue((GetType(), method), out MethodInfo m))
            {
                for (Type t = GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(GetType(), method)] = m;
            }
            if (m != null)
                Host.Safely(() => m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null));
        }

        public void Invoke(string method, float seconds) { Host.After(seconds, this, method, () => Call(method)); }
        public void CancelInvoke(string method) { Host.timers.RemoveAll(t => t.owner == this && t.method == method); }
        public void StartCoroutine(IEnumerator routine) { Host.Step(this, routine); }
        public void StopAllCoroutines() { Host.coroutines.RemoveAll(c => c.owner == this); }
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 position;
        public Vector3 eulerAngles;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (parentTransform != null) parentTransform.children.Remove(this);
                else Host.roots.Remove(gameObject);
                parentTransform = value;
                if (value != null) value.children.Add(this);
                else Host.roots.Add(gameObject);
            }
        }

        /// <summary>
        /// Matches only the exact name of a direct child, unlike Unity's Find, which also accepts a
        /// path such as "a/b".
        /// </summary>
        public Transform FindChild(string name) { return children.FirstOrDefault(c => c.gameObject.name == name); }
        public void Rotate(Vector3 angles) { eulerAngles = eulerAngles + angles; }
    }

    public class GameObject : Object
    {
        public string tag = "";
        public Transform transform;
        internal List<Component> components = new List<Component>();
        internal bool active = true, kept;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Host.roots.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            // In Unity, AddComponent on an active object calls Awake before it returns. Here Awake
            // waits while a scene or prefab is being built, and it never runs for objects outside
            // the scene.
            if (Host.building == 0 && Host.Active().Contains(this))
                Host.Wake(c);
            return c;
        }

        public T GetComponent<T>() where T : class { return components.OfType<T>().FirstOrDefault(); }

        public T GetComponentInChildren<T>() where T : class
        {
            // Inactive descendants are searched too, unlike Unity's default, which skips them.
            return Host.Tree(this, false).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
        }

        public void SetActiveRecursively(bool state)
        {
            foreach (GameObject g in Host.Tree(this, false))
                g.active = state;
            if (state && Host.building == 0 && Host.Active().Contains(this))
                Host.WakeTree(this);
        }

        public static GameObject Find(string name) { return Host.Active().FirstOrDefault(g => g.name == name); }
        public static GameObject FindGameObjectWithTag(string tag) { return Host.Active().FirstOrDefault(g => g.tag == tag); }
    }

    public class Camera : Component
    {
        static Camera main;

        public static Camera mainCamera
        {
            get
            {
                if (main == null)
                    main = Host.Prefab(null, () => new GameObject("Main Camera")).AddComponent<Camera>();
                return main;
            }
        }
    }

    public class AudioClip : Object
    {
    }

    public class Texture2D : Object
    {
        /// <summary>
        /// Width and height are ignored and nothing is allocated, unlike Unity, which creates a
        /// texture of that size.
        /// </summary>
        public Texture2D(int width, int height) { }
    }

    /// <summary>The speaker: prints what it plays.</summary>
    public class AudioSource : Behaviour
    {
        /// <summary>
        /// Nothing is played: the clip's name is printed and the position is ignored.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { Console.WriteLine("sound: " + clip.name); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 back { get { return new Vector3(0, 0, -1); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
    }

    public struct Quaternion
    {
        public static Quaternion identity { get { return new Quaternion(); } }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1, 1); } }
        public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1); } }
    }

    public static class Mathf
    {
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("ERROR: " + message); }
    }

    public static class Resources
    {
        public static Object Load(string path) { return Host.assets.TryGetValue(path, out Object o) ? o : null; }
        /// <summary>
        /// The body is empty, so nothing is unloaded, unlike Unity.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; }
        public static void LoadLevel(string name) { Host.pendingLevel = name; }
        /// <summary>
        /// Returns nothing and loads at the next frame, just as LoadLevel does here; Unity's
        /// LoadLevelAsync returns an AsyncOperation.
        /// </summary>
        public static void LoadLevelAsync(string name) { Host.pendingLevel = name; }
    }

    public static class Time
    {
        /// <summary>
        /// Every frame lasts exactly 0.1 seconds here, unlike Unity's measured frame time.
        /// </summary>
        public static float deltaTime { get { return Host.FrameSeconds; } }
        public static float time { get; internal set; }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// A real HTTP POST, sent after the ones made before it; a coroutine that yields it resumes once it is done.
    /// </summary>
    public class WWW
    {
        static readonly HttpClient client = new HttpClient();
        static Task last = Task.CompletedTask;
        internal static List<Task> pending = new List<Task>();
        readonly Task request;
        public string text, error;

        public WWW(string url, byte[] postData)
        {
            // Each request starts only after the previous one finishes, whereas Unity runs
            // separate requests concurrently.
            request = last = last.ContinueWith(async previous =>
            {
                try
                {
                    HttpResponseMessage response = await client.PostAsync(url, new ByteArrayContent(postData));
                    text = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode)
                        error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
                catch (Exception e)
                {
                    error = e.Message;
                }
            }, TaskScheduler.Default).Unwrap();
            pending.Add(request);
        }

        public bool isDone { get { return request.IsCompleted; } }
    }

    /// <summary>Settings kept in memory.</summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in memory and Host.Reset clears them, whereas Unity saves them to
        /// persistent storage.
        /// </summary>
        internal static Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) ? (int)v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) ? (string)v : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value; }
    }

    /// <summary>
    /// The host's side, not engine API: scene builders by name, prefabs by Resources path, frames of
    /// game time. A scene's components wake once the whole scene is built; prefabs never wake.
    /// </summary>
    public static class Host
    {
        public const float FrameSeconds = 0.1f;
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();
        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<(float at, MonoBehaviour owner, string method, Action action)> timers = new List<(float, MonoBehaviour, string, Action)>();
        internal static List<(MonoBehaviour owner, IEnumerator routine, Func<bool> ready)> coroutines = new List<(MonoBehaviour, IEnumerator, Func<bool>)>();
        internal static int building;
        internal static string pendingLevel;

        /// <summary>Builds a prefab (or, without a path, an object kept out of the scene).</summary>
        public static GameObject Prefab(string path, Func<GameObject> make)
        {
            building++;
            GameObject go = make();
            building--;
            roots.Remove(go);
            if (path != null)
                assets[path] = go;
            return go;
        }

        /// <summary>What the scripts threw; the engine logs it and goes on.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        internal static void Safely(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Errors.Add(e);
                Debug.LogError(e.GetType().Name + ": " + e.Message);
            }
        }

        /// <summary>Registers an asset that is not an object of the scene, such as a sound.</summary>
        public static void Asset(string path, Object asset) { assets[path] = asset; }

        /// <summary>Empties the scene, timers, coroutines and settings.</summary>
        public static void Reset()
        {
            foreach (GameObject g in roots.ToList())
                Destroy(g);
            timers.Clear();
            coroutines.Clear();
            PlayerPrefs.values.Clear();
            Errors.Clear();
            pendingLevel = null;
        }

        /// <summary>Loads the scene at once, as the first scene of the program.</summary>
        public static void Load(string level)
        {
            pendingLevel = level;
            LoadPending();
        }

        /// <summary>Runs frames for the given seconds of game time.</summary>
        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - FrameSeconds / 2; t += FrameSeconds)
                Frame();
        }

        public static void Frame()
        {
            Task.WaitAll(WWW.pending.ToArray());
            WWW.pending.Clear();
            LoadPending();
            var scripts = Active().SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(m => m.enabled && m.awoken).ToList();
            foreach (MonoBehaviour m in scripts.Where(m => !m.started && !m.Gone))
            {
                m.started = true;
                m.Call("Start");
            }
            foreach (MonoBehaviour m in scripts.Where(m => !m.Gone))
                m.Call("Update");

            Time.time += FrameSeconds;
            foreach (var t in timers.Where(t => t.at <= Time.time + 0.001f).ToList())
                if (timers.Remove(t) && (t.owner == null || !t.owner.Gone))
                    t.action();
            foreach (var c in coroutines.ToList())
                if (coroutines.Remove(c) && !c.owner.Gone)
                {
                    if (c.ready()) Step(c.owner, c.routine);
                    else coroutines.Add(c);
                }
            LoadPending();
        }

        static void LoadPending()
        {
            if (pendingLevel == null)
                return;
            string level = pendingLevel;
            pendingLevel = null;
            foreach (GameObject g in roots.Where(g => !g.kept).ToList())
                Destroy(g);
            Application.loadedLevelName = level;
            building++;
            if (Scenes.TryGetValue(level, out Action build))
                build();
            building--;
            foreach (GameObject g in roots.ToList())
                WakeTree(g);
        }

        internal static void After(float seconds, MonoBehaviour owner, string method, Action action)
        {
            timers.Add((Time.time + seconds, owner, method, action));
        }

        internal static void Step(MonoBehaviour owner, IEnumerator routine)
        {
            bool more = false;
            Safely(() => more = routine.MoveNext());
            if (!more)
                return;
            object wait = routine.Current;
            float until = Time.time + (wait is WaitForSeconds w ? w.seconds : 0) - 0.001f;
            Func<bool> ready = wait is WWW www ? () => www.isDone : () => Time.time >= until;
            coroutines.Add((owner, routine, ready));
        }

        public static IEnumerable<GameObject> Active() { return roots.ToList().SelectMany(r => Tree(r, true)); }

        internal static IEnumerable<GameObject> Tree(GameObject g, bool activeOnly)
        {
            if (activeOnly && !g.active)
                yield break;
            yield return g;
            foreach (Transform c in g.transform.children.ToList())
                foreach (GameObject d in Tree(c.gameObject, activeOnly))
                    yield return d;
        }

        internal static void Wake(Component c)
        {
            if (c.awoken)
                return;
            c.awoken = true;
            (c as MonoBehaviour)?.Call("Awake");
        }

        internal static void WakeTree(GameObject g)
        {
            foreach (Component c in Tree(g, true).SelectMany(d => d.components).ToList())
                Wake(c);
        }

        internal static GameObject GameObjectOf(Object o) { return o as GameObject ?? ((Component)o).gameObject; }

        internal static void Destroy(Object o)
        {
            if (o is GameObject g)
            {
                foreach (GameObject d in Tree(g, false))
                    d.destroyed = true;
                if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
                else roots.Remove(g);
            }
            else if (o is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        /// <summary>
        /// Copies an object with its components and children; references inside the copy point
        /// into the copy. The copy wakes at once.
        /// </summary>
        internal static Object Copy(Object original)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(GameObjectOf(original), null, map);
            foreach (Component c in map.Values.OfType<Component>())
                for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object v && map.TryGetValue(v, out Object mapped))
                            f.SetValue(c, mapped);
            if (building == 0)
                WakeTree(copy);
            return map[original];
        }

        static GameObject CopyTree(GameObject g, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(g.name) { tag = g.tag, active = g.active };
            copy.transform.position = g.transform.position;
            map[g] = copy;
            map[g.transform] = copy.transform;
            if (parent != null)
                copy.transform.parent = parent;
            foreach (Component c in g.components.Where(c => !(c is Transform)))
            {
                Component k = c.Clone();
                k.awoken = k.started = false;
                copy.components.Add(k);
                map[c] = k;
            }
            foreach (Transform child in g.transform.children.ToList())
                CopyTree(child.gameObject, copy.transform, map);
            return copy;
        }
    }
}
