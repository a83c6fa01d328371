/*
 * A ScriptableObject asset that carries an animator action ID. The implicit conversion lets the
 * asset be passed where an int is expected, and converting a null reference throws.
 */
using System;
using UnityEngine;

namespace MalbersAnimations
{
    [CreateAssetMenu(menuName = "Malbers Animations/Actions")]
    public class Action : ScriptableObject
    {
        [Tooltip("Value for the transitions IDAction on the Animator in order to Execute the desirable animation clip")]
        public int ID;

        public static implicit operator int(Action reference)
        {
            return reference.ID;
        }
    }
}
