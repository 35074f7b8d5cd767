/*
 * A Timeline clip that fires a UnityEvent stored on a UTADirector of the bound object. Each clip
 * keeps a GUID as the key to its event. CreatePlayable creates and registers that GUID the first
 * time, looks the event up on later builds, and hands it to the clip's UTAEventBehaviour.
 * OnDestroy removes the event from the director again.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;
using System;

namespace DorreMex.Framework.UITimelineAnimation
{
    //__________________________________________________________
    public class UTAEvent : PlayableAsset
    {
        //_____________________________________________________
        UTAEventBehaviour template = new UTAEventBehaviour();
        /// <summary>
        /// Public, so Unity serializes it with the asset and the same event is found on later graph
        /// builds.
        /// </summary>
        public string m_EventUUID = string.Empty;
        GameObject m_Owner;

        public UTAEvent() {
            
        }
        
        //_____________________________________________________
        public override double duration
        {
            // Fixed at 0.2 seconds; UTAEventTrack resets each clip to this length.
            get { return 0.2; }
        }

        public override Playable CreatePlayable ( PlayableGraph graph, GameObject owner )
        {
            m_Owner = owner;

            // The owner must carry a UTADirector.
            UTADirector director = owner.GetComponent<UTADirector>();
            director.CheckForDuplicateEvents();
            
            UnityEvent unityEvent = null;
            if (string.IsNullOrEmpty(m_EventUUID))
            {
                m_EventUUID = System.Guid.NewGuid().ToString();
                unityEvent = director.AddEvent(m_EventUUID);
            }
            else
            {
                unityEvent = director.GetEvent(m_EventUUID);
            }

            // Zero inputs: the behaviour only reacts to being played.
            var playable = ScriptPlayable<UTAEventBehaviour>.Create ( graph, template, 0 );
            UTAEventBehaviour behaviour = playable.GetBehaviour ();

            behaviour.m_Event = unityEvent;

            return playable;
        }

        public void OnDestroy()
        {
            // Before any graph was built the owner is unknown, so no director is told.
            if (m_Owner != null)
            {
                m_Owner.GetComponent<UTADirector>().DeleteEvent(m_EventUUID);
            }
        }
    }
}
