/*
 * Stacks three lines for a SharpenFinAction. These are the purify sub-action's text from the split
 * base and bonus amounts, the SharpenFin effect sub-action's text for an amount of 1, and the
 * effect's own description.
 */
using Astrea.BattleActions;
using GalreNia.DataManagement;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "SharpenFinCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Cellarius/SharpenFinCustomDescription", order = 0)]
    public class SharpenFinCustomDescription : CustomBattleActionDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            SharpenFinAction sharpenFinAction = battleAction as SharpenFinAction;

            string purifyAction = sharpenFinAction.PurifyAction.GetActionDescription(GetAmountWithoutEquation(amountModified), GetBonusAmountWithoutEquation(amountModified));
            string effectAction = sharpenFinAction.SharpenFinEffectAction.GetActionDescription(1);

            // The effect description is requested with 0 and null, so it never depends on the
            // card's amount.
            return purifyAction + "\n" + effectAction + "\n" + sharpenFinAction.SharpenFinEffect.GetEffectDescription(0, null);
        }
    }
}
