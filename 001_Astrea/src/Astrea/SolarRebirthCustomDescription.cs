/*
 * Describes a solar-rebirth action using half of a starting maximum corruption.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "SolarRebirthCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Enemy/SolarRebirthCustomDescription", order = 0)]
    public class SolarRebirthCustomDescription : CustomBattleActionDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            string customDescription = GetRawLocalizedDescription(battleAction);
            SolarRebirthAction action = (battleAction as SolarRebirthAction);
            // This uses integer division, so 15 gives 7.
            return Smart.Format(customDescription, action.GetAstreaOneStartingMaxCorruption() / 2);
        }
    }
}
