/*
 * Coordinates the player's parts and ability components. Awake finds the GameManager, makes part 0
 * current, hands this controller to each part and initializes every Ability under this object;
 * Update then runs each ability's Execute every frame. A part that advances calls MoveOtherPlayers
 * to push the others back. Taps reach OnTouchStart and OnTouchEnd subscribers only while the game
 * has not ended, and ChangePlayerPart cycles which part is current.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Objects.Players.Abilities;
using Assets.Scripts.Objects.Players.Avatars;
using Assets.Scripts.UI.CameraUtils;
using UnityEngine;

namespace Assets.Scripts.Objects.Players
{
    public sealed class PlayerController : MonoBehaviour
    {
        [Header("Links")] 
        [SerializeField] 
        private CameraFollow cameraFollow;

        [SerializeField]
        List<PlayerPart> playerParts = new List<PlayerPart>();

        public List<PlayerPart> PlayerParts => playerParts;
        
        List<Ability> m_abilities= new List<Ability>();
        
        private int m_currPlayerPartIndex;

        private GameManager m_gameManager;

        /// <summary>
        /// Invoked by TapStart and also directly by PlayerPart on landing when JumpWasPressed is
        /// set.
        /// </summary>
        public Action OnTouchStart;
        public Action OnTouchEnd;

        public PlayerPart CurrPlayerPart { get; private set; }

        /// <summary>
        /// Reads the first part's world Y scale, so the list must not be empty.
        /// </summary>
        public float PlayersHeight => playerParts[0].PlayerHeight;

        private void Awake()
        {
            m_gameManager = FindObjectOfType<GameManager>();
            // m_currPlayerPartIndex is still 0 here, so the first listed part starts as current.
            CurrPlayerPart = playerParts[m_currPlayerPartIndex];
            InitilizePlayerParts();
            InitializeAbilities();
        }

        private void InitializeAbilities()
        {
            // GetComponentsInChildren also includes components on this GameObject itself.
            m_abilities= new List<Ability>(gameObject.GetComponentsInChildren<Ability>());
            foreach (var currAbility in m_abilities)
            {
                currAbility.Initilize();
            }
        }

        private void Update()
        {

            foreach (var currAbility in m_abilities)
            {
                currAbility.Execute();
            }
        }

        private void InitilizePlayerParts()
        {
            foreach (var currPart in playerParts)
            {
                currPart.Initilize(this);
            }
        }

        /// <summary>
        /// speed is in units per second and is scaled by the frame time. Translate works in each
        /// part's local space, shifting every part except the caller backward on X.
        /// </summary>
        public void MoveOtherPlayers(PlayerPart currPlayerPart, float speed)
        {
            foreach (var otherPlayer in playerParts)
            {
                if (otherPlayer != currPlayerPart)
                    otherPlayer.transform.Translate(speed * -1f * Time.deltaTime, 0, 0);
            }
        }

        public void LoadAvatars(AvatarsPair currAvatars)
        {
            // Every currently shown avatar is hidden first, so only the new pair remains active.
            playerParts.ForEach(part =>
                {
                    if (part.Avatar != null)
                    {
                        part.Avatar.Deactivate();
                    }
                }
            );

            // Parts 0 and 1 are assumed to exist; the pair's first avatar goes to part 0.
            ActivateAvatar(0, currAvatars.AvatarFirst);
            ActivateAvatar(1, currAvatars.AvatarSecond);
        }

        private void ActivateAvatar(int index, IPlayerAvatar avatar)
        {
            avatar.Activate();
            playerParts[index].Avatar = avatar;
        }

        public void TapStart()
        {
            // Once the game has ended, taps are dropped.
            if (!m_gameManager.IsGameEnd)
                OnTouchStart?.Invoke();
        }

        public void TapEnd()
        {
            if (!m_gameManager.IsGameEnd)
                OnTouchEnd?.Invoke();
        }

        public void ChangePlayerPart()
        {
            // Wraps around: with two parts the index goes 0, 1, 0.
            m_currPlayerPartIndex++;

            if (m_currPlayerPartIndex >= playerParts.Count)
                m_currPlayerPartIndex = 0;

            CurrPlayerPart = playerParts[m_currPlayerPartIndex];
        }
    }
}
