/*
 * Drives the rate-us popup. Picking a rating lights that many stars; a rating above three swaps
 * the stars for a rate button, while three or fewer closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ScorePanel
{
    public sealed class RateUsController : MonoBehaviour
    {
        [Header("Links")]
        [SerializeField] private GameObject starsGroup;
        [SerializeField] private GameObject[] stars;
        [SerializeField] private GameObject rateUsButton;
        [SerializeField] private Text popupInfo;

        public void SetStars(int starsCount)
        {
            // starsCount must not exceed the length of the stars array, and stars are only turned
            // on here, never off.
            for(int i = 0; i < starsCount; i++)
            {
                stars[i].SetActive(true);
            }
            if (starsCount > 3)
            {
                starsGroup.SetActive(false);
                rateUsButton.SetActive(true);
                popupInfo.text = "Leave a comment!";
            }
            else
            {
                InterfaceManager.Instance.ActivateRateUs(false);
            }
        }
        public void RateUs()
        {
            InterfaceManager.Instance.RateUs();
            InterfaceManager.Instance.ActivateRateUs(false);
        }
    }
}
