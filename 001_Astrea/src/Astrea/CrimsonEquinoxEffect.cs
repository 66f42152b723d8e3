/*
 * A counter on the enemy that purification wears down. Each purify subtracts from the stack. When
 * the stack reaches zero, the owner's dice are activated out of turn through the actions queue,
 * once as basic or, if boosted, basic then boost. A reset coroutine, handed to the queue's
 * after-dice-activation slot, restores the stack to its starting amount only in state two of
 * SingularityGoddessEffect. The alreadyActivated flag ignores further purifies from the trigger
 * until that reset runs.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CrimsonEquinoxEffect", menuName = "Data/Battle/Effects/Enemy/CrimsonEquinox Effect")]
    public class CrimsonEquinoxEffect : Effect
    {
        [Header("State Two Effect")]
        [SerializeField] private SingularityGoddessEffect singularityGoddessEffect;
        [Header("VFX")]
        [SerializeField] private float delayToDiceActivation;
        [SerializeField] private float delayToVFXSpawn;
        /// <summary>
        /// Set when the counter hits zero, cleared at the end of ResettingCrimsonEquinox.
        /// </summary>
        [System.NonSerialized] private bool alreadyActivated;
        [System.NonSerialized] private int startingAmount;
        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            // German uses the base description; other languages format {0} with the owner-receives
            // text for startingAmount, with its last character removed.
            if (LanguagesIndexes.IsCurrentLanguageGerman())
                return base.GetEffectDescription(amount, effectOwner);

            return Smart.Format(GetLocalizedDescription(), localizationManager.GetLocalizedEffectOwnerReceiveFormatted(true, startingAmount).RemoveLast());
        }

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            alreadyActivated = false;
            startingAmount = effectAmount;
        }

        public override int ActivateEffectWithPurifyAmountAndSource(int effectAmount, GameObject effectOwner, int purifyAmount, GameObject source)
        {
            if (alreadyActivated)
            {
                return effectAmount;
            }

            // Example: stack 3 and purify 5 gives -2, so it triggers and decreases the stack by 5.
            // Stack 3 and purify 1 gives 2, so the stack only drops by 1.
            int finalEffectAmount = effectAmount - purifyAmount;
            UnitEffects unitEffects = effectOwner.GetComponent<UnitEffects>();

            if (finalEffectAmount <= 0)
            {
                alreadyActivated = true;

                unitEffects.IsEffectActiveAndDecreaseEffect(this, purifyAmount);

                GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
                // Hands the reset coroutine to the actions queue state's
                // after-Crimson-Equinox-dice-activation slot, separate from the dice actions
                // enqueued below.
                gameStateManager.ActionsQueueState.SetAfterCrimsomEquinoxDiceActivationAction(ResettingCrimsonEquinox(unitEffects));

                if (effectOwner.GetComponent<CorruptedAnimalActivation>().IsBoosted)
                {
                    gameStateManager.ActionsQueueState.EnqueueAction(DiceActivation(effectOwner, true));
                    gameStateManager.ActionsQueueState.EnqueueAction(DiceActivation(effectOwner, false));

                }
                else
                {
                    gameStateManager.ActionsQueueState.EnqueueAction(DiceActivation(effectOwner, true));
                }

                // Switches to the actions queue state once the dice actions are enqueued.
                gameStateManager.SetActionsQueueState();
            }
            else
            {
                unitEffects.IsEffectActiveAndDecreaseEffect(this, purifyAmount, true, true);
            }

            return effectAmount;
        }

        private IEnumerator ResettingCrimsonEquinox(UnitEffects unitEffects)
        {
            // Waits three frames before checking the Astrea state.
            yield return InvokeAlternatives.WaitForFrames(3);

            // While in state one, or while the form change is still running, the counter is not
            // restored, so Crimson Equinox only recharges in state two.
            if (!singularityGoddessEffect.StateOne && !singularityGoddessEffect.ChangingAstreaState)
            {
                unitEffects.RemoveEffect(this, false);
                unitEffects.AddEffect(this, startingAmount, true, false);
            }

            // Cleared in every case, so the next purification can trigger again even when the
            // stack was not refilled.
            alreadyActivated = false;
        }

        private IEnumerator DiceActivation(GameObject effectOwner, bool basic)
        {
            CorruptedAnimalActivation corruptedAnimalActivation = effectOwner.GetComponent<CorruptedAnimalActivation>();
            // Lead-in is 0.5 s with VFX enabled and 0.2 s without.
            yield return new WaitForSeconds(IsVFXEnabled() ? 0.5f : 0.2f);//para no spammear este efecto, por If Enemy, If Player

            effectOwner.GetComponent<UnitEffects>().IsEffectActive(this, true, true);
            if (IsVFXEnabled())
            {
                yield return new WaitForSeconds(delayToVFXSpawn);

                SpawnVFX(GetVFXOwnerPosition(effectOwner), 5f);
                PlayEffectActivationSFX();

                yield return new WaitForSeconds(delayToDiceActivation);
            }

            // With basic true this runs BasicDiceActivation with the attack animation, otherwise
            // BoostDiceActivation; the final 0.3 s wait spaces out the next queued action.
            if (basic)
                yield return corruptedAnimalActivation.BasicDiceActivation(AnimationType.Attack);
            else
                yield return corruptedAnimalActivation.BoostDiceActivation(AnimationType.Attack);

            yield return new WaitForSeconds(0.3f);
        }
    }
}
