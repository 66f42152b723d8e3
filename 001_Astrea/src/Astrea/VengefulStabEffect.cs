/*
 * Counts down toward a retaliation, lowering the stack on each hit that passes the source check.
 * When the count reaches NORMAL, the effect is removed and the owner's basic dice activation is
 * queued, plus a boost activation when boosted. These coroutines play the skill animation and then
 * clear alreadyActivated. RemoveEffect re-adds the effect at startingAmount for a living owner.
 * For the uncontrollable Meissa setup, MeissaPurified raises an event once the owner is found
 * defeated, reporting whether the player side caused it.
 */
using System;
using System.Collections;
using Astrea;
using GalreNia;
using GalreNia.Events;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "VengefulStabEffect", menuName = "Data/Battle/Effects/Enemy/VengefulStab Effect")]
    public class VengefulStabEffect : Effect
    {
        [Header("Vengeful Stab")]
        [SerializeField] private float vengefulStabSFXDelay;
        /// <summary>
        /// Selects the lone action animation plus the delayed SFX, instead of the basic skill
        /// animation.
        /// </summary>
        [SerializeField] private bool vengefulStab;

        [Header("Meissa Battle")]
        [SerializeField] private bool uncontrollableMeissa;
        [SerializeField] [ShowIf("uncontrollableMeissa")] private BoolEvent OnMeissaPurifiedByPlayer;
        /// <summary>
        /// When set, any source advances the countdown; otherwise only player sources do.
        /// </summary>
        [SerializeField] private bool saiphsHelp;

        [NonSerialized]
        private bool alreadyActivated;
        [NonSerialized]
        private int startingAmount;
        /// <summary>
        /// Guards MeissaPurified so the event is raised at most once per initialization; it is
        /// reset only when uncontrollableMeissa is set.
        /// </summary>
        [NonSerialized]
        private bool defeatAlreadyComputed;

        private UnitEffects unitEffects;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string localizedDescription = GetLocalizedDescription();
            if (amount == EffectsValues.NO_VALUE || amount == (int)UnpredictableEffectCountdown.WILD)
            {
                var separatedDescriptions = localizedDescription.Split('\n');
                localizedDescription = GetEffectDescriptionWithAmountReplacedWithX(separatedDescriptions.First(), GetNumberToReplaceWithX(), null);
            }
            else
            {
                // The extra Meissa line is appended before formatting, so its placeholders are
                // filled from the same startingAmount and amount. It is not added in the X form.
                if (uncontrollableMeissa)
                {
                    localizedDescription += "\n" + localizationManager.GetLocalizedString("UncontrollableMeissa_D2");
                }

                localizedDescription = Smart.Format(localizedDescription, startingAmount, amount);
            }

            return localizedDescription;
        }

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            alreadyActivated = false;
            startingAmount = effectAmount;
            unitEffects = effectOwner.GetComponent<UnitEffects>();
            if (uncontrollableMeissa)
            {
                defeatAlreadyComputed = false;
            }
        }

        public override int ActivateEffectWithSource(int effectAmount, GameObject effectOwner, GameObject source)
        {
            if (saiphsHelp)
            {
                if(alreadyActivated)
                    return effectAmount;
            }
            else
            {
                if (!ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(source) || alreadyActivated)
                    return effectAmount;
            }

            var unitEffects = effectOwner.GetComponent<UnitEffects>();
            int remainingEffectAmount = effectAmount - 1;
            // The hit that brings effectAmount down to NORMAL takes this branch; any other hit
            // lowers the stack by one through UnitEffects.
            if (effectAmount - 1 == (int) UnpredictableEffectCountdown.NORMAL)
            {
                alreadyActivated = true;
                unitEffects.IsEffectActiveGetEffectInstance(this).StopBlinkingFeedback(true);
                unitEffects.RemoveEffect(this);
                unitEffects.IsEffectActive(this, true);
                var corruptedAnimalActivation = effectOwner.GetComponent<CorruptedAnimalActivation>();
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState
                    .EnqueueAction(BasicDiceActivation(effectOwner, true));

                // A boosted owner gets a second, boost-dice activation queued after the basic one.
                if (corruptedAnimalActivation.IsBoosted)
                {
                    ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState
                        .EnqueueAction(BasicDiceActivation(effectOwner, false));
                }

                ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
            }
            else
            {
                unitEffects.IsEffectActiveAndDecreaseEffect(this, 1, true, true);
            }

            if (remainingEffectAmount == (int) UnpredictableEffectCountdown.ALMOST_WILD)
            {
                unitEffects.IsEffectActiveGetEffectInstance(this).PlayBlinkingFeedback();
            }

            // Returns the original amount rather than the remaining count; stack changes happen
            // only through the UnitEffects calls above.
            return effectAmount;
        }

        private IEnumerator BasicDiceActivation(GameObject effectOwner, bool basic)
        {
            // Defeat is checked before the waits; a defeated owner skips everything, including
            // clearing alreadyActivated.
            if (!effectOwner.GetComponent<CorruptionStats>().IsDefeated())
            {
                var corruptedAnimalActivation = effectOwner.GetComponent<CorruptedAnimalActivation>();
                yield return new WaitForSeconds(0.2f);

                if (vengefulStab)
                {
                    InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, vengefulStabSFXDelay, () =>
                    {
                        PlayEffectActivationSFX();
                    });
                }

                var animationType = vengefulStab ? AnimationType.SkillLoneAction : AnimationType.SkillBasic;
                if (basic)
                {
                    yield return corruptedAnimalActivation.BasicDiceActivation(animationType);
                }
                else
                {
                    yield return corruptedAnimalActivation.BoostDiceActivation(animationType);
                }

                // Waits three frames after the dice activation before accepting the next trigger;
                // when two coroutines are queued, each clears the flag at its end.
                yield return InvokeAlternatives.WaitForFrames(3);
                alreadyActivated = false;
            }
        }

        public override void RemoveEffect(int effectAmount, GameObject effectOwner)
        {
            if (!effectOwner.GetComponent<CorruptionStats>().IsDefeated())
            {
                effectOwner.GetComponent<UnitEffects>().AddEffect(this, startingAmount);
            }
        }

        public void MeissaPurified(GameObject source, CorruptedAnimalCorruptionStats corruptedAnimalCorruptionStats)
        {
            if(defeatAlreadyComputed)
                return;

            // Defers the defeat check by FramesToWaitToUpdateCorruption plus two frames; a value
            // of 3 gives a 5-frame wait.
            InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<CoroutineHandler>.Instance,
                ReferenceSingleton<BattleHandler>.Instance.FramesToWaitToUpdateCorruption + 2, () =>
                {
                    if (corruptedAnimalCorruptionStats.IsDefeated())
                    {
                        defeatAlreadyComputed = true;
                        // The event value is true when there is no source or when the source is
                        // the player or a companion.
                        OnMeissaPurifiedByPlayer.Raise(source == null || ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(source) || ReferenceSingleton<BattleHandler>.Instance.IsSourceCompanions(source));
                    }
                });
        }
    }
}
