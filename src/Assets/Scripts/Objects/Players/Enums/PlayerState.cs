namespace Assets.Scripts.Objects.Players.Enums
{
    /// <summary>
    /// The stages of a jump: up, across, down, and standing.
    /// </summary>
    public enum PlayerState
    {
        Stay,
        MoveVerticalUp,
        MoveHorizontal,
        MoveVerticalDown
    }
}
