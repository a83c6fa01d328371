/*
 * Shows the paid loot box button when GameManager reports at least _boxCost coins and some avatar
 * pairs are still available. Pressing it opens the loot screen and hides the button.
 */
using Assets.Scripts.Objects.Players;
using Assets.Scripts.Utils.Patterns;
using UnityEngine;

namespace Assets.Scripts.UI.ScorePanel.Buttons
{
    public sealed class OpenRandomBoxButton : PanelButton
    {
        [Header("Parameters")]
        [SerializeField] private int _boxCost = 50;
        [Header("Links")]
        [SerializeField] private GameObject lootScreen;

        private GameManager _gameManager;
        private AvatarsManager _avatarsManager;

        /// <summary>
        /// Both managers are looked up lazily on first use. When the check fails, the button is
        /// left in whatever state it was, not hidden.
        /// </summary>
        public override void Initialize()
        {
            if(_gameManager == null)
            {
                _gameManager = FindObjectOfType<GameManager>();
            }
            if(_avatarsManager == null)
            {
                _avatarsManager = FindObjectOfType<AvatarsManager>();
            }

            if (Singleton<GameManager>.Instance.CoinsAmount >= _boxCost && _avatarsManager.AvailableAvatarPairs.Count > 0)
            {
                gameObject.SetActive(true);
            }
        }
        public void OpenLootScreen()
        {
            lootScreen.SetActive(true);

            gameObject.SetActive(false);
        }
    }
}
