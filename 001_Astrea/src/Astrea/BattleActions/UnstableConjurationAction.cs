/*
 * Queues the activation of a random star's ability on the caster's Orion astrarium with the given
 * amount, then switches the game state to the action queue so it runs. When the queue starts the
 * wrapper, the wrapper first calls CheckCancelAutoOnDiceCastedOnRuneCasted for the source. It then
 * runs the activation through the coroutine handler and waits for it to end.
 */
using System.Collections;
using UnityEngine;
using NaughtyAttributes;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "UnstableConjurationAction", menuName = "Data/Battle/Battle Actions/Orion/UnstableConjuration Action")]
    public class UnstableConjurationAction : BattleAction
    {
        public override void CastAmount(int amount, GameObject source) 
        {
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(CastCoroutine(ReferenceSingleton<BattleHandler>.Instance.GetOrionAstrarium(source).ActivateRandomStarAbilityCoroutine(amount), source));
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState);
        }

        /// <summary>
        /// Yielding on the handler's Run keeps the queued action running until the random
        /// activation completes.
        /// </summary>
        private IEnumerator CastCoroutine(IEnumerator coroutineToUse, GameObject source) 
        {
            CheckCancelAutoOnDiceCastedOnRuneCasted(source);
            yield return ReferenceSingleton<GalreNia.CoroutineHandler>.Instance.Run(coroutineToUse);
        }
    }
}
