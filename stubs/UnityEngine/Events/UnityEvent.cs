// Stand-in for the Unity engine (not Unity's code): UnityEvent. Listeners added through
// AddPersistentListener stand for those a scene or prefab file stores: Instantiate copies them
// onto the copy's own objects. AddListener adds runtime listeners, which are not copied.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract partial class UnityEventBase
    {
        [SerializeField] internal List<Delegate> m_PersistentCalls = new List<Delegate>();
        [NonSerialized] internal List<Delegate> m_Calls = new List<Delegate>();

        protected void InvokeAll(params object[] args)
        {
            if (m_Calls == null) m_Calls = new List<Delegate>();
            foreach (Delegate d in m_PersistentCalls.ToArray()) Call(d, args);
            foreach (Delegate d in m_Calls.ToArray()) Call(d, args);
        }

        /// <summary>A listener's exception reaches the caller as it was thrown.</summary>
        private static void Call(Delegate d, object[] args)
        {
            try { d.DynamicInvoke(args); }
            catch (System.Reflection.TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }
        protected void Add(Delegate d) { if (m_Calls == null) m_Calls = new List<Delegate>(); m_Calls.Add(d); }
        protected void Remove(Delegate d) { if (m_Calls != null) m_Calls.Remove(d); }
    }

    [Serializable]
    public partial class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        /// <summary>Stand-in only: a listener as a scene file stores it.</summary>
        public void AddPersistentListener(UnityAction call) { m_PersistentCalls.Add(call); }
        public void Invoke() { InvokeAll(); }
    }

    [Serializable]
    public abstract partial class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        /// <summary>Stand-in only: a listener as a scene file stores it.</summary>
        public void AddPersistentListener(UnityAction<T0> call) { m_PersistentCalls.Add(call); }
        public void Invoke(T0 arg0) { InvokeAll(arg0); }
    }

    [Serializable]
    public abstract partial class UnityEvent<T0, T1> : UnityEventBase
    {
    }
}
