/*
 * Base joystick cast state for actions without target selection. On start it moves the action
 * instance to the cast placement, raises its start event, and highlights targets one frame later.
 * Each frame a select release casts through the subclass's CastAction, and cancel is handed to the
 * input manager.
 */
using UnityEngine;
using UnityEngine.Events;
using GalreNia;
using GalreNia.Events;
using Astrea.BattleActions;

namespace Astrea.GameStates
{
    public abstract class NoTargetSelectionCastStateJoystickAction : NoTargetSelectionCastStateAction
    {
        [SerializeField] private VoidEvent OnStartNoTargetSelectionCastStateJoystick;

        protected abstract void CastAction();

        /// <summary>
        /// Does nothing in the base class. Subclasses override it to highlight their targets.
        /// </summary>
        protected virtual void HighlightTargets() { }


        public override void OnStartState()
        {
            base.OnStartState();

            // Null is passed because no callback is needed for this move.
            inputManager.MoveActionInstanceToDicePlacementCastAction(null);

            OnStartNoTargetSelectionCastStateJoystick.Raise();

            // Highlighting is deferred by one frame.
            InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance, () =>
            {
                HighlightTargets();
            },false);

            // Rune instances are marked as dropped on the cast space already at start.
            if(actionInstance is RuneInstance)
            {
                actionInstance.ActionDroppedOnBattleActionCastSpace();
            }
        }


        public override void Execute(float d)
        {
            if (inputManager.GetSelectButtonUp())
            {
                // Rune instances have their drag canvas layer and camera switched off before the
                // cast, and again on cancel.
                if(actionInstance is RuneInstance)
                {
                    (actionInstance as RuneInstance).ToggleOnDragCanvasLayerAndCamera(false);
                }
                CastAction();
            }

            if (inputManager.GetCancelButtonUp())
            {
                if (actionInstance is RuneInstance)
                {
                    (actionInstance as RuneInstance).ToggleOnDragCanvasLayerAndCamera(false);
                }
            }
            // Runs on every frame, whether or not select was released.
            inputManager.GetCancelButtonUpCancelBattleAction(actionInstance);
        }
    }
}
