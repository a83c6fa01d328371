/*
 * Keeps one persistent singleton that tracks active sound containers grouped by SoundType, taking
 * them from a SoundPool and handing finished ones back. Awake builds one container list and one
 * on/off flag per enum value, reading each flag from saved settings. Start fills the pool and
 * starts the main music. Every tenth frame, Update returns finished containers to the pool. The
 * public methods pause, resume or change volume across whichever containers are still tracked.
 */
using Assets.Scripts.Utils.SaveSystem;
using Assets.Scripts.Utils.SoundSystem.Enums;
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Assets.Scripts.Utils.SoundSystem
{
    public sealed class SoundSystem : MonoBehaviour
    {
        private const int Interval = 10;

        private const float Play = 1f;
        private const float Mute = 0f;

        public static SoundSystem Instance { get; private set; } = null;

        [SerializeField] private SoundInfo mainMusic;

        [Header("Prefabs")]
        [SerializeField] private GameObject soundContainerPrefab;

        private SoundPool m_soundPool;
        private SoundContainer m_audio;

        private void Awake()
        {
            // Lists are later indexed by casting SoundType to int, so the enum's values must run
            // from zero to one less than this count.
            var length = Enum.GetNames(typeof(SoundType)).Length;
            for (int i = 0; i < length; i++)
            {
                m_sounds.Add(new List<SoundContainer>());
            }
            
            for (int i = 0; i < length; i++)
            {
                // The saved key pairs a fixed prefix with the type's index, and a missing key
                // defaults to 1, which counts as on.
                var isOn = SaveHandler.Instance.GetInt("soundTypeState" + i, 1) == 1;
                m_soundStates.Add(isOn);
            }

            // When an instance already exists, this object destroys itself, so the first one keeps
            // serving Instance.
            if (Instance)
            {
                Destroy(gameObject);
            }
            else
            {
                Instance = this;
            }
            DontDestroyOnLoad(gameObject);
        }

        private void Start()
        {
            // A SoundPool must already be in the scene, otherwise the next line throws.
            m_soundPool = FindObjectOfType<SoundPool>();
            m_soundPool.GeneratePool(4, soundContainerPrefab);

            if (mainMusic.HasClip)
            {
                m_audio = m_soundPool.GetFormPool(transform);
                m_audio.Initialize(mainMusic);
                // Registering the music container means the sweep, pause, resume and volume calls
                // treat it like any other sound.
                m_sounds[(int)mainMusic.SoundType].Add(m_audio);
            }
        }

        private void Update()
        {
            CheckSoundState();
        }

        private void CheckSoundState()
        {
            // With Interval at 10, the sweep runs on frames 10, 20, 30 and so on, not every frame.
            if (Time.frameCount % Interval == 0)
            {
                for (int i = 0; i < m_sounds.Count; i++)
                {
                    for (int j = 0; j < m_sounds[i].Count; j++)
                    {
                        if (m_sounds[i][j].HasFinishedPlaying)
                        {
                            var temp = m_sounds[i][j].gameObject;
                            m_sounds[i].Remove(m_sounds[i][j]);
                            m_soundPool.ReturnToPool(temp);
                            // Removal shifts later items down, so stepping back rechecks that
                            // slot: removing index 2 of 5 moves the old index 3 into 2.
                            j--;
                        }
                    }
                }
            }
        }

        public void StopPlayingSound()
        {
            for (int i = 0; i < m_sounds.Count; i++)
            {
                for (int j = 0; j < m_sounds[i].Count; j++)
                {
                    m_sounds[i][j].StopMusic();
                }
            }
        }

        public void ContinuePlayingSound()
        {
            for (int i = 0; i < m_sounds.Count; i++)
            {
                for (int j = 0; j < m_sounds[i].Count; j++)
                {
                    m_sounds[i][j].PlayMusic();
                }
            }
        }

        public void ChangeSoundVolume(SoundType soundType, float volume)
        {
            var type = (int)soundType;

            // A volume of exactly zero marks the type off, and any positive volume marks it on
            // again; negative values leave the flag alone but still reach the containers.
            if (volume == Mute)
            {
                m_soundStates[type] = false;
            }
            else if (volume > Mute && m_soundStates[type] == false)
            {
                m_soundStates[type] = true;
            }

            for (int i = 0; i < m_sounds[type].Count; i++)
            {
                m_sounds[type][i].ChangeVolume(volume);
            }
        }

        #region CreateSoundObject

        public GameObject CreateSoundContainer(SoundInfo info)
        {
            // Without a clip, nothing is taken from the pool and the caller gets null.
            if (info.HasClip)
            {
                var container = m_soundPool.GetFormPool(transform);
                SetInfoInSoundContainer(container, info);
                m_sounds[(int)info.SoundType].Add(container);

                return container.gameObject;
            }

            return null;
        }

        public void SetInfoInSoundContainer(SoundContainer container, SoundInfo info)
        {
            container.Initialize(info);
        }

        #endregion

        public void OnDestroy()
        {
            // Only the registered instance clears the reference, so destroying a duplicate leaves
            // the live one in place.
            if (Instance == this)
            {
                Instance = null;
            }
        }

        private List<List<SoundContainer>> m_sounds = new List<List<SoundContainer>>();
        private List<bool> m_soundStates = new List<bool>();
        public static bool IsMusicEffectsOn { get; private set; } = true;
        public static bool IsMusicOn { get; private set; } = true;
    }
}
