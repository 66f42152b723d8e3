/*
 * Produces LacertianBeamAction text through the shared where-X-times builder on its purify
 * sub-action. It then formats the result again, with the modified amount string as {0} and
 * AdditionalTimesAmount as {1}.
 */
using Astrea.BattleActions;
using GalreNia.DataManagement;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "LacertianBeamCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Hevelius/LacertianBeamCustomDescription", order = 0)]
    public class LacertianBeamCustomDescription : WhereXTimesCustomDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            LacertianBeamAction lacertianBeamAction = battleAction as LacertianBeamAction;
            return Smart.Format(GetActionDescription(amountModified, battleAction, lacertianBeamAction.PurifyAction), amountModified, lacertianBeamAction.AdditionalTimesAmount);
        }
    }
}
