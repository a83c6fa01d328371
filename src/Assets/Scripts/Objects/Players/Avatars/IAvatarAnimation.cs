namespace Assets.Scripts.Objects.Players.Avatars
{
    /// <summary>
    /// An avatar shown in the store, whose animator is switched on for the slot in view.
    /// </summary>
    public interface IAvatarAnimation
    {
        void ActivateAnimator();

        void DeactivateAnimator();
    }
}
