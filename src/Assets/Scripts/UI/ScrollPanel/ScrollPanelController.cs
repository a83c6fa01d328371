/*
 * Builds a local leaderboard list. It copies the configured rows, adds the player's run and, when
 * better, the player's best, sorts all rows by descending score and instantiates one prefab row
 * per entry under content.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.UI.ScrollPanel
{
    public sealed class ScrollPanelController : MonoBehaviour
    {
        [Header("Prefabs")]
        [SerializeField] private GameObject scrollElementPrefab;
        [Header("Data")]
        [SerializeField] private List<ScrollElementData> srollElementsData = new List<ScrollElementData>();
        [SerializeField] private Sprite playerSprite;
        [SerializeField] private string playerName = "";
        [Header("Links")]
        [SerializeField] private GameObject content;

        private List<ScrollPanelElement> m_srollElements = new List<ScrollPanelElement>();

        public void Initialize(int playerScore, int maxPlayerScore)
        {
            // Working on a copy keeps the serialized list unchanged, so the player rows are never
            // stored into it.
            List<ScrollElementData> elementsDataCopy = new List<ScrollElementData>(srollElementsData);

            // Applies only when the best exceeds this run. A score of 40 with a best of 55 yields
            // a row named with "Max" appended at 55 and a plain row at 40; equal scores yield a
            // single row.
            if (playerScore < maxPlayerScore)
            {
                elementsDataCopy.Add(new ScrollElementData(maxPlayerScore, playerName + "Max", playerSprite));
            }

            elementsDataCopy.Add(new ScrollElementData(playerScore, playerName, playerSprite));
            elementsDataCopy.Sort(new ScrollElementDataComparer());

            for (int i = 0; i < elementsDataCopy.Count; i++)
            {
                var dataElement = Instantiate(scrollElementPrefab, content.transform).GetComponent<ScrollPanelElement>();

                m_srollElements.Add(dataElement);
                m_srollElements[i].Initialize(elementsDataCopy[i]);
            }
        }
    }
}
