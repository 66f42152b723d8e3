/*
 * Formats this asset's raw template for a SeaRequiemAction with two values: {0} is amountModified
 * after the base class applies unlockable modifications, and {1} is the action's
 * SeaRequiemIncreaseAmount.
 */
using Astrea.BattleActions;
using GalreNia.DataManagement;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "SeaRequiemCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/SeaRequiemCustomDescription", order = 0)]
    public class SeaRequiemCustomDescription : CustomBattleActionDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            SeaRequiemAction castSeaRequiem = battleAction as SeaRequiemAction;

            return Smart.Format(GetRawLocalizedDescription(battleAction), GetAmountWithUnlockablesModification(amountModified), castSeaRequiem.SeaRequiemIncreaseAmount);
        }
    }
}
