/*
 * Builds the chanting tag tooltip from four lines: the purify amount the chanting action grants,
 * the additional purify per chanting effect you have, the gain-one-chanting line, and the effect's
 * text about losing chanting.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ChantingCustomTag", menuName = "Data/Battle/Battle Actions/Tags/ChantingCustomTag", order = 0)]
    public class ChantingCustomTag : Tag
    {
        [SerializeField] private ChantingEffect chantingEffect;
        [SerializeField] private ChantingAction chantingAction;

        public override string GetTagDescription()
        {
            LocalizationManager localizationManager = ReferenceSingleton<LocalizationManager>.Instance;
            // GainChantingEffectAmount fills the Purify_D pattern, and that result is wrapped in
            // the ExpressionWithDot pattern.
            string purifyDTextLocalized = Smart.Format(localizationManager.GetLocalizedString("ExpressionWithDot"), Smart.Format(localizationManager.GetLocalizedString("Purify_D"), chantingAction.GainChantingEffectAmount)) + "\n";
            // The additional-purify line is formatted with a fixed amount of 1 and the
            // effect-you-have phrase naming the chanting effect.
            string additionalPurifyLocalized = Smart.Format(localizationManager.GetLocalizedAdditionalPurify(), 1, Smart.Format(localizationManager.GetLocalizedEffectYouHave(), chantingEffect.GetEffectName())) + "\n";
            // The gain-chanting action is always described with amount 1.
            string chantingLocalized = chantingAction.GainChantingEffectAction.GetActionDescription(1) + "\n";
            return purifyDTextLocalized + additionalPurifyLocalized + chantingLocalized + chantingEffect.IfYouDealPurifyNotChantingLoseLocalized;
        }
    }
}
