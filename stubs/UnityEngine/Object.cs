// Stand-in for the Unity engine, which cannot run here: Object, GameObject, Component, Transform,
// Behaviour and MonoBehaviour, with only the members the scripts call, each doing its real work.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Base of all engine objects; false in a condition when null or destroyed
    /// </summary>
    public class Object
    {
        public string name;

        internal bool m_destroyed;

        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null) && !obj.m_destroyed;
        }

        /// <summary>
        /// Destroys the game object, its children and their components after t seconds of game time
        /// </summary>
        public static void Destroy(GameObject obj, float t = 0.0f)
        {
            Host.m_destroys.Add(new KeyValuePair<GameObject, double>(obj, Host.m_time + t));
        }

        /// <summary>
        /// Copies a game object with its children, components and their field values, places it and wakes the copies
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Copy(original, position - original.transform.position, null);
            copy.name = original.name + "(Clone)";
            Host.Wake(copy);
            return copy;
        }

        static GameObject Copy(GameObject original, Vector3 offset, Transform parent)
        {
            GameObject copy = new GameObject(original.name);
            copy.tag = original.tag;
            copy.layer = original.layer;
            copy.m_activeSelf = original.m_activeSelf;
            copy.transform.position = original.transform.position + offset;
            copy.transform.parent = parent;

            foreach (Component component in original.m_components.Skip(1))
            {
                Component clone = (Component)component.MemberwiseClone();
                clone.m_gameObject = copy;
                clone.m_awoken = false;
                clone.m_started = false;

                if (clone is Renderer renderer)
                    renderer.material = new Material(renderer.material);

                copy.m_components.Add(clone);
            }

            foreach (Transform child in original.transform.m_children)
                Copy(child.gameObject, offset, copy.transform);

            return copy;
        }
    }

    /// <summary>
    /// An object of the scene, holding a Transform first and then its other components
    /// </summary>
    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;

        internal bool m_activeSelf = true;
        internal bool m_inScene = true;
        internal List<Component> m_components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            m_components.Add(new Transform { m_gameObject = this });
            Host.m_objects.Add(this);
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Transform transform
        {
            get { return (Transform)m_components[0]; }
        }

        public bool activeSelf
        {
            get { return m_activeSelf; }
        }

        public bool activeInHierarchy
        {
            get { return m_activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            m_activeSelf = value;
            Host.Wake(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.m_gameObject = this;
            m_components.Add(component);
            Host.Wake(this);
            return component;
        }

        public T GetComponent<T>()
        {
            return m_components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        void Collect<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !m_activeSelf)
                return;

            found.AddRange(m_components.OfType<T>());

            foreach (Transform child in transform.m_children)
                child.gameObject.Collect(found, includeInactive);
        }
    }

    /// <summary>
    /// Part of a game object
    /// </summary>
    public class Component : Object
    {
        internal GameObject m_gameObject;
        internal bool m_awoken;
        internal bool m_started;

        public GameObject gameObject
        {
            get { return m_gameObject; }
        }

        public Transform transform
        {
            get { return m_gameObject.transform; }
        }

        public bool CompareTag(string tag)
        {
            return m_gameObject.tag == tag;
        }

        public T GetComponent<T>()
        {
            return m_gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return m_gameObject.GetComponentsInChildren<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return m_gameObject.GetComponentsInChildren<T>(includeInactive);
        }
    }

    /// <summary>
    /// World position and place in the hierarchy; the stand-in has no rotation or scale
    /// </summary>
    public class Transform : Component
    {
        public Vector3 position;

        internal Transform m_parent;
        internal List<Transform> m_children = new List<Transform>();

        public Transform parent
        {
            get { return m_parent; }
            set
            {
                if (m_parent != null)
                    m_parent.m_children.Remove(this);

                m_parent = value;

                if (value != null)
                    value.m_children.Add(this);
            }
        }

        public int childCount
        {
            get { return m_children.Count; }
        }

        public Transform GetChild(int index)
        {
            return m_children[index];
        }
    }

    /// <summary>
    /// A component that can be turned on and off
    /// </summary>
    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    /// <summary>
    /// Base of the scripts: the host calls their Awake, Start, Update and OnDestroy
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time)
        {
            InvokeRepeating(methodName, time, -1.0f);
        }

        /// <summary>
        /// Calls the method by name after time seconds, then every repeatRate seconds (once only when negative)
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Host.m_invokes.Add(new Host.Invocation { target = this, method = methodName, due = Host.m_time + time, rate = repeatRate });
        }
    }
}
