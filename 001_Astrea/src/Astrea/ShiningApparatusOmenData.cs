/*
 * An omen that gives the Hevelius handler a callback taking a sentinel object. The callback plays
 * feedback and applies the battle action to that sentinel, scaled to half its max corruption
 * rounded up. Removal clears the callback. The description fills the effect name and a rounded-up
 * phrase into the raw localized text.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;
using Astrea.BattleActions;
using GalreNia.Utils;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ShiningApparatusOmenData", menuName = "Data/Battle/Omens System/Omen Data/Hevelius/ShiningApparatus Omen Data")]
    public class ShiningApparatusOmenData : OmenData
    {
        public override void Initialize(OmenInstance omenInstance)
        {
            ReferenceSingleton<HeveliusOmensHandler>.Instance.ShiningApparatusOmenAction = (sentinel) =>
            {
                omenInstance.ActivateOmenFeedback();
                // Half is rounded up: MaxCorruption 7 gives ceil(3.5) = 4, and 8 gives 4. The
                // sentinel needs a CorruptionStats component.
                OmenLogic.ActivateOmen(BattleAction, Mathf.CeilToInt(sentinel.GetComponent<CorruptionStats>().MaxCorruption / 2f), sentinel);
            };
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<HeveliusOmensHandler>.Instance.ShiningApparatusOmenAction = null;
        }

        public override string OmenConvertedDescription()
        {
            // This explicit cast throws if BattleAction is not a DefaultEffectAction.
            var effect = (DefaultEffectAction) BattleAction;
            var omenText = GetOmenRawLocalizedDescription();
            omenText = Smart.Format(omenText, effect.Effect.GetEffectName(), localizationManager.GetLocalizedRoundedUp());
            // The result may gain an extra line about the counter being kept between battles.
            return CheckAppendCounterKeptBetweenBattlesDescription(omenText);
        }
    }
}
