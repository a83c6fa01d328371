/*
 * Top part of a block. It is sized by Y scale without the bottom-path offset and can hold one
 * reused coin below it. Each Initialize hides the old coin, resizes the block and then rolls
 * whether the coin shows again. Only one Coin is ever instantiated per controller; later spawns
 * move it and reactivate it.
 */
using Assets.Scripts.Objects.FieldObjects.SpawnObjects;
using UnityEngine;

namespace Assets.Scripts.Objects.FieldObjects.Blocks
{
    public sealed class TopBlockController : BlockController
    {
        [Header("Prefabs")]
        [SerializeField] 
        private GameObject coinPrefab;
        
        [Header("Links")]
        [SerializeField] 
        private Transform parent;
        
        [Header("Values")]
        [SerializeField] 
        private int spawnRange;
        
        [SerializeField] 
        private int spawnChance;
        
        [SerializeField] 
        private float offsetDistance;

        private Coin _coin;

        public override void Initialize(float height)
        {
            // Hides any earlier coin and resets the scale to zero before the new size is applied.
            ClearBlock();
            BlockHeight = height;
            ChangeSize(height);
            // With integers, spawnRange 10 and spawnChance 3 give values 0 to 9, so 3 of 10 rolls
            // spawn a coin.
            if (Random.Range(0, spawnRange) < spawnChance)
            {
                SpawnNewCoin();
            }
        }

        private void ClearBlock()
        {
            if (_coin != null)
            {
                _coin.gameObject.SetActive(false);
            }
            
            ChangeSize(0);
        }

        private void SpawnNewCoin()
        {
            var thisBlockPosition = this.transform.position;
            // The coin hangs offsetDistance below the block's pivot.
            var position = new Vector3(thisBlockPosition.x, thisBlockPosition.y - offsetDistance,
                thisBlockPosition.z);
            
            if (_coin != null)
            {
                _coin.gameObject.SetActive(true);
            }
            else
            {
                // Created only on the first spawn, under parent, keeping its world placement.
                _coin = Instantiate(coinPrefab, parent, true).GetComponent<Coin>();
            }

            _coin.transform.position = position;
            // The local scale is reset to the prefab's scale on every spawn.
            _coin.transform.localScale = coinPrefab.transform.localScale;
        }
    }
}
