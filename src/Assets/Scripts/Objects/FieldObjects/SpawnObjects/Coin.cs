/*
 * Base for pickups: a collider whose object has a PlayerPart entering this trigger calls the
 * subclass's EarnCoin.
 */
using Assets.Scripts.Objects.Players;
using UnityEngine;

namespace Assets.Scripts.Objects.FieldObjects.SpawnObjects
{
    public abstract class Coin : MonoBehaviour
    {
        protected abstract void EarnCoin();

        private void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.GetComponent<PlayerPart>())
            {
                EarnCoin();
            }
        }
    }
}
