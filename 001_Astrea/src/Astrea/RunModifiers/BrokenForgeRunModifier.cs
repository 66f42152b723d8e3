/*
 * When initialized, hands its serialized star shards clearing reward to RunModifiersManager; it
 * has no other behaviour of its own.
 */
using UnityEngine;

namespace Astrea.RunModifiers
{
    [CreateAssetMenu(fileName = "BrokenForgeRunModifier", menuName = "Data/RunModifiers/BrokenForgeRunModifier", order = 0)]
    public class BrokenForgeRunModifier : RunModifier
    {
        [Header("Specifics")]
        [SerializeField] private ClearingReward starShardsClearingReward;

        public override void Initialize()
        {
            ReferenceSingleton<RunModifiersManager>.Instance.BrokenForgeRunModifierClearingReward = starShardsClearingReward;
        }
    }
}
