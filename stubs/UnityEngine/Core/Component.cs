// Stand-in for the Unity engine (not Unity's code): Component, Behaviour and MonoBehaviour with
// their lifecycle messages (called by name, most-derived declaration only) and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Component : Object
    {
        [NonSerialized] internal GameObject m_GameObject;
        [NonSerialized] internal bool m_Awoken;
        [NonSerialized] internal bool m_EnabledCalled;
        [NonSerialized] internal bool m_Started;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }
        public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }

        /// <summary>
        /// Component here lacks Unity's Type and string forms of GetComponent, and GetComponents,
        /// CompareTag and tag.
        /// </summary>
        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
        /// <summary>
        /// Only this form is here. Unity also has overloads taking SendMessageOptions, which can
        /// turn off the no-receiver error that this call can log.
        /// </summary>
        public void SendMessage(string methodName, object value = null) { m_GameObject.SendMessage(methodName, value); }

        internal virtual bool IsEnabledForMessages { get { return true; } }

        /// <summary>Runs Awake once, then OnEnable when enabled, as the object becomes active.</summary>
        internal void Activate()
        {
            if (m_Destroyed) return;
            if (!m_Awoken)
            {
                m_Awoken = true;
                EngineLoop.SendMessage(this, "Awake");
                EngineLoop.s_Components.Add(this);
            }
            if (!m_Destroyed && IsEnabledForMessages && !m_EnabledCalled && m_GameObject.activeInHierarchy)
            {
                m_EnabledCalled = true;
                EngineLoop.SendMessage(this, "OnEnable");
            }
        }

        internal void Deactivate()
        {
            if (!m_EnabledCalled) return;
            m_EnabledCalled = false;
            EngineLoop.SendMessage(this, "OnDisable");
        }

        /// <summary>Called by the player loop each frame after scripts' Update: engine components
        /// (Animator, PlayableDirector...) advance here.</summary>
        internal virtual void EngineUpdate() { }
    }

    public partial class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (m_GameObject == null || !m_GameObject.activeInHierarchy || !m_Awoken) return;
                if (value) Activate(); else Deactivate();
            }
        }
        public bool isActiveAndEnabled { get { return m_Enabled && m_GameObject.activeInHierarchy; } }
        internal override bool IsEnabledForMessages { get { return m_Enabled; } }
    }

    public partial class YieldInstruction { }

    public abstract partial class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed partial class WaitForEndOfFrame : YieldInstruction { }

    public sealed partial class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed partial class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal MonoBehaviour m_Owner;
        internal object m_Waiting;
        internal float m_ResumeTime;
        internal int m_StartFrame;
        internal bool m_Done;

        /// <summary>Runs until the next yield; false once finished.</summary>
        internal bool Step()
        {
            while (m_Stack.Count > 0)
            {
                IEnumerator top = m_Stack.Peek();
                if (!top.MoveNext()) { m_Stack.Pop(); continue; }
                object current = top.Current;
                if (current is IEnumerator sub && !(current is CustomYieldInstruction)) { m_Stack.Push(sub); continue; }
                m_Waiting = current;
                m_StartFrame = Time.frameCount;
                if (current is WaitForSeconds w) m_ResumeTime = Time.time + w.m_Seconds;
                return true;
            }
            m_Done = true;
            return false;
        }

        /// <summary>Whether what it waits for is over. endOfFrame: the end-of-frame phase.</summary>
        internal bool Ready(bool endOfFrame)
        {
            object w = m_Waiting;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w is WaitForSeconds) return Time.time >= m_ResumeTime;
            if (w is Coroutine c) return c.m_Done;
            if (w is CustomYieldInstruction cy) return !cy.keepWaiting;
            if (w is WWW www) return www.isDone;
            return Time.frameCount > m_StartFrame;
        }
    }

    public partial class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

        /// <summary>
        /// Only the IEnumerator form is here. Unity also starts a coroutine from a method name
        /// given as a string.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { m_Owner = this };
            c.m_Stack.Push(routine);
            if (c.Step()) m_Coroutines.Add(c);
            return c;
        }

        /// <summary>
        /// Only the Coroutine form is here. Unity also stops a coroutine given its IEnumerator or
        /// its method name.
        /// </summary>
        public void StopCoroutine(Coroutine routine) { if (routine != null) { routine.m_Done = true; m_Coroutines.Remove(routine); } }
        public void StopAllCoroutines() { foreach (Coroutine c in m_Coroutines.ToArray()) StopCoroutine(c); }

        /// <summary>Resumes the coroutines whose wait is over; those of an inactive or destroyed
        /// object stop.</summary>
        internal void RunCoroutines(bool endOfFrame)
        {
            if (m_Coroutines.Count == 0) return;
            foreach (Coroutine c in m_Coroutines.ToArray())
            {
                if (m_Destroyed || !gameObject.activeInHierarchy) { StopAllCoroutines(); return; }
                if (c.m_Done || !c.Ready(endOfFrame)) continue;
                bool alive;
                try { alive = c.Step(); }
                catch (Exception e) { alive = false; c.m_Done = true; EngineLoop.Report(e, this); }
                if (!alive) m_Coroutines.Remove(c);
            }
        }
    }
}
