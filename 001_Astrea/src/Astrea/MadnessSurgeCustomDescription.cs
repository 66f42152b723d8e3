/*
 * Describes a MadnessSurgeAction through the where-X-times base class, handing it the action's
 * corrupt step. The raw description is overridden so that it names the dice of a configured hex
 * tier.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "MadnessSurgeCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Enemy/MadnessSurgeCustomDescription", order = 0)]
    public class MadnessSurgeCustomDescription : WhereXTimesCustomDescription
    {
        [SerializeField] private DiceTier hexDiceTier;

        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            MadnessSurgeAction madnessSurgeAction = battleAction as MadnessSurgeAction;
            // Delegates to the three-argument overload inherited from
            // WhereXTimesCustomDescription, with CorruptAction as the inner action.
            return GetActionDescription(amountModified, battleAction, madnessSurgeAction.CorruptAction);
        }

        protected override string GetRawLocalizedDescription(BattleAction battleAction)
        {
            // The action's description pattern receives the die-you-own phrase, which is itself
            // filled with hexDiceTier's localized name.
            return Smart.Format(localizationManager.GetLocalizedString(battleAction.BaseBattleActionData.ActionIDDescription), 
                Smart.Format(localizationManager.GetLocalizedDieYouOwn(true), hexDiceTier.GetLocalizedDiceTierWithDie()));
        }
    }
}
