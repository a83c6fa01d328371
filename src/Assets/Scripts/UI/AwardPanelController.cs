/*
 * Awards a random number of coins each time the panel is enabled. The coroutine shows the award
 * objects and then, after one second, reveals and grants the amount. After 1.5 seconds more it
 * shows the close button. Disable hides every part so the next enable starts from a hidden state.
 */
using System.Collections;
using Assets.Scripts.Utils.Patterns;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    public sealed class AwardPanelController : MonoBehaviour
    {
        [SerializeField]
        private Text coinsGameobject;
        
        [SerializeField] 
        private GameObject awardObjects;

        [SerializeField] 
        private GameObject closeAwardPanel;
        
        [SerializeField] 
        private int currentCoinsAmount;

        private void OnEnable()
        {
            StartCoroutine(CalculateCurrentCoins());
        }

        /// <summary>
        /// Deactivating the GameObject also stops the coroutine; if that happens before the first
        /// wait ends, no coins are granted.
        /// </summary>
        public void Disable()
        {
            coinsGameobject.gameObject.SetActive(false);
            awardObjects.SetActive(false);
            closeAwardPanel.SetActive(false);
            this.gameObject.SetActive(false);
        }
        
        private IEnumerator CalculateCurrentCoins()
        {
            
            // The integer overload gives 25 to 49.
            currentCoinsAmount = Random.Range(25, 50);
            awardObjects.SetActive(true);
            yield return new WaitForSeconds(1f);
            coinsGameobject.gameObject.SetActive(true);
            coinsGameobject.text = currentCoinsAmount.ToString();
            Singleton<GameManager>.Instance.IncreseCoins(currentCoinsAmount);

            yield return new WaitForSeconds(1.5f);
            closeAwardPanel.SetActive(true);
        }
    }
}
