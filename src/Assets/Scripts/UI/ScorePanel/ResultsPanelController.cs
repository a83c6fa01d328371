/*
 * Fills the results panel. A new record shows only the best-score view, and any other result shows
 * the current-and-best view; then the reward buttons are set up from the run's coins.
 */
using Assets.Scripts.UI.ScorePanel.Buttons;
using Assets.Scripts.UI.ScorePanel.ScoreInfo;
using UnityEngine;

namespace Assets.Scripts.UI.ScorePanel
{
    public sealed class ResultsPanelController : MonoBehaviour
    {
        [Header("Links")]
        [SerializeField] private CurrScoreInfo scorePanel;
        [SerializeField] private NewBestScoreInfo newBestScorePanel;
        [SerializeField] private ButtonsController buttonsController;

        public void Initilize(int currScore, int bestScore, int currCoins)
        {         
            // bestScore must be the best before this run. InterfaceManager reads it before saving,
            // so a tie shows the normal view.
            if (currScore > bestScore)
            {
                newBestScorePanel.Initilize(currScore);
                scorePanel.gameObject.SetActive(false);
            }
            else
            {      
                scorePanel.Initilize(currScore, bestScore);
                newBestScorePanel.gameObject.SetActive(false);
            }    
            buttonsController.Initialize(currCoins);
        }

        public void UpdateState()
        {
            buttonsController.UpdateButtonsState();
        }
    }
}
