/*
 * Drives the avatar store screen. On Awake it finds the interface, game and avatar managers, fills
 * the scroll platform with the avatar pairs, and refreshes the name, price and buttons whenever
 * the platform reports a new index. The index one past the last pair is the extra locked slot,
 * shown as "COMING SOON". Buying deducts coins, marks the pair bought and saves through the avatar
 * manager; selecting hands the index to the game manager and closes the store. Activate and
 * Deactivate swap the store camera with the caller's camera, and opening, buying and selecting
 * send custom Unity Analytics events.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Objects.Players;
using Assets.Scripts.Objects.Players.Avatars;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Store
{
    public sealed class StoreController : MonoBehaviour
    {
        [Header("Links")]
        [SerializeField] private GameObject forbiddenPanel;
        [SerializeField] private GameObject storePanel;
        [SerializeField] private Text avatarNameText;
        [SerializeField] private Text costOfAvatar;
        [SerializeField] private GameObject buyButton;
        [SerializeField] private GameObject selectAndPlayButton;
        [SerializeField] private GameObject storeCamera;

        [SerializeField] private GameObject secretBackground;
        [SerializeField] private Text currIndexText;
        [SerializeField] private Text maxIndexText;

        [SerializeField] private Animator animator;

        [SerializeField] private StoreScrollPlatform avatarsPlatform;

        /// <summary>
        /// Camera hidden by Activate and restored by Deactivate; Deactivate relies on an earlier
        /// Activate having set it.
        /// </summary>
        private GameObject m_prevCamera;

        private InterfaceManager m_interfaceManager;
        private GameManager m_gameManager;
        private AvatarsManager m_avatarsManager;

        private void Awake()
        {
            m_interfaceManager = FindObjectOfType<InterfaceManager>();
            m_gameManager = FindObjectOfType<GameManager>();
            m_avatarsManager = FindObjectOfType<AvatarsManager>();

            // The platform must be built first, because LoadInfoAboutAvatar reads its CurrIndex.
            avatarsPlatform.Initialize(m_avatarsManager.AvatarsPair, 0);
            // Shows the count of real pairs only; the locked slot is not counted.
            maxIndexText.text = m_avatarsManager.AvatarsPair.Count.ToString();
            // Because the subscription comes after Initialize, the first refresh comes from the
            // explicit call below rather than from the event.
            avatarsPlatform.OnChangeIndex += MoveToNext;
            LoadInfoAboutAvatar();
        }

        private void OnEnable()
        {
            // The opened event carries no parameters.
            var contentAnalyticsType = new Dictionary<string, object>()
            {
               
            };

            UnityEngine.Analytics.AnalyticsEvent.Custom("Characters_Screen_Opened",contentAnalyticsType);
        }

        public void Initialize()
        {
        }

        private void LoadInfoAboutAvatar()
        {
            // All three controls are hidden first, so each branch only turns on what it needs.
            selectAndPlayButton.SetActive(false);
            forbiddenPanel.SetActive(false);
            buyButton.SetActive(false);

            // CurrIndex equal to the pair count is the extra slot that StoreScrollPlatform appends
            // after the real pairs. It has no data, so the method returns before looking one up.
            if (avatarsPlatform.CurrIndex == m_avatarsManager.AvatarsPair.Count)
            {
                secretBackground.SetActive(true);
                avatarNameText.text = "COMING SOON";
                currIndexText.text = "";
                return;
            }

            secretBackground.SetActive(false);
            AvatarsPairData avatarData = m_avatarsManager.GetAvatarsPairByIndex(avatarsPlatform.CurrIndex).Data;
            avatarNameText.text = avatarData.name;
            // A bought pair offers only select-and-play; an unbought one shows its price, the
            // locked panel and the buy button.
            if (avatarData.isAlreadyBought)
            {
                selectAndPlayButton.SetActive(true);
            }
            else
            {
                costOfAvatar.text = avatarData.price.ToString();
                forbiddenPanel.SetActive(true);
                buyButton.SetActive(true);
            }

            // Shown one-based, so index 0 displays as 1.
            currIndexText.text = (avatarsPlatform.CurrIndex + 1).ToString();
        }

        public void MoveToNext(int index)
        {
            // Handler for the platform's OnChangeIndex; the refresh reads the platform's CurrIndex
            // directly.
            LoadInfoAboutAvatar();
        }

        public void Activate(GameObject prevCamera)
        {
            storePanel.SetActive(true);
            m_prevCamera = prevCamera;
            m_prevCamera.SetActive(false);
            storeCamera.SetActive(true);
        }

        public void Deactivate()
        {
            animator.SetBool("NeedToRotateBack", true);
            storePanel.SetActive(false);
            storeCamera.SetActive(false);
            m_prevCamera.SetActive(true);
        }

        public void Buy()
        {
            var contentAnalyticsType = new Dictionary<string, object>()
            {
                {"Character", avatarsPlatform.CurrIndex}
            };
                                                       
            // The purchase event is sent before the coin check, on every press.
            UnityEngine.Analytics.AnalyticsEvent.Custom("Characters_Type_Purchased",contentAnalyticsType);

            AvatarsPairData pairData = m_avatarsManager.GetAvatarsPairByIndex(avatarsPlatform.CurrIndex).Data;
            // Nothing changes when coins are short; for example, 50 coins against a price of 80
            // leaves the state as it was.
            if (m_gameManager.CoinsAmount >= pairData.price)
            {
                // Coins are reduced by passing the negative price.
                m_gameManager.IncreseCoins(-pairData.price);
                // Marks the pair bought, refreshes so the select button replaces the buy button,
                // then saves through the avatar manager.
                pairData.isAlreadyBought = true;
                LoadInfoAboutAvatar();
                m_avatarsManager.SaveChanges();
            }
        }

        public void SelectAvatar()
        {
            var contentAnalyticsType = new Dictionary<string, object>()
            {
                {"Character", avatarsPlatform.CurrIndex}
            };
                                            
            UnityEngine.Analytics.AnalyticsEvent.Custom("Characters_Type_Selected",contentAnalyticsType);

            // Passes the current index to the game manager, then closes the store through the
            // interface manager.
            m_gameManager.LoadSelectedAvatarIndex(avatarsPlatform.CurrIndex);
            m_interfaceManager.DeactivateStore();
        }
    }
}
