// Stand-in for the Unity engine, which can't be had here: the members the game's scripts and the
// host (example/) call, and the engine's lifecycle, frames, coroutines and scene loading behind them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        // A destroyed object equals null and is false as a bool.
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();

        public static T FindObjectOfType<T>() where T : Component =>
            Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault();

        /// <summary>
        /// Unlike Unity, which delays destruction to the end of the current frame and calls
        /// OnDestroy, this stub destroys at once and never calls OnDestroy; a destroyed component
        /// also stays in its object's list.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (o is GameObject go)
            {
                Engine.Subtree(go).Where(g => g.activeInHierarchy).ToList().ForEach(Engine.Deactivate);
                foreach (GameObject g in Engine.Subtree(go).ToList())
                {
                    g.destroyed = true;
                    g.components.ForEach(c => c.destroyed = true);
                    Engine.objects.Remove(g);
                }
            }
            o.destroyed = true;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool awoken;

        /// <summary>
        /// The second parameter is a parent, where Unity's constructor takes component types, and
        /// the transform made here is a RectTransform rather than Unity's plain Transform.
        /// </summary>
        public GameObject(string name, GameObject parent = null)
        {
            this.name = name;
            transform = AddComponent<RectTransform>();
            transform.parent = parent?.transform;
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Unlike Unity, adding a component to an active object calls neither its Awake nor its
        /// OnEnable here; only activation through SetActive or a scene load does.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        // Objects that become active in hierarchy get Awake (the first time) and OnEnable; those that
        // become inactive get OnDisable and lose their coroutines.
        public void SetActive(bool value)
        {
            if (activeSelf == value)
                return;
            List<GameObject> before = Engine.Subtree(this).Where(g => g.activeInHierarchy).ToList();
            activeSelf = value;
            if (Engine.building)
                return;
            foreach (GameObject g in Engine.Subtree(this).ToList())
            {
                if (g.activeInHierarchy && !before.Contains(g))
                    Engine.Activate(g);
                else if (!g.activeInHierarchy && before.Contains(g))
                    Engine.Deactivate(g);
            }
        }
    }

    public class Component : Object
    {
        internal bool started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// In this stub enabled is a plain flag: setting it calls no OnEnable or OnDisable, and
        /// Engine.Frame still calls Update on a disabled behaviour, unlike Unity.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Engine.Call(this, methodName));
        public void StopCoroutine(Coroutine routine) => Engine.coroutines.Remove(routine);
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition;
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal double resumeAt;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }

    // There is no sound device here: a source prints what it plays.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public void Play() => Debug.Log("(sound) " + name + ": " + clip.name);
        public void PlayOneShot(AudioClip clip) => Debug.Log("(sound) " + name + ": " + clip.name);
    }

    // Prints each trigger. The methods a trigger's clip calls as animation events are given by the host.
    public class Animator : Behaviour
    {
        readonly Dictionary<string, string[]> clipEvents = new Dictionary<string, string[]>();

        public void SetClipEvents(string trigger, params string[] methods) => clipEvents[trigger] = methods;

        /// <summary>
        /// The listed methods run at once inside SetTrigger, while Unity fires animation events
        /// later, as the clip plays.
        /// </summary>
        public void SetTrigger(string trigger)
        {
            Debug.Log(name + " animator: " + trigger);
            if (enabled && gameObject.activeInHierarchy && clipEvents.TryGetValue(trigger, out string[] methods))
                foreach (string method in methods)
                    gameObject.components.ToList().ForEach(c => Engine.Call(c, method));
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("warning: " + message);
        public static void LogError(object message) => Console.WriteLine("error: " + message);
    }

    // Kept as key=value lines in a text file of the working directory, read and written at each call.
    public static class PlayerPrefs
    {
        public const string file = "PlayerPrefs.txt";

        static Dictionary<string, string> Read() => !File.Exists(file) ? new Dictionary<string, string>()
            : File.ReadAllLines(file).Select(l => l.Split('=', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1]);

        static void Change(Action<Dictionary<string, string>> change)
        {
            Dictionary<string, string> prefs = Read();
            change(prefs);
            File.WriteAllLines(file, prefs.Select(p => p.Key + "=" + p.Value));
        }

        public static int GetInt(string key, int defaultValue) => int.TryParse(GetString(key, null), out int value) ? value : defaultValue;
        public static string GetString(string key, string defaultValue) => Read().TryGetValue(key, out string value) ? value : defaultValue;
        public static void SetInt(string key, int value) => SetString(key, value.ToString());
        public static void SetString(string key, string value) => Change(p => p[key] = value);
        public static void DeleteKey(string key) => Change(p => p.Remove(key));
        public static void DeleteAll() => File.Delete(file);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
        /// <summary>
        /// Unity includes max in the float range; here max itself is never returned.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    // The host's side of the engine: scene loading, the lifecycle and the frames.
    public static class Engine
    {
        internal const float frameTime = 1f / 32;
        internal static double time;
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Func<bool>> tweens = new List<Func<bool>>();
        internal static bool building;
        static readonly List<Component> pendingStarts = new List<Component>();

        internal static IEnumerable<GameObject> Subtree(GameObject go) =>
            new[] { go }.Concat(go.transform.children.SelectMany(t => Subtree(t.gameObject)));

        // Calls a method without parameters by name, as the engine does; what it throws is logged.
        internal static object Call(Component c, string method)
        {
            MethodInfo m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            object result = null;
            Safe(() => result = m?.Invoke(c, null));
            return result;
        }

        public static void Safe(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogError((e as TargetInvocationException)?.InnerException ?? e); }
        }

        internal static void Activate(GameObject go)
        {
            bool awake = !go.awoken;
            go.awoken = true;
            foreach (Component c in go.components.ToList())
            {
                if (awake)
                    Call(c, "Awake");
                Call(c, "OnEnable");
                if (!c.started && !pendingStarts.Contains(c))
                    pendingStarts.Add(c);
            }
        }

        internal static void Deactivate(GameObject go)
        {
            go.components.ToList().ForEach(c => Call(c, "OnDisable"));
            coroutines.RemoveAll(co => co.owner.gameObject == go);
        }

        static void RunStarts()
        {
            foreach (Component c in pendingStarts.ToList().Where(c => c.gameObject.activeInHierarchy))
            {
                pendingStarts.Remove(c);
                c.started = true;
                if (Call(c, "Start") is IEnumerator routine)
                    StartCoroutine((MonoBehaviour)c, routine);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because " + owner.name + " is inactive");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Resume(co);
            return co;
        }

        // yield null waits one frame, WaitForSeconds its seconds of engine time.
        static void Resume(Coroutine co)
        {
            bool more = false;
            Safe(() => more = co.routine.MoveNext());
            if (!more)
            {
                coroutines.Remove(co);
                return;
            }
            co.resumeAt = time + (co.routine.Current is WaitForSeconds wait ? wait.seconds : frameTime);
        }

        // Destroys the loaded scene, builds the named one with fields set first, then runs its Awakes,
        // OnEnables and Starts.
        static void Load(string scene)
        {
            objects.Where(g => g.transform.parent == null).ToList().ForEach(Object.Destroy);
            coroutines.Clear();
            tweens.Clear();
            pendingStarts.Clear();
            building = true;
            SceneManagement.SceneManager.builders[scene]();
            building = false;
            foreach (GameObject go in objects.ToList().Where(g => g.activeInHierarchy))
                Activate(go);
            RunStarts();
        }

        public static void Frame()
        {
            string scene = SceneManagement.SceneManager.sceneToLoad;
            SceneManagement.SceneManager.sceneToLoad = null;
            if (scene != null)
                Load(scene);
            time += frameTime;
            RunStarts();
            foreach (GameObject go in objects.Where(g => g.activeInHierarchy).ToList())
                go.components.ToList().ForEach(c => Call(c, "Update"));
            foreach (Coroutine co in coroutines.ToList().Where(co => co.resumeAt <= time))
                if (coroutines.Contains(co))
                    Resume(co);
            foreach (Func<bool> tween in tweens.ToList())
                Safe(() => { if (tween()) tweens.Remove(tween); });
        }

        public static void Wait(float seconds)
        {
            for (int frames = (int)Math.Round(seconds / frameTime); frames > 0; frames--)
                Frame();
        }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field)]
    public class FormerlySerializedAs : Attribute
    {
        /// <summary>
        /// oldName is dropped; Unity's loader uses it to read a field saved under its former name.
        /// </summary>
        public FormerlySerializedAs(string oldName) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static string sceneToLoad;

        // The host registers how each scene is built.
        public static void Register(string scene, Action build) => builders[scene] = build;

        // Loads at the next frame.
        public static void LoadScene(string scene) => sceneToLoad = scene;
    }
}
