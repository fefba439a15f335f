// Stand-in for the Unity engine: GameObject, its components and its active state (no renderer).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_activeSelf = true;
        internal bool m_isPrefab;
        internal bool m_keepOnLoad;
        internal bool m_pendingBuild;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool rectTransform)
        {
            SetName(name);
            m_transform = rectTransform ? new RectTransform() : new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            EngineCore.RegisterObject(this);
        }

        /// <summary>
        /// Any string is accepted as a tag in this stub, unlike Unity, which throws when the tag is
        /// not defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is stored as the layer here, while Unity accepts only 0 to 31 and rejects other
        /// values with an error.
        /// </summary>
        public int layer { get; set; }

        public Transform transform { get { return m_transform; } }

        public bool activeSelf { get { return m_activeSelf; } }

        /// <summary>
        /// True when this object and all its parents are active. Prefab assets are never active in
        /// a hierarchy.
        /// </summary>
        public bool activeInHierarchy
        {
            get
            {
                if (m_isPrefab)
                    return false;
                for (Transform t = m_transform; t != null; t = t.m_parent)
                {
                    if (!t.m_gameObject.m_activeSelf)
                        return false;
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value)
                return;
            bool wasActive = activeInHierarchy;
            m_activeSelf = value;
            EngineCore.HierarchyChanged(this, wasActive);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
                return typeof(RectTransform).IsAssignableFrom(type) ? MakeRectTransform() : m_transform;
            Component component = (Component)Activator.CreateInstance(type, true);
            EngineCore.Attach(this, component);
            EngineCore.ComponentAdded(component);
            return component;
        }

        /// <summary>
        /// Replaces the Transform with a RectTransform in the same place of the hierarchy.
        /// </summary>
        private RectTransform MakeRectTransform()
        {
            if (m_transform is RectTransform existing)
                return existing;
            Transform old = m_transform;
            RectTransform rect = new RectTransform();
            rect.m_gameObject = this;
            rect.m_localPosition = old.m_localPosition;
            rect.m_localRotation = old.m_localRotation;
            rect.m_localScale = old.m_localScale;
            rect.m_parent = old.m_parent;
            if (old.m_parent != null)
                old.m_parent.m_children[old.m_parent.m_children.IndexOf(old)] = rect;
            foreach (Transform child in old.m_children)
            {
                child.m_parent = rect;
                rect.m_children.Add(child);
            }
            old.m_children.Clear();
            old.m_destroyed = true;
            m_transform = rect;
            m_components[0] = rect;
            return rect;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_components)
            {
                if (c is T found)
                    return found;
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in m_components)
            {
                if (c is T t)
                    found.Add(t);
            }
            return found.ToArray();
        }
    }
}
