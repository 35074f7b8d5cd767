// Stand-in for the Unity engine (not Unity's code): an animator controller, kept as plain data
// that a resource file (path.json with "$type": "UnityEngine.RuntimeAnimatorController") or a
// test fills: its parameters; its states, the first being the default one, each with a length in
// seconds, the StateMachineBehaviours it runs (by full type name), the animation events it sends
// and the properties it animates; and the transitions between states ("Any" stands for any
// state), each taken when all its conditions hold and, with an exit time, once the state has
// played that share of its length.
using System;

namespace UnityEngine
{
    public partial class RuntimeAnimatorController : Object
    {
        public AnimatorControllerParameter[] parameters = new AnimatorControllerParameter[0];
        public State[] states = new State[0];
        public Transition[] transitions = new Transition[0];

        /// <summary>Stand-in only: a controller made in code.</summary>
        public RuntimeAnimatorController() { }

        [Serializable]
        public partial class State
        {
            public string name;
            public float length;
            public float speed = 1f;
            /// <summary>A float parameter that multiplies speed, if set.</summary>
            public string speedParameter;
            public string[] behaviours = new string[0];
            public Event[] events = new Event[0];
            public Curve[] curves = new Curve[0];
        }

        [Serializable]
        public partial class Transition
        {
            public string from;
            public string to;
            public Condition[] conditions = new Condition[0];
            public bool hasExitTime;
            public float exitTime = 1f;
        }

        public enum ConditionMode { If, IfNot, Greater, Less, Equals, NotEqual }

        /// <summary>If/IfNot test a bool or trigger; the others compare a number with threshold.
        /// A trigger is used up when a transition that tests it is taken.</summary>
        [Serializable]
        public partial class Condition
        {
            public string parameter;
            public ConditionMode mode;
            public float threshold;
        }

        /// <summary>A message sent, with an AnimationEvent, to the scripts on the Animator's object
        /// when the state's time reaches time.</summary>
        [Serializable]
        public partial class Event
        {
            public float time;
            public string function;
            public string stringParameter;
            public float floatParameter;
            public int intParameter;
            public Object objectReferenceParameter;
        }

        /// <summary>A property of the object at path (below the Animator's; "" for its own) over the
        /// state's time: keys are time, value pairs, linear between them and held outside.
        /// Properties: m_IsActive (non-zero is active), m_AnchoredPosition.x/.y, m_LocalScale.x/.y.
        /// A property that the current state does not animate goes back to its value when the
        /// controller was bound.</summary>
        [Serializable]
        public partial class Curve
        {
            public string path = "";
            public string property;
            public float[] keys = new float[0];

            public float Evaluate(float time)
            {
                if (keys.Length < 2) return 0f;
                if (time <= keys[0]) return keys[1];
                for (int i = 2; i + 1 < keys.Length; i += 2)
                {
                    if (time > keys[i]) continue;
                    float t0 = keys[i - 2], t1 = keys[i];
                    return Mathf.Lerp(keys[i - 1], keys[i + 1], t1 > t0 ? (time - t0) / (t1 - t0) : 1f);
                }
                return keys[keys.Length - 1];
            }
        }
    }
}
