/*
 * Effect asset with no behaviour of its own beyond the base Effect.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "FierceSquallEffect", menuName = "Data/Battle/Effects/Austra/FierceSquall Effect")]
    public class FierceSquallEffect : Effect
    {
        
    }
}
