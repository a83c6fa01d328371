namespace Assets.Scripts.Utils.Pools
{
    /// <summary>
    /// An object of a RandomPool; Index is the place of its prefab in the pool's list.
    /// </summary>
    public interface IRandomPoolable
    {
        int Index { get; set; }
    }
}
