/*
 * Charge-and-release jump. Initilize finds its collaborators and subscribes TapStart and TapEnd to
 * the player's touch events. While a touch is held, Execute grows the charge by jumpPower per
 * second up to maxJumpHeight and shows it as a 0 to 1 indicator. TapEnd launches the current
 * player part with that charge and then switches parts. Execute scales by Time.deltaTime, so it
 * expects one call per frame.
 */
using Assets.Scripts.Objects.Players.Enums;
using Assets.Scripts.UI;
using Assets.Scripts.UI.CameraUtils;
using UnityEngine;

namespace Assets.Scripts.Objects.Players.Abilities
{
    public sealed class AbilityJump : Ability
    {
        [Header("Controll Parameters")]
        [SerializeField] 
        private float jumpPower;
        
        [SerializeField] 
        private float maxJumpHeight;
        
        public float MaxJumpHeight { get { return maxJumpHeight; } set { maxJumpHeight = value; } }

        [Header("Player Parts Parameters")] 
        [SerializeField] 
        private float verticalSpeed;
        
        [SerializeField] 
        private float horizontalSpeed;

        [Header("Links")] 
        [SerializeField] 
        private CameraFollow cameraFollow;

        private PlayerController m_playerController;
        private InterfaceManager m_interfaceManager;
        private GameManager m_gameManager;

        /// <summary>
        /// Starts as End, so no charge builds until a touch begins.
        /// </summary>
        private TapState m_tapState = TapState.End;

        private float m_currJumpHeight;

        public override void Execute()
        {
            if (m_tapState == TapState.Start)
            {
                // The charge can pass the limit by one frame's step before the next call caps it.
                if(m_currJumpHeight <= maxJumpHeight)
                    m_currJumpHeight += jumpPower * Time.deltaTime;
                else
                {
                    m_currJumpHeight = maxJumpHeight;
                }
                
                m_interfaceManager.ActivateIndicator(m_playerController.CurrPlayerPart.PlayerPosition);
                // Clamping covers that overshoot. With jumpPower 5 and a max of 3, the fraction
                // reaches 1 after 0.6 s.
                var currValue = Mathf.Clamp(m_currJumpHeight, 0, maxJumpHeight)/maxJumpHeight;
                m_interfaceManager.ChangeIndicatorHeight(currValue);
            }
            else
            {
                // Once the touch ends, the charge and the indicator go back to zero.
                if (m_currJumpHeight > 0)
                {
                    m_currJumpHeight = 0;
                    m_interfaceManager.ChangeIndicatorHeight(0);
                }
            }
        }

        public override void Initilize()
        {
            m_playerController = FindObjectOfType<PlayerController>();
            m_playerController.OnTouchStart += TapStart;
            m_playerController.OnTouchEnd += TapEnd;
            m_interfaceManager = FindObjectOfType<InterfaceManager>();
            m_playerController.OnTouchStart += m_interfaceManager.DeactivateHelp;
            m_gameManager = FindObjectOfType<GameManager>();
        }

        public void TapStart()
        {
            m_interfaceManager.DeactivateIndicator();
            // A part already in the air doesn't charge; the tap is only recorded as
            // JumpWasPressed.
            if (!m_playerController.CurrPlayerPart.IsNowJumping)
            {
                cameraFollow.IsNeedToMove = true;
                m_tapState = TapState.Start;
                m_playerController.CurrPlayerPart.Avatar.PrepareToJump();
            }
            else
            {
                m_playerController.CurrPlayerPart.JumpWasPressed = true;
            }
        }

        public void TapEnd()
        {
            m_interfaceManager.DeactivateIndicator();
            m_playerController.CurrPlayerPart.JumpWasPressed = false;
            // Jumps only with a positive charge and a grounded part, aiming at GameManager's
            // distance for that part's position.
            if (m_currJumpHeight > 0 && !m_playerController.CurrPlayerPart.IsNowJumping)
            {
                AudioManager.Instance.PlaySound(m_playerController.CurrPlayerPart.Avatar.GetSound());
                m_playerController.CurrPlayerPart.Jump(m_currJumpHeight, m_gameManager.GetDistanceToPlayer(m_playerController.CurrPlayerPart.PlayerPosition), verticalSpeed, horizontalSpeed);
               
                // After each jump, control passes to the other player part.
                m_playerController.ChangePlayerPart();
                
            }
            // Always ends the tap, so the next Execute clears any charge that is left.
            m_tapState = TapState.End;
        }
    }
}
