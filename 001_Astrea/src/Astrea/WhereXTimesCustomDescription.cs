/*
 * Shared helper for where-X-times descriptions. It renders the given purify or corrupt action from
 * the split base and bonus amounts and trims the result with RemoveLast. It then embeds that text
 * with this asset's raw template and passes whether amountModified is exactly "-1" as a flag.
 */
using Astrea.BattleActions;
using GalreNia.DataManagement;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    public class WhereXTimesCustomDescription : CustomBattleActionDescription
    {
        protected string GetActionDescription(string amountModified, BattleAction battleAction, BattleAction purifyCorruptAction)
        {
            string purifyCorruptDescription = purifyCorruptAction.GetActionDescription(GetAmountWithoutEquation(amountModified), GetBonusAmountWithoutEquation(amountModified)).RemoveLast();
            return localizationManager.GetLocalizedWhereXTimes(purifyCorruptDescription, amountModified == "-1", GetRawLocalizedDescription(battleAction), false);
        }
    }
}
