/*
 * Moves the orbs on the caster's Orion astrarium as a queued coroutine, then switches to the
 * action queue state so it runs. BACKANDFORTH uses its own movement with the raw amount. The other
 * two directions share one movement, with the amount signed by direction. The wrapper calls
 * CheckCancelAutoOnDiceCastedOnRuneCasted before running the movement and waiting for it.
 */
using UnityEngine;
using System.Collections;
using NaughtyAttributes;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "MoveOrbsAction", menuName = "Data/Battle/Battle Actions/Orion/MoveOrbs Action")]
    public class MoveOrbsAction : BattleAction
    {
        [Header("Action Specifics")]       
        [SerializeField] private MoveOrbsEnum moveOrbsEnum;
        public enum MoveOrbsEnum { CLOCKWISE, COUNTERCLOCKWISE, BACKANDFORTH }

        public override void CastAmount(int amount, GameObject source) 
        {
            if (moveOrbsEnum == MoveOrbsEnum.BACKANDFORTH)
            {
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(CastCoroutine(ReferenceSingleton<BattleHandler>.Instance.GetOrionAstrarium(source).MoveOrbsBackAndForthCoroutine(amount), source));
                ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState);
                // The early return keeps a back-and-forth cast from also enqueuing a signed move.
                return;
            }
            // Counterclockwise is a negative step, so amount 3 moves by -3 and clockwise by 3.
            int moveAmount = moveOrbsEnum == MoveOrbsEnum.COUNTERCLOCKWISE ? -amount : amount;
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(CastCoroutine(ReferenceSingleton<BattleHandler>.Instance.GetOrionAstrarium(source).MoveOrbsCoroutine(moveAmount), source));
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState);
        }

        /// <summary>
        /// Yielding on the handler's Run holds the queue until the movement finishes.
        /// </summary>
        private IEnumerator CastCoroutine(IEnumerator coroutineToUse, GameObject source) 
        {
            CheckCancelAutoOnDiceCastedOnRuneCasted(source);
            yield return ReferenceSingleton<GalreNia.CoroutineHandler>.Instance.Run(coroutineToUse);
        }
    }
}
