/*
 * Plays one sound through the AudioSource on its own GameObject. m_isStopped tells a pause apart
 * from an end: HasFinishedPlaying is true only when the source is silent and StopMusic did not
 * pause it. A pool owner can therefore reclaim finished containers without taking paused music.
 * Initialize clears the flag and starts the clip from its beginning.
 */
using UnityEngine;

namespace Assets.Scripts.Utils.SoundSystem
{
    /// <summary>
    /// One pooled AudioSource playing one SoundInfo. A stopped sound is paused, not finished, so it
    /// can be continued.
    /// </summary>
    public sealed class SoundContainer : MonoBehaviour
    {
        private AudioSource m_audioSource;
        private bool m_isStopped;

        /// <summary>
        /// The AudioSource is looked up once, on first use, and then cached.
        /// </summary>
        private AudioSource Source => m_audioSource != null ? m_audioSource : m_audioSource = GetComponent<AudioSource>();

        /// <summary>
        /// A looped clip never finishes on its own, so it stays unfinished until it is stopped and
        /// reinitialized.
        /// </summary>
        public bool HasFinishedPlaying => !m_isStopped && !Source.isPlaying;

        public void Initialize(SoundInfo info)
        {
            m_isStopped = false;
            Source.clip = info.Clip;
            Source.loop = info.IsLooped;
            Source.volume = info.Volume;
            Source.Play();
        }

        public void StopMusic()
        {
            m_isStopped = true;
            Source.Pause();
        }

        public void PlayMusic()
        {
            m_isStopped = false;
            Source.UnPause();
        }

        public void ChangeVolume(float volume)
        {
            Source.volume = volume;
        }
    }
}
