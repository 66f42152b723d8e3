/*
 * Keeps the base increase-purify-received-by-enemies behaviour and adds a per-target modifier on
 * player purify. A target that BattleHandler does not report as an enemy gets fewerPurifyAmount
 * less. Enemies get the amount unchanged.
 */
using System;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ObsidianShacklesOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/ObsidianShackles Omen Data")]
    public class ObsidianShacklesOmenData : IncreasePurifyReceivedByEnemiesOmenData
    {
        [Header("Obsidian Shackles")]
        [SerializeField] private int fewerPurifyAmount;

        private Func<int, GameObject, int> omenAdditionalPurifyAction;

        public override void Initialize(OmenInstance omenInstance)
        {
            omenAdditionalPurifyAction = (purifyAmount, target) =>
            {
                // Nothing here clamps the result. Purify 1 with fewerPurifyAmount 2 on a non-enemy
                // yields -1.
                return ReferenceSingleton<BattleHandler>.Instance.IsTargetEnemy(target) ? purifyAmount : (purifyAmount - fewerPurifyAmount);
            };
            ReferenceSingleton<PurifyOmensHandler>.Instance.OnPlayerDealPurifyOnTargetModifierOmenActions.Add(omenAdditionalPurifyAction);
            // The base registration runs after this omen's own modifier is added, and OmenRemoved
            // undoes both in the reverse order.
            base.Initialize(omenInstance);
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<PurifyOmensHandler>.Instance.OnPlayerDealPurifyOnTargetModifierOmenActions.Remove(omenAdditionalPurifyAction);
            base.OmenRemoved();
        }
        
        public override string OmenConvertedDescription()
        {
            // The base description serves as the format string, with fewerPurifyAmount as its
            // argument.
            return GetIncreasePurifyReceivedByEnemiesLocalizedString() + "\n" +
                   Smart.Format(base.OmenConvertedDescription(), fewerPurifyAmount);
        }
    }
}
