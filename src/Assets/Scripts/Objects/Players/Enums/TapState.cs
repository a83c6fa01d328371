namespace Assets.Scripts.Objects.Players.Enums
{
    /// <summary>
    /// Whether a tap is held (Start) or released (End).
    /// </summary>
    public enum TapState
    {
        Start,
        End
    }
}
