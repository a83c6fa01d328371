/*
 * Names a pair of avatar prefabs set in the inspector. Data and the two IPlayerAvatar properties
 * are auto-properties, which Unity doesn't serialize, so they are filled at runtime.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Objects.Players.Avatars
{
    [Serializable]
    public sealed class AvatarsPair
    {
        [SerializeField]
        private string name;
        
        [SerializeField]
        private GameObject avatarFirst;

        [SerializeField]
        private GameObject avatarSecond;

        public AvatarsPairData Data { get; set; }

        public IPlayerAvatar AvatarFirst { get; set; }
        
        public IPlayerAvatar AvatarSecond { get; set; }
        
        public string Name => name;

        public GameObject First => avatarFirst;
        
        public GameObject Second => avatarSecond;
    }
}
