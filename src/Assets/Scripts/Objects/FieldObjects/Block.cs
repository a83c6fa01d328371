/*
 * Block pairs a bottom and a top BlockController into one pooled field segment. FieldManager calls
 * Initialize, then InitBottomBlock to size the bottom from the two previous bottom heights. Once
 * the block two places ahead has its bottom height, FieldManager calls InitTopBlock on this block.
 * GetEndPoint gives the x at which the next block is placed. A hit on the trigger comes back
 * through NeedToCreateBlock and asks FieldManager for one more block.
 */
using Assets.Scripts.Objects.FieldObjects.Blocks;
using Assets.Scripts.Objects.FieldObjects.Managers;
using Assets.Scripts.Utils.Pools;
using UnityEngine;

namespace Assets.Scripts.Objects.FieldObjects
{
    public sealed class Block : MonoBehaviour, IRandomPoolable
    {
        [Header("Links")]
        [SerializeField] 
        private BlockController bottomBlock;
        
        [SerializeField] 
        private BlockController topBlock;
        
        public int Index { get; set; }

        public float TopBlockHeight { get; private set; }

        public float CurrHeight => bottomBlock.BlockHeight;
        
        public FieldManager FieldManager { get; set; }
        
        public void Initialize(FieldManager fieldManager)
        {
            FieldManager = fieldManager;
        }

        public float InitBottomBlock(float prevBlockHeight, float minBlockHeight, float maxJumpHeight)
        {
            // FieldManager passes the bottom height from two blocks back as minBlockHeight. With 0
            // and a spread of 4, the roll falls in [1, 4).
            var bottomBlockHeight = Random.Range(minBlockHeight + 1, minBlockHeight + maxJumpHeight);
            // A roll that is not at least 0.1 above the previous bottom is raised to a full unit
            // above it. For example, prev 3 and roll 2.5 give 4.
            if (bottomBlockHeight < prevBlockHeight+0.1f)
                bottomBlockHeight = prevBlockHeight + 1;
            bottomBlock.Initialize(bottomBlockHeight);
            
            // Returns the height the controller stored, which FieldManager feeds back as prev and
            // prev-prev for later blocks.
            return bottomBlock.BlockHeight;
        }
        
        public void InitTopBlock(float nextBottomBlockHeight, float minDistanceBetweenBlocks)
        {
            // The top block sits the given gap above the next block's bottom height, at this
            // block's x and z.
            var topBlockHeight = nextBottomBlockHeight + minDistanceBetweenBlocks;
            var position = bottomBlock.transform.position;
            TopBlockHeight = topBlockHeight;
            topBlock.transform.position = new Vector3(position.x, topBlockHeight,
                position.z);
            // The integer overload of Random.Range gives a top size from 4 to 7.
            topBlock.Initialize(Random.Range(4, 8));
        }

        public Vector3 GetEndPoint()
        {
            // Adds the bottom collider's width to this block's x, so the next block starts where
            // this one ends.
            return new Vector3(this.gameObject.transform.position.x + bottomBlock.BlockCollider.size.x,
                this.gameObject.transform.position.y, this.gameObject.transform.position.z);
        }

        public void NeedToCreateBlock()
        {
            // Passes false, so FieldManager ignores this request once the game has ended.
            FieldManager.CreateBlock(false);
        }
    }
}
