// Stand-in for the Unity engine (not Unity's code): what the serializer gives a script component
// that AddComponent makes. Its serialized fields (public or [SerializeField]) that are left null
// get an empty value, as after a scene load: "" for a string, an empty array or List, and a new
// instance, filled the same way, of a [Serializable] class such as a UnityEvent.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class SerializedDefaults
    {
        private const int c_MaxDepth = 7;

        internal static void Fill(object target, int depth = 0)
        {
            if (depth > c_MaxDepth) return;
            for (Type t = target.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || f.GetValue(target) != null) continue;
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || !Cloner.IsSerializable(f.FieldType)) continue;
                    object value = Empty(f.FieldType, depth);
                    if (value != null) f.SetValue(target, value);
                }
            }
        }

        private static object Empty(Type type, int depth)
        {
            if (type == typeof(string)) return "";
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (typeof(Object).IsAssignableFrom(type) || type.IsValueType || type.IsAbstract) return null;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (type.Assembly == typeof(object).Assembly) return null;
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
            object value = Activator.CreateInstance(type, true);
            Fill(value, depth + 1);
            return value;
        }
    }
}
