/*
 * Second concrete player part, adding nothing to PlayerPart.
 */
namespace Assets.Scripts.Objects.Players.PlayerParts
{
    public sealed class PlayerPart2 : PlayerPart { }
}
