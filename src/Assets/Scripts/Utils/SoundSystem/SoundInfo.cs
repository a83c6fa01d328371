using System;
using Assets.Scripts.Utils.SoundSystem.Enums;
using UnityEngine;

namespace Assets.Scripts.Utils.SoundSystem
{
    /// <summary>
    /// A sound as the inspector sets it: the clip, its kind, its volume and whether it loops.
    /// </summary>
    [Serializable]
    public sealed class SoundInfo
    {
        [SerializeField] private AudioClip clip;
        [SerializeField] private SoundType soundType;
        [SerializeField] private float volume = 1f;
        [SerializeField] private bool isLooped;

        public AudioClip Clip => clip;

        public SoundType SoundType => soundType;

        public float Volume => volume;

        public bool IsLooped => isLooped;

        public bool HasClip => clip != null;
    }
}
