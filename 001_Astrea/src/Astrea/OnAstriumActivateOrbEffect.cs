/*
 * An effect that, when activated, queues a coroutine casting a configured star ability once per
 * point of effect amount. Casts are spaced 0.4 seconds apart and stop early when no corrupted
 * enemy remains. The description combines the cast-orb text, with the ability's sprite and name,
 * and the Astrium effect's name into a "when triggered, X times" sentence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "OnAstriumActivateOrbEffect", menuName = "Data/Battle/Effects/Orion/OnAstriumActivateOrb Effect")]
    public class OnAstriumActivateOrbEffect : Effect
    {
        [Header("Astrium Activate")]
        [SerializeField] private StarAbility starAbility;
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;
        [SerializeField] private AstriumEffect astriumEffect;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string cast_orb_X_activateAstriumDescription = "";
            cast_orb_X_activateAstriumDescription = Smart.Format(localizationManager.GetLocalizedCastOrbActionBase(), StringExtensions.GetSpriteText(starAbility.StarAbilityID) + starAbility.GetLocalizedNameWithoutModifiers());
            return Smart.Format(localizationManager.GetLocalizedWhenTriggered(),
                astriumEffect.GetEffectName(),
                localizationManager.GetLocalizedXTimesFormatted(cast_orb_X_activateAstriumDescription, amount, ""))
            + AppendedDescription();
        }
        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            // The coroutine is enqueued first and the state switched afterwards, so the actions
            // queue state already has work when it becomes active.
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(ActivateStarAbility(effectAmount));
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState);
            return effectAmount;
        }
        IEnumerator ActivateStarAbility(int activationAmount)
        {
            // Zero or negative amounts run no casts.
            for (int i = 0; i < activationAmount; i++)
            {
                starAbility.OnActivateStarAbility();
                yield return new WaitForSeconds(0.4f);
                // The enemy check comes after the wait, so the first cast always happens. With
                // amount 3 and the last enemy cleared by the first cast, only one cast runs.
                if (!currentCorruptedAnimals.IsAnyEnemyActive())
                    break;
            }
        }
    }

}
