/*
 * Describes a minimum soul heat action in lines: the required soul heat, then the action's raw
 * localized template filled with the amount, then a localized reset notice when the action resets
 * soul heat after use.
 */
using Astrea.BattleActions;
using EasyLocalization;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "MinimumSoulHeatCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Sothis/MinimumSoulHeatCustomDescription", order = 0)]
    public class MinimumSoulHeatCustomDescription : CustomBattleActionDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            MinimumSoulHeatAction action = battleAction as MinimumSoulHeatAction;

            // Each repeated as cast assumes battleAction is a MinimumSoulHeatAction; otherwise it
            // is null and this line throws.
            string minimumSoulHeatDescription = (battleAction as MinimumSoulHeatAction).GetMinimumSoulHeatLocalized((battleAction as MinimumSoulHeatAction).MinSoulHeatToUse);

            string actionDescription = "";
            actionDescription = GetRawLocalizedDescription(battleAction);
            // amountModified is passed as given, without the equation-stripping helpers the other
            // descriptions use.
            actionDescription = Smart.Format(actionDescription, amountModified);

            string finalDescription = minimumSoulHeatDescription + "\n" + actionDescription;

            if (action.ResetSoulHeatAfterUse)
            {
                finalDescription = finalDescription + "\n" + localizationManager.GetLocalizedResetSoulHeat();
            }

            return finalDescription;
        }
    }

}
