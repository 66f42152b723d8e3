/*
 * Fills the raw localized template with the final amount in slot 0 and, in slot 1, the draw
 * action's specific dice tier localized with its die wording; requires a DrawAction.
 */
namespace Astrea
{
    using Astrea.BattleActions;
    using UnityEngine;
    using UnityEngine.Localization.SmartFormat;

    [CreateAssetMenu(fileName = "DrawSpecificTierCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Any/" + nameof(DrawSpecificTierCustomDescription))]
    public class DrawSpecificTierCustomDescription : CustomBattleActionDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            var drawAction = battleAction as DrawAction;
            return Smart.Format(GetRawLocalizedDescription(battleAction), GetFinalAmountWithoutEquation(amountModified), drawAction.DiceSpecificTier.GetLocalizedDiceTierWithDie());
        }
    }
}
