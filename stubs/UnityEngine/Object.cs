// Stand-in for the Unity engine: UnityEngine.Object (null once destroyed), Destroy, DontDestroyOnLoad, Instantiate.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Base of every engine object. Once destroyed it compares equal to null and converts to false,
    /// though the C# reference itself stays.
    /// </summary>
    public class Object
    {
        internal readonly int m_id;
        internal bool m_destroyed;
        private string m_name = string.Empty;

        public Object()
        {
            m_id = ++EngineCore.s_lastId;
        }

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() { return m_name; }

        internal virtual void SetName(string value) { m_name = value; }

        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null) && !o.m_destroyed;
        }

        /// <summary>
        /// Against null, a destroyed object counts as null; two live references compare by identity.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null);
            bool bNull = ReferenceEquals(b, null);
            if (aNull && bNull)
                return true;
            if (bNull)
                return a.m_destroyed;
            if (aNull)
                return b.m_destroyed;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other)
        {
            if (other == null)
                return m_destroyed;
            return other is Object o && this == o;
        }

        public override int GetHashCode() { return m_id; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        /// <summary>
        /// Takes effect at the end of the frame: a GameObject goes with its children, a component
        /// goes alone.
        /// </summary>
        public static void Destroy(Object obj)
        {
            EngineCore.QueueDestroy(obj);
        }

        /// <summary>
        /// Keeps the root of the target's hierarchy through scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            EngineCore.KeepOnLoad(target);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Clone(original, true, position, rotation);
        }
    }

    /// <summary>
    /// Marks a non-public field as one the engine serializes (and so Instantiate copies).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
