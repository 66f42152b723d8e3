/*
 * Activation queues a coroutine in the actions queue and switches the game state to that queue.
 * The coroutine corrupts the owner by the fixed corruptAmount and purifies each active corrupted
 * animal by the effect amount. Its waits and feedback depend on whether VFX are enabled. Both
 * description paths combine the end-of-turn phrase with the configured corrupt and purify action
 * descriptions.
 */
using System.Collections;
using System.Collections.Generic;
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;
using Utils;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ForcefulStreamEffect", menuName = "Data/Battle/Effects/Cellarius/ForcefulStream Effect")]
    public class ForcefulStreamEffect : Effect
    {
        [Header("Action Specifics")]
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;
        [SerializeField] private int corruptAmount;

        [Header("Description")]
        [SerializeField] private PurifyAction purifyAction = null;
        [SerializeField] private CorruptAction corruptAction = null;

        protected override string GetEffectDescriptionWithAmountReplacedWithX(string localizedDescription, int amount, GameObject effectOwner)
        {
            // In the X form the purify part is described with -1, while the corrupt part keeps the
            // fixed corruptAmount.
            return Smart.Format(localizedDescription, localizationManager.GetLocalizedAtTheEndOfYourTurn(false), corruptAction.GetActionDescription(corruptAmount).RemoveLast(), purifyAction.GetActionDescription(-1));
        }

        protected override string GetEffectDescriptionWithAmount(int amount, GameObject effectOwner)
        {
            return Smart.Format(GetLocalizedDescription(), localizationManager.GetLocalizedAtTheEndOfYourTurn(false), corruptAction.GetActionDescription(corruptAmount).RemoveLast(), purifyAction.GetActionDescription(amount));
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            // The effect amount is returned unchanged, and the corrupt and purify happen later
            // inside the queued coroutine.
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAfflictionReliefHealbotForcefulStreamAction(ForcefulStreamCoroutine(effectAmount, effectOwner));
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance
                    .ActionsQueueState);
            return effectAmount;
        }

        private IEnumerator ForcefulStreamCoroutine(int effectAmount, GameObject effectOwner)
        {
            bool vfxEnabled = IsVFXEnabled();
            yield return new WaitForSeconds(vfxEnabled ? 0.3f : 0.2f);
            if (vfxEnabled)
            {
                PlayEffectActivationSFX();
            }
            SpawnVFXOnPlayerPosition();
            // Both Corrupt and Purify receive !vfxEnabled as their last argument, so their
            // behaviour follows the VFX setting.
            effectOwner.GetComponent<PlayerCorruptionStats>().Corrupt(corruptAmount, null, CorruptionPurifyModifierEnum.FORCEFULSTREAM, !vfxEnabled);        
            for (int i = 0; i < currentCorruptedAnimals.activeCorruptedAnimals.Count; i++)
            {
                currentCorruptedAnimals.activeCorruptedAnimals[i].GetComponent<CorruptedAnimalCorruptionStats>().Purify(effectAmount, null, !vfxEnabled);
            }

            // Total waiting is 0.3 + 0.8 = 1.1 seconds with VFX and 0.2 + 0.6 = 0.8 seconds
            // without.
            yield return new WaitForSeconds(vfxEnabled ? 0.8f : 0.6f);
        }
    }
}
