using UnityEngine;
using UnityEngine.Playables;

namespace DorreMex.Framework.UITimelineAnimation
{
    /// <summary>
    /// Marks the clip assets that a UTAPlayableTrack accepts.
    /// </summary>
    public interface IUTAClip
    {
    }

    /// <summary>
    /// Base of the clips' behaviours: Start when the clip starts playing, Progress each frame from
    /// the clip's time, then a final Progress and End when the clip ends.
    /// </summary>
    public abstract class UTABasePlayableBehaviour : PlayableBehaviour
    {
        /// <summary>
        /// Runs when the graph is built, once the clip settings are copied in.
        /// </summary>
        internal abstract void PrepareAnimation();

        internal abstract void Progress(float progress);

        protected virtual void Start()
        {
        }

        protected virtual void End()
        {
        }

        protected virtual float ComputeProgress(float baseProgress)
        {
            return baseProgress;
        }

        public override void OnBehaviourPlay(Playable playable, FrameData info)
        {
            Start();
        }

        public override void ProcessFrame(Playable playable, FrameData info, object playerData)
        {
            double duration = playable.GetDuration();
            float baseProgress = duration > 0 ? Mathf.Clamp01((float)(playable.GetTime() / duration)) : 1.0f;
            Progress(ComputeProgress(baseProgress));
        }

        public override void OnBehaviourPause(Playable playable, FrameData info)
        {
            // The last frame may fall short of the clip's end, so the end pose is applied here.
            Progress(ComputeProgress(1.0f));
            End();
        }
    }
}
