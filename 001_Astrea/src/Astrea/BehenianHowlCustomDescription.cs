/*
 * Describes a sands-of-time gain phrased per unit of a soul heat multiplier by filling the
 * localized for-each template.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "BehenianHowlCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Sothis/BehenianHowlCustomDescription", order = 0)]
    public class BehenianHowlCustomDescription : SoulHeatBasedCustomDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            string firstDescription = (battleAction as BehenianHowlAction).GainSandsOfTimeEffectAction.GetActionDescription(GetFinalAmountWithoutEquation(amountModified));
            string secondDescription = localizationManager.GetLocalizedString(soulHeatBasedActionMultiplierID);

            // The gain text passes through RemoveLastIfNotJapaneseNorKoreanNorTraditionalChinese
            // before it fills {0} of the for-each template, and the multiplier text fills {1}.
            return Smart.Format(localizationManager.GetLocalizedForEach(), LanguagesIndexes.RemoveLastIfNotJapaneseNorKoreanNorTraditionalChinese(firstDescription), secondDescription);
        }
    }
}
