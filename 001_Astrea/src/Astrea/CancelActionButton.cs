/*
 * Cancels a dice-targeted action. It raises the cancel events, hides the dice-slot canvas,
 * switches the game to the no-interaction state and lowers a dragged rune's canvas layer. Two
 * frames later it animates the action instance back to its place and cancels any dice drag in
 * progress. ChooseDiceAction.ActionCanceled runs only once that return animation finishes.
 */
using UnityEngine;
using GalreNia.Events;
using GalreNia.Variables;
using GalreNia;
using Astrea.BattleActions;
using Kino;

namespace Astrea
{
    public class CancelActionButton : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private VoidEvent OnCancelDiceTargetCastSpaceInstance;
        [SerializeField] private VoidEvent OnCancelActionButtonPressed;
        [SerializeField] private Canvas chooseDiceSlotCanvas;

        [Header("Reference")]
        [SerializeField] private ActionInstanceReference actionInstanceReference;

        public void CancelActionButtonPressed()
        {
            // The slot cancel event is raised before the button event and before the state change.
            OnCancelDiceTargetCastSpaceInstance.Raise();
            OnCancelActionButtonPressed.Raise();
            chooseDiceSlotCanvas.enabled = false;

            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.NoInteractionState);

            if (actionInstanceReference.Value is RuneInstance)
            {
                (actionInstanceReference.Value as RuneInstance).ToggleOnDragCanvasLayerAndCamera(false);
            }

            // Scheduled on the CoroutineHandler singleton, not on this component, two frames after
            // the cancel.
            InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<CoroutineHandler>.Instance, 2, delegate ()
            {
                // actionInstanceReference.Value is read again inside the completion callback,
                // after the return animation ends.
                actionInstanceReference.Value.GoBackToOriginalPositionAnimation(true, delegate ()
                {
                    (actionInstanceReference.Value.ActionFace.BattleAction as ChooseDiceAction).ActionCanceled();
                });

                ReferenceSingleton<InputManager>.Instance.CheckIfAnyDiceIsBeingDraggedAndCancelDrag();
            }, false);
        }

        /// <summary>
        /// The joystick path does exactly what a mouse press does.
        /// </summary>
        public void OnCancelActionButtonPressedJoystick()
        {
            CancelActionButtonPressed();
        }
    }
}
