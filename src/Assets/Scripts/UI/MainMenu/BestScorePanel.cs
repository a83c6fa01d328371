/*
 * Shows the saved MaxScore once in Start; it does not refresh if the best changes while the panel
 * stays alive.
 */
using Assets.Scripts.Utils.SaveSystem;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.MainMenu
{
    public sealed class BestScorePanel : MonoBehaviour
    {
        [SerializeField] private Text bestScoreText;

        public void Start()
        {
            bestScoreText.text = SaveHandler.Instance.GetInt("MaxScore").ToString();
        }
    }
}
