using System.Collections;
using Assets.Scripts.Objects.Players;
using Assets.Scripts.Objects.Players.Avatars;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// Sells a random avatar pair that hasn't been bought yet for a fixed price. On enable it shows
    /// the loot box and the price label. Buy picks and records the avatar, saves it and logs an
    /// analytics event. The ShowAvatar coroutine then launches the avatar's first prefab upward
    /// with a jump animation and finally shows the play button.
    /// </summary>
    public sealed class LootboxPanelController : MonoBehaviour
    {
        [SerializeField] 
        private GameObject lootboxObjects;
       
        [SerializeField] 
        private GameObject buttonPlay;

        [SerializeField] 
        private GameObject buttonBuy;

        [SerializeField] 
        private int avatarPrice = 120;
        
        private AvatarsManager m_avatarsManager;
        
        private GameManager m_gameManager;

        private void OnEnable()
        {
            lootboxObjects.SetActive(true);
            buttonBuy.GetComponentInChildren<Text>().text = "-" + avatarPrice;
            
        }

        public void Disable()
        {
            lootboxObjects.SetActive(false);
        }

        private void Awake()
        {
            m_gameManager = FindObjectOfType<GameManager>();
            m_avatarsManager = FindObjectOfType<AvatarsManager>();
        }

        public void Buy()
        {
            // The integer overload gives a list position from 0 to Count - 1. Random.Range(0, 0)
            // returns 0, so an empty list makes the next line throw.
            int randomIndex = Random.Range(0, m_avatarsManager.AvailableAvatarPairs.Count);
            // The list holds avatar pair indexes; randomIndex is only a position in it.
            int randomAvatar = m_avatarsManager.AvailableAvatarPairs[randomIndex];
            
            AvatarsPairData avatarData = m_avatarsManager.GetAvatarsPairByIndex(randomAvatar).Data;
            // A negative amount deducts the price.
            m_gameManager.IncreseCoins(-avatarPrice);
            
            m_gameManager.LoadSelectedAvatarIndex(randomAvatar);
            avatarData.isAlreadyBought = true;
            // List.Remove takes out the first entry equal to the chosen value, so the pair can't
            // be drawn again.
            m_avatarsManager.AvailableAvatarPairs.Remove(m_avatarsManager.AvailableAvatarPairs[randomIndex]);
            m_avatarsManager.SaveChanges();

            var param = new System.Collections.Generic.Dictionary<string, object> { { "Avatar", randomAvatar } };
            AnalyticsEvent.Custom("Bonus_Characters_Activated", param);
            
            StartCoroutine(ShowAvatar(1f, randomAvatar));
        }

        private IEnumerator ShowAvatar(float time, int randomAvatar)
        {
            
            yield return new WaitForSeconds(1f);
            AudioManager.Instance.PlayCharacterOpenSound();

            // The avatar is instantiated at this fixed point, turned 90 degrees around Y.
            Vector3 startPosition = new Vector3(20.5f, 0.65f, 0);
   
            var bonusAvatar = Instantiate(m_avatarsManager.GetAvatarsPairByIndex(randomAvatar).First,
                startPosition, Quaternion.Euler(0,90,0));
            
            bonusAvatar.GetComponent<PlayerAvatar>().ActivateAnimator();
            bonusAvatar.AddComponent<Rigidbody>();
            // The collider center is raised by 0.65 to match the spawn height.
            bonusAvatar.AddComponent<BoxCollider>().center = new Vector3(0, 0.65f,0);

            bonusAvatar.GetComponent<Rigidbody>().mass = 8;
            // Mass 8 with an upward velocity of 8 throws the avatar up for the reveal.
            bonusAvatar.GetComponent<Rigidbody>().velocity = new Vector3(0, 8f, 0);
            bonusAvatar.GetComponent<PlayerAvatar>().Animator.SetBool("Jump",true);
            Animator currentAnimation = bonusAvatar.GetComponent<PlayerAvatar>().Animator;
            // Restarts the current state at 12% of its length, played at 0.8 speed.
            currentAnimation.Play(currentAnimation.GetCurrentAnimatorStateInfo(0).nameHash, 0, 0.12f);
            currentAnimation.speed = 0.8f;
            // Layer 2 is Unity's built-in Ignore Raycast layer.
            bonusAvatar.layer = 2;
            
            yield return new WaitForSeconds(1f);
            buttonPlay.SetActive(true);
        }
    }
}
