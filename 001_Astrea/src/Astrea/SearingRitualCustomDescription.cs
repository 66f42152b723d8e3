/*
 * Describes a relief gain where X is one plus chanting, then a line gaining chanting. The where-X
 * helper has the same shape as the sands-of-time one but reads the action's relief effect.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "SearingRitualCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Sothis/SearingRitualCustomDescription", order = 0)]
    public class SearingRitualCustomDescription : CustomBattleActionDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            string onePlusChantingText = localizationManager.GetLocalizedOnePlusChanting();
            // Chanting is always described with a fixed 1, and amountModified is never read in
            // this description.
            var chantingDescription = (battleAction as SearingRitualAction).ChantingAction.GetActionDescription(1);
            return GetFormattedDescription(battleAction, onePlusChantingText) + "\n" + chantingDescription;
        }

        protected string GetFormattedDescription(BattleAction battleAction, string secondArgument)
        {
            // The relief effect is described with -1 and trimmed by RemoveLast before
            // GetLocalizedWhereX combines it with X's definition.
            string reliefDefaultEffectActionDescription = (battleAction as SearingRitualAction).ReliefDefaultEffectAction.GetActionDescription(-1).RemoveLast();
            return localizationManager.GetLocalizedWhereX(reliefDefaultEffectActionDescription, false, secondArgument);
        }
    }
}
