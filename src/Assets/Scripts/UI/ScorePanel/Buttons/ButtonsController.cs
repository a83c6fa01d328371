/*
 * Chooses which reward buttons the results panel shows. Initialize lets the free-box and paid-box
 * buttons show themselves when their own conditions hold. Only when no free box is on offer does
 * it roll between the double-award and watch-ads buttons, and it falls back to ads when the run
 * earned no coins. UpdateButtonsState re-checks only the paid box.
 */
using Assets.Scripts.Utils.Patterns;
using UnityEngine;

namespace Assets.Scripts.UI.ScorePanel.Buttons
{
    public sealed class ButtonsController : MonoBehaviour
    {
        enum ButtonType
        {
            Ads,
            DoubleAward
        }
        [Header("ButtonsActivateChance")]
        [SerializeField] private int _activateAdsButtonChance = 30;
        [SerializeField] private int _activateDoubleAwardChance = 70;
        [Header("ButtonsLinks")]
        [SerializeField] private GetFreeBoxButton _getFreeBoxButton;
        [SerializeField] private OpenRandomBoxButton _openRandomBoxButton;
        [SerializeField] private WatchAdsButton _watchAdsButton;
        [SerializeField] private Assets.Scripts.UI.ResultPanel.Buttons.DoubleAwardButton _doubleAwardButton;

        public void Initialize(int currCoins)
        {
            _getFreeBoxButton.Initialize();
            _openRandomBoxButton.Initialize();

            if (_getFreeBoxButton.IsAlreadyActiveted == false)
            {
                if (ActivateRandomButton() == ButtonType.DoubleAward && currCoins > 0)
                {
                    _doubleAwardButton.Initialize();                    
                }
                else
                {
                    _watchAdsButton.Initialize();
                }               
            }
        }

        private ButtonType ActivateRandomButton()
        {
            int chanceSummary = _activateDoubleAwardChance + _activateAdsButtonChance;

            // Random.Range with ints excludes the max, so values run from 0 to the sum inclusive.
            // With the defaults of 70 and 30 there are 101 outcomes, and 71 of them pick
            // DoubleAward.
            if (Random.Range(0, chanceSummary + 1) <= _activateDoubleAwardChance)
            {
                return ButtonType.DoubleAward;
            }

            return ButtonType.Ads;
        }

        public void Deactivate()
        {
            _getFreeBoxButton.Deactivate();
            _openRandomBoxButton.Deactivate();
            _watchAdsButton.Deactivate();
            _doubleAwardButton.Deactivate();
        }

        public void UpdateButtonsState()
        {
            _openRandomBoxButton.Initialize();
        }
    }
}
