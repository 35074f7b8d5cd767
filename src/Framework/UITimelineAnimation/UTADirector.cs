using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace DorreMex.Framework.UITimelineAnimation
{
    /// <summary>
    /// Sits beside a PlayableDirector and keeps the UnityEvents of its timeline's UTAEvent clips,
    /// under each clip's event id.
    /// </summary>
    [RequireComponent(typeof(PlayableDirector))]
    public class UTADirector : MonoBehaviour
    {
        [SerializeField]
        private StringUnityEventDictionary m_Events = new StringUnityEventDictionary();

        /// <summary>
        /// A copied clip keeps the id of the clip it was copied from. The copy gets an id and an
        /// event of its own, so one event is never fired, or deleted, by two clips.
        /// </summary>
        public void CheckForDuplicateEvents()
        {
            TimelineAsset timeline = GetComponent<PlayableDirector>().playableAsset as TimelineAsset;
            if (timeline == null)
            {
                return;
            }

            Dictionary<string, UTAEvent> owners = new Dictionary<string, UTAEvent>();
            foreach (TrackAsset track in timeline.GetOutputTracks())
            {
                foreach (TimelineClip clip in track.GetClips())
                {
                    UTAEvent utaEvent = clip.asset as UTAEvent;
                    if (utaEvent == null || string.IsNullOrEmpty(utaEvent.m_EventUUID))
                    {
                        continue;
                    }

                    UTAEvent owner;
                    if (owners.TryGetValue(utaEvent.m_EventUUID, out owner) && owner != utaEvent)
                    {
                        utaEvent.m_EventUUID = Guid.NewGuid().ToString();
                        AddEvent(utaEvent.m_EventUUID);
                    }
                    else
                    {
                        owners[utaEvent.m_EventUUID] = utaEvent;
                    }
                }
            }
        }

        public UnityEvent AddEvent(string id)
        {
            UnityEvent unityEvent = new UnityEvent();
            m_Events[id] = unityEvent;
            return unityEvent;
        }

        /// <summary>
        /// Null for an id this director does not keep.
        /// </summary>
        public UnityEvent GetEvent(string id)
        {
            UnityEvent unityEvent;
            m_Events.TryGetValue(id, out unityEvent);
            return unityEvent;
        }

        public void DeleteEvent(string id)
        {
            m_Events.Remove(id);
        }
    }
}
