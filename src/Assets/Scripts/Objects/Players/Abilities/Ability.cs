/*
 * Base for player abilities, with an Initilize step and an Execute step.
 */
using UnityEngine;

namespace Assets.Scripts.Objects.Players.Abilities
{
    public abstract class Ability : MonoBehaviour
    {
        public abstract void Initilize();

        public abstract void Execute();
    }
}
