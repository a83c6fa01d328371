/*
 * Reads swipe input from a SwipeSystem each frame and forwards it to an AvatarsPlatform. Any input
 * other than zero, straight up or straight down drags the platform and raises OnChangeIndex when
 * the returned index differs from the last one. All other frames let the platform ease back to its
 * current slot.
 */
using System.Collections.Generic;
using Assets.Scripts.Objects.Players.Avatars;
using Assets.Scripts.UI.Store.MovingPlatform;
using Assets.Scripts.Utils.InputSystem;
using UnityEngine;

namespace Assets.Scripts.UI.Store
{
    public sealed class StoreScrollPanel : MonoBehaviour
    {
        [SerializeField] private AvatarsPlatform movingPaltform;

        /// <summary>
        /// Last index returned by the platform; comparing against it makes OnChangeIndex fire only
        /// on a change.
        /// </summary>
        public int CurrIndex { get; private set; }
        public SwitchToOtherIndex OnChangeIndex;

        private IInputSystem m_input = new SwipeSystem();

        public void Initialize(List<AvatarsPair> objects)
        {
            // The platform always starts at index 0.
            movingPaltform.Initilize(objects,0);
        }

        private void Update()
        {
            m_input.DetectInput();
            // Straight up or down input is ignored, so vertical swipes fall through to Tuning.
            if (m_input.CurrDirection != Vector2.zero && m_input.CurrDirection != Vector2.up &&
                m_input.CurrDirection != Vector2.down)
            {
                int currIndex = movingPaltform.MovePlatofrmByTouch(m_input.CurrDirection.x, m_input.LastVectorLength);
                if (currIndex != CurrIndex)
                {
                    CurrIndex = currIndex;
                    OnChangeIndex?.Invoke(currIndex);
                }
            }
            else
            {
                movingPaltform.Tuning();
            }
        }
    

        public delegate void OnMoveStart(float direction);

        public delegate void SwitchToOtherIndex(int index);
    }
}
