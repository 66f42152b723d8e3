/*
 * Describes a PurifyGainStatusDieAction as a purify line followed by a line for gaining one status
 * die through its hex action.
 */
using Astrea.BattleActions;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "PurifyGainStatusDiceCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Any/PurifyGainStatusDiceCustomDescription", order = 0)]
    public class PurifyGainStatusDiceCustomDescription : CustomBattleActionDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            // Xn Purify. [x Gain Status Die - [Status name] Die]
            PurifyGainStatusDieAction purifyGainStatusDieAction = battleAction as PurifyGainStatusDieAction;
            BattleAction basePurifyActionData = null;
            // MultiplePurifyAction switches the described purify step to PurifiedLightningAction;
            // otherwise PurifyAction is used.
            if (purifyGainStatusDieAction.MultiplePurifyAction)
            {
                basePurifyActionData = purifyGainStatusDieAction.PurifiedLightningAction;
            }
            else
            {
                basePurifyActionData = purifyGainStatusDieAction.PurifyAction;
            }

            // The chosen step receives the main and bonus integers taken from amountModified.
            string basePurifyActionDescription = basePurifyActionData.GetActionDescription(GetAmountWithoutEquation(amountModified), GetBonusAmountWithoutEquation(amountModified));
            // The status-die line always shows an amount of 1, whatever amountModified holds.
            string statusDiceActionDescription = purifyGainStatusDieAction.HexAction.GetActionDescription(1);
            return basePurifyActionDescription + "\n" + statusDiceActionDescription;
        }
    }
}
