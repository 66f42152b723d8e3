/*
 * Stacks three lines for an IndigoRiteAction: the purify sub-action's text from the split base and
 * bonus amounts, the IndigoRite effect sub-action's text, and this asset's raw template.
 */
using Astrea.BattleActions;
using GalreNia.DataManagement;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "IndigoRiteCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Cellarius/IndigoRiteCustomDescription", order = 0)]
    public class IndigoRiteCustomDescription : CustomBattleActionDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            IndigoRiteAction indigoRiteAction = battleAction as IndigoRiteAction;

            string purifyAction = indigoRiteAction.PurifyAction.GetActionDescription(GetAmountWithoutEquation(amountModified), GetBonusAmountWithoutEquation(amountModified));
            string effectAction = indigoRiteAction.IndigoRiteEffectAction.GetActionDescription(EffectsValues.NO_VALUE);

            // The template is formatted with the constant 1, not with amountModified, so its
            // placeholder never follows the card's modified amount.
            return purifyAction + "\n" + effectAction + "\n" + Smart.Format(GetRawLocalizedDescription(battleAction), 1);
        }
    }
}
