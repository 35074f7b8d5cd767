// Stand-in for the Unity engine (not Unity's code): Object, the base of every engine object,
// with null-on-destroy equality, Instantiate (a deep copy of serialized fields with references
// inside the copy remapped) and Destroy at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public partial class Object
    {
        private static int s_NextId;
        [NonSerialized] internal int m_InstanceId = ++s_NextId;
        [NonSerialized] internal bool m_Destroyed;
        [NonSerialized] private string m_Name;

        public virtual string name { get { return m_Name ?? ""; } set { m_Name = value; } }

        private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
        public override int GetHashCode() { return m_InstanceId; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            EngineLoop.QueueDestroy(obj, Time.time + t);
        }
        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) EngineLoop.DestroyNow(obj); }
        /// <summary>
        /// Does nothing here. In Unity it keeps the root object alive when a new scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        /// <summary>
        /// Only the Type forms are here. Unity also has generic FindObjectOfType&lt;T&gt; and
        /// FindObjectsOfType&lt;T&gt;.
        /// </summary>
        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in EngineLoop.FindAll(type, false)) return o;
            return null;
        }
        public static Object[] FindObjectsOfType(Type type) { return EngineLoop.FindAll(type, false).ToArray(); }

        /// <summary>
        /// Unity also has overloads taking a position and rotation, and a parent with an
        /// instantiateInWorldSpace flag. Only these two are here.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object { return Instantiate(original, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            return (T)Cloner.Clone(original, parent);
        }

        internal virtual void OnEngineDestroy() { m_Destroyed = true; }
    }

    /// <summary>Deep copy used by Instantiate: serialized fields only, references into the copied
    /// hierarchy remapped, delegates (persistent event listeners) retargeted.</summary>
    internal static class Cloner
    {
        private static readonly Assembly s_EngineAssembly = typeof(Object).Assembly;

        internal static Object Clone(Object original, Transform parent)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (original is GameObject || original is Component)
            {
                GameObject srcGo = original is Component c ? c.gameObject : (GameObject)original;
                var pairs = new List<KeyValuePair<Component, Component>>();
                GameObject cloneGo = Shell(srcGo, map, pairs);
                foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
                cloneGo.name = srcGo.name + "(Clone)";
                if (parent != null) cloneGo.transform.SetParent(parent, false);
                cloneGo.m_IsAsset = false;
                cloneGo.transform.NotifyActivation();
                return (Object)map[original];
            }
            var copy = (Object)Activator.CreateInstance(original.GetType(), true);
            map[original] = copy;
            CopyFields(original, copy, map);
            copy.name = original.name + "(Clone)";
            return copy;
        }

        private static GameObject Shell(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(src.name, src.transform is RectTransform);
            go.m_IsAsset = true; // no lifecycle until the whole copy is made
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.layer = src.layer;
            go.tag = src.tag;
            map[src] = go;
            map[src.transform] = go.transform;
            pairs.Add(new KeyValuePair<Component, Component>(src.transform, go.transform));
            foreach (Component comp in src.m_Components)
            {
                if (comp is Transform) continue;
                var copy = (Component)Activator.CreateInstance(comp.GetType(), true);
                go.Attach(copy);
                map[comp] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(comp, copy));
            }
            foreach (Transform child in src.transform.m_Children)
            {
                GameObject childCopy = Shell(child.gameObject, map, pairs);
                childCopy.m_IsAsset = false;
                childCopy.transform.AttachTo(go.transform);
            }
            return go;
        }

        internal static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == s_EngineAssembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (!engine && !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))) continue;
                    if (!engine && !IsSerializable(f.FieldType)) continue;
                    f.SetValue(dst, Copy(f.GetValue(src), map));
                }
            }
        }

        internal static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Jagged and multidimensional arrays, and lists of lists, count as serializable here,
            // so Instantiate copies them. Unity does not serialize these, so its copy does not
            // carry their contents over.
            if (t.IsArray) return IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) || typeof(Events.UnityEventBase).IsAssignableFrom(t);
        }

        private static object Copy(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            Type t = value.GetType();
            if (value is Object || value is Delegate || !t.IsValueType || t.IsGenericType)
            {
                if (map.TryGetValue(value, out object mapped)) return mapped;
            }
            if (value is Object || value is string || t.IsPrimitive || t.IsEnum) return value;
            if (value is Delegate d) return Retarget(d, map);
            if (value is Array arr)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(Copy(arr.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && t.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object o in list) copy.Add(Copy(o, map));
                return copy;
            }
            // A public or [SerializeField] Dictionary field passes IsSerializable through its
            // [Serializable] attribute and is copied entry by entry here. Unity does not serialize
            // dictionaries, so its Instantiate does not carry the entries over.
            if (value is IDictionary dict)
            {
                var copy = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in dict) copy.Add(Copy(e.Key, map), Copy(e.Value, map));
                return copy;
            }
            if (t.IsValueType) return value;
            if (!IsSerializable(t) && t.Assembly != s_EngineAssembly) return value;
            object inst = Activator.CreateInstance(t, true);
            map[value] = inst;
            CopyFields(value, inst, map);
            return inst;
        }

        private static Delegate Retarget(Delegate d, Dictionary<object, object> map)
        {
            Delegate result = null;
            foreach (Delegate single in d.GetInvocationList())
            {
                Delegate one = single;
                if (single.Target != null && map.TryGetValue(single.Target, out object target))
                    one = Delegate.CreateDelegate(single.GetType(), target, single.Method);
                result = Delegate.Combine(result, one);
            }
            return result;
        }
    }
}
