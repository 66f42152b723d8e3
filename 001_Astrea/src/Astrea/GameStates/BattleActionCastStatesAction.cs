using System;
using UnityEngine;

namespace Astrea.GameStates
{
    // Shared base of the cast states: casts the held action instance's face on the chosen target
    // through the battle handler's before-cast and cast steps.
    public class BattleActionCastStatesAction : Action
    {
        // Empty here so that subclasses supply the input handling.
        public override void Execute(float d) { }

        // A click only counts while an action instance is held.
        protected bool beforeRaycastCheck => actionInstance != null;

        protected System.Action noValidRaycastMouseInputAction => () =>
        {
            if (actionInstance != null)
            {
                actionInstance.StopFollowingMouse();
                Debug.Log("NOT A CAST TARGET");
            }
            else
            {
                Debug.Log("No UI Object");
            }
        };

        // castAmount is used when the face has a value, cast when it has none; the second action
        // follows on the same target.
        protected void CastAction(Action<GameObject> castAmount, Action<GameObject> cast, GameObject target)
        {
            ActionInstance instance = actionInstance;
            ActionFace actionFace = instance.ActionFace;
            GameObject source = instance.ActionOwner;

            instance.ActionDroppedOnBattleActionCastSpace();
            if (instance is DiceInstance diceInstance && diceInstance.DiceOwnerEnum == DiceOwnerEnum.PLAYER)
            {
                (diceInstance.OriginalDice as PlayerDice).DiceJustPlayed = true;
            }

            BeforeActionCasted();

            if (actionFace.ActionValue == EffectsValues.NO_VALUE)
                cast(source);
            else
                castAmount(source);

            if (actionFace.EnableSecondAction)
            {
                actionFace.SecondBattleAction.DiceSecondActionLogic.OnDrop(actionFace, target, source);
            }

            ActionCasted();
        }
    }
}
