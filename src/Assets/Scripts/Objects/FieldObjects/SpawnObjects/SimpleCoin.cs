/*
 * Coin that adds coinCost to GameManager, hides itself and plays the coin sound. Hiding lets
 * TopBlockController reactivate the same coin later.
 */
using UnityEngine;

namespace Assets.Scripts.Objects.FieldObjects.SpawnObjects
{
    public sealed class SimpleCoin : Coin
    {
        [SerializeField] 
        private int coinCost = 1;

        private GameManager m_gameManager;

        private void Awake()
        {
            m_gameManager = FindObjectOfType<GameManager>();
        }

        protected override void EarnCoin()
        {
            m_gameManager.IncreseCoins(coinCost);
            this.gameObject.SetActive(false);
            AudioManager.Instance.PlayCoinSound();
        }
    }
}
