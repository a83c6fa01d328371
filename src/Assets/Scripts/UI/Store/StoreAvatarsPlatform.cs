/*
 * Lets the store carousel be swiped. Each frame it reads swipe input, moves the avatar platform on
 * horizontal swipes and raises OnChangeIndex when the platform reports a new index; with no such
 * swipe it lets the platform settle through Tuning.
 */
using Assets.Scripts.Objects.Players.Avatars;
using Assets.Scripts.UI.Store.MovingPlatform;
using Assets.Scripts.Utils.InputSystem;
using UnityEngine;

namespace Assets.Scripts.UI.Store
{
    public sealed class StoreAvatarsPlatform : MonoBehaviour
    {
        public delegate void OnMoveStart(float direction);
        public delegate void SwitchToOtherIndex(int index);

        public int CurrIndex { get; private set; }

        public SwitchToOtherIndex OnChangeIndex;


        [SerializeField] private AvatarsPlatform movingPaltform;

        private IInputSystem m_input = new SwipeSystem();

        public void Initialize(System.Collections.Generic.List<AvatarsPair> objects)
        {
            movingPaltform.Initilize(objects, 0);
        }

        private void Update()
        {
            m_input.DetectInput();

            // No input and pure up or down swipes count as no horizontal move; any other
            // direction, including a diagonal, passes its x component.
            if (m_input.CurrDirection != Vector2.zero && m_input.CurrDirection != Vector2.up && m_input.CurrDirection != Vector2.down)
            {
                int index = movingPaltform.MovePlatofrmByTouch(m_input.CurrDirection.x, m_input.LastVectorLength);
                if (index != CurrIndex)
                {
                    CurrIndex = index;
                    OnChangeIndex?.Invoke(index);
                }
            }
            else
            {
                movingPaltform.Tuning();
            }
        }
    }
}
