/*
 * Sets the misc omen handler's forge modifier for safe dice. When the player does not yet hold
 * this blessing, it also converts the dice pool: one copy of each safe-tier die is removed, then
 * the forge-modified version of each is added. OmenRemoved clears the modifier and leaves the pool
 * unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ForgeDiceOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/ForgeDiceOmenData")]
    public class ForgeDiceOmenData : OmenData
    {
        [SerializeField] private DiceRewardForgeModifier diceRewardForgeModifier = default;

        public override void Initialize(OmenInstance omenInstance)
        {
            ReferenceSingleton<MiscOmensHandler>.Instance.ForgeSafeDiceRewardForgeModifier = diceRewardForgeModifier;

            // Converts the pool only while this blessing is not yet recorded for the player, so an
            // owned blessing is not converted again on a later Initialize.
            if (!ReferenceSingleton<AssetsReference>.Instance.PlayerCurrentOmens.PlayerHasBlessing(this))
            {
                List<Dice> allSafeDiceByTier = ReferenceSingleton<AssetsReference>.Instance.DicePool.GetAllDiceFromSpecificTier(ReferenceSingleton<AssetsReference>.Instance.SafeDieTier, true);
                // Every removal is done before any addition.
                for (int i = 0; i < allSafeDiceByTier.Count; i++)
                {
                    ReferenceSingleton<AssetsReference>.Instance.DicePool.DecreaseDiceAmount(allSafeDiceByTier[i], 1, true);
                }
                for (int i = 0; i < allSafeDiceByTier.Count; i++)
                {
                    // The list entry is overwritten with the modified die, so the list ends up
                    // holding the forged versions.
                    allSafeDiceByTier[i] = diceRewardForgeModifier.GetModifiedDice(allSafeDiceByTier[i]);
                    ReferenceSingleton<AssetsReference>.Instance.DicePool.IncreaseDiceAmount(allSafeDiceByTier[i], 1, false, true);
                }
            }
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<MiscOmensHandler>.Instance.ForgeSafeDiceRewardForgeModifier = null;
        }
    }
}
