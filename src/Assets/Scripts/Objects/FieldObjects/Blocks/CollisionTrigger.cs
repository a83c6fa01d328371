/*
 * Passes any collision with this object to its Block, which then requests a new field block.
 */
using UnityEngine;

namespace Assets.Scripts.Objects.FieldObjects.Blocks
{
    public sealed class CollisionTrigger : MonoBehaviour
    {
        [SerializeField] 
        private Block block;

        private void OnCollisionEnter(Collision other)
        {
            block.NeedToCreateBlock();
        }
    }
}
