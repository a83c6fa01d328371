namespace Assets.Scripts.Utils.SoundSystem.Enums
{
    /// <summary>
    /// SoundSystem keeps a list per value, indexed by the int value, so values run 0..n-1.
    /// </summary>
    public enum SoundType
    {
        Music,
        Effect
    }
}
