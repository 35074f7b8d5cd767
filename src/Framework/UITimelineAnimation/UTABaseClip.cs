/*
 * Base types for the timeline clips. Each clip asset builds a ScriptPlayable from a template of
 * its behaviour type, copies its settings onto that behaviour through the chain of
 * PrepareReferences overrides, and then lets the behaviour look up its components in
 * PrepareAnimation. The curve variants add a RectTransform resolved from the graph and an
 * AnimationCurve that remaps progress.
 */
using DorreMex.Framework.PatternsAndStructures;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;

namespace DorreMex.Framework.UITimelineAnimation
{
    public abstract class UTABaseClip<PlayableBehaviourType> : PlayableAsset, ITimelineClipAsset, IUTAClip where PlayableBehaviourType : UTABasePlayableBehaviour, new()
    {
        /// <summary>
        /// ScriptPlayable.Create clones this template. That is why settings are copied onto the
        /// behaviour taken back from the playable, not onto the template.
        /// </summary>
        private PlayableBehaviourType template = new PlayableBehaviourType();

        public ClipCaps clipCaps
        {
            get { return ClipCaps.Extrapolation; }
        }

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            var playable = ScriptPlayable<PlayableBehaviourType>.Create(graph, template);
            PlayableBehaviourType behaviourComponent = playable.GetBehaviour();
            IExposedPropertyTable resolver = graph.GetResolver();

            // Settings must be copied before PrepareAnimation, since behaviours such as the fill
            // one read m_AffectedTransform there.
            PrepareReferences(behaviourComponent, resolver);

            behaviourComponent.PrepareAnimation();

            return playable;
        }

        protected virtual void PrepareReferences(PlayableBehaviourType clone, IExposedPropertyTable resolver) { }
    }

    public abstract class UTACurveClip<PlayableBehaviourType> : UTABaseClip<PlayableBehaviourType> where PlayableBehaviourType : UTACurvePlayableBehaviour, new()
    {
        public ExposedReference<RectTransform> m_AffectedTransform;
        public AnimationCurve m_AnimationCurve = AnimationCurve.Linear(0, 0, 1, 1);

        protected override void PrepareReferences(PlayableBehaviourType clone, IExposedPropertyTable resolver)
        {
            base.PrepareReferences(clone, resolver);
            // Binds the exposed reference through the graph's resolver, so it depends on the
            // director that owns the graph.
            clone.m_AffectedTransform = m_AffectedTransform.Resolve(resolver);
            clone.m_AnimationCurve = m_AnimationCurve;
        }
    }

    public abstract class UTACurvePlayableBehaviour : UTABasePlayableBehaviour
    {
        internal RectTransform m_AffectedTransform;
        internal AnimationCurve m_AnimationCurve = AnimationCurve.Linear(0, 0, 1, 1);

        /// <summary>
        /// Remaps progress through the clip's curve. With the default straight line from (0,0) to
        /// (1,1), an input of 0.25 stays 0.25.
        /// </summary>
        protected override float ComputeProgress(float baseProgress)
        {
            return m_AnimationCurve.Evaluate(baseProgress);
        }
    }
}
