using Assets.Scripts.Utils.SoundSystem;

namespace Assets.Scripts.Objects.Players
{
    /// <summary>
    /// The model on a player part: shown or hidden, and posed through the stages of a jump.
    /// </summary>
    public interface IPlayerAvatar
    {
        void Activate();

        void Deactivate();

        void PrepareToJump();

        void JumpProgress(float progress);

        void JumpEnd();

        void Dead();

        SoundInfo GetSound();
    }
}
