/*
 * Meets the end-turn condition only after TriggerAmount activations, counting each one in counter
 * and refreshing the displayed counter until the threshold is reached.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "EndTurnConditionMatchNoDiceBoostOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/EndTurnConditionMatchNoDiceBoostOmenData")]

    public class EndTurnConditionMatchNoDiceBoostOmenData : EndTurnConditionSpecificDiceTierOmenData
    {
        public override void ActivateOmen(GameObject target = null)
        {
            // With TriggerAmount 3, the first two calls raise counter to 1 and 2 and only update
            // the display, and the third reaches 3 and runs the base ActivateOmen, which marks the
            // omen used.
            counter++;
            if (counter == TriggerAmount)
            {
                base.ActivateOmen(target);
                return;
            }
            omenInstance.UpdateOmenCounter();
        }

        public override string OmenConvertedDescription()
        {
            // The template receives TriggerAmount minus one, so an asset with TriggerAmount 3
            // shows 2.
            return endOfTurnForEndTurnConditionOmenData.GetEndOfPlayerTurnLocalizedDescription() + localizationManager.GetLocalizedSpace() + Smart.Format(GetOmenRawLocalizedDescription(), (TriggerAmount - 1), GetOmenConvertedDescriptionBattleAction().LowercaseFirst());
        }
    }
}
