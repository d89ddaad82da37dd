// Stand-in for the Unity player loop and its static services (scenes, time, input, settings).
// The host (example/) gives the scene names and the one builder, then runs frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host's handle on the engine: Start loads the first scene, Frame runs one frame of 1/60 s.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<string> scenes = new List<string>();
        internal static bool loading;
        internal static string pendingLevel;
        internal static int frame;
        private static Action<string> build;
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Where the engine tells what it did: "scene NAME", "sound NAME", "url ADDRESS", "quit".
        /// </summary>
        public static Action<string> output = delegate { };

        /// <summary>
        /// Exceptions thrown by scripts; as in Unity they are logged and the frame goes on.
        /// </summary>
        public static readonly List<Exception> errors = new List<Exception>();

        public static bool quit { get; internal set; }

        /// <summary>
        /// Starts a run: the scene names in build order, the builder that makes a scene's objects.
        /// PlayerPrefs and the host's settings are kept, as on a device.
        /// </summary>
        public static void Start(IEnumerable<string> sceneNames, Action<string> builder, Action<string> log)
        {
            scenes.Clear();
            scenes.AddRange(sceneNames);
            build = builder;
            output = log;
            errors.Clear();
            quit = false;
            frame = 0;
            Input.SetTouches();
            Load(scenes[0]);
        }

        /// <summary>
        /// One frame: Start, Update, coroutines, contacts, destroys, then a pending scene load.
        /// </summary>
        public static void Frame()
        {
            frame++;
            foreach (MonoBehaviour behaviour in Running())
                if (!behaviour.started && Runs(behaviour))
                {
                    behaviour.started = true;
                    Call(behaviour, "Start", null);
                }
            foreach (MonoBehaviour behaviour in Running())
                if (behaviour.started && Runs(behaviour))
                    Call(behaviour, "Update", null);
            foreach (Coroutine coroutine in coroutines.ToList())
                if (coroutines.Contains(coroutine) && coroutine.ready)
                    coroutine.Step();
            Physics.Step();
            foreach (Object obj in destroyQueue.ToList())
                Remove(obj);
            destroyQueue.Clear();
            if (pendingLevel != null)
                Load(pendingLevel);
        }

        /// <summary>
        /// Runs frames for that many seconds of game time, or until the game quits.
        /// </summary>
        public static void Run(float seconds)
        {
            for (int i = Mathf.RoundToInt(seconds * 60f); i > 0 && !quit; i--)
                Frame();
        }

        private static List<MonoBehaviour> Running()
        {
            return components.OfType<MonoBehaviour>().Where(Runs).ToList();
        }

        private static bool Runs(MonoBehaviour behaviour)
        {
            return behaviour.awoken && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }

        private static void Load(string name)
        {
            pendingLevel = null;
            foreach (GameObject obj in objects)
                obj.destroyed = true;
            objects.Clear();
            components.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            Physics.overlaps.Clear();
            if (!scenes.Contains(name))
                scenes.Add(name);
            Application.loadedLevelName = name;
            output("scene " + name);
            loading = true;
            try
            {
                build(name);
            }
            finally
            {
                loading = false;
            }
            AwakeActive();
        }

        /// <summary>
        /// Wakes, in creation order, every behaviour that is now active and not yet awoken.
        /// </summary>
        internal static void AwakeActive()
        {
            if (loading)
                return;
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
                if (!behaviour.awoken && behaviour.alive && behaviour.gameObject.activeInHierarchy)
                    Awake(behaviour);
        }

        internal static void Awake(MonoBehaviour behaviour)
        {
            behaviour.awoken = true;
            Call(behaviour, "Awake", null);
        }

        private static void Remove(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                foreach (Transform child in gameObject.transform.children.ToList())
                    Remove(child.gameObject);
                gameObject.transform.parent = null;
                gameObject.destroyed = true;
                objects.Remove(gameObject);
                components.RemoveAll(c => ReferenceEquals(c.gameObject, gameObject));
            }
            else if (obj is Component component)
            {
                component.destroyed = true;
                component.gameObject.components.Remove(component);
                components.Remove(component);
            }
            coroutines.RemoveAll(c => !c.owner.alive);
        }

        /// <summary>
        /// Calls a method of that name, public or not, with the value if it takes one.
        /// </summary>
        internal static void Call(MonoBehaviour behaviour, string methodName, object value)
        {
            Type type = behaviour.GetType();
            if (!methods.TryGetValue((type, methodName), out MethodInfo method))
            {
                for (Type t = type; method == null && t != null; t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length <= 1);
                methods[(type, methodName)] = method;
            }
            if (method == null)
                return;
            try
            {
                method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Fail(behaviour, e.InnerException);
            }
        }

        internal static void Fail(MonoBehaviour behaviour, Exception e)
        {
            errors.Add(e);
            Console.Error.WriteLine("error in " + behaviour.GetType().Name + " on " + behaviour.name + ": " + e);
        }
    }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; }

        /// <summary>
        /// The index in the host's list; a name loaded for the first time was added at its end.
        /// </summary>
        public static int loadedLevel { get { return Engine.scenes.IndexOf(loadedLevelName); } }

        /// <summary>
        /// NotReachable unless the host sets it.
        /// </summary>
        public static NetworkReachability internetReachability { get; set; }

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void LoadLevel(string name)
        {
            Engine.pendingLevel = name;
        }

        public static void LoadLevel(int index)
        {
            Engine.pendingLevel = Engine.scenes[index];
        }

        /// <summary>
        /// A browser is another program: the address goes to the host.
        /// </summary>
        public static void OpenURL(string url)
        {
            Engine.output("url " + url);
        }

        public static void Quit()
        {
            Engine.output("quit");
            Engine.quit = true;
        }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Time
    {
        /// <summary>
        /// Every frame lasts 1/60 s of game time.
        /// </summary>
        public static float deltaTime { get { return 1f / 60f; } }
        public static float time { get { return Engine.frame / 60f; } }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Ended
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
        public Vector2 deltaPosition;
    }

    public static class Input
    {
        private static Touch[] touches = new Touch[0];

        public static int touchCount { get { return touches.Length; } }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        /// <summary>
        /// The host sets the touches of the coming frames.
        /// </summary>
        public static void SetTouches(params Touch[] current)
        {
            touches = current;
        }
    }

    /// <summary>
    /// Kept in memory; 0 and "" when missing.
    /// </summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

        public static int GetInt(string key)
        {
            return prefs.TryGetValue(key, out object value) && value is int number ? number : 0;
        }

        public static void SetInt(string key, int value)
        {
            prefs[key] = value;
        }

        public static string GetString(string key)
        {
            return prefs.TryGetValue(key, out object value) && value is string text ? text : string.Empty;
        }

        public static void SetString(string key, string value)
        {
            prefs[key] = value;
        }

        public static void DeleteAll()
        {
            prefs.Clear();
        }
    }

    public static class QualitySettings
    {
        private static int level;

        public static int GetQualityLevel()
        {
            return level;
        }

        public static void SetQualityLevel(int index)
        {
            level = index;
        }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            level = index;
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// The machine's unless the host sets another.
        /// </summary>
        public static int processorCount { get; set; } = Environment.ProcessorCount;
    }

    public static class Screen
    {
        public static int sleepTimeout;
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }
}
