// Stand-in for the Unity engine: Instantiate, copying an object tree the way the engine's serializer would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Copies a GameObject and its children. Each component is built with its own constructor (so
    /// field initialisers run and events start empty), then what the engine serializes is copied
    /// over: public fields and [SerializeField] non-public fields, base classes included, of
    /// serializable types. References to objects inside the copied tree are pointed at the copies.
    /// </summary>
    internal static class Cloner
    {
        private static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<Type, bool> s_serializable = new Dictionary<Type, bool>();

        internal static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
        {
            if (ReferenceEquals(original, null))
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.m_gameObject;
            // Only GameObjects and components are copied here, and any other Object, such as a
            // ScriptableObject or a material, throws; Unity's Instantiate copies those too.
            if (ReferenceEquals(source, null))
                throw new ArgumentException("Instantiate only copies GameObjects and components.");

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<(Component from, Component to)> pairs = new List<(Component, Component)>();
            List<GameObject> nodes = new List<GameObject>();
            GameObject root = CopyTree(source, null, map, pairs, nodes);
            root.SetName(source.name + "(Clone)");

            foreach ((Component from, Component to) in pairs)
                CopyFields(from, to, map);

            if (place)
            {
                root.m_transform.m_localPosition = position;
                root.m_transform.m_localRotation = rotation;
            }

            EngineCore.ClonesReady(nodes);
            return original is GameObject ? root : map[original];
        }

        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map,
                                           List<(Component, Component)> pairs, List<GameObject> nodes)
        {
            GameObject copy = new GameObject(source.name, source.m_transform is RectTransform);
            copy.m_activeSelf = source.m_activeSelf;
            copy.tag = source.tag;
            copy.layer = source.layer;
            map[source] = copy;
            map[source.m_transform] = copy.m_transform;
            pairs.Add((source.m_transform, copy.m_transform));
            if (parent != null)
            {
                copy.m_transform.m_parent = parent;
                parent.m_children.Add(copy.m_transform);
            }
            nodes.Add(copy);

            for (int i = 1; i < source.m_components.Count; i++)
            {
                Component from = source.m_components[i];
                Component to = (Component)Activator.CreateInstance(from.GetType(), true);
                EngineCore.Attach(copy, to);
                map[from] = to;
                pairs.Add((from, to));
            }

            foreach (Transform child in source.m_transform.m_children)
                CopyTree(child.m_gameObject, copy.m_transform, map, pairs, nodes);
            return copy;
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo field in SerializedFields(from.GetType()))
                field.SetValue(to, CopyValue(field.GetValue(from), map));
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            // A null array, list or plain [Serializable] class value stays null in the copy, while
            // Unity's serializer gives the copied field a new empty array, list or instance.
            if (value == null)
                return null;
            if (value is Object reference)
                return map.TryGetValue(reference, out Object copy) ? copy : reference;
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string)
                return value;
            if (value is Array array)
            {
                Array result = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    result.SetValue(CopyValue(array.GetValue(i), map), i);
                return result;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList result = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                    result.Add(CopyValue(item, map));
                return result;
            }
            if (type.IsValueType)
            {
                // The boxed value is already a copy; only its serialized fields need mending
                // (references inside a [Serializable] struct, e.g. sprites).
                if (!IsEngineType(type))
                    CopyFields(value, value, map);
                return value;
            }
            // The copy is built from the value's runtime type, so a derived instance held in a
            // field stays derived. Unity's serializer builds the field's declared type instead and
            // drops the derived type's extra fields.
            object instance = Activator.CreateInstance(type, true);
            CopyFields(value, instance, map);
            return instance;
        }

        /// <summary>
        /// Instance fields that are public or [SerializeField], not readonly or [NonSerialized],
        /// of a serializable type; walked up to UnityEngine.Object.
        /// </summary>
        private static FieldInfo[] SerializedFields(Type type)
        {
            if (s_fields.TryGetValue(type, out FieldInfo[] cached))
                return cached;
            List<FieldInfo> fields = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
                        continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
                        continue;
                    if (IsSerializable(f.FieldType))
                        fields.Add(f);
                }
            }
            cached = fields.ToArray();
            s_fields[type] = cached;
            return cached;
        }

        private static bool IsEngineType(Type type)
        {
            return type.Namespace != null && (type.Namespace == "UnityEngine" || type.Namespace.StartsWith("UnityEngine.", StringComparison.Ordinal));
        }

        private static bool IsSerializable(Type type)
        {
            if (s_serializable.TryGetValue(type, out bool known))
                return known;
            bool result;
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
                result = true;
            else if (typeof(Delegate).IsAssignableFrom(type) || type.IsPointer || type.IsGenericTypeDefinition)
                result = false;
            else if (type.IsArray)
                result = type.GetArrayRank() == 1 && IsElement(type.GetElementType());
            else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                result = IsElement(type.GetGenericArguments()[0]);
            else
            {
                // Engine value types, and the game's own [Serializable] structs and classes (not
                // the framework's, e.g. Dictionary).
                bool system = type.Namespace != null && (type.Namespace == "System" || type.Namespace.StartsWith("System.", StringComparison.Ordinal));
                bool ownSerializable = !system
                                       && type.IsDefined(typeof(SerializableAttribute), false)
                                       && !type.IsAbstract && !type.IsGenericType;
                result = type.IsValueType ? IsEngineType(type) || ownSerializable : ownSerializable;
            }
            s_serializable[type] = result;
            return result;
        }

        private static bool IsElement(Type type)
        {
            bool collection = type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>));
            return !collection && IsSerializable(type);
        }
    }
}
