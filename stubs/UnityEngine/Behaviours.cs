// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (scripts, coroutines, Invoke).
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject { get { return m_gameObject; } }

        public Transform transform { get { return m_gameObject.m_transform; } }

        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }

        internal override string GetName() { return m_gameObject != null ? m_gameObject.name : base.GetName(); }

        internal override void SetName(string value)
        {
            if (m_gameObject != null)
                m_gameObject.name = value;
            else
                base.SetName(value);
        }
    }

    public class Behaviour : Component
    {
        [SerializeField]
        private bool m_enabled = true;

        /// <summary>
        /// Turning a script on or off on an active object calls its OnEnable or OnDisable.
        /// </summary>
        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value)
                    return;
                m_enabled = value;
                EngineCore.EnabledChanged(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal ScriptMessages m_messages;
        internal bool m_awoken;
        internal bool m_enabledState;
        internal bool m_startCalled;
        internal bool m_startQueued;

        /// <summary>
        /// Runs the first step now, then the rest as the yields say. Fails (logged, null) when the
        /// object is inactive.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return CoroutineRunner.Start(this, routine, null, null);
        }

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            return CoroutineRunner.StartByName(this, methodName, value);
        }

        /// <summary>
        /// Stops the coroutines this behaviour started by that method name.
        /// </summary>
        public void StopCoroutine(string methodName)
        {
            CoroutineRunner.StopByName(this, methodName);
        }

        public void StopAllCoroutines()
        {
            CoroutineRunner.StopAll(this);
        }

        /// <summary>
        /// Calls the named method (any visibility, no arguments) after time seconds of game time.
        /// </summary>
        public void Invoke(string methodName, float time)
        {
            CoroutineRunner.Invoke(this, methodName, time);
        }
    }
}
