/*
 * Describes a conjure action. The text is an optional line for an action run before conjuring,
 * then the assigned conjure action's text placed in a "where X" phrase, whose explanation is the
 * raw localized template filled with a rounded-up wording.
 */
namespace Astrea
{
    using Astrea.BattleActions;
    using UnityEngine;
    using UnityEngine.Localization.SmartFormat;

    [CreateAssetMenu(fileName = nameof(RighteousConjurationCustomDescription), menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Orion/" + nameof(RighteousConjurationCustomDescription))]
    public class RighteousConjurationCustomDescription : CustomBattleActionDescription
    {
        // To get the description of the battle action.
        [SerializeField]
        private ConjureAction conjureAction;

        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            // The serialized conjure action is described with no value and has its last character
            // dropped before it is embedded in the where-X phrase.
            string cleanConjureActionDescription = conjureAction.GetActionDescription(EffectsValues.NO_VALUE).RemoveLast();

            var battleConjureAction = battleAction as ConjureAction;
            // The optional first line describes the before-conjure action at the parsed card
            // amount.
            return (battleConjureAction.EnableBattleActionBeforeConjure ? battleConjureAction.BattleActionBeforeConjure.GetActionDescription(GetAmountWithoutEquation(amountModified)) + "\n" : "")
                + localizationManager.GetLocalizedWhereX(cleanConjureActionDescription, false, Smart.Format(GetRawLocalizedDescription(battleAction), localizationManager.GetLocalizedRoundedUp()));
        }
    }
}
