/*
 * Serializable record of a pair's name, whether it was bought, and its price.
 */
using System;

namespace Assets.Scripts.Objects.Players.Avatars
{
    [Serializable]
    public sealed class AvatarsPairData
    {
        public string name;
        
        public bool isAlreadyBought;
        
        public int price;
    }
}
