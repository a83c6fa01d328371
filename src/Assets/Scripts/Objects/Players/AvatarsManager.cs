/*
 * Loads saved avatar-pair data from the "Avatars" JSON key and creates every configured prefab
 * pair as an inactive child of player parts 0 and 1. It then builds a name lookup that attaches
 * the loaded data to matching pairs and records which pair indices are not yet bought. Initilize
 * must run once before any getter is used, and it needs PlayerController.PlayerParts to hold at
 * least two parts. SaveChanges writes the loaded list back under the same key.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Objects.Players.Avatars;
using Assets.Scripts.Utils.JSON;
using UnityEngine;

namespace Assets.Scripts.Objects.Players
{
    public sealed class AvatarsManager : MonoBehaviour
    {
        /// <summary>
        /// Indices into playerAvatarPairs of pairs whose data is not marked as bought, filled once
        /// by GenerateDictionary.
        /// </summary>
        private List<int> availableAvatarPairs = new List<int>();
        List<AvatarsPairData> m_avatarsData = new List<AvatarsPairData>();
        /// <summary>
        /// Keyed by AvatarsPair.Name; used only to attach loaded data to the configured pairs.
        /// </summary>
        private Dictionary<string, AvatarsPair> m_avatarsInfo = new Dictionary<string, AvatarsPair>();

        [Header("Links")] 
        [SerializeField] 
        private PlayerController playerController;

        [Header("Prefabs")]
        [SerializeField]
        private List<AvatarsPair> playerAvatarPairs;

        public List<AvatarsPair> AvatarsPair => playerAvatarPairs;
        public List<int> AvailableAvatarPairs => availableAvatarPairs;

        public void Initilize()
        {
            // Loaded before the pairs are built so GenerateDictionary can match entries by name.
            m_avatarsData = JSONManager.LoadObjectsData<AvatarsPairData>("Avatars");
            for (int i = 0; i < playerAvatarPairs.Count; i++)
            {
                LoadAvatarsPair(playerAvatarPairs[i]);
            }
            GenerateDictionary();
        }

        private void GenerateDictionary()
        {
            foreach (AvatarsPair currAvatars in playerAvatarPairs)
            {
                // Dictionary.Add throws on a repeated key, so two pairs sharing a Name, or a
                // second Initilize call, raise an exception here.
                m_avatarsInfo.Add(currAvatars.Name, currAvatars);
            }

            // Loaded entries whose name matches no configured pair are skipped here but remain in
            // m_avatarsData, so SaveChanges writes them back.
            foreach (AvatarsPairData currAvatars in m_avatarsData)
            {
                if (m_avatarsInfo.ContainsKey(currAvatars.name))
                {
                    Debug.Log(currAvatars.name);
                    m_avatarsInfo[currAvatars.name].Data = currAvatars;
                }
            }

            // The index i is the same index later accepted by GetAvatarsPairByIndex.
            for (int i = 0; i < playerAvatarPairs.Count; i++)
            {
                if (!playerAvatarPairs[i].Data.isAlreadyBought)
                {
                    availableAvatarPairs.Add(i);
                }
            }
        }

        private void LoadAvatarsPair(AvatarsPair currAvatars)
        {
            // Index 0 parents the first avatar under player part 0, and index 1 parents the second
            // under part 1.
            currAvatars.AvatarFirst = CreateAvatar(0, currAvatars.First);
            currAvatars.AvatarSecond = CreateAvatar(1, currAvatars.Second);
        }

        private IPlayerAvatar CreateAvatar(int index, GameObject prefab)
        {
            // Created inactive, so nothing shows until PlayerController.LoadAvatars activates one
            // pair.
            var player = Instantiate(prefab, playerController.PlayerParts[index].gameObject.transform);
            player.SetActive(false);
            return player.GetComponent<IPlayerAvatar>();
        }

        public AvatarsPair GetAvatarsPairByIndex(int index)
        {
            // Valid indices run from 0 to Count - 1; anything else throws instead of returning
            // null.
            if (index < 0 || index >= playerAvatarPairs.Count)
            {
                throw new Exception("Pair Index Out Of Range!");
            }

            return playerAvatarPairs[index];
        }

        public AvatarsPairData GetAvatarsPairDataByIndex(int index)
        {
            return GetAvatarsPairByIndex(index).Data;
        }

        /// <summary>
        /// Writes the whole list as loaded, using the same key Initilize reads.
        /// </summary>
        public void SaveChanges()
        {
            JSONManager.SaveObjectsData("Avatars", m_avatarsData);
        }
    }
}
