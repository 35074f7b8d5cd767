// Stand-in for the Unity engine (not Unity's code): AudioSource, a component that plays clips. No
// sound is made; it records its clip, volume, pitch, loop and playing state, and the one-shot
// clips it was asked to play, for a test to read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class AudioBehaviour : Behaviour { }

    public sealed partial class AudioSource : AudioBehaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }

        /// <summary>Stand-in only: every clip given to PlayOneShot, in order.</summary>
        [NonSerialized] public readonly List<AudioClip> oneShots = new List<AudioClip>();

        public void Play() { isPlaying = clip != null; isPaused = false; }
        public void Pause() { if (isPlaying) { isPlaying = false; isPaused = true; } }
        public void Stop() { isPlaying = false; isPaused = false; }
        public void PlayOneShot(AudioClip clip) { oneShots.Add(clip); }
    }
}
