// Stand-in for the Unity engine (not Unity's code): GameObject, a named node holding components,
// active or not, whose activation runs the components' Awake/OnEnable/OnDisable.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
        [NonSerialized] internal bool m_ActiveSelf = true;
        /// <summary>A prefab (asset) is outside the scene: never updated nor found, and its
        /// components wake only in their Instantiate copies.</summary>
        [NonSerialized] internal bool m_IsAsset;
        [NonSerialized] private Transform m_Transform;

        public int layer;
        /// <summary>
        /// This is a plain field, so it takes any string. In Unity, tag is a property that throws
        /// for a tag the project does not define, and GameObject also has CompareTag and
        /// FindWithTag.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            foreach (Type t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }
        internal GameObject(string name, bool rect)
        {
            this.name = name;
            m_Transform = rect ? new RectTransform() : new Transform();
            Attach(m_Transform);
            EngineLoop.s_GameObjects.Add(this);
        }

        /// <summary>Stand-in only: what a scene file does for a prefab asset. The object and its
        /// children leave the scene; Instantiate makes live copies.</summary>
        public static GameObject CreatePrefab(string name, bool rectTransform = true)
        {
            var go = new GameObject(name, rectTransform);
            go.m_IsAsset = true;
            return go;
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                if (!m_ActiveSelf || m_Destroyed) return false;
                Transform p = m_Transform.parent;
                return p == null ? !m_IsAsset : p.gameObject.activeInHierarchy;
            }
        }
        internal bool IsAssetOrInAsset { get { Transform p = m_Transform.parent; return m_IsAsset || (p != null && p.gameObject.IsAssetOrInAsset); } }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            m_Transform.NotifyActivation();
        }

        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes<RequireComponent>(true))
                if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            SerializedDefaults.Fill(c);
            Attach(c);
            if (activeInHierarchy) c.Activate();
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() { var l = new List<T>(); Collect(l, false, true); return l.ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var l = new List<T>();
            Collect(l, true, includeInactive);
            return l.Count > 0 ? l[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { var l = new List<T>(); Collect(l, true, includeInactive); return l.ToArray(); }
        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null && !(c is Object o && o == null)) return c;
            }
            return default(T);
        }

        private void Collect<T>(List<T> into, bool children, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy && !IsAssetOrInAsset) return;
            foreach (Component c in m_Components) if (!c.m_Destroyed && c is T t) into.Add(t);
            if (!children) return;
            foreach (Transform child in m_Transform.m_Children) child.gameObject.Collect(into, true, includeInactive);
        }

        /// <summary>
        /// Matches the whole name only. Unity's Find also takes a path, a parent's name and a
        /// child's name joined by a slash.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in EngineLoop.s_GameObjects)
                if (!go.m_Destroyed && go.activeInHierarchy && go.name == name) return go;
            return null;
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null); }
        /// <summary>
        /// Unity's SendMessageUpwards and BroadcastMessage, and the SendMessageOptions overloads,
        /// are not in this stub.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (Component c in m_Components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.m_Destroyed) continue;
                MethodInfo m = EngineLoop.FindMessage(c.GetType(), methodName, value == null ? -1 : 1);
                if (m == null) continue;
                received = true;
                EngineLoop.Invoke(c, m, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            if (!received)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        internal override void OnEngineDestroy()
        {
            base.OnEngineDestroy();
            EngineLoop.s_GameObjects.Remove(this);
        }
    }
}
