/*
 * Run modifier that registers itself on RunModifiersManager and supplies battle rewards with one
 * extra star blessing reward added.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.RunModifiers
{
    [CreateAssetMenu(fileName = "BlessedPathRunModifier", menuName = "Data/RunModifiers/BlessedPathRunModifier", order = 0)]
    public class BlessedPathRunModifier : RunModifier
    {
        [Header("Specifics")]
        [SerializeField] private OmenReward starBlessingReward;

        public override void Initialize()
        {
            ReferenceSingleton<RunModifiersManager>.Instance.BlessedPathRunModifier = this;
        }

        public Reward[] GetBattleModifiedRewards(Reward[] nonModifiedRewards)
        {
            // Example: two rewards in gives a three-element array that ends with
            // starBlessingReward.
            List<Reward> _result = nonModifiedRewards.DuplicateAsList();
            _result.Add(starBlessingReward);

            return _result.ToArray();
        }
    }
}
