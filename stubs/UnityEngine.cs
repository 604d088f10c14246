// A plain stand-in for the Unity engine: only the members the game's scripts call, and in Engine
// the engine's own part (scenes, frames, messages, Invoke and coroutines) that the host drives.
// No rendering, physics or sound: those are fields that the scripts set and the host reads.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The engine's loop, driven by the host: scene loads, frame steps and held buttons.</summary>
    public static class Engine
    {
        class Routine { public MonoBehaviour owner; public string name; public IEnumerator it; public double due; }

        static readonly List<(string name, System.Action build)> scenes = new List<(string, System.Action)>();
        static readonly List<Routine> routines = new List<Routine>();
        static double time;
        public static readonly List<GameObject> Objects = new List<GameObject>();
        public static readonly HashSet<string> Held = new HashSet<string>();
        public static string ActiveScene { get; private set; }
        internal static int ActiveIndex => scenes.FindIndex(s => s.name == ActiveScene);
        internal static string SceneAt(int index) => scenes[index].name;

        /// <summary>Adds a scene in build order, built by code when it is loaded.</summary>
        public static void Register(string name, System.Action build)
        {
            scenes.RemoveAll(s => s.name == name);
            scenes.Add((name, build));
        }

        public static void Load(string name)
        {
            foreach (GameObject o in Objects.ToArray()) Object.Destroy(o);
            routines.Clear();
            ActiveScene = name;
            // Runs the whole load at once inside the caller, unlike Unity, where a LoadScene
            // finishes only in the next frame.
            scenes.First(s => s.name == name).build();
            foreach (MonoBehaviour b in Behaviours()) Send(b, "OnEnable");
        }

        /// <summary>One frame: Start once, then Update on each live behaviour, then due Invokes and coroutines.</summary>
        public static void Step(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            time += Time.deltaTime;
            foreach (MonoBehaviour b in Behaviours())
            {
                if (!b || !b.enabled || !b.gameObject.Live) continue;
                if (!b.started)
                {
                    b.started = true;
                    Send(b, "Start");
                }
                Send(b, "Update");
            }
            foreach (Routine r in routines.ToArray())
                if (routines.Contains(r) && time >= r.due - 1e-4) Advance(r);
        }

        static MonoBehaviour[] Behaviours() =>
            Objects.Where(o => o.Live).SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToArray();

        internal static void Run(MonoBehaviour owner, string name, IEnumerator it)
        {
            var r = new Routine { owner = owner, name = name, it = it };
            routines.Add(r);
            Advance(r);
        }

        internal static void Stop(MonoBehaviour owner, string name) => routines.RemoveAll(r => r.owner == owner && r.name == name);

        static void Advance(Routine r)
        {
            // Only a destroyed owner ends a routine here, so coroutines of a deactivated object
            // keep running. Unity stops them when the GameObject is deactivated.
            if (!r.owner || !r.it.MoveNext()) routines.Remove(r);
            else r.due = time + (r.it.Current is WaitForSeconds w ? w.seconds : 0);
        }

        /// <summary>Calls a message method by name, private ones included, as the engine does.</summary>
        internal static object Send(object target, string method, object arg = null)
        {
            MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (m == null) return null;
            object[] args = m.GetParameters().Length == 0 ? null : new[] { arg };
            return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        internal static void Enable(GameObject o)
        {
            // Only this object's own behaviours get OnEnable, unlike Unity, where children that
            // become active with it get theirs too.
            foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().Where(b => b.enabled).ToArray()) Send(b, "OnEnable");
        }
    }

    public class Object
    {
        public string name;
        internal bool destroyed;
        internal virtual bool Alive => !destroyed;

        public static implicit operator bool(Object o) => (object)o != null && o.Alive;

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // Copies only the object's own components, shallowly, and the copy starts active.
            // Unity clones the whole child hierarchy and keeps the original's active state.
            var copy = new GameObject(original.name) { tag = original.tag };
            foreach (Component c in original.components.Where(c => !(c is Transform)))
                copy.components.Add(c.CopyTo(copy));
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        public static void Destroy(Object o)
        {
            // Removes the object at once, unlike Unity, which destroys objects later in the same
            // frame.
            if (o is GameObject g)
            {
                foreach (Transform child in g.transform.children.ToArray()) Destroy(child.gameObject);
                g.transform.parent = null;
                Engine.Objects.Remove(g);
            }
            else if (o is Component c) c.gameObject.components.Remove(c);
            if (o != null) o.destroyed = true;
        }

        public static T FindObjectOfType<T>() where T : Object =>
            Engine.Objects.Where(o => o.Live).SelectMany(o => o.components.OfType<T>()).FirstOrDefault();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        internal bool Live => Alive && activeSelf && (transform.parent == null || transform.parent.gameObject.Live);

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.Objects.Add(this);
        }

        public void SetActive(bool value)
        {
            bool wasActive = activeSelf;
            activeSelf = value;
            // Deactivating sends no OnDisable, unlike Unity.
            if (value && !wasActive) Engine.Enable(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // No Awake or OnEnable is sent, unlike Unity's AddComponent, which calls both on an
            // active object.
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>() =>
            components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();

        public void SendMessage(string methodName, object value)
        {
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray()) Engine.Send(b, methodName, value);
        }

        public static GameObject FindGameObjectWithTag(string tag) => Engine.Objects.FirstOrDefault(o => o.Live && o.tag == tag);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        internal override bool Alive => !destroyed && gameObject.Alive;
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

        internal Component CopyTo(GameObject owner)
        {
            var c = (Component)MemberwiseClone();
            c.gameObject = owner;
            if (c is MonoBehaviour b) b.started = false;
            return c;
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here, so switching it sends no OnEnable or OnDisable, unlike Unity.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void Invoke(string methodName, float time) => Engine.Run(this, null, Repeat(methodName, time, -1));
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.Run(this, null, Repeat(methodName, time, repeatRate));
        public void StartCoroutine(string methodName) => Engine.Run(this, methodName, (IEnumerator)Engine.Send(this, methodName));
        public void StartCoroutine(IEnumerator routine) => Engine.Run(this, null, routine);
        public void StopCoroutine(string methodName) => Engine.Stop(this, methodName);
        public static void print(object message) => Debug.Log(message);

        IEnumerator Repeat(string methodName, float time, float repeatRate)
        {
            for (float wait = time; ; wait = repeatRate)
            {
                yield return new WaitForSeconds(wait);
                Engine.Send(this, methodName);
                if (repeatRate < 0) yield break;
            }
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation;
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                parentTransform?.children.Add(this);
            }
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public override string ToString() => $"({x}, {y}, {z})";
    }

    public struct Quaternion
    {
        public Vector3 eulerAngles;
        public static Quaternion identity => default;
        public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(x, y, z) };
    }

    public class Rigidbody : Component { public bool isKinematic; }
    public class Collider : Component { }
    public class BoxCollider : Collider { }
    public class TextMesh : Component { public string text; }
    public class AudioClip : Object { }
    public class Animator : Behaviour { public void SetBool(string name, bool value) { } }

    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        /// <summary>
        /// Does nothing; unlike Unity, no clip is played.
        /// </summary>
        public void Play() { }
    }

    public static class AudioListener { public static float volume = 1; }
    public static class Time { public static float timeScale = 1, deltaTime; }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();
        public static int Range(int min, int max) => generator.Next(min, max);
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) ? (int)v : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static float GetFloat(string key, float defaultValue = 0) => values.TryGetValue(key, out object v) ? (float)v : defaultValue;
        public static void SetFloat(string key, float value) => values[key] = value;
    }

    public static class Debug
    {
        public static void Log(object message) => System.Console.WriteLine(message);
        public static void LogError(object message) => System.Console.WriteLine("Error: " + message);
    }

    public static class Input
    {
        public static bool GetButton(string buttonName) => Engine.Held.Contains(buttonName);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Application
    {
        public static int loadedLevel => Engine.ActiveIndex;
        public static void LoadLevel(string name) => Engine.Load(name);
        public static void LoadLevel(int index) => Engine.Load(Engine.SceneAt(index));
    }

    public class HideInInspector : System.Attribute { }
    public class TooltipAttribute : System.Attribute { public TooltipAttribute(string tooltip) { } }
    public class HeaderAttribute : System.Attribute { public HeaderAttribute(string header) { } }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { public string name; }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.Load(sceneName);
        public static Scene GetActiveScene() => new Scene { name = Engine.ActiveScene };
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour { public string text; }
    public class Slider : Behaviour { public float value; }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour { }
}

namespace UnityEngine.Serialization
{
    public class FormerlySerializedAsAttribute : System.Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}
