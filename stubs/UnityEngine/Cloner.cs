// Stand-in for the Unity engine: Instantiate's copy of a GameObject hierarchy (serialized fields only).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        private const int MaxDepth = 10;

        internal static Object Instantiate(Object original)
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject root = original as GameObject ?? (original as Component)?.gameObject;
            if (root == null)
            {
                Object asset = original.CloneAsset();
                asset.name = original.name + "(Clone)";
                return asset;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyObjects(root, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map, 0);
                }
            }
            copy.name = root.name + "(Clone)";
            if (root.transform.parent != null)
            {
                copy.transform.position = root.transform.position;
                copy.transform.rotation = root.transform.rotation;
            }
            if (copy.activeInHierarchy)
            {
                Engine.AwakeHierarchy(copy);
            }
            return map[original];
        }

        // New objects and fresh component instances (field initialisers run), children in sibling order.
        private static GameObject CopyObjects(GameObject original, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(original.name, original.transform.GetType());
            copy.m_ActiveSelf = original.activeSelf;
            copy.layer = original.layer;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component c in original.components)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component componentCopy = (Component)Activator.CreateInstance(c.GetType(), true);
                componentCopy.m_GameObject = copy;
                copy.components.Add(componentCopy);
                Engine.Register(componentCopy);
                map[c] = componentCopy;
            }
            foreach (Transform child in original.transform.children)
            {
                Transform childCopy = CopyObjects(child.gameObject, map).transform;
                childCopy.m_Parent = copy.transform;
                copy.transform.children.Add(childCopy);
            }
            return copy;
        }

        private static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                    {
                        continue;
                    }
                    if (TryCopy(f.GetValue(from), f.FieldType, map, depth, out object value))
                    {
                        f.SetValue(to, value);
                    }
                }
            }
        }

        private static bool IsSerializable(Type type, bool asElement)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (type.IsValueType && type.Namespace == "UnityEngine")
            {
                return true;
            }
            if (!asElement && type.IsArray && type.GetArrayRank() == 1)
            {
                return IsSerializable(type.GetElementType(), true);
            }
            if (!asElement && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializable(type.GetGenericArguments()[0], true);
            }
            return type.IsDefined(typeof(SerializableAttribute), false) && !type.IsAbstract && !type.IsArray
                && !typeof(Delegate).IsAssignableFrom(type) && !(type.Namespace ?? "").StartsWith("System");
        }

        // False: the field is not serialized, so the copy keeps its own initial value.
        private static bool TryCopy(object value, Type type, Dictionary<Object, Object> map, int depth, out object copy)
        {
            copy = value;
            if (depth > MaxDepth || !IsSerializable(type, false))
            {
                return false;
            }
            // A null field of a [Serializable] class type stays null in the copy here, whereas
            // Unity's serializer gives such a field a new default instance.
            if (value == null || type.IsPrimitive || type.IsEnum || type == typeof(string) || (type.IsValueType && type.Namespace == "UnityEngine"))
            {
                return true;
            }
            if (value is Object obj)
            {
                copy = map.TryGetValue(obj, out Object mapped) ? mapped : obj;
                return true;
            }
            if (type.IsArray)
            {
                Array source = (Array)value;
                Type elementType = type.GetElementType();
                Array array = Array.CreateInstance(elementType, source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    TryCopy(source.GetValue(i), elementType, map, depth + 1, out object element);
                    array.SetValue(element, i);
                }
                copy = array;
                return true;
            }
            if (value is IList list)
            {
                Type elementType = type.GetGenericArguments()[0];
                IList newList = (IList)Activator.CreateInstance(type);
                foreach (object item in list)
                {
                    TryCopy(item, elementType, map, depth + 1, out object element);
                    newList.Add(element);
                }
                copy = newList;
                return true;
            }
            object instance = type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(value, instance, type, map, depth + 1);
            copy = instance;
            return true;
        }
    }
}
