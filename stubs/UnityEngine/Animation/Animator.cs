// Stand-in for the Unity engine (not Unity's code): Animator, one layer of a
// RuntimeAnimatorController's state machine. It advances each frame after the scripts' Update
// (and on Update(deltaTime)): the state's time moves on, the animation events it passes are
// sent, the animated properties are written, then at most one transition is taken, calling
// OnStateExit on the old state's behaviours and OnStateEnter on the new one's. Disabling it
// resets it: it starts again from the default state with the parameters' default values.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Animator : Behaviour, ScriptHost
    {
        [SerializeField] private RuntimeAnimatorController m_Controller;

        [NonSerialized] private bool m_Bound;
        [NonSerialized] private readonly Dictionary<string, float> m_Values = new Dictionary<string, float>();
        [NonSerialized] private readonly Dictionary<int, string> m_Names = new Dictionary<int, string>();
        [NonSerialized] private readonly Dictionary<string, AnimatorControllerParameterType> m_Types = new Dictionary<string, AnimatorControllerParameterType>();
        [NonSerialized] private readonly Dictionary<string, RuntimeAnimatorController.State> m_States = new Dictionary<string, RuntimeAnimatorController.State>();
        [NonSerialized] private readonly Dictionary<RuntimeAnimatorController.State, StateMachineBehaviour[]> m_Behaviours = new Dictionary<RuntimeAnimatorController.State, StateMachineBehaviour[]>();
        [NonSerialized] private readonly Dictionary<string, float> m_Defaults = new Dictionary<string, float>();
        [NonSerialized] private RuntimeAnimatorController.State m_State;
        [NonSerialized] private float m_Time;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set { m_Controller = value; m_Bound = false; Bind(); }
        }

        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (char c in name) { h ^= c; h *= 16777619; }
                return (int)h;
            }
        }

        #region Parameters
        public int parameterCount { get { return Bind() ? m_Controller.parameters.Length : 0; } }
        public AnimatorControllerParameter GetParameter(int index) { Bind(); return m_Controller.parameters[index]; }

        public void SetBool(string name, bool value) { Set(name, value ? 1f : 0f); }
        public void SetBool(int id, bool value) { SetBool(NameOf(id), value); }
        public void SetFloat(string name, float value) { Set(name, value); }
        public void SetFloat(int id, float value) { SetFloat(NameOf(id), value); }
        public void SetInteger(string name, int value) { Set(name, value); }
        public void SetTrigger(string name) { Set(name, 1f); }
        public void SetTrigger(int id) { SetTrigger(NameOf(id)); }
        public void ResetTrigger(string name) { Set(name, 0f); }
        public bool GetBool(string name) { return Get(name) != 0f; }
        public float GetFloat(string name) { return Get(name); }

        private string NameOf(int id)
        {
            Bind();
            string name;
            return m_Names.TryGetValue(id, out name) ? name : "#" + id;
        }

        private void Set(string name, float value)
        {
            if (!Bind()) { Debug.LogWarning("Animator is not playing an AnimatorController"); return; }
            if (!m_Values.ContainsKey(name)) { Debug.LogWarning("Parameter '" + name + "' does not exist."); return; }
            m_Values[name] = value;
        }

        private float Get(string name)
        {
            float v;
            return Bind() && m_Values.TryGetValue(name, out v) ? v : 0f;
        }
        #endregion

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return m_State == null ? new AnimatorStateInfo() : Info(m_State);
        }

        /// <summary>Enters the default state if none is playing yet, else advances the current one
        /// by deltaTime times its speed; then takes a transition whose conditions hold.</summary>
        public void Update(float deltaTime)
        {
            if (!Bind() || m_Controller.states.Length == 0) return;
            if (m_State == null) { Enter(m_Controller.states[0]); }
            else
            {
                float speed = m_State.speed * (string.IsNullOrEmpty(m_State.speedParameter) ? 1f : Get(m_State.speedParameter));
                float previous = m_Time;
                m_Time += deltaTime * speed;
                SendEvents(m_State, previous, m_Time);
                WriteProperties();
            }
            RuntimeAnimatorController.Transition taken = FindTransition();
            if (taken == null) return;
            foreach (RuntimeAnimatorController.Condition c in taken.conditions)
                if (m_Types[c.parameter] == AnimatorControllerParameterType.Trigger) m_Values[c.parameter] = 0f;
            RuntimeAnimatorController.State old = m_State;
            foreach (StateMachineBehaviour b in m_Behaviours[old]) b.OnStateExit(this, Info(old), 0);
            Enter(m_States[taken.to]);
        }

        internal override void EngineUpdate() { if (m_Controller != null) Update(Time.deltaTime); }

        private void OnDisable() { m_Bound = false; }

        private AnimatorStateInfo Info(RuntimeAnimatorController.State s)
        {
            float normalized = s.length > 0f ? m_Time / s.length : 1f;
            return new AnimatorStateInfo { m_ShortNameHash = StringToHash(s.name), m_NormalizedTime = normalized, m_Length = s.length };
        }

        private void Enter(RuntimeAnimatorController.State s)
        {
            m_State = s;
            m_Time = 0f;
            SendEvents(s, -1f, 0f);
            WriteProperties();
            foreach (StateMachineBehaviour b in m_Behaviours[s]) b.OnStateEnter(this, Info(s), 0);
        }

        private RuntimeAnimatorController.Transition FindTransition()
        {
            foreach (string from in new[] { "Any", m_State.name })
                foreach (RuntimeAnimatorController.Transition t in m_Controller.transitions)
                {
                    if (t.from != from) continue;
                    if (t.hasExitTime && Info(m_State).normalizedTime < t.exitTime) continue;
                    if (Array.TrueForAll(t.conditions, Holds)) return t;
                }
            return null;
        }

        private bool Holds(RuntimeAnimatorController.Condition c)
        {
            float v = m_Values[c.parameter];
            switch (c.mode)
            {
                case RuntimeAnimatorController.ConditionMode.If: return v != 0f;
                case RuntimeAnimatorController.ConditionMode.IfNot: return v == 0f;
                case RuntimeAnimatorController.ConditionMode.Greater: return v > c.threshold;
                case RuntimeAnimatorController.ConditionMode.Less: return v < c.threshold;
                case RuntimeAnimatorController.ConditionMode.Equals: return v == c.threshold;
                default: return v != c.threshold;
            }
        }

        /// <summary>Events whose time is in (from, to], sent by name to the object's scripts.</summary>
        private void SendEvents(RuntimeAnimatorController.State s, float from, float to)
        {
            foreach (RuntimeAnimatorController.Event e in s.events)
            {
                if (e.time <= from || e.time > to) continue;
                var evt = new AnimationEvent
                {
                    stringParameter = e.stringParameter, floatParameter = e.floatParameter,
                    intParameter = e.intParameter, objectReferenceParameter = e.objectReferenceParameter
                };
                gameObject.SendMessage(e.function, evt);
            }
        }

        #region Animated properties
        private void WriteProperties()
        {
            var done = new HashSet<string>();
            foreach (RuntimeAnimatorController.Curve c in m_State.curves)
            {
                Transform t = Target(c.path);
                if (t != null) Write(t, c.property, c.Evaluate(m_Time));
                done.Add(c.path + "|" + c.property);
            }
            foreach (KeyValuePair<string, float> d in m_Defaults)
            {
                if (done.Contains(d.Key)) continue;
                string[] key = d.Key.Split('|');
                Transform t = Target(key[0]);
                if (t != null) Write(t, key[1], d.Value);
            }
        }

        private Transform Target(string path) { return string.IsNullOrEmpty(path) ? transform : transform.Find(path); }

        private static float Read(Transform t, string property)
        {
            switch (property)
            {
                case "m_IsActive": return t.gameObject.activeSelf ? 1f : 0f;
                case "m_AnchoredPosition.x": return ((RectTransform)t).anchoredPosition.x;
                case "m_AnchoredPosition.y": return ((RectTransform)t).anchoredPosition.y;
                case "m_LocalScale.x": return t.localScale.x;
                case "m_LocalScale.y": return t.localScale.y;
                default: throw new NotSupportedException("The stand-in Animator does not animate " + property);
            }
        }

        private static void Write(Transform t, string property, float v)
        {
            Vector2 p = t is RectTransform rt ? rt.anchoredPosition : Vector2.zero;
            Vector3 s = t.localScale;
            switch (property)
            {
                case "m_IsActive": t.gameObject.SetActive(v != 0f); break;
                case "m_AnchoredPosition.x": p.x = v; ((RectTransform)t).anchoredPosition = p; break;
                case "m_AnchoredPosition.y": p.y = v; ((RectTransform)t).anchoredPosition = p; break;
                case "m_LocalScale.x": s.x = v; t.localScale = s; break;
                case "m_LocalScale.y": s.y = v; t.localScale = s; break;
            }
        }
        #endregion

        /// <summary>Binds the controller once (after it is set, or after a disable): parameters
        /// at their defaults, no state playing yet, a behaviour instance per state, and the
        /// animated properties' current values kept as their defaults. False without one.</summary>
        private bool Bind()
        {
            if (m_Controller == null) return false;
            if (m_Bound) return true;
            m_Bound = true;
            m_State = null;
            m_Values.Clear(); m_Names.Clear(); m_Types.Clear(); m_States.Clear(); m_Behaviours.Clear(); m_Defaults.Clear();
            foreach (AnimatorControllerParameter p in m_Controller.parameters)
            {
                m_Values[p.name] = p.type == AnimatorControllerParameterType.Float ? p.defaultFloat
                    : p.type == AnimatorControllerParameterType.Int ? p.defaultInt : (p.defaultBool ? 1f : 0f);
                m_Names[StringToHash(p.name)] = p.name;
                m_Types[p.name] = p.type;
            }
            foreach (RuntimeAnimatorController.State s in m_Controller.states)
            {
                m_States[s.name] = s;
                m_Behaviours[s] = Array.ConvertAll(s.behaviours, n => (StateMachineBehaviour)ScriptableObject.CreateInstance(Resources.FindType(n)));
                foreach (RuntimeAnimatorController.Curve c in s.curves)
                {
                    Transform t = Target(c.path);
                    if (t != null && !m_Defaults.ContainsKey(c.path + "|" + c.property)) m_Defaults[c.path + "|" + c.property] = Read(t, c.property);
                }
            }
            foreach (RuntimeAnimatorController.Transition t in m_Controller.transitions)
            {
                if ((t.from != "Any" && !m_States.ContainsKey(t.from)) || !m_States.ContainsKey(t.to))
                    throw new InvalidOperationException("Controller " + m_Controller.name + ": no state for the transition " + t.from + " -> " + t.to);
                foreach (RuntimeAnimatorController.Condition c in t.conditions)
                    if (!m_Values.ContainsKey(c.parameter))
                        throw new InvalidOperationException("Controller " + m_Controller.name + ": no parameter " + c.parameter);
            }
            return true;
        }
    }
}
