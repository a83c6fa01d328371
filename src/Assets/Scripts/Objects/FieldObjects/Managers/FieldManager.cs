/*
 * Builds, scrolls and recycles the chain of Blocks. Initilize fills the pool, places the first
 * block and calls CreateBlock until there are _startBlocksCount blocks. Each CreateBlock appends a
 * pooled block at the last block's end point and sizes its bottom from the two previous bottom
 * heights. It then sets the top of the block two places back from the new bottom height plus the
 * current gap. The gap starts at a large scenery value, then shrinks block by block toward a
 * floor, and the oldest block goes back to the pool once the list is full.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Objects.FieldObjects.Blocks;
using UnityEngine;

namespace Assets.Scripts.Objects.FieldObjects.Managers
{
    public sealed class FieldManager : MonoBehaviour
    {
        private const int NUMBER_OF_BLOCKS = 4;
        
        [Header("Parameters")]
        [SerializeField]
        private int _startBlocksCount;
        
        [SerializeField] 
        private float _decreasmentCoeff;
        
        [SerializeField] 
        private float _scenaryBlocksOffset = 5;
        
        [SerializeField] 
        private int _scenaryBlocksAmount = 5;

        [SerializeField]
        private float _minDistanceCoeff;
        
        [Header("Prefabs")]
        [SerializeField]
        private List<GameObject> _fieldBlockPrefabs;
        
        [Header("Field")]
        [SerializeField] 
        private Transform _fieldLocation;
        
        [SerializeField]
        private BlockPool _fieldPool;
        
        public float MaxBlockHeight { get; set; }
        
        public float MinDistanceBetweenBlocks { get; set; }

        /// <summary>
        /// Blocks in left-to-right order; new ones are added at the end and the oldest are removed
        /// from the front.
        /// </summary>
        private LinkedList<Block> _fieldBlocks = new LinkedList<Block>();
        
        private Block _currBlock;
        
        /// <summary>
        /// Set only as a side effect of the PrevFieldHeight and PrevPrevFieldHeight getters.
        /// </summary>
        private Block _prevBlock;

        private Block _prevPrevBlock;

        private float _minDistance;

        private LinkedListNode<Block> _currNodeBlock;

        private int _scenaryBlockCounter;

        /// <summary>
        /// Counts down once per CreateBlock. While it is positive, the gap shrinks faster but its
        /// floor is 1.5 times higher.
        /// </summary>
        private int _timeUntillMinSize = 50;
        
        private float _scenaryDistanceDecreaseStep;
        
        #region Additional blocks

        [SerializeField] 
        private List<GameObject> _additionalBlocks;
        
        #endregion

        private GameManager _gameManager;
        
        public Vector3 NextFieldPosition
        {
            get
            {
                // Each read advances a cursor; the first read returns the first block and later
                // reads return the following ones.
                _currNodeBlock = _currBlock == null ? _fieldBlocks.First : _currNodeBlock.Next;
                _currBlock = _currNodeBlock.Value;
                return _currBlock.transform.position;
            }
        }
        
        public float PrevFieldHeight
        {
            get
            {
                // Read after AddLast, so Last is the new block and its Previous is the block
                // before it.
                var lastNode = _fieldBlocks.Last;
                lastNode = lastNode?.Previous;
                if (lastNode != null)
                {
                    _prevBlock = lastNode.Value;
                    return _prevBlock.CurrHeight;
                }

                return 0;
            }
        }

        public float PrevPrevFieldHeight
        {
            get
            {
                var lastNode = _fieldBlocks.Last;
                // Steps back twice; with fewer than three blocks it ends at null and returns 0,
                // leaving _prevPrevBlock unchanged.
                for (int i = 0; i < 2; i++)
                {
                    if (lastNode != null) lastNode = lastNode.Previous;
                }

                if (lastNode != null)
                {
                    _prevPrevBlock = lastNode.Value;
                    return _prevPrevBlock.CurrHeight;
                }

                return 0;
            }
        }
        
        public void Initilize()
        {
            _gameManager = FindObjectOfType<GameManager>();
            // MinDistanceBetweenBlocks must be set before this runs. With offset 5, min 2 and
            // amount 5 the step is 0.6, giving scenery gaps 5, 4.4, 3.8, 3.2, 2.6.
            _scenaryDistanceDecreaseStep = (_scenaryBlocksOffset - MinDistanceBetweenBlocks)/_scenaryBlocksAmount;
            // Lowest gap the shrinking may reach, before the early 1.5 factor is applied.
            _minDistance = MinDistanceBetweenBlocks * _minDistanceCoeff;
            
            _fieldPool.GeneratePool(NUMBER_OF_BLOCKS, _fieldBlockPrefabs);
            _fieldBlocks.AddLast(_fieldPool.GetFormPool(_fieldLocation));
                     
            // These getters must run after AddLast, because they find the earlier blocks and set
            // _prevPrevBlock from the new last node.
            var prevPrevHeight = PrevPrevFieldHeight;
            var prevHeight = PrevFieldHeight;

            _fieldBlocks.Last().Initialize(this);
            // For the first block both heights are 0, so its bottom rolls in [1,
            // MaxBlockHeight/1.5).
            var currBottomBlockHeight = _fieldBlocks.Last().InitBottomBlock(prevHeight, prevPrevHeight,MaxBlockHeight/1.5f);
            if (_prevPrevBlock != null)
            {
                _prevPrevBlock.InitTopBlock(currBottomBlockHeight,_scenaryBlockCounter < _scenaryBlocksAmount ? GetScenaryTopBlockHeight() : MinDistanceBetweenBlocks);
            }
            
            // Starts at 1 because one block is already placed.
            for (int i = 1; i < _startBlocksCount; i++)
            {
                CreateBlock(true);
            }
            
        }
        
        public void CreateBlock(bool newBlock = true)
        {
            // Requests from collision triggers pass false and stop after the game ends, while
            // startup calls always proceed.
            if(_gameManager.IsGameEnd && !newBlock)
                return;
            
            // Read before the append, so it is the end of the current last block.
            var position = _fieldBlocks.Last().GetEndPoint();
            _fieldBlocks.AddLast(_fieldPool.GetFormPool(_fieldLocation));
            var prevPrevHeight = PrevPrevFieldHeight;
            var prevHeight = PrevFieldHeight;
            _fieldBlocks.Last().transform.position = position;
            
            _fieldBlocks.Last().Initialize(this);
            var currBottomBlockHeight = _fieldBlocks.Last().InitBottomBlock(prevHeight, prevPrevHeight,MaxBlockHeight/1.5f);
            if (_prevPrevBlock != null)
            {
                // Uses a scenery gap for the first _scenaryBlocksAmount tops and the current
                // shrinking gap after that.
                _prevPrevBlock.InitTopBlock(currBottomBlockHeight,_scenaryBlockCounter < _scenaryBlocksAmount ? GetScenaryTopBlockHeight() : MinDistanceBetweenBlocks);
            }

            var minModificator = 1.5f;
            if (_timeUntillMinSize <= 0)
            {
                minModificator = 1;
            }
            else
            {
                _timeUntillMinSize--;
            }
            
            // The list grows to _startBlocksCount + 5, is trimmed by one and so stays at
            // _startBlocksCount + NUMBER_OF_BLOCKS.
            if (_fieldBlocks.Count > _startBlocksCount + NUMBER_OF_BLOCKS)
            {
                if (MinDistanceBetweenBlocks > _minDistance * minModificator)
                {
                    // While the countdown is positive the cut is 4 times _decreasmentCoeff; 0.01
                    // gives 0.04 per block.
                    MinDistanceBetweenBlocks -= _decreasmentCoeff;
                    if (_timeUntillMinSize > 0)
                    {
                        MinDistanceBetweenBlocks -= _decreasmentCoeff * 3;
                    }
                    
                    // Clamps to the floor so the gap never falls below it.
                    if (MinDistanceBetweenBlocks < _minDistance * minModificator)
                    {
                        MinDistanceBetweenBlocks = _minDistance * minModificator;
                    }
                }
                // Hands the oldest block back under its pool Index before unlinking it.
                _fieldPool.ReturnToPool(_fieldBlocks.First().gameObject, _fieldBlocks.First().Index);
                _fieldBlocks.RemoveFirst();
            }
        }
        
        public void MoveField(float speed, bool moveAll = true)
        {
            // Blocks move left by speed times deltaTime. Scenery blocks move too unless moveAll is
            // false, which is how DistanceField calls it.
            var offset = speed * Time.deltaTime;
            foreach (var block in _fieldBlocks)
            {
                block.transform.Translate(new Vector3(-1 * offset, 0, 0));
            }

            if (moveAll)
            {
                foreach (var block in _additionalBlocks)
                {
                    block.transform.Translate(new Vector3(-1 * offset, 0, 0));
                }
            }
        }

        public void SetField(float offset)
        {
            // A one-time shift to the right, which affects only blocks already in the list.
            foreach (var block in _fieldBlocks)
            {
                block.transform.Translate(new Vector3(offset, 0, 0));
            }
        }

        private float GetScenaryTopBlockHeight()
        {
            // Returns the current scenery gap, then lowers it by one step for the next call.
            var value = _scenaryBlocksOffset;
            _scenaryBlocksOffset -= _scenaryDistanceDecreaseStep;
            _scenaryBlockCounter++;
            return value;
        }
    }
}
