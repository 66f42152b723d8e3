/*
 * Queues the activation of all star abilities on the caster's Orion astrarium with the given
 * amount, then switches the game state to the action queue so it runs. When the queue starts the
 * wrapper coroutine, the wrapper first calls CheckCancelAutoOnDiceCastedOnRuneCasted for the
 * source. It then runs the activation through the coroutine handler and waits for it to finish.
 */
using System.Collections;
using UnityEngine;
using NaughtyAttributes;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "EquivalentConjurationAction", menuName = "Data/Battle/Battle Actions/Orion/EquivalentConjuration Action")]
    public class EquivalentConjurationAction : BattleAction
    {
        public override void CastAmount(int amount, GameObject source) 
        {
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(CastCoroutine(ReferenceSingleton<BattleHandler>.Instance.GetOrionAstrarium(source).ActivateAllStarsAbilitiesCoroutine(amount), source));
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState);
        }

        /// <summary>
        /// Yielding on the handler's Run keeps the queued action going until the wrapped activation
        /// completes.
        /// </summary>
        private IEnumerator CastCoroutine(IEnumerator coroutineToUse, GameObject source) 
        {
            CheckCancelAutoOnDiceCastedOnRuneCasted(source);
            yield return ReferenceSingleton<GalreNia.CoroutineHandler>.Instance.Run(coroutineToUse);
        }
    }
}
