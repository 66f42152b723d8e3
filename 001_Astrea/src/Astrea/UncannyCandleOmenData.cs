/*
 * Sets the player's max hearts to a serialized value after the inherited new-rune setup. On
 * removal it resets them to the current character's StartingHearts through the same IntEvent.
 */
using GalreNia.Events;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "UncannyCandleOmenData", menuName = "Data/Battle/Omens System/Omen Data/Moonie/UncannyCandle Omen Data")]
    public class UncannyCandleOmenData : OnNewRuneOmenData
    {
        [Header("Uncanny Candle")]
        [SerializeField]
        private IntEvent OnModifyMaxHearts;

        [SerializeField]
        private int heartsAmount;

        [SerializeField]
        private ModifyHeartWithEffectOmenData modifyHeartWithEffectOmenData;

        public override void Initialize(OmenInstance omenInstance)
        {
            base.Initialize(omenInstance);

            // Raised after base.Initialize, so the new-rune setup runs first.
            OnModifyMaxHearts.Raise(heartsAmount);
        }

        public override void OmenRemoved()
        {
            base.OmenRemoved();

            OnModifyMaxHearts.Raise(AssetsReference.Instance.PlayerRunData.CurrentCharacter.StartingHearts);
        }

        /// <summary>
        /// The referenced asset is used only for its chant text, which comes from a constant key,
        /// so any ModifyHeartWithEffectOmenData asset yields the same line.
        /// </summary>
        public override string OmenConvertedDescription()
        => $"{base.OmenConvertedDescription()}" +
           $"\n" +
           $"{modifyHeartWithEffectOmenData.GetModifyHeartsChantLocalizedDescription()}";
    }
}
