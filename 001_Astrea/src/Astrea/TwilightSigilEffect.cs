/*
 * An effect placed on units that purifies them according to a number of converted dice. Activate
 * walks every current active unit and reads its stacks of this effect. Each unit with stacks is
 * purified once per converted die, by its stack count.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "TwilightSigilEffect", menuName = "Data/Battle/Effects/Moonie/TwilightSigil Effect")]

    public class TwilightSigilEffect : Effect
    {
        [Header("Action Specifics")]
        [SerializeField] private CurrentActiveUnits currentActiveUnits;

        protected override string GetEffectDescriptionWithAmount(int amount, GameObject effectOwner)
        {
            // The amount fills the owner-receives phrase, which then fills the localized
            // description's single slot.
            string localizedEffectOwnerReceiveFormatted = localizationManager.GetLocalizedEffectOwnerReceiveFormatted(true, amount);
            return Smart.Format(GetLocalizedDescription(), localizedEffectOwnerReceiveFormatted);
        }

        public void Activate(int diceConvertedAmount)
        {
            List<GameObject> unitTargets = currentActiveUnits.GetCurrentActiveUnits();
            for (int t = 0; t < unitTargets.Count; t++)
            {
                // Reads with feedback for every unit, including those with no stacks. Example: 3
                // stacks and diceConvertedAmount 2 give two purifies of 3 each.
                int effectAmountOnTarget = unitTargets[t].GetComponent<UnitEffects>().IsEffectActiveGetAmount(this, true);
                if (effectAmountOnTarget > 0)
                {
                    CorruptionStats targetCorruptionStats = unitTargets[t].GetComponent<CorruptionStats>();

                    // Zero converted dice means no purify, and units without stacks are skipped
                    // entirely.
                    for (int d = 0; d < diceConvertedAmount; d++)
                    {
                        targetCorruptionStats.Purify(effectAmountOnTarget, null, CorruptionPurifyModifierEnum.NONE, false);
                    }
                }
            }
        }
    }
}
