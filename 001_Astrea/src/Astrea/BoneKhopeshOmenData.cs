/*
 * Reacts to soul heat reaching two configured counters through one callback installed on
 * SothisOmensHandler. At the lower counter it fires a secondary draw action, unless a
 * concentration flag swaps that for one extra drawn die, and then always fires its own action. At
 * the higher counter it fires the main draw action or, with its flag set, two extra drawn dice.
 * The concentration flags are set from outside through the two Triggered methods and are consumed
 * by the next matching trigger; removal clears the callback.
 */
using UnityEngine;
using GalreNia;
using Astrea.BattleActions;
using UnityEngine.Localization.SmartFormat;
using System;

namespace Astrea
{
    [CreateAssetMenu(fileName = "BoneKhopeshOmenData", menuName = "Data/Battle/Omens System/Omen Data/Sothis/BoneKhopeshOmenData")]
    public class BoneKhopeshOmenData : OmenData
    {
        [Header("Soul Heat 10")]
        [SerializeField] private DrawAction soulHeat10BattleAction;
        [SerializeField] private OmenLogic soulHeat10OmenLogic;
        [SerializeField] private int soulHeat10Value;
        [SerializeField] private int soulHeat10Counter;

        /// <summary>
        /// NonSerialized, so Unity does not save the flag with the asset; Initialize resets both
        /// flags to false.
        /// </summary>
        [NonSerialized][Header("Soul Heat + Concentration Work Around")]
        private bool concentrationEffectSoulHeat10Trigger;

        [Header("Soul Heat 5")]
        [SerializeField] private BattleAction soulHeat5BattleAction;
        [SerializeField] private OmenLogic soulHeat5OmenLogic;
        [SerializeField] private int soulHeat5Value;
        [SerializeField] private int soulHeat5Counter;
        [SerializeField] private int soulHeat5SecondActionValue;

        [NonSerialized] private bool concentrationEffectSoulHeat5Trigger;

        public int SoulHeat10Counter => soulHeat10Counter;
        /// <summary>
        /// Arms a one-shot swap: the next time soul heat equals soulHeat10Counter, two extra drawn
        /// dice replace the draw action.
        /// </summary>
        public void ConcentrationEffectSoulHeat10Triggered() => concentrationEffectSoulHeat10Trigger = true;
        public int SoulHeat5Counter => soulHeat5Counter;
        public void ConcentrationEffectSoulHeat5Triggered() => concentrationEffectSoulHeat5Trigger = true;

        public override void Initialize(OmenInstance omenInstance)
        {
            concentrationEffectSoulHeat10Trigger = false;
            concentrationEffectSoulHeat5Trigger = false;

            // The lower counter is tested first, so if both counters hold the same value only the
            // soul heat 5 branch runs.
            ReferenceSingleton<SothisOmensHandler>.Instance.BoneKhopeshOmenAction = (soulHeatCounter) =>
            {
                if (soulHeatCounter == soulHeat5Counter)
                {
                    omenInstance.EnqueueOmenFeedbackAndPlay();

                    if (concentrationEffectSoulHeat5Trigger)
                    {
                        ReferenceSingleton<PlayerDiceHandHolder>.Instance.ModifyDrawDicesAmountModifier(1);
                        concentrationEffectSoulHeat5Trigger = false;
                    }
                    else //else activate this Omen normally
                    {
                        // Reuses the soul heat 10 logic and draw action with the smaller
                        // soulHeat5SecondActionValue, matching the second line of the description.
                        soulHeat10OmenLogic.ActivateOmen(soulHeat10BattleAction, soulHeat5SecondActionValue);
                    }

                    //Always activate this one
                    soulHeat5OmenLogic.ActivateOmen(soulHeat5BattleAction, soulHeat5Value, null, null, CorruptionPurifyModifierEnum.CANTBEINCREASEDCORRUPTION);
                }
                else if (soulHeatCounter == soulHeat10Counter)
                {
                    omenInstance.EnqueueOmenFeedbackAndPlay();

                    if(concentrationEffectSoulHeat10Trigger)
                    {
                        // The flag is cleared right after use, so the swap applies to one trigger
                        // only.
                        ReferenceSingleton<PlayerDiceHandHolder>.Instance.ModifyDrawDicesAmountModifier(2);
                        concentrationEffectSoulHeat10Trigger = false;
                    }
                    else
                    {
                        soulHeat10OmenLogic.ActivateOmen(soulHeat10BattleAction, soulHeat10Value);
                    }
                }
            };
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<SothisOmensHandler>.Instance.BoneKhopeshOmenAction = null;
        }

        public override string OmenConvertedDescription()
        {
            string firstLineDescription = GetOmenRawLocalizedDescription();

            string soulHeat10ActionDescription = soulHeat10BattleAction.GetActionDescription(soulHeat10Value).LowercaseFirst();
            // The second-action text reuses the soul heat 10 action with the secondary value and
            // drops a trailing dot or comma so it can sit mid-sentence.
            string soulHeat10SecondActionDescription = soulHeat10BattleAction.GetActionDescription(soulHeat5SecondActionValue).LowercaseFirst().RemoveLastIfDotOrComma();
            string converdFirstLineDescription = Smart.Format(firstLineDescription, soulHeat10Counter, soulHeat10ActionDescription);

            string soulHeat5ActionDescription = soulHeat5BattleAction.GetActionDescription(soulHeat5Value).LowercaseFirst();
            string converdSecondLineDescription = Smart.Format(localizationManager.GetLocalizedString("BoneKhopesh_DAnd"),
                soulHeat5Counter, soulHeat10SecondActionDescription, soulHeat5ActionDescription);

            // The last line says the corruption modifier does not raise this effect, matching the
            // CANTBEINCREASEDCORRUPTION flag passed when the soul heat 5 action fires.
            return converdFirstLineDescription + "\n" + converdSecondLineDescription + "\n" + localizationManager.GetLocalizedCorruptionNotIncreasedByCorruptionModifier();
        }
    }
}
