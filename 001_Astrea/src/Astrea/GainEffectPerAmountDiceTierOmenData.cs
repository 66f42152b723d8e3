/*
 * A start-of-battle omen that grants an effect scaled by how many dice of one tier the player
 * owns. The action gets the amount from GetEffectAmount and stops when the amount is zero or less.
 * Otherwise it plays feedback and applies the battle action through a call delayed by 0.6 seconds.
 * The description joins the start-of-battle phrase with a formatted sentence. While a
 * BattleHandler exists, it also adds a preview of the current amount.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;
using Astrea.BattleActions;
using GalreNia;
using GalreNia.Utils;

namespace Astrea
{
    [CreateAssetMenu(fileName = "GainEffectPerAmountDiceTierOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/GainEffectPerAmountDiceTier Omen Data")]
    public class GainEffectPerAmountDiceTierOmenData : OnStartOfBattleOmenData
    {
        [Header("Gain Effect Per Amount Dice Tier Omen Data")]
        [SerializeField] DiceTier diceTier;
        public override void Initialize(OmenInstance omenInstance)
        {
            omenAction = () =>
            {
                // The amount is computed once and captured by the closure. The delayed call
                // therefore applies the value from the moment the action ran.
                var effectAmount = GetEffectAmount();
                if (effectAmount <= 0)
                {
                    return;
                }
                omenInstance.ActivateOmenFeedback();
                ReferenceSingleton<CoroutineHandler>.Instance.InvokeAlternatives(0.6f, (UnityAction) (() =>
                {
                    OmenLogic.ActivateOmen(BattleAction, effectAmount);
                }));
            };
            AddToStartOfBattleOmenActions();
        }
        /// <summary>
        /// The result is the number of whole groups of TriggerAmount dice, times ActionValue. For
        /// example, 7 dice of the tier with TriggerAmount 3 and ActionValue 2 give floor(7 / 3.0) =
        /// 2 groups, so 4. The count is looked up by the tier asset's name.
        /// </summary>
        int GetEffectAmount()
        {
            return Mathf.FloorToInt(ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceByTypeAmount(false, true)[diceTier.name] / (float) TriggerAmount) *
                   ActionValue;
        }
        public override string OmenConvertedDescription()
        {
            var omenText = GetStartOfBattleLocalizedDescription();
            var startOfBattleConvertedText = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("ApplyEffectForEachXDiePlayerOwn");
            // This explicit cast throws an InvalidCastException if BattleAction is not a
            // DefaultEffectAction.
            var effect = (DefaultEffectAction) BattleAction;
            var startOfBattleConvertedTextWithVariables =
                Smart.Format(startOfBattleConvertedText, ActionValue, effect.Effect.GetEffectName(), TriggerAmount, diceTier.GetLocalizedDiceTierWithDie());
            var finalText = omenText + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + startOfBattleConvertedTextWithVariables;
            // The preview is added only while a BattleHandler instance exists. It recomputes the
            // amount from the dice owned at the time.
            if (ReferenceSingleton<BattleHandler>.Instance != null)
            {
                var previewString = $"\n{ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedPreviewDescription()}";
                var actionString = BattleAction.GetActionDescription(GetEffectAmount()).RemoveLast();
                var previewText = string.Format(previewString, actionString);
                finalText += previewText;
            }
            return finalText;
        }
    }
}
