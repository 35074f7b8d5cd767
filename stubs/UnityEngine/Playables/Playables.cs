// Stand-in for the Unity engine (not Unity's code): the playables that a PlayableDirector runs.
// An asset makes a playable in a graph; a ScriptPlayable carries a copy of its behaviour
// template, whose callbacks the director calls as its clip starts, plays and ends.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Where exposed references are looked up (the PlayableDirector is one).</summary>
    public interface IExposedPropertyTable
    {
        Object GetReferenceValue(string id, out bool idValid);
    }

    /// <summary>A reference from an asset to a scene object: looked up by exposedName in the
    /// resolver, else defaultValue.</summary>
    [Serializable]
    public partial struct ExposedReference<T> where T : Object
    {
        public string exposedName;
        public Object defaultValue;

        public T Resolve(IExposedPropertyTable resolver)
        {
            if (resolver != null && !string.IsNullOrEmpty(exposedName))
            {
                Object value = resolver.GetReferenceValue(exposedName, out bool idValid);
                if (idValid) return value as T;
            }
            return defaultValue as T;
        }
    }
}

namespace UnityEngine.Playables
{
    public enum PlayState { Paused, Playing }

    public partial struct FrameData
    {
        public enum EvaluationType { Playback }

        public EvaluationType evaluationType { get; internal set; }
    }

    /// <summary>One node of a graph: its behaviour, where a clip places it (start, duration) and
    /// its local time.</summary>
    internal sealed class PlayableNode
    {
        internal PlayableBehaviour m_Behaviour;
        internal double m_Start;
        internal double m_Time;
        internal double m_Duration = double.PositiveInfinity;
        internal bool m_Playing;
    }

    public partial struct Playable
    {
        internal PlayableNode m_Node;
        public bool IsNull() { return m_Node == null; }
        public double GetTime() { return m_Node == null ? 0 : m_Node.m_Time; }
        public double GetDuration() { return m_Node == null ? 0 : m_Node.m_Duration; }

        public static Playable Create(PlayableGraph graph, int inputCount = 0)
        {
            return new Playable { m_Node = new PlayableNode() };
        }
    }

    public partial struct ScriptPlayable<T> where T : PlayableBehaviour, new()
    {
        internal PlayableNode m_Node;

        /// <summary>The behaviour is a copy of the template's serialized fields (a new T when
        /// there is no template).</summary>
        public static ScriptPlayable<T> Create(PlayableGraph graph, T template, int inputCount = 0)
        {
            var behaviour = new T();
            if (template != null)
            {
                Cloner.CopyFields(template, behaviour, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
            }
            return new ScriptPlayable<T> { m_Node = new PlayableNode { m_Behaviour = behaviour } };
        }

        public T GetBehaviour() { return m_Node == null ? null : (T)m_Node.m_Behaviour; }

        public static implicit operator Playable(ScriptPlayable<T> playable) { return new Playable { m_Node = playable.m_Node }; }
    }

    /// <summary>Built by a director for each play; its resolver is the director. The clips'
    /// playables are scheduled in it.</summary>
    public partial struct PlayableGraph
    {
        internal IExposedPropertyTable m_Resolver;
        internal List<PlayableNode> m_Scheduled;

        public IExposedPropertyTable GetResolver() { return m_Resolver; }
    }

    public abstract partial class PlayableBehaviour
    {
        /// <summary>The clip starts playing.</summary>
        public virtual void OnBehaviourPlay(Playable playable, FrameData info) { }
        /// <summary>The clip stops playing: its end was passed, or the director stopped.</summary>
        public virtual void OnBehaviourPause(Playable playable, FrameData info) { }
        /// <summary>Each frame while the clip plays, after its time was set.</summary>
        public virtual void ProcessFrame(Playable playable, FrameData info, object playerData) { }
    }

    public abstract partial class PlayableAsset : ScriptableObject
    {
        /// <summary>Infinite unless the asset tells its length.</summary>
        public virtual double duration { get { return double.PositiveInfinity; } }

        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
    }
}
