/*
 * Once the battle's turn counter reaches a configured turn, each activation queues a coroutine on
 * the actions queue state and switches to that state. The coroutine marks the effect active and
 * fires an omen action face with the effect amount, so the action happens later, not inside
 * ActivateEffect. The description joins a localized end-of-turn phrase with the face's action
 * description, formats it with the trigger turn, and appends the critical note.
 */
using UnityEngine;
using System.Collections;
using SmartFormat = UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "ChargingAntennasEffect", menuName = "Data/Battle/Effects/Austra/ChargingAntennas Effect")]
    public class ChargingAntennasEffect : Effect
    {
        [SerializeField]
        private int turnToTrigger;
        [SerializeField]
        private OmenLogicActionFace omenLogicActionFace;

        protected override string GetEffectDescriptionWithAmountReplacedWithX(string localizedDescription, int amount, GameObject effectOwner)
        {
            // The X-replaced variant ignores the given description and amount and formats with a
            // fixed constant instead.
            return GetEffectDescription(-2);
        }

        protected override string GetEffectDescriptionWithAmount(int amount, GameObject effectOwner)
        {
            return GetEffectDescription(amount);
        }

        private string GetEffectDescription(int amount)
        {
            string actionDescription = localizationManager.GetLocalizedAtTheEndOfYourTurn().LowercaseFirst() + localizationManager.GetLocalizedSpace() + omenLogicActionFace.ActionFace.BattleAction.GetActionDescription(amount);
            // Placeholder 0 is the trigger turn and placeholder 1 the end-of-turn action text; the
            // critical note always follows on a new line.
            return SmartFormat.Smart.Format(GetLocalizedDescription(), turnToTrigger, actionDescription) + "\n" + localizationManager.GetLocalizedThisPurifyCanTriggerCritical();
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            // Nothing is queued before the counter reaches turnToTrigger, but the amount is still
            // returned. With turnToTrigger 3, turns 1 and 2 do nothing, and turn 3 and every later
            // activation enqueue.
            if(ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats.CurrentBattle.BattleTurnCounter >= turnToTrigger)
            {
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAfflictionReliefHealbotForcefulStreamAction(ActivateEffectCoroutine(effectAmount, effectOwner));
                // The coroutine is enqueued before the state changes, so it is already in the
                // queue when the queue state starts.
                ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState);
            }
            return effectAmount;
        }

        private IEnumerator ActivateEffectCoroutine(int effectAmount, GameObject effectOwner)
        {
            // A 0.2 s wait comes before the highlight and omen, and a 0.6 s wait holds the queue
            // after them.
            yield return new WaitForSeconds(0.2f);
            effectOwner.GetComponent<UnitEffects>().IsEffectActive(this, true, true);
            omenLogicActionFace.ActivateOmen(effectAmount);
            yield return new WaitForSeconds(0.6f);
        }
    }
}
