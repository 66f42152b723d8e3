/*
 * Supplies preview numbers for multiplier purify/corrupt actions by asking the action for both
 * values: the purify amount computed from the final modified amount, and the purify counter.
 */
using Astrea.BattleActions;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "PurifyCorruptWithMultiplierPreviewDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/PreviewDescription/Any/PurifyCorruptWithMultiplierPreviewDescription", order = 0)]
    public class PurifyCorruptWithMultiplierPreviewDescription : PreviewDescription
    {
        public override int GetPreviewAmount(string amountModified, BattleAction battleAction)
        {
            PurifyCorruptWithMultiplierActions purifyCorruptWithMultiplierActions = battleAction as PurifyCorruptWithMultiplierActions;
            int finalAmountWithoutEquation = GetFinalAmountWithoutEquation(amountModified);
            // The action computes the preview total from the integer that
            // GetFinalAmountWithoutEquation derives.
            return purifyCorruptWithMultiplierActions.PurifyAmount(finalAmountWithoutEquation, true);
        }

        public override int GetTimesPreviewAmount(string amountModified, BattleAction battleAction)
        {
            // The times value comes only from the action and ignores amountModified.
            return (battleAction as PurifyCorruptWithMultiplierActions).PurifyCounter(true);
        }
    }
}
