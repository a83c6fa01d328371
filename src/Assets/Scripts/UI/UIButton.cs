/*
 * Plays the configured sound when hooked to a button event, keeping only the container that
 * SoundSystem returns for the latest call.
 */
using Assets.Scripts.Utils.SoundSystem;
using UnityEngine;

namespace Assets.Scripts.UI
{
    public sealed class UIButton : MonoBehaviour
    {
        [SerializeField] private SoundInfo soundInfo;

        private GameObject m_soundContainer;

        public void PlaySound()
        {
            m_soundContainer = SoundSystem.Instance.CreateSoundContainer(soundInfo);
        }
    }
}
