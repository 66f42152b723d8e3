/*
 * Installs the Austra handler's TempestPollenOmenAction. Given a purify amount, it fires OmenLogic
 * with that amount divided by amountToDivide and rounded down, never below ActionValue. That
 * amount first passes through the player's critical check. OmenRemoved clears the callback.
 */
using System;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "TempestPollenOmenData", menuName = "Data/Battle/Omens System/Omen Data/Austra/TempestPollenOmenData")]
    public class TempestPollenOmenData : OmenData
    {
        [Header("Sent Pur Omen Data")]
        [SerializeField] private int amountToDivide = 2;
        
        public override void Initialize(OmenInstance omenInstance)
        {
            Action<int> omenAction = (purifyAmount) =>
            {
                // With purify 7, amountToDivide 2 and ActionValue 2, floor(3.5) = 3 and max(3, 2)
                // = 3 goes to the critical check. With purify 1, floor(0.5) = 0, so ActionValue 2
                // is used.
                int actionAmount = ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>()
                    .IsPlayerCriticalCheckCritical(
                        Mathf.Max(
                            Mathf.FloorToInt((float)purifyAmount / amountToDivide),
                            ActionValue
                        ));
                // OmenLogic is called directly with no battle action, so the counter and
                // AlreadyUsed checks of the base ActivateOmen do not apply.
                OmenLogic.ActivateOmen(null, actionAmount);
            };
            ReferenceSingleton<AustraOmensHandler>.Instance.TempestPollenOmenAction = omenAction;
        }
        
        public override void OmenRemoved()
        {
            ReferenceSingleton<AustraOmensHandler>.Instance.TempestPollenOmenAction = null;
        }
        
        public override string OmenConvertedDescription()
        {
            if (LanguagesIndexes.IsCurrentLanguageSimplifiedChinese())
            {
                // For Simplified Chinese, amountToDivide is the first placeholder, because the
                // battle action text is omitted there.
                return Smart.Format(GetOmenRawLocalizedDescription(), amountToDivide, 
                    localizationManager.GetLocalizedRoundedDown(), ActionValue) + "\n" +
                       ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedThisPurifyCanTriggerCritical();
            }
            // Other languages get the battle action description for an amount of 1 as the first
            // placeholder, ahead of the divisor, the rounded-down text and ActionValue.
            return Smart.Format(GetOmenRawLocalizedDescription(), new object[]{LanguagesIndexes.RemoveLastIfDotOrComma(BattleAction.GetActionDescription(1)), 
                amountToDivide, localizationManager.GetLocalizedRoundedDown(), ActionValue}) + "\n" +
                   ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedThisPurifyCanTriggerCritical();
        }
        
    }
}
