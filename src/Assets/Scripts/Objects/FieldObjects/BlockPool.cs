/*
 * Pool of Block instances; all of its behaviour comes from RandomPool<Block>.
 */
using Assets.Scripts.Utils.Pools;

namespace Assets.Scripts.Objects.FieldObjects
{
    public sealed class BlockPool : RandomPool<Block>
    {
       
    }
}
