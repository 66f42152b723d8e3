/*
 * Describes casting an orb as a repeated action. A base phrase is filled with the description word
 * of an action, then wrapped in an "X times" phrase using the final amount.
 */
namespace Astrea
{
    using Astrea.BattleActions;
    using NaughtyAttributes;
    using UnityEngine;
    using UnityEngine.Localization.SmartFormat;

    [CreateAssetMenu(fileName = nameof(CastOrbCustomDescription), menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Orion/" + nameof(CastOrbCustomDescription))]
    public class CastOrbCustomDescription : CustomBattleActionDescription
    {
        private const string corruptedOrionCastOrbActionBaseID = "CorruptedOrionCastOrbActionBase";
        [SerializeField]
        private bool corruptedOrion;
        [SerializeField]
        [ShowIf(nameof(corruptedOrion))]
        private BattleAction corruptedOrionToGetDescription;

        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            string castOrbBase = corruptedOrion ? localizationManager.GetLocalizedString(corruptedOrionCastOrbActionBaseID) : localizationManager.GetLocalizedCastOrbActionBase();
            // With corruptedOrion set, both the base phrase key and the action whose word is shown
            // switch to the configured corrupted variant, so that field must be assigned.
            // Otherwise the incoming action supplies the word.
            var battleActionToUse = corruptedOrion ? corruptedOrionToGetDescription : battleAction;
            string actionWord = localizationManager.GetLocalizedString(battleActionToUse.BaseBattleActionData.ActionIDDescription);
            string formatted = Smart.Format(castOrbBase, actionWord);
            // The repeat count is the final amount parsed from the amount string.
            return localizationManager.GetLocalizedXTimesFormatted(formatted, GetFinalAmountWithoutEquation(amountModified));
        }
    }
}
