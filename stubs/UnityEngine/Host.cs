// Stand-in for the Unity engine, which cannot run here: the engine's own part of running a scene
// (frames, lifecycle calls, Invoke, Destroy, key presses), kept here for the start and the tests.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs the scene's frames as the engine would; what the stand-ins print is kept in Log
    /// </summary>
    public static class Host
    {
        /// <summary>
        /// Fixed length of each frame, in seconds
        /// </summary>
        public const float DeltaTime = 1.0f / 60.0f;

        /// <summary>
        /// Everything the stand-ins printed since the scene was cleared
        /// </summary>
        public static readonly List<string> Log = new List<string>();

        /// <summary>
        /// Set once Application.Quit was asked for; no frame runs after it
        /// </summary>
        public static bool Quitting;

        internal class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public double due;
            public float rate;
        }

        internal static List<GameObject> m_objects = new List<GameObject>();
        internal static List<Invocation> m_invokes = new List<Invocation>();
        internal static List<KeyValuePair<GameObject, double>> m_destroys = new List<KeyValuePair<GameObject, double>>();
        internal static HashSet<KeyCode> m_keysDown = new HashSet<KeyCode>();
        internal static double m_time;

        static HashSet<KeyCode> s_pressed = new HashSet<KeyCode>();

        /// <summary>
        /// The game objects in the scene, in the order they were made
        /// </summary>
        public static IReadOnlyList<GameObject> Objects
        {
            get { return m_objects; }
        }

        /// <summary>
        /// Takes the object and its children out of the scene: a prefab gets no Awake or Update, only its copies do
        /// </summary>
        public static void MakePrefab(GameObject prefab)
        {
            prefab.m_inScene = false;
            m_objects.Remove(prefab);

            foreach (Transform child in prefab.transform.m_children)
                MakePrefab(child.gameObject);
        }

        /// <summary>
        /// Holds the key down for the next frame
        /// </summary>
        public static void Press(KeyCode key)
        {
            s_pressed.Add(key);
        }

        /// <summary>
        /// Empties the scene and starts the clock again
        /// </summary>
        public static void Clear()
        {
            m_objects.Clear();
            m_invokes.Clear();
            m_destroys.Clear();
            s_pressed.Clear();
            Log.Clear();
            m_time = 0;
            Quitting = false;
        }

        /// <summary>
        /// Runs as many frames as fit in the given seconds
        /// </summary>
        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / DeltaTime); i++)
                RunFrame();
        }

        /// <summary>
        /// One frame: Start before a behaviour's first Update, Update, then due Invokes and Destroys
        /// </summary>
        public static void RunFrame()
        {
            if (Quitting)
                return;

            m_keysDown = s_pressed;
            s_pressed = new HashSet<KeyCode>();
            m_time += DeltaTime;

            foreach (MonoBehaviour behaviour in Running(false))
            {
                behaviour.m_started = true;
                Call(behaviour, "Start");
            }

            foreach (MonoBehaviour behaviour in Running(true))
                Call(behaviour, "Update");

            foreach (Invocation invocation in m_invokes.ToList())
            {
                if (!invocation.target || invocation.due > m_time)
                    continue;

                if (invocation.rate < 0)
                    m_invokes.Remove(invocation);
                else
                    invocation.due += invocation.rate;

                Call(invocation.target, invocation.method);
            }

            m_invokes.RemoveAll(invocation => !invocation.target);

            foreach (KeyValuePair<GameObject, double> destroy in m_destroys.Where(d => d.Value <= m_time).ToList())
            {
                m_destroys.Remove(destroy);
                DestroyNow(destroy.Key);
            }

            m_keysDown.Clear();
        }

        /// <summary>
        /// Prints a line to standard output, or to standard error, and keeps it in Log
        /// </summary>
        public static void Print(string text, bool error = false)
        {
            (error ? Console.Error : Console.Out).WriteLine(text);
            Log.Add(text);
        }

        /// <summary>
        /// Calls Awake once on each behaviour of an active object in the scene, and on its children
        /// </summary>
        internal static void Wake(GameObject go)
        {
            if (!go.m_inScene || !go.activeInHierarchy)
                return;

            foreach (MonoBehaviour behaviour in go.m_components.OfType<MonoBehaviour>().Where(b => !b.m_awoken).ToList())
            {
                behaviour.m_awoken = true;
                Call(behaviour, "Awake");
            }

            foreach (Transform child in go.transform.m_children.ToList())
                Wake(child.gameObject);
        }

        /// <summary>
        /// Enabled behaviours of active objects in the scene that have, or have not yet, started
        /// </summary>
        static List<MonoBehaviour> Running(bool started)
        {
            return m_objects.Where(go => go.activeInHierarchy)
                .SelectMany(go => go.m_components.OfType<MonoBehaviour>())
                .Where(b => b.enabled && b.m_started == started)
                .ToList();
        }

        static void DestroyNow(GameObject go)
        {
            if (!go)
                return;

            foreach (Transform child in go.transform.m_children.ToList())
                DestroyNow(child.gameObject);

            foreach (Component component in go.m_components)
            {
                if (component.m_awoken)
                    Call(component, "OnDestroy");

                component.m_destroyed = true;
            }

            go.m_destroyed = true;
            go.transform.parent = null;
            m_objects.Remove(go);
        }

        /// <summary>
        /// Calls a method of the script by name, private ones included; an exception is logged as the engine would
        /// </summary>
        static void Call(Component target, string method)
        {
            MethodInfo info = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);

            try
            {
                info?.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }
    }
}
