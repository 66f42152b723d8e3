/*
 * At end of turn, applies the omen's value once per companion that has affliction. The overridden
 * check queues the action only when that count is not zero. The queued action counts again when it
 * runs and calls OmenLogic with no battle action, the product, a NONE modifier and a trailing true
 * flag. The description fills a for-each template with the action text and the affliction-sentinel
 * phrase.
 */
using System;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenuAttribute(menuName = "Data/Battle/Omens System/Omen Data/Sothis/RoyalScarabOmenData", fileName = "RoyalScarabOmenData")]
    public class RoyalScarabOmenData : EndOfTurnOmenData
    {
        [HeaderAttribute("Royal Scarab Omen Data")]
        [SerializeField]
        protected CurrentCompanions currentCompanions;
		
        [SerializeField]
        private EffectsList effectsList;
        
        protected override Action GetOmenCheckActivationAction(OmenInstance omenInstance)
        {
            return () =>
            {
                // A count of zero queues nothing, so feedback never plays for an empty effect.
                if(currentCompanions.IsCompanionsWithAfflictionGetAmount() == 0)
                {
                    return;
                }

                ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.EndOfTurnOmenActions.Add(GetOmenAction(omenInstance));
            };
        }
        
        public override Action GetOmenAction(OmenInstance omenInstance)
        {
            return () =>
            {
                // The count is read when the action runs, so it may differ from the count seen by
                // the check.
                var companionsWithAfflictionGetAmount = currentCompanions.IsCompanionsWithAfflictionGetAmount();

                omenInstance.ActivateOmenFeedback();

                // With 2 afflicted companions and ActionValue 3 the amount is 6.
                OmenLogic.ActivateOmen(null, companionsWithAfflictionGetAmount * ActionValue, null, null, CorruptionPurifyModifierEnum.NONE, true);
            };
        }
        
        public override string OmenConvertedDescription()
        {
            var descriptionPartTwo = Smart.Format(localizationManager.GetLocalizedForEach(),
                GetOmenConvertedDescriptionBattleAction().RemoveLastIfNotJapaneseNorKoreanNorTraditionalChinese(),
                localizationManager.GetLocalizedEffectSentinelsHaveFormatted(effectsList.AfflictionEffect));
            
            return GetEndOfPlayerTurnLocalizedDescription() + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + descriptionPartTwo;
        }
    }
    
}
