// Stand-in for Unity's object model: objects, components, behaviours and their coroutines.
// Only what the game's scripts and the host call; no Unity code is in here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private string objectName = string.Empty;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        internal virtual bool alive { get { return !destroyed; } }

        /// <summary>
        /// Unity's Destroy takes effect at the end of the frame; after that the object equals null.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (!(obj is null))
                Engine.destroyQueue.Add(obj);
        }

        /// <summary>
        /// The components of that type on active objects.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Component
        {
            return Engine.components.OfType<T>().Where(c => c.gameObject.activeInHierarchy).ToArray();
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || !a.alive;
            bool bNull = b is null || !b.alive;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object obj)
        {
            return obj != null;
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && !alive;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool active = true;

        /// <summary>
        /// Any string is accepted here; Unity throws when a tag that is not defined in its tag list
        /// is set, and so does FindGameObjectsWithTag when given such a tag.
        /// </summary>
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            Engine.objects.Add(this);
            AddComponent<Transform>();
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = transform.parent;
                return alive && active && (parent is null || parent.gameObject.activeInHierarchy);
            }
        }

        /// <summary>
        /// Activation wakes what has not been awoken yet; deactivation ends the coroutines below.
        /// </summary>
        public void SetActive(bool value)
        {
            if (active == value)
                return;
            active = value;
            if (value)
                Engine.AwakeActive();
            else
                Engine.coroutines.RemoveAll(c => !c.owner.gameObject.activeInHierarchy);
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component component in components)
                if (component is T found)
                    return found;
            return null;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)Add(new T());
        }

        /// <summary>
        /// Adds the component of that class name, as Unity's string form does.
        /// </summary>
        public Component AddComponent(string className)
        {
            Type type = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(a => a.GetTypes())
                .First(t => t.Name == className && typeof(Component).IsAssignableFrom(t));
            return Add((Component)Activator.CreateInstance(type));
        }

        private Component Add(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            Engine.components.Add(component);
            if (component is MonoBehaviour behaviour && !Engine.loading && activeInHierarchy)
                Engine.Awake(behaviour);
            return component;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
        }

        /// <summary>
        /// The first active object of that name.
        /// </summary>
        public static GameObject Find(string name)
        {
            // The name is matched whole, so a "/" in it is not read as a path, whereas Unity's
            // Find walks down the hierarchy along it.
            return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        /// <summary>
        /// Calls the method of that name, public or not, on each behaviour of an active object; a
        /// missing receiver is ignored.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy)
                return;
            // Unity's default RequireReceiver option logs an error when no behaviour has the
            // method; here nothing is reported.
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
                Engine.Call(behaviour, methodName, value);
        }

        public void BroadcastMessage(string methodName, object value = null)
        {
            SendMessage(methodName, value);
            foreach (Transform child in transform.children.ToList())
                child.gameObject.BroadcastMessage(methodName, value);
        }
    }

    public class Component : Object
    {
        internal readonly int id = ++lastId;
        private static int lastId;

        public GameObject gameObject { get; internal set; }

        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        internal override bool alive { get { return !destroyed && gameObject.alive; } }

        public Transform transform { get { return gameObject.transform; } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        public void BroadcastMessage(string methodName, object value = null)
        {
            gameObject.BroadcastMessage(methodName, value);
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field: setting it calls no OnEnable or OnDisable, as setting Unity's property on
        /// an active object does.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        /// <summary>
        /// Runs the routine to its first yield at once; the engine resumes it after each frame's
        /// updates.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Nothing checks that the object is active; Unity logs an error and starts nothing for
            // an inactive object.
            Coroutine coroutine = new Coroutine(this, routine);
            Engine.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public static void print(object message)
        {
            // Goes to standard error, whereas Unity sends it to its log as Debug.Log does.
            Console.Error.WriteLine(message);
        }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        private readonly IEnumerator routine;
        private object wait;
        private int yieldFrame;
        private float resumeTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool ready
        {
            get
            {
                if (Engine.frame <= yieldFrame)
                    return false;
                if (wait is WaitForSeconds)
                    return Time.time >= resumeTime - 0.0001f;
                if (wait is WWW www)
                    www.Wait();
                return true;
            }
        }

        /// <summary>
        /// Resumes the routine; it leaves the engine's list when it ends or fails.
        /// </summary>
        internal void Step()
        {
            bool running;
            try
            {
                running = routine.MoveNext();
            }
            catch (Exception e)
            {
                Engine.Fail(owner, e);
                running = false;
            }
            if (!running)
            {
                Engine.coroutines.Remove(this);
                return;
            }
            wait = routine.Current;
            yieldFrame = Engine.frame;
            if (wait is WaitForSeconds seconds)
                resumeTime = Time.time + seconds.seconds;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }
}
