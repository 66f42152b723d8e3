/*
 * On each player reroll, goes through the rerolled dice and, for each one owned by the enemy,
 * plays feedback and activates the omen against that die's ActionOwner. The player's own dice are
 * skipped. The description puts the raw localized text in front of the inherited description.
 */
using UnityEngine;
using UnityEngine.Localization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "TricksterCrossStaffOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/TricksterCrossStaffOmenData")]
    public class TricksterCrossStaffOmenData : OnRerollOmenData
    {
        protected override System.Action<System.Collections.Generic.List<DiceInstance>> InitializeOmenAction(OmenInstance omenInstance)
        {
            return (diceInstances) =>
            {
                for (int i = 0; i < diceInstances.Count; i++)
                {
                    // Each enemy die gets its own activation, so rerolling three enemy dice
                    // activates the omen three times with three targets.
                    if (diceInstances[i].DiceOwnerEnum == DiceOwnerEnum.ENEMY)
                    {
                        omenInstance.EnqueueOmenFeedbackAndPlay();
                        ActivateOmen(diceInstances[i].ActionOwner);
                    }
                }
            };
        }

        public override string OmenConvertedDescription()
        {
            return GetOmenRawLocalizedDescription() + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + base.OmenConvertedDescription();
        }
    }
}
