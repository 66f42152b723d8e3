/*
 * Casts a choose-dice action once choosing is done. It reads the instance from the shared
 * reference and makes it the battle's current action. The cast itself sits between BattleHandler's
 * BeforeActionCasted and ActionCasted calls.
 */
using Astrea.GameElements;
using GalreNia.Variables;
using UnityEngine;

namespace Astrea.GameStates
{
     [CreateAssetMenu(fileName = "DiceTargetCastState", menuName = "Data/Battle/Game States/Dice Target Cast State")]
    public class DiceTargetCastState : GameState 
    {
        #region Private Variables

       [Header("Action Instance Reference")]
        [SerializeField] private ActionInstanceReference actionInstanceReference;

        #endregion

        public void ActionCasted()
        {
            ActionInstance actionInstance = actionInstanceReference.Value;
            GameObject actionOwner = actionInstance.ActionOwner;

            var chooseDiceAction = actionInstance.ActionFace.BattleAction as Astrea.BattleActions.ChooseDiceAction;

            // Made current before the before-cast hook and the cast itself run.
            ReferenceSingleton<BattleHandler>.Instance.SetCurrentActionInstance(actionInstance);
            if (actionInstance is DiceInstance)
            {
                SetPlayerDiceAsJustPlayed(actionInstance as DiceInstance);
            }

            ReferenceSingleton<BattleHandler>.Instance.BeforeActionCasted();

            // With the override flag set, the face's modified value is passed as the amount;
            // otherwise the action's plain Cast is used.
            if (chooseDiceAction.OverrideDiceToSelectAmount)
            {
                chooseDiceAction.CastAmount(actionInstance.ActionFace.ModifiedActionValue, actionOwner);
            }
            else
            {
                chooseDiceAction.Cast(actionOwner);
            }

            // The optional second action runs its drop logic, with null as the second argument,
            // before the battle is told the cast is done.
            if (actionInstance.ActionFace.EnableSecondAction)
            {
                actionInstance.ActionFace.SecondBattleAction.DiceSecondActionLogic.OnDrop(actionInstance.ActionFace, null, actionOwner);
            }

            ReferenceSingleton<BattleHandler>.Instance.ActionCasted();
        }

        private void SetPlayerDiceAsJustPlayed(DiceInstance diceInstance)
        {
            // Only player-owned dice have their original PlayerDice marked as just played.
            if (diceInstance.DiceOwnerEnum == DiceOwnerEnum.PLAYER)
            {
                (diceInstance.OriginalDice as PlayerDice).DiceJustPlayed = true;
            }
        }

    }
}
