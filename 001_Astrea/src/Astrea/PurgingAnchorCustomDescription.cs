/*
 * Describes a PurgingAnchorAction in two lines. The first is the purify sub-action's text built
 * from the split base and bonus amounts. The second is this asset's raw template filled with
 * PurifyAmountToIncrease rather than the card's amount.
 */
using Astrea.BattleActions;
using GalreNia.DataManagement;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "PurgingAnchorCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/PurgingAnchorCustomDescription", order = 0)]
    public class PurgingAnchorCustomDescription : CustomBattleActionDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            PurgingAnchorAction purgingAnchorAction = battleAction as PurgingAnchorAction;

            string purifyAction = purgingAnchorAction.PurifyAction.GetActionDescription(GetAmountWithoutEquation(amountModified), GetBonusAmountWithoutEquation(amountModified));
            return purifyAction + "\n" + Smart.Format(GetRawLocalizedDescription(battleAction), purgingAnchorAction.PurifyAmountToIncrease);
        }
    }
}
