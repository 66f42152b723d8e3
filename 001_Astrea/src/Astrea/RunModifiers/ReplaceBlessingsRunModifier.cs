/*
 * Sends the serialized omen tier to the shared manager on Initialize; other code uses it to
 * replace blessings.
 */
using UnityEngine;

namespace Astrea.RunModifiers
{
    [CreateAssetMenu(fileName = "ReplaceBlessingsRunModifier", menuName = "Data/RunModifiers/ReplaceBlessingsRunModifier", order = 0)]
    public class ReplaceBlessingsRunModifier : RunModifier
    {
        [SerializeField] OmenTier omenTier;
        public override void Initialize()
        {
            ReferenceSingleton<RunModifiersManager>.Instance.ReplaceBlessingsRunModifierOmenTier = omenTier;
        }
    }
}
