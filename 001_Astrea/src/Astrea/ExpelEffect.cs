/*
 * On activation, queues a coroutine on the game state manager's actions queue and switches to that
 * state. The coroutine stops if the owner's corruption stats report defeat. Otherwise it marks the
 * effect active on the owner and, between short waits, activates the referenced action face's omen
 * with the amount. The description puts that action's lowercased description into the
 * shuffle-trigger text.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;
namespace Astrea
{
    [CreateAssetMenu(fileName = "ExpelEffect", menuName = "Data/Battle/Effects/Sentinels/Expel Effect")]
    public class ExpelEffect : Effect
    {
        [Header("Description")]
        [SerializeField]
        private OmenLogicActionFace omenLogicActionFace;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
	        return Smart.Format(localizationManager.GetWheneverYouShuffleYourDicePool(), omenLogicActionFace.ActionFace.BattleAction.GetActionDescription(amount).LowercaseFirst());
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(ShuffleBombCoroutine(effectAmount, effectOwner));
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState);

            return effectAmount;
        }

        System.Collections.IEnumerator ShuffleBombCoroutine(int effectAmount, GameObject effectOwner)
        {
	        if (effectOwner.GetComponent<CorruptionStats>().IsDefeated())
		        yield break;

	        effectOwner.GetComponent<UnitEffects>().IsEffectActive(this, true, true);

            yield return new WaitForSeconds(0.4f);
            omenLogicActionFace.ActivateOmen(effectAmount);
            yield return new WaitForSeconds(0.3f);
        }
    }
}
