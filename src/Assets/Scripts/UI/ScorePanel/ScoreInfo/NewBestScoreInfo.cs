/*
 * Activates itself and shows the new record; the results panel uses it only when the run beats the
 * stored best.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ScorePanel.ScoreInfo
{
    public sealed class NewBestScoreInfo : MonoBehaviour
    {
        [SerializeField] private Text bestScoreText;
        public void Initilize(int bestScore)
        {
            gameObject.SetActive(true);
            bestScoreText.text = bestScore.ToString();
        }
    }
}
