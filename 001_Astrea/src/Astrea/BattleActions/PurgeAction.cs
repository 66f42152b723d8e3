/*
 * Only the player's dice can purge. For a player source, it destroys the die currently being cast,
 * fires and resets the WickedsCardOmenAction callbacks, then tries to return to the choose-action
 * state with ThreeFrames waiting.
 */
using Astrea.GameElements;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "PurgeAction", menuName = "Data/Battle/Battle Actions/Purge Action")]
    public class PurgeAction : BattleAction
    {
        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            return diceOwnerEnum == DiceOwnerEnum.PLAYER;
        }

        public override void Cast(GameObject source)
        {
            // Passes false for playerHand because the condition looks only at the owner. An enemy
            // source returns with no effect.
            if(!CheckConditionToBeCasted(false, ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(source) ? DiceOwnerEnum.PLAYER : DiceOwnerEnum.ENEMY))
            {
                return;
            }

            // No-interaction is set only outside the action queue, so a purge running from the
            // queue does not replace the queue state.
            if (ReferenceSingleton<GameStateManager>.Instance.CurrentState != ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState)
            {
                ReferenceSingleton<GameStateManager>.Instance.SetNoInteractionState();
            }

            (ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance as DiceInstance).DestroyDiceDisposeAction();
            ReferenceSingleton<MiscOmensHandler>.Instance.WickedsCardOmenAction?.Invoke(source, ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject);
            ReferenceSingleton<MiscOmensHandler>.Instance.ResetWickedsCardOmenAction?.Invoke(source);
            ReferenceSingleton<GameStateManager>.Instance.TryEnterChooseActionState(WaitForFramesType.ThreeFrames);
        }
    }
}
