/*
 * Enemy effect that carries a replacement corruption value, which both description paths place
 * into the localized text. Initializing it makes the owner's active instance of this effect play
 * its blinking feedback.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;
using Utils;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CorruptedEnhanceEffect", menuName = "Data/Battle/Effects/Enemy/CorruptedEnhance Effect")]
    public class CorruptedEnhanceEffect : Effect
    {
        [SerializeField] private int newCorruptionValue;
        public int NewCorruptionValue { get => newCorruptionValue; }

        protected override string GetEffectDescriptionWithAmountReplacedWithX(string localizedDescription, int amount,
            GameObject effectOwner)
        {
            // Hands off to the overload that takes the X placeholder number and the new corruption
            // value, so the incoming amount and owner play no part.
            return GetEffectDescriptionWithAmountReplacedWithX(localizedDescription, GetNumberToReplaceWithX(), newCorruptionValue);
        }

        protected override string GetEffectDescriptionWithAmount(int amount, GameObject effectOwner)
        {
            return Smart.Format(GetLocalizedDescription(), amount, newCorruptionValue);
        }

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            effectOwner.GetComponent<UnitEffects>()
                .IsEffectActiveGetEffectInstance(this)
                .PlayBlinkingFeedback();
        }
    }
}
