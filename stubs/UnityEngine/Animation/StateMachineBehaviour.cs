// Stand-in for the Unity engine (not Unity's code): the Animator's parameters, the state
// information it passes around, and StateMachineBehaviour, the script a controller's state runs
// as it is entered and left.
namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    /// <summary>A controller's parameter and the value it starts with.</summary>
    [System.Serializable]
    public partial class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type;
        public float defaultFloat;
        public int defaultInt;
        public bool defaultBool;
    }

    public partial struct AnimatorStateInfo
    {
        internal int m_ShortNameHash;
        internal float m_NormalizedTime;
        internal float m_Length;
        /// <summary>Time in the state over its length (1 or more once played through).</summary>
        public float normalizedTime { get { return m_NormalizedTime; } }
        public bool IsName(string name) { return Animator.StringToHash(name) == m_ShortNameHash; }
    }

    /// <summary>One instance per state per Animator, made when the controller is bound.</summary>
    public abstract partial class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}
