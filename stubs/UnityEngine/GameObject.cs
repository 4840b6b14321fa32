// Stand-in for the Unity engine: GameObject (components, active state, hierarchy through its Transform).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly HashSet<GameObject> all = new HashSet<GameObject>();

        internal readonly List<Component> components = new List<Component>();
        internal bool m_ActiveSelf = true;
        private int m_Layer;

        public GameObject(string name) : this(name, typeof(Transform))
        {
        }

        internal GameObject(string name, Type transformType)
        {
            this.name = name;
            Component t = (Component)Activator.CreateInstance(transformType, true);
            t.m_GameObject = this;
            components.Add(t);
            Engine.Register(t);
            all.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;

        public int layer
        {
            get => m_Layer;
            // Any int is stored here, while Unity accepts only layers 0 to 31 and logs an error
            // for other values.
            set => m_Layer = value;
        }

        public bool activeSelf => m_ActiveSelf;

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = transform.m_Parent;
                return m_ActiveSelf && (parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            // Calling SetActive on a destroyed object does nothing here, where Unity throws a
            // MissingReferenceException.
            if (destroyed)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            m_ActiveSelf = value;
            if (!wasActive && activeInHierarchy)
            {
                Engine.AwakeHierarchy(this);
            }
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            return default;
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        // Depth first: this object's components, then each child's in sibling order.
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            CollectInChildren(found, includeInactive);
            return found.ToArray();
        }

        private void CollectInChildren<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    found.Add(t);
                }
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.CollectInChildren(found, includeInactive);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes<RequireComponent>(true))
            {
                if (GetComponent(require.m_Type0) == null)
                {
                    AddComponent(require.m_Type0);
                }
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return transform.ReplaceWith(type);
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            components.Add(c);
            Engine.Register(c);
            if (c is MonoBehaviour b && activeInHierarchy)
            {
                Engine.Awake(b);
            }
            return c;
        }

        // Calls methodName (with the argument, or without one if it takes none) on every MonoBehaviour
        // of this object, enabled or not; for the engine's own messages (OnTriggerEnter, OnMouseEnter).
        internal void SendEngineMessage(string methodName, object argument = null)
        {
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour b && !b.destroyed)
                {
                    Engine.Invoke(b, methodName, argument);
                }
            }
        }

        internal override void DestroyNow()
        {
            if (destroyed)
            {
                return;
            }
            Transform t = transform;
            foreach (Transform child in t.children.ToArray())
            {
                child.gameObject.DestroyNow();
            }
            t.m_Parent?.children.Remove(t);
            t.m_Parent = null;
            foreach (Component c in components)
            {
                if (c is MonoBehaviour b && b.awoken)
                {
                    Engine.Invoke(b, "OnDestroy");
                }
                c.destroyed = true;
            }
            destroyed = true;
            all.Remove(this);
        }
    }
}
