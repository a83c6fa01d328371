/*
 * Checks the sound objects that survive scene loads: AudioManager's pooled sources, volumes and
 * mixer mutes, and SoundSystem's containers for UI sounds. Because these objects persist from test
 * to test, any test that changes a shared source restores it before it ends. Containers count as
 * playing while they are active children of SoundSystem and go inactive once their sound finishes.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.UI;
using Assets.Scripts.Utils.SaveSystem;
using Assets.Scripts.Utils.SoundSystem;
using Assets.Scripts.Utils.SoundSystem.Enums;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

namespace Tests
{
    /// <summary>
    /// AudioManager and SoundSystem, which live on from scene to scene, then their rules.
    /// </summary>
    public class SoundTests : GameTest
    {
        /// <summary>
        /// Matches only a source that is playing, so idle pooled sources holding the same clip are
        /// skipped.
        /// </summary>
        private static AudioSource Source(string clip) => AudioManager.Instance.GetComponents<AudioSource>().First(s => s.clip?.name == clip && s.isPlaying);

        /// <summary>
        /// Reads the sound of the first button in the rate-us popup, including inactive buttons,
        /// through two private fields.
        /// </summary>
        private static SoundInfo StarSound
            => Field<GameObject>(Find<InterfaceManager>(), "_rateUsPopup").GetComponentsInChildren<UIButton>(true)
                .Select(b => Field<SoundInfo>(b, "soundInfo")).First();

        /// <summary>
        /// Only active containers are returned, so one that has gone back to the pool drops out of
        /// the list.
        /// </summary>
        private static SoundContainer[] Playing => SoundSystem.Instance.GetComponentsInChildren<SoundContainer>();

        [Fact]
        public void ButtonsSoundWhenPressedAndUIButtonSoundsPlayInPooledContainersThatGoBackWhenDone()
        {
            Type("click Help");
            Assert.Equal(0.75f, Source("button").volume);

            var before = Playing;
            Type("click RateUs", "click Star1");
            // Exactly one container is added by the star press, beside any already playing.
            var container = Assert.Single(Playing.Except(before));
            Assert.Equal("star", container.GetComponent<AudioSource>().clip.name);
            Assert.True(container.GetComponent<AudioSource>().isPlaying);

            // After 0.7 seconds the star sound has finished and its container is inactive.
            Type("wait 0.7");
            Assert.Empty(Playing);
            Assert.False(container.gameObject.activeSelf);
        }

        [Fact]
        public void AudioManagerHalvesVolumesKeepsTheSameMusicNeverReusesLoopsAndGrowsItsPoolByOne()
        {
            var audio = AudioManager.Instance;
            var music = Source("music");
            Type("wait 0.5");
            var time = music.time;
            // Asking again for the clip already playing returns the same source without restarting
            // it, as its time shows.
            Assert.Same(music, audio.PlayMusic(music.clip));
            Assert.Equal(time, music.time);
            Assert.Equal(0.175f, music.volume, 3);

            var water = Source("water");
            // Stopping the looped water source shows that a loop is never handed out even when
            // idle.
            water.Stop();
            var clip = AudioClip.Create("tick", 44100, 1, 44100, false);
            int count = audio.GetComponents<AudioSource>().Length;
            int free = audio.GetComponents<AudioSource>().Count(s => !s.loop && !s.isPlaying);
            var played = new List<AudioSource>();
            // One more request than there are free sources forces the pool to add a single source.
            for (int i = 0; i <= free; i++)
            {
                played.Add(audio.PlaySound(clip, volume: 1.2f));
            }
            Assert.DoesNotContain(water, played);
            Assert.DoesNotContain(music, played);
            Assert.Equal(played.Count, played.Distinct().Count());
            // A requested 1.2 plays at 0.6, half its value.
            Assert.All(played, s => Assert.Equal(0.6f, s.volume, 3));
            Assert.Equal(count + 1, audio.GetComponents<AudioSource>().Length);
            Assert.Null(audio.PlaySound((AudioClip)null));

            var other = AudioClip.Create("other music", 44100, 1, 44100, false);
            Assert.Same(music, audio.PlayMusic(other));
            Assert.Same(other, music.clip);
            // The shared music and water are put back, since AudioManager lives on into later
            // tests.
            audio.PlayMusic(Field<AudioClip>(audio, "_music"));
            water.Play();
        }

        [Fact]
        public void TheSavedSoundAndMusicFlagsMuteTheirMixerGroups()
        {
            var mixer = Field<AudioMixerGroup>(AudioManager.Instance, "_soundGroup").audioMixer;
            // NaN marks a parameter the mixer doesn't have; -80 mutes a group and 0 leaves it at
            // full level.
            float Level(string name) => mixer.GetFloat(name, out var value) ? value : float.NaN;

            // With music never saved, only the sound group is muted.
            SaveHandler.Instance.SetInt("sound", 0);
            AudioManager.Instance.ChangeSoundState();
            Assert.Equal(-80, Level("sound"));
            Assert.Equal(0, Level("music"));

            SaveHandler.Instance.SetInt("sound", 1);
            SaveHandler.Instance.SetInt("music", 0);
            AudioManager.Instance.ChangeSoundState();
            Assert.Equal(0, Level("sound"));
            Assert.Equal(-80, Level("music"));
        }

        [Fact]
        public void SoundSystemSetsTheVolumeOfStopsAndContinuesWhatPlaysAndTakesBackOnlyWhatFinished()
        {
            // Saved before the new SoundSystem is made, so it starts with the second state off.
            SaveHandler.Instance.SetInt("soundTypeState1", 0);
            var loaded = new GameObject("Sounds").AddComponent<SoundSystem>();
            var states = Field<List<bool>>(loaded, "m_soundStates");
            Assert.Equal(new[] { true, false }, states);
            // Setting a type's volume switches its state back on.
            loaded.ChangeSoundVolume(SoundType.Effect, 0.3f);
            Assert.Equal(new[] { true, true }, states);

            var system = SoundSystem.Instance;
            Type("click RateUs");
            var source = system.CreateSoundContainer(StarSound).GetComponent<AudioSource>();

            system.ChangeSoundVolume(SoundType.Effect, 0.3f);
            Assert.Equal(0.3f, source.volume);
            // A stopped sound is not taken back: after a second it is silent but its container
            // stays active.
            system.StopPlayingSound();
            Type("wait 1");
            Assert.False(source.isPlaying);
            Assert.True(source.gameObject.activeSelf);

            system.ContinuePlayingSound();
            Assert.True(source.isPlaying);
            // Once continued, the sound finishes within a second and its container goes inactive.
            Type("wait 1");
            Assert.False(source.gameObject.activeSelf);
            // A SoundInfo with nothing set yields no container.
            Assert.Null(system.CreateSoundContainer(new SoundInfo()));
        }
    }
}
