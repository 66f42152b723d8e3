/*
 * Describes a fixed relief gain repeated as many times as the stripped final amount.
 */
using Astrea.BattleActions;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "PoisonCrazyCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/PoisonCrazyCustomDescription", order = 0)]
    public class SunnyFlaresCustomDescription : CustomBattleActionDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            SunnyFlaresAction sunnyFlaresAction = battleAction as SunnyFlaresAction;

            // The relief part always shows FixedRelief, trimmed by RemoveLast before the
            // repetition wording is added; e.g. a final amount of 3 wraps that text as three
            // times.
            string reliefDefaultEffectActionDescription = sunnyFlaresAction.ReliefDefaultEffectAction.GetActionDescription(sunnyFlaresAction.FixedRelief).RemoveLast();
            return localizationManager.GetLocalizedXTimesFormatted(reliefDefaultEffectActionDescription, GetFinalAmountWithoutEquation(amountModified));
        }
    }
}
