using UnityEngine;

namespace Assets.Scripts.Utils.InputSystem
{
    /// <summary>
    /// A source of swipes: DetectInput once a frame, then the direction and length of the last move.
    /// </summary>
    public interface IInputSystem
    {
        Vector2 CurrDirection { get; }

        float LastVectorLength { get; }

        void DetectInput();
    }
}
