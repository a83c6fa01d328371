/*
 * Concrete player part that uses PlayerPart's behaviour unchanged.
 */
namespace Assets.Scripts.Objects.Players.PlayerParts
{
    public sealed class PlayerPart1 : PlayerPart { }
}
