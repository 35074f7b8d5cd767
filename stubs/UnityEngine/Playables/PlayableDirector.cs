// Stand-in for the Unity engine (not Unity's code): PlayableDirector plays its asset (a timeline)
// over frames: Play builds the graph, each frame the time advances by Time.deltaTime and the
// clips whose span holds it play; it stops at the end, pausing the clips still playing.
using System;
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public partial class PlayableDirector : Behaviour, IExposedPropertyTable
    {
        [SerializeField] private PlayableAsset m_PlayableAsset;
        [SerializeField] private Dictionary<string, Object> m_References = new Dictionary<string, Object>();
        [NonSerialized] private PlayableGraph m_Graph;
        [NonSerialized] private bool m_Advance;

        public PlayableAsset playableAsset { get { return m_PlayableAsset; } set { m_PlayableAsset = value; } }
        public PlayState state { get; private set; }
        public double time { get; set; }
        public double duration { get { return m_PlayableAsset == null ? 0 : m_PlayableAsset.duration; } }

        /// <summary>Starts from the current time; does nothing while playing.</summary>
        public void Play()
        {
            if (state == PlayState.Playing || m_PlayableAsset == null) return;
            m_Graph = new PlayableGraph { m_Resolver = this, m_Scheduled = new List<PlayableNode>() };
            m_PlayableAsset.CreatePlayable(m_Graph, gameObject);
            state = PlayState.Playing;
            m_Advance = false;
        }

        public void Stop()
        {
            if (state != PlayState.Playing) return;
            state = PlayState.Paused;
            foreach (PlayableNode node in m_Graph.m_Scheduled)
            {
                if (node.m_Playing) Pause(node);
            }
            m_Graph = new PlayableGraph();
            time = 0;
        }

        public Object GetReferenceValue(string id, out bool idValid)
        {
            idValid = m_References.TryGetValue(id, out Object value);
            return value;
        }

        internal override void EngineUpdate()
        {
            if (state != PlayState.Playing) return;
            if (m_Advance) time += Time.deltaTime;
            m_Advance = true;
            var info = new FrameData { evaluationType = FrameData.EvaluationType.Playback };
            // Clips left behind end before the ones reached start.
            foreach (PlayableNode node in m_Graph.m_Scheduled.ToArray())
            {
                if (node.m_Playing && !Holds(node)) Pause(node);
            }
            foreach (PlayableNode node in m_Graph.m_Scheduled.ToArray())
            {
                if (state != PlayState.Playing) return;
                if (!Holds(node)) continue;
                node.m_Time = time - node.m_Start;
                Call(() =>
                {
                    if (!node.m_Playing)
                    {
                        node.m_Playing = true;
                        node.m_Behaviour.OnBehaviourPlay(new Playable { m_Node = node }, info);
                    }
                    node.m_Behaviour.ProcessFrame(new Playable { m_Node = node }, info, null);
                });
            }
            if (state == PlayState.Playing && time >= duration) Stop();
        }

        private bool Holds(PlayableNode node)
        {
            return node.m_Behaviour != null && time >= node.m_Start && time < node.m_Start + node.m_Duration;
        }

        private void Pause(PlayableNode node)
        {
            node.m_Playing = false;
            node.m_Time = node.m_Duration;
            var info = new FrameData { evaluationType = FrameData.EvaluationType.Playback };
            Call(() => node.m_Behaviour.OnBehaviourPause(new Playable { m_Node = node }, info));
        }

        /// <summary>A behaviour's exception is logged and the playback goes on, as in the engine.</summary>
        private void Call(Action callback)
        {
            try { callback(); }
            catch (Exception e) { EngineLoop.Report(e, this); }
        }
    }
}
