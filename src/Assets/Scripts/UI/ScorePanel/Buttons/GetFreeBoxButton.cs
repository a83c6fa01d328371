/*
 * Shows the free loot box button once the BoxTime cooldown has run out. Opening it restarts the
 * cooldown, opens the loot screen and plays a sound.
 */
using Assets.Scripts.Utils.Patterns;
using Assets.Scripts.Utils.TimeSystem;
using UnityEngine;

namespace Assets.Scripts.UI.ScorePanel.Buttons
{
    public sealed class GetFreeBoxButton : PanelButton
    {
        private const string BoxTimerKey = "BoxTime";

        /// <summary>
        /// Set true only when the button is shown, so ButtonsController skips its random extra
        /// button while a free box is on offer.
        /// </summary>
        public bool IsAlreadyActiveted { get; private set; }

        [SerializeField] private float waitTimeInSeconds;
        [SerializeField] private GameObject lootScreen;

        public override void Initialize()
        {
            if (Singleton<TimeSystem>.Instance.TimeLeft(BoxTimerKey) <= 0)
            {
                IsAlreadyActiveted = true;
                gameObject.SetActive(true);
            }
        }

        public void OpenBox()
        {
            Singleton<TimeSystem>.Instance.TimeSet(BoxTimerKey, waitTimeInSeconds);              
            lootScreen.SetActive(true);

            IsAlreadyActiveted = false;
            gameObject.SetActive(false);
            AudioManager.Instance.PlayCoinOpenSound();
        }
    }

}
