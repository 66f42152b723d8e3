/*
 * Casts a wrapped action scaled by the number of dice in the player's hand, then gives an
 * end-of-turn coroutine to the actions queue state and switches to that state. The coroutine waits
 * three frames, marks the end-player-turn state as calm-triggered, enters it, and waits three more
 * frames.
 */
using System.Collections;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "CalmAction", menuName = "Data/Battle/Battle Actions/Calm Action")]
    public class CalmAction : BattleAction
    {
        [SerializeField] private BattleAction battleAction;
        public BattleAction BattleAction { get => battleAction; }

        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            // For a source that is neither a rune nor a companion die, one die is dropped from the
            // hand count. With 5 dice in hand and an amount of 2, a normal die casts 2 * 4 = 8,
            // while a rune or companion die casts 2 * 5 = 10.
            bool notIncludeActionInCastedCount = true;
            if (ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance is RuneInstance || ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance.DiceOwnerEnum == DiceOwnerEnum.COMPANION)
            {
                notIncludeActionInCastedCount = false;
            }

            battleAction.CastTargetAmount(target, amount * (ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceInHandAmount() + (notIncludeActionInCastedCount ? -1 : 0)), source);

            // The coroutine is registered with the queue state before switching to it, so the turn
            // ends from within that state rather than during this call.
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.SetCalmActionAction(EndPlayerTurn());
            ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
        }

        private IEnumerator EndPlayerTurn()
        {
            yield return InvokeAlternatives.WaitForFrames(3, false);

            ReferenceSingleton<GameStateManager>.Instance.EndPlayerTurnState.SetCalmTriggered();
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.EndPlayerTurnState, false, false);

            yield return InvokeAlternatives.WaitForFrames(3, false);
        }
    }
}
