/*
 * Timeline track for UTAEvent clips. Before building its mixer, it resets every clip to its
 * asset's own duration, so a clip stretched in the editor returns to that length each time the
 * graph is built.
 */
using UnityEngine;
using UnityEngine.Playables;

using UnityEngine.Timeline;

namespace DorreMex.Framework.UITimelineAnimation
{
    //__________________________________________________________
    [TrackClipType(typeof(UTAEvent))]
    [TrackColor(0.7294118f, 0.7568628f, 0.1686275f)]
    public class UTAEventTrack : TrackAsset
    {
        public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount )
        {
            var clips = GetClips();

            foreach ( var c in clips )
            {
                if ( c.asset != null )
                {
                    c.duration = c.clipAssetDuration;
                }
            }

            return base.CreateTrackMixer ( graph, go, inputCount );
        }

    }
}
