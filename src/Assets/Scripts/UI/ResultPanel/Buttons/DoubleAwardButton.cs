/*
 * Results panel button shown by ButtonsController. It asks GameManager to double the run's coins
 * and then hides itself, so it can be used once per showing.
 */
using Assets.Scripts.UI.ScorePanel.Buttons;
using Assets.Scripts.Utils.Patterns;
using UnityEngine;

namespace Assets.Scripts.UI.ResultPanel.Buttons
{
    public class DoubleAwardButton : PanelButton
    {
        public override void Initialize()
        {
            gameObject.SetActive(true);
        }
        public void DoubleAward()
        {
            Singleton<GameManager>.Instance.DoubleCoins();
            gameObject.SetActive(false);
        }
    }
}
