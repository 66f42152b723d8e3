/*
 * Counts down toward a reroll of the owner's dice during the player's turn. Each qualifying
 * activation lowers the stack by one. When the count reaches NORMAL, a coroutine is queued that
 * rerolls the dice, removes the effect and clears alreadyActivated. RemoveEffect puts the effect
 * back at startingAmount, so the countdown restarts. The description shows either the first line
 * with an X or the starting and current counts.
 */
using System;
using Astrea;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "UnpredictableEffect", menuName = "Data/Battle/Effects/Enemy/Unpredictable Effect")]
    public class UnpredictableEffect : Effect
    {
        [Header("Reactive Specifics")]
        [SerializeField]
        private BattleActions.RerollAction rerollAction;

        /// <summary>
        /// Set while a reroll is queued, so further activations are skipped until the coroutine
        /// clears it; NonSerialized keeps it out of the asset's saved data.
        /// </summary>
        [NonSerialized]
        private bool alreadyActivated;
        [NonSerialized]
        private int startingAmount;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string localizedDescription = GetLocalizedDescription();
            if (amount == EffectsValues.NO_VALUE || amount == (int)UnpredictableEffectCountdown.WILD)
            {
                // Only the first line of the localized text is used for the NO_VALUE or WILD form.
                var separatedDescriptions = localizedDescription.Split('\n');
                localizedDescription = GetEffectDescriptionWithAmountReplacedWithX(separatedDescriptions.First(), GetNumberToReplaceWithX(), null);
            }
            else
            {
                localizedDescription = Smart.Format(localizedDescription, startingAmount, amount);
            }

            return localizedDescription;
        }

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            alreadyActivated = false;
            startingAmount = effectAmount;
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            var gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
            // Returns the amount unchanged in these cases: the previous state was the start or end
            // of the player's turn, either state still has pending activations, it is the enemy
            // turn, a reroll is pending, or the owner's basic dice are not spawned.
            if (gameStateManager.PreviouslyGameState == gameStateManager.StartPlayerTurnState ||
                gameStateManager.StartPlayerTurnState.StartTurnActivations.Count > 0 ||
                gameStateManager.PreviouslyGameState == gameStateManager.EndPlayerTurnState ||
                gameStateManager.EndPlayerTurnState.EndTurnActivations.Count > 0 ||
                ReferenceSingleton<TurnManager>.Instance.CurrentTurn ==
                ReferenceSingleton<TurnManager>.Instance.EnemyTurn || alreadyActivated ||
                !effectOwner.GetComponent<UnitsDiceActivation>().BasicDiceSpawned)
            {
                return effectAmount;
            }

            var unitEffects = effectOwner.GetComponent<UnitEffects>();
            int remainingEffectAmount = effectAmount - 1;
            if (effectAmount - 1 == (int)UnpredictableEffectCountdown.NORMAL)
            {
                alreadyActivated = true;
                gameStateManager.ActionsQueueState.EnqueueAfterAction(ActivateUnpredictable(effectOwner, unitEffects));
                // Does not switch state while in PrecisionActionState; the reroll is still queued
                // in that case.
                if (gameStateManager.CurrentState != gameStateManager.PrecisionActionState)
                {
                    gameStateManager.SetActionsQueueState();
                }
            }

            // The stack is lowered through UnitEffects as well as being returned as
            // remainingEffectAmount.
            unitEffects.IsEffectActiveAndDecreaseEffect(this, 1, true, false);

            if (remainingEffectAmount == (int)UnpredictableEffectCountdown.ALMOST_WILD)
            {
                unitEffects.IsEffectActiveGetEffectInstance(this).PlayBlinkingFeedback();
            }

            return remainingEffectAmount;
        }

        System.Collections.IEnumerator ActivateUnpredictable(GameObject effectOwner, UnitEffects unitEffects)
        {
            yield return InvokeAlternatives.WaitForFrames(3);
            // If the owner is defeated, the flag is never cleared, so later activations stay
            // skipped.
            if (!effectOwner.GetComponent<CorruptionStats>().IsDefeated())
            {
                PlayEffectActivationSFX();
                var diceInstances = effectOwner.GetComponent<CorruptedAnimalActivation>().GetDiceInstancesToRoll();
                rerollAction.ExternalCast(diceInstances);
                SpawnVFX(GetVFXOwnerPosition(effectOwner), 4f);
                unitEffects.RemoveEffect(this);
                yield return new WaitForSeconds(0.1f);
                alreadyActivated = false;
            }
        }

        public override void RemoveEffect(int effectAmount, GameObject effectOwner)
        {
            if (!effectOwner.GetComponent<CorruptionStats>().IsDefeated())
            {
                // A living owner gets the effect back at startingAmount, which restarts the
                // countdown.
                effectOwner.GetComponent<UnitEffects>().AddEffect(this, startingAmount);
            }
        }
    }
}
