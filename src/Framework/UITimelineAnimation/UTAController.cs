/*
 * Holds the controller that starts child timelines by name and tracks which ones are still
 * running, along with the alpha-fade clip and a string-to-UnityEvent dictionary type.
 * PlayAnimation adds directors to the playing list and LateUpdate removes finished ones. Listeners
 * hear false when the list goes from empty to filled and true when it empties again.
 */
using DorreMex.Framework.PatternsAndStructures;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

namespace DorreMex.Framework.UITimelineAnimation
{
    /// <summary>
    /// Plays the timelines of the PlayableDirectors under it by name, and tells its listeners
    /// false when one starts and true once none plays.
    /// </summary>
    public class UTAController : SingletonMonoBehaviour<UTAController>
    {
        public interface IStatusChanger
        {
            void OnUTAStatusChanged(bool status);
        }

        /// <summary>
        /// A listener is stored once, since adding it again is ignored.
        /// </summary>
        private List<IStatusChanger> m_StatusChangers = new List<IStatusChanger>();
        private List<PlayableDirector> m_PlayingDirectors = new List<PlayableDirector>();

        public void AddStatusChangerListener(IStatusChanger listener)
        {
            if (!m_StatusChangers.Contains(listener))
            {
                m_StatusChangers.Add(listener);
            }
        }

        public void RemoveStatusChangerListener(IStatusChanger listener)
        {
            m_StatusChangers.Remove(listener);
        }

        /// <summary>
        /// Plays the active director under this object whose timeline has this name.
        /// </summary>
        public void PlayAnimation(string name)
        {
            // The first matching director wins, so a later director with the same timeline name is
            // never played. A name with no match only logs a warning.
            foreach (PlayableDirector director in GetComponentsInChildren<PlayableDirector>())
            {
                if (director.playableAsset != null && director.playableAsset.name == name)
                {
                    director.Play();
                    // Playing a director that is already in the list restarts it but sends no
                    // second false.
                    if (!m_PlayingDirectors.Contains(director))
                    {
                        m_PlayingDirectors.Add(director);
                        if (m_PlayingDirectors.Count == 1)
                        {
                            SetStatus(false);
                        }
                    }
                    return;
                }
            }
            Debug.LogWarning("[UTAController] No timeline named " + name);
        }

        private void LateUpdate()
        {
            // Directors advance after Update, so the end of a timeline is seen in the same frame.
            if (m_PlayingDirectors.Count > 0)
            {
                // Directors that were destroyed, or are in any state other than Playing, are
                // removed, so a paused director counts as finished.
                m_PlayingDirectors.RemoveAll(d => d == null || d.state != PlayState.Playing);
                if (m_PlayingDirectors.Count == 0)
                {
                    SetStatus(true);
                }
            }
        }

        private void SetStatus(bool status)
        {
            // Loops over a copy, so a listener may add or remove listeners during the call.
            foreach (IStatusChanger listener in m_StatusChangers.ToArray())
            {
                listener.OnUTAStatusChanged(status);
            }
        }
    }

    public class AlphaFading : UTACurveClip<AlphaFadingBehaviour>
    {
        protected override void PrepareReferences(AlphaFadingBehaviour clone, IExposedPropertyTable resolver)
        {
            base.PrepareReferences(clone, resolver);
        }
    }

    /// <summary>
    /// Fades a CanvasGroup on the affected object. The object is switched on at the start, progress
    /// sets the group's alpha, and it is switched off only if alpha ends at exactly zero.
    /// </summary>
    public class AlphaFadingBehaviour : UTACurvePlayableBehaviour
    {
        private CanvasGroup m_TargetGroup;

        internal override void PrepareAnimation()
        {
            // This runs when the playable is created, so the CanvasGroup must already be on the
            // target by then.
            m_TargetGroup = m_AffectedTransform.GetComponent<CanvasGroup>();
        }

        protected override void Start()
        {
            m_AffectedTransform.gameObject.SetActive(true);
        }

        internal override void Progress(float progress)
        {
            m_TargetGroup.alpha = progress;
        }

        protected override void End()
        {
            if (m_TargetGroup.alpha == 0.0f)
            {
                m_AffectedTransform.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// A closed, non-generic type over SerializableDictionary, for use as a serialized field that
    /// maps strings to UnityEvents.
    /// </summary>
    [Serializable]
    public class StringUnityEventDictionary : SerializableDictionary<String, UnityEngine.Events.UnityEvent>
    {

    }
}
