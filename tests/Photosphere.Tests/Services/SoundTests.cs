/*
 * Tests two sound managers over the engine stubs: the older SoundManager, its DedicatedSoundEntity
 * helper, and the newer SoundManager driven by ExtendedAudioClip. Each test calls Fresh() first,
 * and audio results are read back from the AudioSource components the managers add to their own
 * GameObjects. The first test also reloads a manager into the same data folder to check which
 * toggles were saved.
 */
using System.Collections.Generic;
using System.Linq;
using DorreMex.Framework.Audio;
using UnityEngine;
using Xunit;
using static Photosphere.Tests.Services.ServiceScene;
using NewSoundManager = DorreMex.Framework.Audio.New.SoundManager;
using ExtendedAudioClip = DorreMex.Framework.Audio.New.ExtendedAudioClip;

namespace Photosphere.Tests.Services
{
    [Collection("Engine")]
    public class SoundTests
    {
        private readonly AudioClip m_Boom = new AudioClip { name = "boom" };
        private readonly AudioClip m_Theme = new AudioClip { name = "theme" };

        /// <summary>
        /// Fields are set while the object is inactive, so they are already in place when it
        /// activates and the manager builds its sources.
        /// </summary>
        private SoundManager Manager(int fxSources = 2, bool music = true)
        {
            var go = new GameObject("Sound");
            go.SetActive(false);
            SoundManager sound = go.AddComponent<SoundManager>();
            sound.m_AmbientFXSources = fxSources;
            sound.m_DefaultMusics = music ? new List<AudioClip> { m_Theme } : new List<AudioClip>();
            sound.m_MusicVolume = 0.5f;
            go.SetActive(true);
            return sound;
        }

        [Fact]
        public void SoundManagerPlaysFxAndMusicAndRemembersToggles()
        {
            Fresh();
            SoundManager sound = Manager();
            // Three one-shots over two FX sources: the sum over all FX sources must still count
            // every shot.
            sound.PlayOneShotFX(m_Boom);
            sound.PlayOneShotFX(m_Boom);
            sound.PlayOneShotFX(m_Boom);
            AudioSource[] fx = sound.GetAudioSources(SoundManager.AudioType.AmbientFX).ToArray();
            AudioSource music = sound.GetAudioSources(SoundManager.AudioType.Music).Single();
            Assert.Equal(3, fx.Sum(s => s.oneShots.Count));
            Assert.True(music.isPlaying && music.loop);
            Assert.Same(m_Theme, music.clip);
            Assert.Equal(0.5f, music.volume);

            sound.LoadSoundProfile(out bool musicOn, out bool fxOn);
            Assert.True(musicOn && fxOn);
            Assert.Equal(0.5f, music.volume);
            sound.ToggleMusic(false);
            // Music stays silent while toggled off even after the global volume changes, and the
            // FX sources take the 0.5 directly.
            sound.SetGlobalVolume(0.5f);
            Assert.Equal(0f, music.volume);
            Assert.All(fx, s => Assert.Equal(0.5f, s.volume));

            // Music comes back at its own 0.5 times the global 0.5, so 0.25.
            sound.ToggleMusic(true, false);
            Assert.Equal(0.25f, music.volume);

            // Fresh() is not called, so the new manager reads the profile saved in the same data
            // folder. Music loads as off, so ToggleMusic(false) was saved and ToggleMusic(true,
            // false) was not.
            EngineLoop.Reset();
            sound = Manager(1, false);
            sound.LoadSoundProfile(out musicOn, out fxOn);
            Assert.False(musicOn);
            Assert.True(fxOn);
            sound.PlayLoopFX(m_Theme);
            sound.PlayOneShotFX(m_Boom);
            // With a single FX source, the one-shot played after the loop must leave that source
            // still looping.
            Assert.True(sound.GetAudioSources(SoundManager.AudioType.AmbientFX).Single().loop);
            sound.PlayMusic(m_Theme);
            sound.StopMusic();
        }

        [Fact]
        public void DedicatedEntityPlaysOnItsOwnSourceWithItsPitch()
        {
            Fresh();
            Manager();
            var go = new GameObject("Engine");
            DedicatedSoundEntity entity = go.AddComponent<DedicatedSoundEntity>();
            entity.m_PitchMethod = DedicatedSoundEntity.PitchMethod.Ascending;
            entity.m_MinPitch = 1f;
            entity.m_StepPitch = 0.25f;
            // One frame lets the entity find the manager before it plays.
            EngineLoop.RunFrame();

            entity.ResetPitch();
            // Ascending pitch starts at 1 after ResetPitch and climbs by 0.25, reaching 1.5 after
            // these two plays.
            entity.PlaySound(m_Boom);
            entity.PlaySound(m_Boom);
            AudioSource source = go.GetComponent<AudioSource>();
            Assert.Equal(1.5f, source.pitch);
            Assert.Equal(2, source.oneShots.Count);
            // An animation event supplies the clip through objectReferenceParameter and the volume
            // through floatParameter.
            entity.PlaySoundEvent(new AnimationEvent { objectReferenceParameter = m_Boom, floatParameter = 0.5f });
            Assert.Equal(0.5f, source.volume);
        }

        [Fact]
        public void NewSoundManagerPlaysExtendedClipsAndMusic()
        {
            Fresh();
            var go = new GameObject("Sound");
            go.SetActive(false);
            NewSoundManager sound = go.AddComponent<NewSoundManager>();
            // The dedicated source comes first at index 0 and the music source sits at index 2;
            // one initial source is requested.
            sound.m_InitialSourceCount = 1;
            sound.m_DefaultMusic = m_Theme;
            go.SetActive(true);
            var clip = new ExtendedAudioClip { m_Clip = m_Boom, m_UseDedicatedSource = true, m_Volume = 0.8f, m_PitchMethod = ExtendedAudioClip.PitchMethod.Ascending, m_BasePitch = 1f, m_StepPitch = 0.25f };

            clip.PlaySound();
            clip.PlaySound();
            Assert.Equal(0.8f, go.GetComponent<AudioSource>().volume);
            sound.SetVolume(NewSoundManager.AudioType.FX, 0.5f);
            sound.PauseMusic();

            AudioSource[] sources = go.GetComponents<AudioSource>();
            Assert.Equal(1.5f, sources[0].pitch);
            Assert.Equal(2, sources[0].oneShots.Count);
            // The FX volume applies to the dedicated source, replacing the clip's own 0.8.
            Assert.Equal(0.5f, sources[0].volume);
            Assert.Same(m_Theme, sources[2].clip);
            Assert.False(sources[2].isPlaying);
            // The paused music keeps its clip and full volume.
            Assert.Equal(1f, sources[2].volume);
        }
    }
}
