/*
 * Fills the extra slot of the minimum-wave purify description for TidalJetAction with this asset's
 * raw template. The template gets amountModified as {0} and PurifiedLightningTimesAmount as {1}.
 */
using Astrea.BattleActions;
using GalreNia.DataManagement;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{

    [CreateAssetMenu(fileName = "TidalJetCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Cellarius/TidalJetCustomDescription", order = 0)]
    public class TidalJetCustomDescription : PurifyMinimunWaveCustomDescription
    {
        protected override string GetExtraActionDescription(BattleAction battleAction, string amountModified)
        {
            TidalJetAction tidalJetAction = battleAction as TidalJetAction;
            return Smart.Format(GetRawLocalizedDescription(battleAction), amountModified, tidalJetAction.PurifiedLightningTimesAmount);
        }
    }
}
