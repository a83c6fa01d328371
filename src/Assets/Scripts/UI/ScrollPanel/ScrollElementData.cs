/*
 * Holds one leaderboard row (name, sprite and score) and a comparer that orders rows by score from
 * highest to lowest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.UI.ScrollPanel
{
    [Serializable]
   public sealed class ScrollElementData
    {
        public string playerName;
        public Sprite playerSprite;
        public int playerScore;

        public ScrollElementData(int score, string name, Sprite sprite)
        {
            playerScore = score;
            playerSprite = sprite;
            playerName = name;
        }        
    }
    public sealed class ScrollElementDataComparer : IComparer<ScrollElementData>
    {
        /// <summary>
        /// Returns -1 when x scores higher, so List.Sort places it first. Equal scores return 0,
        /// and List.Sort is unstable, so tied rows may appear in any order.
        /// </summary>
        public int Compare(ScrollElementData x, ScrollElementData y)
        {
            if (x.playerScore > y.playerScore)
            {
                return -1;
            }
            else if(x.playerScore < y.playerScore)
            {
                return 1;
            }
            else
            {
                return 0;
            }    
        }
    }
}
