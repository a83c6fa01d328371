/*
 * Empty marker component that has no behaviour of its own.
 */
using UnityEngine;

namespace Assets.Scripts.Objects.FieldObjects.Blocks
{
    public class DeathTrigger : MonoBehaviour
    {

    }
}
