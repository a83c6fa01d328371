/*
 * Copies one ScrollElementData into a row's name text, score text and image; it keeps no reference
 * to the data, so later changes to it are not shown.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ScrollPanel
{
    public sealed class ScrollPanelElement : MonoBehaviour
    {
        [SerializeField] private Text scoreText;
        [SerializeField] private Image playerImage;
        [SerializeField] private Text playerNameText;

        public void Initialize(ScrollElementData data)
        {
            playerNameText.text = data.playerName;
            scoreText.text = data.playerScore.ToString();
            playerImage.sprite = data.playerSprite;
        }
    }
}
