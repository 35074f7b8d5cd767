/*
 * Plays game audio through AudioSource components it creates in three categories: a fixed pool of
 * ambient sources reused in turn, looping music sources on this object, and one source per
 * registered DedicatedSoundEntity on that entity's own object. Every source volume is global
 * volume times category volume, sometimes times a per-call factor, and SetGlobalVolume, SetVolume
 * and the toggles rewrite it. Initialize runs once from Awake and must run before any play, volume
 * or registration call, since it creates the collections. LoadSoundProfile reads the music and FX
 * flags from player prefs and must run before any toggle that saves, because it creates those
 * fields.
 */
using DorreMex.Framework.PatternsAndStructures;
using DorreMex.Framework.Save;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DorreMex.Framework.Audio
{
    public class SoundManager : SingletonMonoBehaviour<SoundManager>
    {
        public enum AudioType
        {
            AmbientFX,
            DedicatedFX,
            Music,
        }

        /// <summary>
        /// Multiplier applied on top of every category volume; 1 by default.
        /// </summary>
        private float m_GlobalVolume = 1.0f;
        public float GlobalVolume { get { return m_GlobalVolume; } }

        public bool m_HasMusic = false;
        public List<AudioClip> m_DefaultMusics;

        [Header("Preloaded Sounds")]
        public List<AudioClip> m_PreloadedSounds;

        /* Sound channeling */
        public int m_AmbientFXSources = 1;
        /// <summary>
        /// Inspector music volume: the Music category volume at startup, and the value ToggleMusic
        /// restores when music is enabled.
        /// </summary>
        [Header("Volumes")]
        public float m_MusicVolume = 1.0f;
        /// <summary>
        /// Pool of m_AmbientFXSources sources. Each play takes the front source and puts it back at
        /// the end, so sources are reused in turn. With the default size of 1, a new looping FX
        /// replaces the previous one.
        /// </summary>
        private Queue<AudioSource> m_AmbientSources;
        private List<AudioSource> m_MusicSources;
        /// <summary>
        /// One source per registered entity, created on the entity's own GameObject.
        /// </summary>
        private Dictionary<DedicatedSoundEntity, AudioSource> m_DedicatedSources;

        /* Volumes */
        private Dictionary<AudioType, float> m_Volumes;

        /// <summary>
        /// Guards Initialize so that Awake and explicit calls create the sources only once.
        /// </summary>
        private bool m_Inited = false;

        /* Sound profile */
        BoolPlayerPrefsField m_MusicEnabled;
        /// <summary>
        /// Both fields stay null until LoadSoundProfile creates them.
        /// </summary>
        BoolPlayerPrefsField m_FXSoundEnabled;

        private void Awake()
        {
            Initialize();
        }

        public void Initialize()
        {
            if (!m_Inited)
            {
                // Music starts from the inspector value and both FX categories start at full
                // volume.
                m_Volumes = new Dictionary<AudioType, float>
                {
                    { AudioType.AmbientFX, 1.0f },
                    { AudioType.Music, m_MusicVolume },
                    { AudioType.DedicatedFX, 1.0f }
                };

                /* Create required ambient sources */
                m_AmbientSources = new Queue<AudioSource>(m_AmbientFXSources);
                for (int i = 0; i < m_AmbientFXSources; i++)
                {
                    m_AmbientSources.Enqueue(CreateAudioSource(this.gameObject, AudioType.AmbientFX));
                }

                /* Prepare dedicated sources */
                m_DedicatedSources = new Dictionary<DedicatedSoundEntity, AudioSource>();

                m_MusicSources = new List<AudioSource>();
                // Each default clip gets its own looping source; PlayMusic and StopMusic only ever
                // use the first, so with no default music one silent source is made for them.
                if (m_DefaultMusics.Count > 0)
                {
                    for (int i = 0; i < m_DefaultMusics.Count; i++)
                    {
                        AudioSource source = CreateAudioSource(this.gameObject, AudioType.Music);
                        // Each default clip starts looping at once, at global volume times music
                        // volume.
                        PlaySound(source, m_DefaultMusics[i], m_Volumes[AudioType.Music], false);
                        m_MusicSources.Add(source);
                    }
                }
                else
                {
                    m_MusicSources.Add(CreateAudioSource(this.gameObject, AudioType.Music));
                }
                m_Inited = true;
            }
        }

        /* Global volume */
        public void SetGlobalVolume(float v)
        {
            m_GlobalVolume = v;
            // Before Initialize the collections do not exist, so only the stored value changes;
            // sources created later read it in CreateAudioSource.
            if(m_Inited)
            {
                RefreshVolumes(AudioType.AmbientFX, GetAudioSources(AudioType.AmbientFX));
                RefreshVolumes(AudioType.Music, GetAudioSources(AudioType.Music));
                RefreshVolumes(AudioType.DedicatedFX, GetAudioSources(AudioType.DedicatedFX));
            }
        }

        /* Category volumes */
        public void SetVolume(AudioType type, float v)
        {
            m_Volumes[type] = v;
            // Sets global times v on every source of the category, replacing any per-source factor
            // given earlier by SetSourceVolume or PlayDedicatedSound.
            foreach(AudioSource source in GetAudioSources(type))
            {
                source.volume = m_GlobalVolume * v;
            }
        }

        /* Source specific volume */
        public void SetSourceVolume(AudioSource s, AudioType type, float v)
        {
            // Example: global 0.5, category 1 and v 0.4 give 0.2. The factor is not stored, so the
            // next SetVolume or global change overwrites it.
            s.volume = m_GlobalVolume * m_Volumes[type] * v;
        }

        /* Internal - Refresh volumes for the set of sources */
        private void RefreshVolumes(AudioType type, IEnumerable<AudioSource> collection)
        {
            foreach (AudioSource v in collection)
            {
                v.volume = m_GlobalVolume * m_Volumes[type];
            }
        }

        public void LoadSoundProfile(out bool musicEnabled, out bool soundEnabled)
        {
            m_MusicEnabled = new BoolPlayerPrefsField("MusicEnabled", true, PlayerPrefsField<bool>.MergeMethod.Replace);
            m_FXSoundEnabled = new BoolPlayerPrefsField("FXSoundEnabled", true, PlayerPrefsField<bool>.MergeMethod.Replace);

            // Applies the stored flags without saving them back.
            ToggleMusic(m_MusicEnabled.GetValue(), false);
            ToggleFX(m_FXSoundEnabled.GetValue(), false);

            musicEnabled = m_MusicEnabled.GetValue();
            soundEnabled = m_FXSoundEnabled.GetValue();
        }

        public void ToggleMusic(bool enabled, bool save)
        {
            // Enabling restores the inspector music volume.
            SetVolume(AudioType.Music, enabled ? m_MusicVolume : 0);
            // Saving writes the flag to player prefs and needs LoadSoundProfile to have created
            // the field.
            if (save)
            {
                m_MusicEnabled.SetValue(enabled);
                m_MusicEnabled.Save(true);
            }
        }

        public void ToggleMusic(bool enabled)
        {
            ToggleMusic(enabled, true);
        }

        public void ToggleFX(bool enabled, bool save)
        {
            // Both FX categories switch together between full volume and silence.
            SetVolume(AudioType.AmbientFX, enabled ? 1 : 0);
            SetVolume(AudioType.DedicatedFX, enabled ? 1 : 0);

            if (save)
            {
                m_FXSoundEnabled.SetValue(enabled);
                m_FXSoundEnabled.Save(true);
            }
        }

        public void ToggleFX(bool enabled)
        {
            ToggleFX(enabled, true);
        }

        public void PlayOneShotFX(AudioClip clip)
        {
            // With two sources A and B, this call uses A and leaves the queue as B, A. PlayOneShot
            // lets several clips overlap on one source.
            AudioSource source = m_AmbientSources.Dequeue();
            PlaySound(source, clip, m_Volumes[AudioType.AmbientFX], true);
            m_AmbientSources.Enqueue(source);
        }

        public void PlayLoopFX(AudioClip clip)
        {
            // Sets the clip of the next pooled source and loops it, replacing whatever loop that
            // source held.
            AudioSource source = m_AmbientSources.Dequeue();
            PlaySound(source, clip, m_Volumes[AudioType.AmbientFX], false);
            m_AmbientSources.Enqueue(source);
        }

        public void PlayDedicatedSound(DedicatedSoundEntity d, AudioClip clip, float volume, bool oneShot)
        {
            // The entity must be registered first, or the dictionary lookup throws. The volume
            // argument scales the category volume: 0.5 with category 1 and global 0.8 gives 0.4.
            AudioSource v = m_DedicatedSources[d];
            PlaySound(v, clip, m_Volumes[AudioType.DedicatedFX] * volume, oneShot);
        }

        public void PlayMusic(AudioClip clip)
        {
            // Music always goes to the first music source; any other default-music sources keep
            // their own clips.
            PlaySound(m_MusicSources[0], clip, m_Volumes[AudioType.Music], false);
        }

        public void StopMusic()
        {
            m_MusicSources[0].Stop();
        }

        /* Internal */
        private void PlaySound(AudioSource source, AudioClip clip, float volume, bool oneShot)
        {
            // The volume passed in already holds the category volume and any factor; only the
            // global volume is applied here.
            source.volume = m_GlobalVolume * volume;
            if (oneShot)
            {
                source.PlayOneShot(clip);
            }
            else
            {
                source.clip = clip;
                // Non-one-shot playback always loops; there is no play-once path for an assigned
                // clip.
                source.loop = true;
                source.Play();
            }
        }

        /// <summary>
        /// Returns the stored collections themselves, so callers see later additions and removals.
        /// </summary>
        public IEnumerable<AudioSource> GetAudioSources(AudioType type)
        {
            switch(type)
            {
            case AudioType.AmbientFX:
                return m_AmbientSources;
            case AudioType.DedicatedFX:
                return m_DedicatedSources.Values;
            case AudioType.Music:
                return m_MusicSources;
            default:
                throw new Exception("Unknown audio type");
            }
        }

        /* Dedicated sources */
        public AudioSource RegisterDedicatedEntity(DedicatedSoundEntity d)
        {
            AudioSource source = CreateAudioSource(d.gameObject, AudioType.DedicatedFX);
            source.volume = m_Volumes[AudioType.DedicatedFX] * m_GlobalVolume;
            // Each entity can be registered once; a second registration throws from
            // Dictionary.Add.
            m_DedicatedSources.Add(d, source);
            return source;
        }

        public void UnregisterDedicatedEntity(DedicatedSoundEntity d)
        {
            // Only the mapping is removed; the AudioSource stays on the entity's object.
            if (m_DedicatedSources.ContainsKey(d))
            {
                m_DedicatedSources.Remove(d);
            }
        }

        public AudioSource GetDedicatedSource(DedicatedSoundEntity d)
        {
            // Throws for an entity that was never registered or has been unregistered.
            return m_DedicatedSources[d];
        }

        private AudioSource CreateAudioSource(GameObject o, AudioType t)
        {
            // Each call adds a new component. Its starting volume comes from the current global
            // and category volumes, so m_Volumes must already exist.
            AudioSource source = o.AddComponent<AudioSource>();
            source.volume = m_GlobalVolume * m_Volumes[t];
            return source;
        }
    }
}
