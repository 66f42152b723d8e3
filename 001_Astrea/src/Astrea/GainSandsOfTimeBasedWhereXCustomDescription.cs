/*
 * Helpers for sands-of-time actions phrased as a where-X sentence: the gain text comes from the
 * action's gain effect described with -1, and the caller supplies X's definition.
 */
using Astrea.BattleActions;

namespace Astrea
{
    public class GainSandsOfTimeBasedWhereXCustomDescription : CustomBattleActionDescription
    {
        protected string GetGainSandsOfTimeDescription(BattleAction battleAction)
        {
            // The action must be a GainSandsOfTimeBasedAction; RemoveLast is applied before the
            // text enters the where-X wording.
            return (battleAction as GainSandsOfTimeBasedAction).GainSandsOfTimeEffectAction.GetActionDescription(-1).RemoveLast();
        }

        protected string GetFormattedDescription(BattleAction battleAction, string secondArgument)
        {
            return localizationManager.GetLocalizedWhereX(GetGainSandsOfTimeDescription(battleAction), false, secondArgument);
        }
    }
}
