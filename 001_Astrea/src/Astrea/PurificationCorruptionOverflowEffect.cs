/*
 * A counter effect that fires a configured action once its amount reaches amountToTrigger. Each
 * EffectIncreased checks the amount against the threshold. At or above it, the effect removes the
 * full amount, casts the action through the omen logic and plays the second SFX and VFX; below it,
 * only the first SFX and VFX play. With overcorrupt set, the check is deferred past the battle
 * handler's corruption-update frames and skipped when the owner is defeated by then. gainEmpower
 * only changes the description text.
 */
using NaughtyAttributes;
using GalreNia;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization.SmartFormat;


namespace Astrea
{
    [CreateAssetMenu(fileName = "PurificationCorruptionOverflowEffect",
        menuName = "Data/Battle/Effects/Sentinels/PurificationCorruptionOverflow Effect")]
    public class PurificationCorruptionOverflowEffect : Effect
    {
        [Header("OverpurifyOvercorrupt")]
        [SerializeField]
        [AllowNesting]
        private OmenLogicActionFace omenLogicActionFace;

        [Space(100)]
        [SerializeField]
        private int amountToTrigger;

        [Header("Overcorrupt")]
        [SerializeField]
        private bool overcorrupt;

        [Header("GainEmpower")]
        [SerializeField]
        private bool gainEmpower;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            if (gainEmpower)
            {
                // The empower wording is a localized "every X" sentence, a space, then the
                // action's own description with its first letter lowercased.
                return Smart.Format(localizationManager.GetLocalizedString("EveryXTimesPlayVirtue"), amountToTrigger)
                       + localizationManager.GetLocalizedSpace()
                       + omenLogicActionFace.ActionFace.BattleAction.GetActionDescription
                           (omenLogicActionFace.ActionFace.ActionValue).LowercaseFirst();
            }

            // Otherwise, the effect's own description gets amountToTrigger and the lowercased
            // action description as its two arguments.
            return Smart.Format
                (GetLocalizedDescription(), amountToTrigger,
                    omenLogicActionFace.ActionFace.BattleAction.
                        GetActionDescription(omenLogicActionFace.ActionFace.ActionValue).LowercaseFirst());
        }

        /// <summary>
        /// No setup on application; everything runs from EffectIncreased.
        /// </summary>
        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
        }

        public override void EffectIncreased(int effectAmount, GameObject effectOwner, GameObject source)
        {
            if (overcorrupt)
            {
                // Waits one frame more than FramesToWaitToUpdateCorruption (4 would mean 5
                // frames), so corruption is applied before the defeat check and threshold test
                // run.
                InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<CoroutineHandler>.Instance,
                    ReferenceSingleton<BattleHandler>.Instance.FramesToWaitToUpdateCorruption + 1, () =>
                {
                    if (!effectOwner.GetComponent<CorruptionStats>().IsDefeated())
                    {
                        EffectIncreasedDefault(effectAmount, effectOwner, source);
                    }
                }, false);
            }
            else
            {
                EffectIncreasedDefault(effectAmount, effectOwner, source);
            }
        }

        private void EffectIncreasedDefault(int effectAmount, GameObject effectOwner, GameObject source)
        {
            // With amountToTrigger 5, an amount of 5 or more fires; 4 only plays the first
            // feedback.
            if (effectAmount >= amountToTrigger)
            {
                CompanionEffects compassionEffects = effectOwner.GetComponent<CompanionEffects>();
                compassionEffects.IsEffectActive(this);
                // Decreases by the whole effectAmount passed in, so the counter restarts after
                // firing.
                compassionEffects.IsEffectActiveAndDecreaseEffect(this, effectAmount, false);
                // PurifiedLightningAction is cast on the omen's targets with AreaCastTargetAmount;
                // every other action goes through ActivateOmen with the owner as caster.
                if (omenLogicActionFace.ActionFace.BattleAction is Astrea.BattleActions.PurifiedLightningAction)
                {
                    (omenLogicActionFace.ActionFace.BattleAction as Astrea.BattleActions.PurifiedLightningAction).
                        AreaCastTargetAmount(omenLogicActionFace.OmenLogic.GetTargets(),
                        omenLogicActionFace.ActionFace.ActionValue);
                }
                else
                {
                    omenLogicActionFace.OmenLogic.ActivateOmen(omenLogicActionFace.ActionFace.BattleAction,
                        omenLogicActionFace.ActionFace.ActionValue, effectOwner, null);
                }
                PlaySecondEffectActivationSFX();
                SpawnSecondVFX(GetVFXOwnerPosition(effectOwner));
            }
            else
            {
                PlayEffectActivationSFX();
                SpawnVFX(GetVFXOwnerPosition(effectOwner));
            }
        }
    }
}
