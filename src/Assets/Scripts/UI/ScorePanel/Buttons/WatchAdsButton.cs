/*
 * Offers a rewarded ad on the results panel. When the ad reports success, the player gets a random
 * crystal bonus through GameManager; the button hides in either case.
 */
using Assets.Scripts.Utils.Patterns;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

namespace Assets.Scripts.UI.ScorePanel.Buttons
{
    public sealed class WatchAdsButton : PanelButton
    {
        [Header("CristalsRewardAmount")]
        [SerializeField] private int _minAmount = 8;
        [SerializeField] private int _maxAmount = 15;

        public override void Initialize()
        {
            gameObject.SetActive(true);
        }
        public void WatchAds()
        {
            var customParameters = new Dictionary<string, object>();
           
            AnalyticsEvent.Custom("Bonus_Advertising_Activated", customParameters);
            // GetFreeBox is passed as the completion callback and receives whether the reward was
            // earned.
            Singleton<AdMob>.Instance.ShowRewardedWithDelegate(GetFreeBox);
        }
        public void GetFreeBox(bool result)
        {
            if (result == true)
            {
                // The int max is exclusive, hence the +1: the defaults of 8 and 15 give 8 to 15
                // inclusive.
                int amount = Random.Range(_minAmount, _maxAmount + 1);
                var customParameters = new Dictionary<string, object>();
                customParameters.Add("Coins", amount);
                AnalyticsEvent.Custom("Bonus_Free_Activated", customParameters);
                Singleton<GameManager>.Instance.IncreseCoinsOnDeathPanel(amount);
            }
            gameObject.SetActive(false);
        }
    }
}
