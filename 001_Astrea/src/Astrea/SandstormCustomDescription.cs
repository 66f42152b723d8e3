/*
 * Describes a SandstormAction as the inherited where-X-times sentence around its purify
 * sub-action. A localized reset-soul-heat line follows only when ResetSoulHeat is set.
 */
using Astrea.BattleActions;
using GalreNia.DataManagement;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "SandstormCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/SandstormCustomDescription", order = 0)]
    public class SandstormCustomDescription : WhereXTimesCustomDescription
    {
        [SerializeField] private MinimumSoulHeatBasedAction minimumSoulHeatBasedAction;

        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            SandstormAction sandstormAction = battleAction as SandstormAction;
            string whereXTimes = GetActionDescription(amountModified, battleAction, sandstormAction.PurifyAction);

            // With ResetSoulHeat off the suffix is an empty string, so no trailing newline is
            // added.
            string resetSoulHeat = sandstormAction.ResetSoulHeat ? "\n" + localizationManager.GetLocalizedResetSoulHeat() : "";

            return whereXTimes + resetSoulHeat;
        }
    }
}
