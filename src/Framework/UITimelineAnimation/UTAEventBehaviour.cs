/*
 * Runtime side of a UTAEvent clip: it holds the event handed over by CreatePlayable and invokes it
 * when playback enters the clip.
 */
using UnityEngine.Playables;
using UnityEngine.Events;

namespace DorreMex.Framework.UITimelineAnimation
{
    //_____________________________________________________
    public class UTAEventBehaviour : PlayableBehaviour
    {
        //_____________________________________________________
        public UnityEvent m_Event;
        //_____________________________________________________
        internal void Trigger ( )
        {
            if ( m_Event != null )
                m_Event.Invoke ( );
        }

        //_____________________________________________________
        public override void OnBehaviourPlay ( Playable playable, FrameData info )
        {
            // Only real playback fires the event; evaluations such as scrubbing in the editor do
            // not.
            if ( info.evaluationType == FrameData.EvaluationType.Playback)
                Trigger();
        }
    }
}
