/*
 * Appends a third effect line to the inherited two-effect description.
 */
using Astrea.BattleActions;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "VolatileReactionCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Orion/VolatileReactionCustomDescription", order = 0)]
    public class VolatileReactionCustomDescription : GainTwoEffectsCustomDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            VolatileReactionAction volatileReactionAction = battleAction as VolatileReactionAction;
            // The third effect always gets the stripped modified amount; the base class override
            // flags only change the first two effects.
            return base.GetActionDescription(amountModified, battleAction) + "\n" 
            + volatileReactionAction.ThirdEffectAction.GetActionDescription(GetAmountWithoutEquation(amountModified));
        }
    }
}
