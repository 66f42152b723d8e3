/*
 * Describes a SharkRuptureAction through the inherited where-X-times sentence on its purify
 * sub-action, using a raw template that has already been filled with AdditionalTimesAmount.
 */
using Astrea.BattleActions;
using GalreNia.DataManagement;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "SharkRuptureCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Cellarius/SharkRuptureCustomDescription", order = 0)]
    public class SharkRuptureCustomDescription : WhereXTimesCustomDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            SharkRuptureAction sharkRuptureAction = battleAction as SharkRuptureAction;
            return GetActionDescription(amountModified, battleAction, sharkRuptureAction.PurifyAction);
        }

        /// <summary>
        /// The where-X-times builder calls this override through virtual dispatch. It therefore
        /// receives the template with {0} already replaced by AdditionalTimesAmount.
        /// </summary>
        protected override string GetRawLocalizedDescription(BattleAction battleAction)
        {
            SharkRuptureAction sharkRuptureAction = battleAction as SharkRuptureAction;
            return Smart.Format(base.GetRawLocalizedDescription(battleAction), sharkRuptureAction.AdditionalTimesAmount);
        }
    }
}
