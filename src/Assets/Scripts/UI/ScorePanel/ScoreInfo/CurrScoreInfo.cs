/*
 * Activates itself and shows the run's score next to the stored best; the results panel uses it
 * when the run did not beat the record.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ScorePanel.ScoreInfo
{
    public sealed class CurrScoreInfo : MonoBehaviour
    {
        [SerializeField] private Text currScoreText;
        [SerializeField] private Text bestScoreText;

        public void Initilize(int currScore, int bestScore)
        {
            gameObject.SetActive(true);

            currScoreText.text = currScore.ToString();
            bestScoreText.text = bestScore.ToString();
        }
    }
}
