/*
 * Calls Initialize on the linked BlockController with the inspector height every frame, so an
 * edited height resizes the block at once.
 */
using UnityEngine;

namespace Assets.Scripts.Objects.FieldObjects.Blocks
{
    public sealed class TempBlockController : MonoBehaviour
    {
        [SerializeField] 
        private BlockController blockController;
        
        [SerializeField] 
        private float height;

        private void Update()
        {
            
            blockController.Initialize(height);
           
        }
    }
}
