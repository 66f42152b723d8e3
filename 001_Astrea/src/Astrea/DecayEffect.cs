/*
 * Enemy effect that queues a short sequence on each activation. The sequence plays its sound and
 * visual, waits 0.3 s, adds over-corruption equal to the stack to its owner, flags itself, then
 * holds the queue for 0.6 s. The stack is returned unchanged, so the same amount applies on every
 * activation.
 */
using System.Collections;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DecayEffect", menuName = "Data/Battle/Effects/Enemy/Decay Effect")]
    public class DecayEffect : Effect
    {
        protected override string GetLocalizedDescription()
        {
            // The start-of-turn prefix is placed before the base text.
            return localizationManager.GetLocalizedAtTheStartOfItsTurn(true) + base.GetLocalizedDescription();
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
            gameStateManager.ActionsQueueState.EnqueueAction(DecayCoroutine(effectAmount, effectOwner));
            gameStateManager.SetState(gameStateManager.ActionsQueueState);

            return effectAmount;
        }

        private IEnumerator DecayCoroutine(int effectAmount, GameObject effectOwner)
        {
            PlayEffectActivationSFX();
            SpawnVFX(effectOwner.transform.position, 2f);

            yield return new WaitForSeconds(0.3f);

            effectOwner.GetComponent<CorruptedAnimalCorruptionStats>().ModifyOverCorruption(effectAmount);
            effectOwner.GetComponent<UnitEffects>().IsEffectActive(this, true, true);

            yield return new WaitForSeconds(0.6f);
        }
    }
}
