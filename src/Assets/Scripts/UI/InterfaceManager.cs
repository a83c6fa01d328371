/*
 * Central UI hub reached through the static Instance set in Awake. It switches between the main
 * menu, the in-game interface, the store and the results panels, shows score and coin counts, and
 * forwards height indicator calls. At death it fills the results panel from the saved MaxScore
 * before storing a new best, so the panel can still tell that a record was set. It also reports
 * scores to the Play Games leaderboard, sends custom analytics events for the rate, share and
 * leaderboard buttons, and shares a screenshot with the best score through NativeShare.
 */
using Assets.Scripts.Objects.Players;
using Assets.Scripts.UI.ScorePanel;
using Assets.Scripts.UI.ScorePanel.Buttons;
using Assets.Scripts.UI.Store;
using Assets.Scripts.Utils.Patterns;
using Assets.Scripts.Utils.SaveSystem;
using GooglePlayGames;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    public sealed class InterfaceManager : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake with no check for duplicates, so the last InterfaceManager to wake is
        /// the one reached.
        /// </summary>
        public static InterfaceManager Instance { get; private set; }
        public string LeaderBoardID => LEADERBOARDID;
        [Header("Links")]
        [SerializeField] private GameObject _rateUsPopup;
        [SerializeField] private HeightIndicatorController heightIndicator;
        [SerializeField] private Text scoreText;
        [SerializeField] private Text coinsText;
        [SerializeField] private GameObject coinsPanel;
        [SerializeField] private GameObject scorePanel;
        [SerializeField] private GameObject mainMenu;
        [SerializeField] private GameObject playerInterface;
        [SerializeField] private GameObject helpTextInfo;
        [SerializeField] private GameObject mainCamera;

        [SerializeField] private StoreController storeController;
        [SerializeField] private ResultsPanelController scorePanelController;
        [SerializeField] private LootboxPanelController lootboxPanelController;
        [SerializeField] private AwardPanelController awardPanelController;
        [SerializeField] private NativeShare nativeShare;

        [SerializeField] private Text currentCrystals;

        private static string LEADERBOARDID = "YOUR_LEADERBOARD_ID";

        private void Awake()
        {
            Instance = this;

            // Reads the saved coin total with a default of 0, so a fresh install shows 0.
            coinsText.text = SaveHandler.Instance.GetInt("Coins", 0).ToString();
        }
        public void Initialize(AvatarsManager avatarsManager)
        {
            storeController.Initialize();
        }
        public void ActivateDeathPanel(int currScore, int currCoins)
        {
            playerInterface.SetActive(false);
            scorePanel.SetActive(false);
            
            // Read before the save below, so Initilize compares against the previous best; saving
            // first would make a new record look equal to the best.
            int maxScore = SaveHandler.Instance.GetInt("MaxScore");
            scorePanelController.gameObject.SetActive(true);
            scorePanelController.Initilize(currScore, maxScore, currCoins);

            // Unity writes the capture at the end of the frame, so it includes the results panel
            // activated above.
            ScreenCapture.CaptureScreenshot("Screenshot");
            

            if (currScore > maxScore)
            {
                SaveHandler.Instance.SetInt("MaxScore", currScore);
            }
            // The label shows GameManager's current Coins; currCoins only decides whether the
            // label appears.
            if (currCoins > 0)
            {
                currentCrystals.gameObject.SetActive(true);
                currentCrystals.text = "+" + GameManager.Instance.Coins;
            }
        }
        public void UpdateScore(float score)
        {
            scoreText.text = score.ToString();    
            // The score is truncated to a whole number for the leaderboard, and the callback only
            // logs whether reporting succeeded.
            PlayGamesPlatform.Instance.ReportScore((long)score, "YOUR_SCORE_LEADERBOARD_ID", (bool success) => {
                if(success)
                {
                    Debug.Log("Score reported");
                }
                else
                {
                    Debug.Log("Failed to report score");
                }
            });     
        }
        public void ActivateRateUs(bool activate)
        {
            // Each call, whether it shows or hides the popup, adds one to the saved RateUS
            // counter.
            SaveHandler.Instance.SetInt("RateUS", SaveHandler.Instance.GetInt("RateUS") + 1);
            _rateUsPopup.SetActive(activate);
        }
        public void ActivatePlayerInterface()
        {
            playerInterface.SetActive(true);
        }
        public void UpdateCoinsAmountOnDeathPanel(int coins)
        {
            // Ignores its coins argument and shows GameManager's current Coins, then has the
            // results panel re-check which buttons to offer.
            if (GameManager.Instance.Coins > 0)
            {
                currentCrystals.gameObject.SetActive(true);
                currentCrystals.text = "+" + GameManager.Instance.Coins;
                currentCrystals.color = new Color(236f / 255f, 213f / 255f, 57f / 255f);
            }

            scorePanelController.UpdateState();
        }
        public void ChangeIndicatorHeight(float heightInPercents)
        {
            heightIndicator.SetHeight(heightInPercents);
        }
        public void ActivateIndicator(Vector3 position)
        {
            heightIndicator.Activate(position);
        }
        public void DeactivateIndicator()
        {
            heightIndicator.Deactivate();
        }
        public void UpdateCoinsAmount(int coins)
        {          
            coinsText.text = coins.ToString();
        }
        public void ActivateStore()
        {
            // Hides the main menu and hands the camera object to the store; DeactivateStore
            // reverses both steps.
            mainMenu.SetActive(false);
            storeController.Activate(mainCamera);
        }
        public void DeactivateStore()
        {
            mainMenu.SetActive(true);
            storeController.Deactivate();
        }
        public void DeactivateHelp()
        {
            helpTextInfo.SetActive(false);
        }
        public void DeactivateLootboxPanel()
        {
            // Returns to the results panel after the loot box screen and refreshes its buttons, so
            // OpenRandomBoxButton re-checks coins and available avatars.
            scorePanelController.gameObject.SetActive(true);
            scorePanelController.UpdateState();
            
            lootboxPanelController.Disable();
            lootboxPanelController.gameObject.SetActive(false);
        }
        public void DeactivateAwardPanel()
        {
            Debug.Log("awardPanelController UpdateState");
            awardPanelController.Disable();
            scorePanelController.gameObject.SetActive(true);
            scorePanelController.UpdateState();
        }
        public void RateUs()
        {
            var customParameters = new Dictionary<string, object>();
            AnalyticsEvent.Custom("RateGame_Button_Clicked", customParameters);
            // Opens the app's own store page through the market: scheme, built from the
            // application identifier.
            Application.OpenURL("market://details?id=" + Application.identifier);          
        }
        public void ShareResult()
        {
            var customParameters = new Dictionary<string, object>();
            AnalyticsEvent.Custom("Share_Button_Clicked", customParameters);
            // Runs as a coroutine because sharing has to wait for the screenshot file to be
            // written.
            StartCoroutine(TakeScreenshot());
        }
        public void ShowLeaderboard()
        {
            var customParameters = new Dictionary<string, object>();
            AnalyticsEvent.Custom("Leaderboard_Screen_Opened ", customParameters);
            Social.ShowLeaderboardUI();
        }
    
        /// <summary>
        /// Relies on a relative capture name being saved under persistentDataPath, as Unity does on
        /// mobile. The one-second wait gives the write time to finish before the file is read and
        /// shared. The share text uses the saved MaxScore rather than the last run's score.
        /// </summary>
        public IEnumerator TakeScreenshot()
        {
            var imageName = "Screenshot.png";
            ScreenCapture.CaptureScreenshot(imageName);
            yield return new WaitForSeconds(1);
            byte[] bytes = File.ReadAllBytes(Application.persistentDataPath + "/" + imageName);

            Texture2D texture = new Texture2D(Screen.width, Screen.height); 
            texture.LoadImage(bytes);
            Destroy(texture);
            int score = SaveHandler.Instance.GetInt("MaxScore");
            string path = Application.persistentDataPath + "/Screenshot.png";
            
            nativeShare.SetTitle("Jump");
            nativeShare.SetText(score + " мой новый рекорд в игре #JumpJunp");
            // Clearing the list first stops earlier shares from attaching old screenshots again.
            nativeShare.files.Clear();
            nativeShare.AddFile(path);
            nativeShare.Share();
        }       


        /// <summary>
        /// Returns null when the file is missing; otherwise it returns a 2x2 texture that LoadImage
        /// resizes to the decoded image.
        /// </summary>
        public static Texture2D LoadPNG(string filePath)
        {
            Texture2D tex = null;
            byte[] fileData;

            if (File.Exists(filePath))
            {
                Debug.Log("YES");
                fileData = File.ReadAllBytes(filePath);
                tex = new Texture2D(2, 2);
                tex.LoadImage(fileData); 
            }
            else
            {
                Debug.Log("NO");
            }
            return tex;
        }
    }
}
