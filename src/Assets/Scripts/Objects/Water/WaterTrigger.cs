/*
 * Empty marker component that DrownTrigger looks for on colliding objects to detect water.
 */
using UnityEngine;

namespace Assets.Scripts.Objects.Water {
    public class WaterTrigger : MonoBehaviour
    {
    }
}
