/*
 * Confirms a dice-targeted action. It cancels any dice drag, lowers a dragged rune's canvas layer,
 * hides the slot canvas and disables itself. It then raises the store and cast events and tells
 * DiceTargetCastState the action was cast. The button's interactable flag is switched on and off
 * by OnToggleCastButton and is cleared on cancel or cast. The joystick handler checks that flag
 * before it acts.
 */
using GalreNia.Events;
using GalreNia.Variables;
using UnityEngine;
using UnityEngine.UI;
using GalreNia;
using Astrea.BattleActions;

namespace Astrea
{
    public class CastButton : MonoBehaviour
    {
        [Header("Events")]
        [SerializeField] private VoidEvent OnStoreDiceTargetCastSpaceInstance;
        [SerializeField] private VoidEvent OnCastDiceButtonPressed;

        [Header("References")]
        [SerializeField] private ActionInstanceReference actionInstanceReference;
        [SerializeField] private GameStates.DiceTargetCastState diceTargetCastState;

        [Header("Components")]
        [SerializeField] private Button button;
        [SerializeField] private Canvas chooseDiceSlotCanvas;

        public void OnCastActionButtonPressedJoystick()
        {
            // A joystick press on a disabled button does nothing. Otherwise the hover on the
            // current zoomable is cleared before casting.
            if (button.interactable)
            {
                ReferenceSingleton<InputManager>.Instance.CurrentZoomableInstance.OnMouseExit();
                CastButtonPressed();
            }
        }

        public void OnToggleCastButton(bool value)
        {
            button.interactable = value;
        }

        public void OnCancelDiceTargetCastSpaceInstance()
        {
            button.interactable = false;
        }

        /// <summary>
        /// Order of steps: the drag is cancelled first, then the canvas and button are turned off.
        /// The store event is raised before the cast event, and DiceTargetCastState.ActionCasted is
        /// called last.
        /// </summary>
        public void CastButtonPressed()
        {
            ReferenceSingleton<InputManager>.Instance.CheckIfAnyDiceIsBeingDraggedAndCancelDrag();

            if (actionInstanceReference.Value is RuneInstance)
            {
                (actionInstanceReference.Value as RuneInstance).ToggleOnDragCanvasLayerAndCamera(false);
            }

            chooseDiceSlotCanvas.enabled = false;

            button.interactable = false;

            OnStoreDiceTargetCastSpaceInstance.Raise();

            OnCastDiceButtonPressed.Raise();
            diceTargetCastState.ActionCasted();
        }
    }
}
