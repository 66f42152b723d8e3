/*
 * A start-of-turn enemy effect. ActivateEffect queues RuinCoroutine on the actions queue and
 * switches to that state, returning the amount unchanged. The coroutine, run only while an enemy
 * is active, shows feedback, corrupts the owner by the full amount and then lowers the stack, with
 * pauses of 0.7, 0.3 and 0.6 seconds (1.6 s in total).
 */
using System.Collections;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "RuinEffect", menuName = "Data/Battle/Effects/Enemy/Ruin Effect")]
    public class RuinEffect : Effect
    {
        [SerializeField]
        private CurrentCorruptedAnimals currentCorruptedAnimals;
        protected override string GetEffectDescriptionWithAmount(int amount, GameObject effectOwner)
        {
            string conditionText = localizationManager.GetLocalizedAtTheStartOfItsTurn();
            string effectText = localizationManager.GetLocalizedEffectOwnerReceiveFormatted(false, amount);
            // RemoveLast drops the final character of the receive text before it is embedded in
            // the condition sentence.
            return localizationManager.GetLocalizedConditionActivationThenDecreaseFormatFormatted(conditionText,
                StringExtensions.RemoveLast(effectText), this);
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.
                EnqueueNefariousPulseDischargeRuinAction(RuinCoroutine(effectAmount, effectOwner));
            ReferenceSingleton<GameStateManager>.Instance.SetState(
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState);
            
            // The stack is not reduced here; the decrease happens later inside the coroutine.
            return effectAmount;
        }

        private IEnumerator RuinCoroutine(int effectAmount, GameObject effectOwner)
        {
            // If no enemy is active when the coroutine runs, nothing happens and the stack keeps
            // its amount.
            if (currentCorruptedAnimals.IsAnyEnemyActive())
            {
                UnitEffects unitEffects = effectOwner.GetComponent<UnitEffects>();
                unitEffects.IsEffectActive(this);
                SpawnVFX(GetVFXOwnerPosition(effectOwner));
                if (IsVFXEnabled())
                {
                    PlayEffectActivationSFX();
                }
    
                yield return new WaitForSeconds(0.7f);
                // Corrupts the owner by the whole amount, for example Corrupt(3) for 3 stacks.
                effectOwner.GetComponent<CorruptionStats>().Corrupt(effectAmount);
                yield return new WaitForSeconds(0.3f);
                unitEffects.IsEffectActiveAndDecreaseEffect(this);
                yield return new WaitForSeconds(0.6f);
            }
        }
    }
}
