/*
 * Extends the star-requirement description for CometConvergenceAction and replaces only the action
 * part below the requirement line. That part is the cosmic dust sub-action's line, followed by a
 * localized for-each sentence built from the purify-corrupt description and this asset's raw
 * template.
 */
using Astrea.BattleActions;
using GalreNia.DataManagement;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "PurifyStarRequirementCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Orion/PurifyStarRequirementCustomDescription", order = 0)]
    public class CometConvergenceCustomDescription : StarRequirementCustomDescription
    {
        protected override string GetActionLocalizedDescription(string amountModified, BattleAction battleAction)
        {
            CometConvergenceAction cometConvergenceAction = battleAction as CometConvergenceAction;
            // The purify-corrupt text goes through the LanguagesIndexes helper and becomes the
            // first argument of the for-each format. The raw template is the second argument.
            return cometConvergenceAction.CosmicDustAction.GetActionDescription(cometConvergenceAction.CosmicDustAmount) + "\n" + Smart.Format(localizationManager.GetLocalizedForEach(), LanguagesIndexes.RemoveLastIfDotOrCommaAndIfNotJapaneseNorKoreanNorTraditionalChinese(cometConvergenceAction.PurifyCorruptAction.GetActionDescription(GetAmountWithoutEquation(amountModified), GetBonusAmountWithoutEquation(amountModified))), GetRawLocalizedDescription(battleAction));
        }
    }
}
