/*
 * Sizes a block by its Y scale and moves its optional collision trigger above it. The base
 * Initialize runs the bottom-block path of ChangeSize, and TopBlockController uses the plain path.
 */
using UnityEngine;

namespace Assets.Scripts.Objects.FieldObjects.Blocks
{
    public class BlockController : MonoBehaviour
    {
        [SerializeField] 
        private BoxCollider blockCollider;
        
        [SerializeField] 
        private CollisionTrigger colTrigger;

        /// <summary>
        /// Fixed Y scale that every bottom-path block gets; the height becomes a position offset
        /// instead.
        /// </summary>
        private float _maxSize = 6f;
        /// <summary>
        /// Subtracted from bottom heights and added above the trigger.
        /// </summary>
        private float _grasHeight = 0.1f;
        
        public float BlockHeight { get; set; }
        
        public BoxCollider BlockCollider => blockCollider;

        public virtual void Initialize(float height)
        {
            // Collapses to zero scale first, so a pooled block doesn't keep its old size.
            ChangeSize(0);
            BlockHeight = height;
            ChangeSize(height, true);
        }
        
        protected void ChangeSize(float scale, bool isBottom = false)
        {
            var localScale = transform.localScale;
            float diff = 0;
            // For a bottom block of height 4, scale becomes 3.9, diff becomes 3.9 - 6 = -2.1 and
            // local y becomes -2.1.
            if (isBottom)
                scale -= _grasHeight;
            
            if (!isBottom)
            {
                transform.localScale = new Vector3(localScale.x, scale, localScale.z);
            }
            else
            {
                transform.localScale = new Vector3(localScale.x, _maxSize, localScale.z);
                diff = scale - _maxSize;
                transform.localPosition = new Vector3(0, diff, 0);
            }

            // On the plain path diff is 0, so the trigger sits scale + 0.1 above the pivot. In the
            // bottom example it lands at y + 3.9 + 2.1 + 0.1.
            if (colTrigger != null)
                colTrigger.transform.position = new Vector3(transform.position.x, transform.position.y + scale - diff + _grasHeight,
            transform.position.z);
        }
    }
}
