/*
 * Returns discarded dice to play and then draws. It can be cast only when the discard holds at
 * least one die. Casting starts a coroutine on the shared coroutine runner: it waits for the
 * reshuffle handler to finish, then schedules a draw of the cast amount 0.1 seconds later, with an
 * optional log line when verbose is set.
 */
using System.Collections;
using Astrea.GameElements;
using GalreNia;
using NaughtyAttributes;
using UnityEngine;
namespace Astrea.BattleActions {
    [CreateAssetMenu(fileName = "ReplenishAction", menuName = "Data/Battle/Battle Actions/Tactical Actions/Replenish Action")]
    public class ReplenishAction : BattleAction {
        [Header("Action Specifics")]
        [SerializeField]
        private ReshuffleDiscardedDicesHandler reshuffleDiscardedDicesHandler;
        [SerializeField]
        private PlayerDiceInventoryData discard;
        [Header("Debug")]
        [HorizontalLine(2f, EColor.Black)]
        [SerializeField]
        protected bool verbose;
        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum) {
            // The cast amount plays no part in the check; one discarded die is enough.
            return this.discard.GetDicesAmount() > 0;
        }
        public override void CastAmount(int amount, GameObject source) {
            // Returns at once; the reshuffle and the draw happen later.
            ReferenceSingleton<CoroutineHandler>.Instance.Run(this.ShuffleCoroutine(amount));
        }
        private IEnumerator ShuffleCoroutine(int amount) {
            // The draw is not scheduled until the reshuffle coroutine has finished.
            yield return this.reshuffleDiscardedDicesHandler.ReshuffleDices(true);
            // The coroutine ends right after scheduling, without waiting for the draw.
            InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, 0.1f, delegate {
                ReferenceSingleton<DiceDrawingHandler>.Instance.DrawActionCast(amount);
                DebugExtensions.DebugLogIfVerbose("DRAW ACTION: Drawing " + amount.ToString() + " dice", this.verbose);
            });
            yield break;
        }
    }
}
