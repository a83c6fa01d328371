/*
 * Latches IsAlreadyDrowned once this object collides with anything carrying a WaterTrigger;
 * PlayerPart checks it every frame to start drowning.
 */
using Assets.Scripts.Objects.Water;
using UnityEngine;

namespace Assets.Scripts.Objects.Players.PlayerParts
{
    public sealed class DrownTrigger : MonoBehaviour
    {
        public bool IsAlreadyDrowned { get; private set; }

        private void OnCollisionEnter(Collision collision)
        {
            if(collision.gameObject.GetComponent<WaterTrigger>() != null)
            {
                IsAlreadyDrowned = true;
            }
        }
    }
}
