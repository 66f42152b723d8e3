/*
 * Formats a restoration burst description. The wrapped repair action's description goes into
 * placeholder {0} of this action's raw localized text.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "RestorationBurstCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Hevelius/RestorationBurstCustomDescription")]
    public class RestorationBurstCustomDescription : CustomBattleActionDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            var restorationBurst = battleAction as RestorationBurstAction;

            // battleAction must be a RestorationBurstAction, or this line throws on the null cast
            // result.
            BattleAction repairBattleAction = restorationBurst.BattleAction;

            string enemyStartTurnDescription = GetRawLocalizedDescription(battleAction);
            // The repair action gets the base and bonus amounts parsed from amountModified.
            // RemoveLast is then applied before the text is embedded in the outer sentence.
            string repairActionDescription = 
                repairBattleAction.GetActionDescription(
                    GetAmountWithoutEquation(amountModified),
                    GetBonusAmountWithoutEquation(amountModified)
                ).RemoveLast();

            return Smart.Format(enemyStartTurnDescription, repairActionDescription);
        }
    }
}
