/*
 * Describes a sands-of-time gain per effect plus a total. The sentence is assembled differently
 * for Chinese, Korean and Japanese than for other languages.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "SyphonHourglassCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Sothis/SyphonHourglassCustomDescription", order = 0)]
    public class SyphonHourglassCustomDescription : CustomBattleActionDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            string rawLocalizedDescription = GetRawLocalizedDescription(battleAction);

            SyphonHourglassAction syphonHourglassAction = battleAction as SyphonHourglassAction;
            // The per-effect rate comes from OneEffectSandsOfTimeAmount, with RemoveLast applied.
            string oneEffectSandsOfTimeAmount = syphonHourglassAction.GainSandsOfTimeEffectAction.GetActionDescription(syphonHourglassAction.OneEffectSandsOfTimeAmount).RemoveLast();
            // The total uses the stripped final amount and is lowercased so it can sit inside the
            // raw template.
            string sandsOfTimeAmount = syphonHourglassAction.GainSandsOfTimeEffectAction.GetActionDescription(GetFinalAmountWithoutEquation(amountModified)).LowercaseFirst();

            // Simplified Chinese, Korean, Traditional Chinese and Japanese fill the raw template
            // directly, with the rate in {0} and the total in {1}.
            if(LanguagesIndexes.IsCurrentLanguageSimplifiedChinese() || LanguagesIndexes.IsCurrentLanguageKorean() || LanguagesIndexes.IsCurrentLanguageTraditionalChinese() || LanguagesIndexes.IsCurrentLanguageJapanese())
            {
                return Smart.Format(rawLocalizedDescription, oneEffectSandsOfTimeAmount, sandsOfTimeAmount);
            }
            else
            {
                // Other languages first put the total into the raw template, then pair the
                // per-effect text with it through the for-each template.
                return Smart.Format(localizationManager.GetLocalizedForEach(), oneEffectSandsOfTimeAmount, 
                                    Smart.Format(rawLocalizedDescription, sandsOfTimeAmount));
            }
        }
    }
}
