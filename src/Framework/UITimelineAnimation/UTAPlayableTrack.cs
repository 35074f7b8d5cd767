/*
 * Playable track limited to six clip types. Before building its mixer, it resets the clips whose
 * asset type passes the OtherAnimation check to their asset's duration. All other clips keep the
 * length set in the timeline.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;

using UnityEngine.Timeline;

using UnityEngine.Events;

namespace DorreMex.Framework.UITimelineAnimation
{
    //__________________________________________________________
    [TrackClipType(typeof(FromToTranslation))]
    [TrackClipType(typeof(OtherAnimation))]
    [TrackClipType(typeof(OutOfScreenTranslation))]
    [TrackClipType(typeof(Scale))]
    [TrackClipType(typeof(Fill))]
    [TrackClipType(typeof(AlphaFading))]
    public class UTAPlayableTrack : PlayableTrack
    {
        public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
        {
            foreach (var clip in GetClips())
            {
                if (clip.asset != null)
                {
                    // Every non-null clip asset is cast to IUTAClip, so an asset that does not
                    // implement it throws here.
                    IUTAClip utaClip = (IUTAClip)clip.asset;
                    
                    //OtherAnimation : the default duration can create problems
                    if ( clip.asset.GetType().IsAssignableFrom(typeof ( OtherAnimation ) ) )
                    {
                        // The same reset as in UTAEventTrack, limited to these clips.
                        clip.duration = clip.clipAssetDuration;
                    }
                }
            }

            return base.CreateTrackMixer(graph, go, inputCount);
        }
    }
}
