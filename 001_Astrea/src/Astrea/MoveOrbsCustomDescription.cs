/*
 * Describes moving orbs as a repeated action. A localized base phrase is filled with an action's
 * description word, then wrapped in an "X times" phrase using the final amount.
 */
namespace Astrea
{
    using Astrea.BattleActions;
    using NaughtyAttributes;
    using UnityEngine;
    using UnityEngine.Localization.SmartFormat;

    [CreateAssetMenu(fileName = nameof(MoveOrbsCustomDescription), menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Orion/" + nameof(MoveOrbsCustomDescription))]
    public class MoveOrbsCustomDescription : CustomBattleActionDescription
    {
        private const string moveOrbsActionBaseID = "MoveOrbsActionBase";
        private const string corruptedOrionMoveOrbsActionBaseID = "CorruptedOrionMoveOrbsActionBase";

        [SerializeField]
        private bool corruptedOrion;
        [SerializeField]
        [ShowIf(nameof(corruptedOrion))]
        private BattleAction corruptedOrionToGetDescription;

        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            string castOrbBase = localizationManager.GetLocalizedString(corruptedOrion ? corruptedOrionMoveOrbsActionBaseID : moveOrbsActionBaseID);
            // Setting corruptedOrion swaps both the base phrase key and the action that supplies
            // the word to the configured corrupted variant, which must then be assigned.
            var battleActionToUse = corruptedOrion ? corruptedOrionToGetDescription : battleAction;
            string actionWord = localizationManager.GetLocalizedString(battleActionToUse.BaseBattleActionData.ActionIDDescription);
            string formatted = Smart.Format(castOrbBase, actionWord);
            // The repeat count is the final amount parsed from the amount string.
            return localizationManager.GetLocalizedXTimesFormatted(formatted, GetFinalAmountWithoutEquation(amountModified));
        }
    }
}
