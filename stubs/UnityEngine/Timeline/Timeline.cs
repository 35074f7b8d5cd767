// Stand-in for the Unity engine (not Unity's code): timelines. A TimelineAsset holds tracks, a
// track holds clips (start, duration, asset). Playing a timeline makes each track's mixer, then
// one playable per clip, scheduled at the clip's start for its duration.
using System;
using System.Collections.Generic;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    [Flags]
    public enum ClipCaps { Extrapolation = 1 << 1 }

    public interface ITimelineClipAsset
    {
        ClipCaps clipCaps { get; }
    }

    /// <summary>A clip type that the track accepts (a track without one accepts any).</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public partial class TrackClipTypeAttribute : Attribute
    {
        public readonly Type inspectedType;
        public TrackClipTypeAttribute(Type clipClass) { inspectedType = clipClass; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public partial class TrackColorAttribute : Attribute
    {
        public readonly Color color;
        public TrackColorAttribute(float r, float g, float b) { color = new Color(r, g, b); }
    }

    [Serializable]
    public partial class TimelineClip
    {
        /// <summary>Length of a new clip whose asset tells none.</summary>
        internal const double c_DefaultDuration = 5;

        public Object asset;
        public double start;
        public double duration;

        public double end { get { return start + duration; } }
        public double clipAssetDuration
        {
            get
            {
                var playableAsset = asset as PlayableAsset;
                return playableAsset == null ? double.MaxValue : playableAsset.duration;
            }
        }
    }

    public abstract partial class TrackAsset : PlayableAsset
    {
        [SerializeField] internal List<TimelineClip> m_Clips = new List<TimelineClip>();

        public IEnumerable<TimelineClip> GetClips() { return m_Clips; }

        public override double duration
        {
            get
            {
                double end = 0;
                foreach (TimelineClip clip in m_Clips) end = Math.Max(end, clip.end);
                return end;
            }
        }

        /// <summary>A new clip with a new asset of type T, after the last clip, as long as its
        /// asset tells.</summary>
        public TimelineClip CreateClip<T>() where T : PlayableAsset
        {
            var accepted = (TrackClipTypeAttribute[])GetType().GetCustomAttributes(typeof(TrackClipTypeAttribute), true);
            if (accepted.Length > 0 && !Array.Exists(accepted, a => a.inspectedType.IsAssignableFrom(typeof(T))))
            {
                throw new InvalidOperationException("Clips of type " + typeof(T).Name + " are not permitted on tracks of type " + GetType().Name);
            }
            T asset = ScriptableObject.CreateInstance<T>();
            asset.name = typeof(T).Name;
            double length = asset.duration;
            var clip = new TimelineClip { asset = asset, start = duration, duration = double.IsInfinity(length) ? TimelineClip.c_DefaultDuration : length };
            m_Clips.Add(clip);
            return clip;
        }

        public virtual Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
        {
            return Playable.Create(graph, inputCount);
        }

        /// <summary>The mixer first, then a playable for each clip, scheduled in the graph.</summary>
        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            Playable mixer = CreateTrackMixer(graph, owner, m_Clips.Count);
            foreach (TimelineClip clip in m_Clips)
            {
                var asset = clip.asset as PlayableAsset;
                if (asset == null) continue;
                try
                {
                    Playable playable = asset.CreatePlayable(graph, owner);
                    if (playable.IsNull()) continue;
                    playable.m_Node.m_Start = clip.start;
                    playable.m_Node.m_Duration = clip.duration;
                    graph.m_Scheduled.Add(playable.m_Node);
                }
                catch (Exception e)
                {
                    EngineLoop.Report(e, asset);
                }
            }
            return mixer;
        }
    }

    public partial class PlayableTrack : TrackAsset { }

    public partial class TimelineAsset : PlayableAsset
    {
        [SerializeField] internal List<TrackAsset> m_Tracks = new List<TrackAsset>();

        /// <summary>The end of its last clip.</summary>
        public override double duration
        {
            get
            {
                double end = 0;
                foreach (TrackAsset track in m_Tracks) end = Math.Max(end, track.duration);
                return end;
            }
        }

        public IEnumerable<TrackAsset> GetOutputTracks() { return m_Tracks; }

        public T CreateTrack<T>() where T : TrackAsset, new()
        {
            T track = ScriptableObject.CreateInstance<T>();
            track.name = typeof(T).Name;
            m_Tracks.Add(track);
            return track;
        }

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            foreach (TrackAsset track in m_Tracks) track.CreatePlayable(graph, owner);
            return Playable.Create(graph);
        }
    }
}
