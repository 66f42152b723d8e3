/*
 * Describes an action repeated for each point of soul heat by setting the inner action's text into
 * a for-each pattern. The evil variant shows the inner action with amount 1, counts by this
 * class's raw description and adds a reset line. The normal variant shows the modified amount,
 * counted by the soul-heat multiplier text. The key constants are exposed for other descriptions
 * to use.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "SoulHeatBasedCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/SoulHeatBasedCustomDescription", order = 0)]
    public class SoulHeatBasedCustomDescription : CustomBattleActionDescription
    {
        /// <summary>
        /// Exposed through DontBreakChantingID and not read inside this class.
        /// </summary>
        private const string dontBreakChantingID = "DontBreakChanting";
        /// <summary>
        /// ScorchingSandsCustomDescription reads this key through SoulHeatBasedActionMultiplierID.
        /// </summary>
        protected const string soulHeatBasedActionMultiplierID = "SoulHeatBasedActionMultiplier";
        private const string resetCorruptedSoulID = "ResetCorruptedSoul";
        

        public string DontBreakChantingID
        {
            get
            {
                return dontBreakChantingID;
            }
        }

        public string SoulHeatBasedActionMultiplierID
        {
            get
            {
                return soulHeatBasedActionMultiplierID;
            }
        }

        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            // Xn for each soul heat you have
            SoulHeatBasedAction soulHeatBasedAction = battleAction as SoulHeatBasedAction;
            string savedText = "";
            if(soulHeatBasedAction.IsEvilSoulHeatBased)
            {
                // The inner action is shown with amount 1, so the count in the sentence comes
                // entirely from the raw description.
                savedText = soulHeatBasedAction.BattleAction.GetActionDescription(1);
                // Ends with the localized reset-corrupted-soul line on its own line.
                return Smart.Format(localizationManager.GetLocalizedForEach(), LanguagesIndexes.RemoveLastIfNotJapaneseNorKoreanNorTraditionalChinese(savedText), GetRawLocalizedDescription(battleAction)) + "\n" + localizationManager.GetLocalizedString(resetCorruptedSoulID);
            }
            else
            {
                string soulHeatBasedActionMultiplierIDLocalized = localizationManager.GetLocalizedString(soulHeatBasedActionMultiplierID);
                // The normal variant passes the main and bonus integers from amountModified to the
                // inner action.
                savedText = soulHeatBasedAction.BattleAction.GetActionDescription(GetAmountWithoutEquation(amountModified), GetBonusAmountWithoutEquation(amountModified));
                return Smart.Format(localizationManager.GetLocalizedForEach(), LanguagesIndexes.RemoveLastIfNotJapaneseNorKoreanNorTraditionalChinese(savedText), soulHeatBasedActionMultiplierIDLocalized);
            }
        }
    }
}
