/*
 * Owns every AudioSource for effects and music, all added as components on its own GameObject.
 * Initialize, run from Awake and guarded by m_Inited, builds a pool of dedicated FX sources handed
 * out one per caller, one shared general FX source and one music source. A source's volume is the
 * global volume times its type's volume in m_Volumes. Changing either pushes the new product to
 * the affected sources, and each play call writes it into the source again. The on/off switches
 * live in player prefs fields that LoadSoundProfile creates; a toggle that saves needs those
 * fields to exist first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DorreMex.Framework.PatternsAndStructures;
using DorreMex.Framework.Save;
using UnityEngine;

namespace DorreMex.Framework.Audio.New
{
    public class SoundManager : SingletonMonoBehaviour<SoundManager>
    {
        [Header("Preloaded Sounds")] public List<AudioClip> m_PreloadedSounds;

        /// <summary>
        /// Dedicated FX sources not yet given out; no method here puts a dequeued source back.
        /// </summary>
        private Queue<AudioSource> m_FreeDedicatedFXSources;
        /// <summary>
        /// Holds every FX source, given out or not, plus the general one, so volume refreshes also
        /// reach sources that callers already hold.
        /// </summary>
        private List<AudioSource> m_FXSources;
        private AudioSource m_FXSource;

        public AudioClip m_DefaultMusic;

        /// <summary>
        /// Read only in Initialize; with 0 the first GetFreeFXSource call creates a source on
        /// demand.
        /// </summary>
        public int m_InitialSourceCount = 5;

        private AudioSource m_MusicSource;

        public enum AudioType
        {
            FX,
            Music
        }

        private float m_GlobalVolume = 1f;

        private Dictionary<AudioType, float> m_Volumes;

        /// <summary>
        /// Keeps Initialize from running twice, so sources are not duplicated when callers invoke
        /// it after Awake.
        /// </summary>
        private bool m_Inited;

        /// <summary>
        /// Null until LoadSoundProfile runs.
        /// </summary>
        private BoolPlayerPrefsField m_MusicEnabled;
        private BoolPlayerPrefsField m_FXSoundEnabled;

        public float GlobalVolume
        {
            get { return m_GlobalVolume; }
        }

        void Awake()
        {
            Initialize();
        }

        public void Initialize()
        {
            if (!m_Inited)
            {
                // Must be filled before any source is created, because CreateAudioSource reads
                // m_Volumes[t]; both types start at 1.
                m_Volumes = new Dictionary<AudioType, float>
                {
                    {AudioType.FX, 1f},
                    {AudioType.Music, 1f}
                };

                m_FXSources = new List<AudioSource>();
                m_FreeDedicatedFXSources = new Queue<AudioSource>() ;
                for (int i = 0; i < m_InitialSourceCount; i++)
                    AddFreeFXSource();

                // The general source joins m_FXSources for volume refreshes but is never queued,
                // so GetFreeFXSource cannot hand it out.
                m_FXSource = CreateAudioSource(AudioType.FX);
                m_FXSources.Add(m_FXSource);
                
                m_MusicSource = CreateAudioSource(AudioType.Music);

                // Played at volume 1 rather than the global-times-type product, which is also 1 at
                // this point.
                if (m_DefaultMusic != null)
                    PlaySound(m_MusicSource, m_DefaultMusic, 1f, false);

                m_Inited = true;
            }
        }

        /// Creates (appends) a new Source for a sound manager with a certain Audio Type.
        AudioSource CreateAudioSource(AudioType t)
        {
            AudioSource res = gameObject.AddComponent<AudioSource>();
            // Example: global 0.5 and FX 1 give a new source volume of 0.5.
            res.volume = m_GlobalVolume * m_Volumes[t];
            return res;
        }

        /// Must be a queue of sources because each FX sound sound entity should have a unique one.
        internal AudioSource GetFreeFXSource()
        {
            // An empty pool grows by one source, with a warning, instead of failing.
            if (m_FreeDedicatedFXSources.Count == 0)
            {
                Debug.LogWarning("Live construction of AudioSources, please consider increasing initial count");
                AddFreeFXSource();
            }

            return m_FreeDedicatedFXSources.Dequeue();
        }

        /// Adds a free Dedicated FX source that users can ask for.
        private AudioSource AddFreeFXSource()
        {
            AudioSource res = CreateAudioSource(AudioType.FX);
            m_FreeDedicatedFXSources.Enqueue(res);
            m_FXSources.Add(res);
            return res;
        }

        /// Set a global volume for all sounds_.
        public void SetGlobalVolume(float v)
        {
            m_GlobalVolume = v;
            // Before Initialize, only the value is stored; sources created later pick it up in
            // CreateAudioSource.
            if (m_Inited)
            {
                RefreshVolumes(AudioType.FX, m_FXSources);
                RefreshVolume(AudioType.Music, m_MusicSource);
            }
        }

        /// Sets the Volume that will apply to all sounds coming from that type.
        public void SetVolume(AudioType type, float v)
        {
            // Needs Initialize to have run, since m_Volumes is created there.
            m_Volumes[type] = v;
            RefreshVolumes(type);
        }

        void RefreshVolumes(AudioType type)
        {
            switch (type)
            {
                case AudioType.FX:
                    RefreshVolumes(type, m_FXSources);
                    break;
                case AudioType.Music:
                    RefreshVolume(type, m_MusicSource);
                    break;
            }
        }

        void RefreshVolumes(AudioType type, IEnumerable<AudioSource> collection)
        {
            foreach (AudioSource entity in collection)
                RefreshVolume(type, entity);
        }

        void RefreshVolume(AudioType type, AudioSource source)
        {
            // Example: global 0.8 with Music set to 0 gives 0, which mutes the source without
            // stopping it.
            source.volume = m_GlobalVolume * m_Volumes[type];
        }
        
        public void LoadSoundProfile(out bool musicEnabled, out bool soundEnabled)
        {
            m_MusicEnabled = new BoolPlayerPrefsField("MusicEnabled", true, PlayerPrefsField<bool>.MergeMethod.Replace);
            m_FXSoundEnabled = new BoolPlayerPrefsField("FXSoundEnabled", true, PlayerPrefsField<bool>.MergeMethod.Replace);
            // Passing false applies the stored values without writing them back.
            ToggleMusic(m_MusicEnabled.GetValue(), false);
            ToggleFX(m_FXSoundEnabled.GetValue(), false);
            musicEnabled = m_MusicEnabled.GetValue();
            soundEnabled = m_FXSoundEnabled.GetValue();
        }

        /// Toggle Music on/off.
        public void ToggleMusic(bool enabled, bool save)
        {
            // Overwrites any fractional Music volume set through SetVolume with 1 or 0.
            SetVolume(AudioType.Music, enabled ? 1 : 0);
            
            if (save)
            {
                // m_MusicEnabled exists only after LoadSoundProfile; saving earlier dereferences
                // null.
                m_MusicEnabled.SetValue(enabled);
                m_MusicEnabled.Save(true);
            }
        }
        
        /// Toggle Music on/off.
        public void ToggleMusic(bool enabled)
        {
            ToggleMusic(enabled, true);
        }

        /// Toggle FX Sound on/off.
        public void ToggleFX(bool enabled, bool save)
        {
            SetVolume(AudioType.FX, enabled ? 1 : 0);
            
            if (save)
            {
                // m_FXSoundEnabled exists only after LoadSoundProfile; saving earlier dereferences
                // null.
                m_FXSoundEnabled.SetValue(enabled);
                m_FXSoundEnabled.Save(true);
            }
        }
        
        /// Toggle FX Sound on/off.
        public void ToggleFX(bool enabled)
        {
            ToggleFX(enabled, true);
        }

        /// Plays a one-shot specific FX sound with the "general" FX audio source.
        public void PlayOneShotFX(AudioClip clip)
        {
            PlayOneShotFX(clip, m_FXSource);
        }

        /// Plays a one-shot specific FX sound with the given audio source.
        public void PlayOneShotFX(AudioClip clip, AudioSource source)
        {
            // The volume is recomputed on every play, so a change made to the source after a
            // previous play, such as ExtendedAudioClip's m_Volume scaling, is replaced each time.
            PlaySound(source, clip, m_GlobalVolume * m_Volumes[AudioType.FX], true);
        }

        /// Plays a Music sound and loop it.
        public void PlayMusic(AudioClip clip)
        {
            PlaySound(m_MusicSource, clip, m_GlobalVolume * m_Volumes[AudioType.Music], false);
        }

        /// Pause the Music.
        public void PauseMusic()
        {
            m_MusicSource.Pause();
        }

        /// Stop the Music.
        public void StopMusic()
        {
            m_MusicSource.Stop();
        }

        /// Play a specific sound once or looped with an AudioSource at a given volume. 
        void PlaySound(AudioSource source, AudioClip clip, float volume, bool oneShot)
        {
            source.volume = volume;

            if (oneShot)
            {
                source.loop = false;
                // PlayOneShot leaves source.clip untouched, so several clips can overlap on the
                // same source.
                source.PlayOneShot(clip);
            }
            else
            {
                // Assigning the clip and calling Play switches the source to the new clip, so only
                // one looped track plays at a time.
                source.clip = clip;
                source.loop = true;
                source.Play();
            }
        }
    }
}
