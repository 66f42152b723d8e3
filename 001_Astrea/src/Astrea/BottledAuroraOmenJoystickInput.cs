/*
 * Drives joystick navigation across a single row of zoomable items on a BottledAuroraOmenCanvas.
 * Initialize must run first: it stores the canvas, hides the hide and unhide buttons, hovers item
 * 0 and enables the component so Update starts polling. In Update, select clicks the hovered
 * item's Button, and cancel switches to the inspect-only state and leaves an unhide callback on
 * the input manager to restore everything. Left or right moves the index with clamping. Select and
 * cancel both disable this component, and only Initialize or that unhide callback turn it back on.
 */
using UnityEngine;
using NaughtyAttributes;
using Astrea;
using UnityEngine.UI;

namespace Astrea
{
    public class BottledAuroraOmenJoystickInput : BaseJoystickInput
    {
        private BottledAuroraOmenCanvas bottledAuroraOmenCanvas;

        /// <summary>
        /// Position in the canvas's zoomable list; Update clamps it to the range 0 through Count
        /// minus 1.
        /// </summary>
        [ShowNonSerializedField]
        protected int currentIndex;

        private Button hideButton;
        private Button unhideButton;

        protected override ZoomableInstance GetCurrentZoomableInstance()
        {
            return bottledAuroraOmenCanvas.BottledAuroraOmenZoomableInstances[currentIndex];
        }

        public void Initialize(BottledAuroraOmenCanvas bottledAuroraOmenCanvas)
        {
            this.bottledAuroraOmenCanvas = bottledAuroraOmenCanvas;
            this.hideButton = bottledAuroraOmenCanvas.HideButton.GetComponent<Button>();
            this.unhideButton = bottledAuroraOmenCanvas.UnhideButton.GetComponent<Button>();

            // The buttons are only hidden from view; Update still fires their onClick handlers
            // from code.
            this.hideButton.gameObject.SetActive(false);
            this.unhideButton.gameObject.SetActive(false);

            currentIndex = 0;
            CurrentZoomableInstanceOnMouseOverExit(true);
            enabled = true;
        }

        public override void OnAfterOptionPressed()
        {
            CurrentZoomableInstanceOnMouseOverExit(false);
        }

        public override void OnAfterResumePressed()
        {
            CurrentZoomableInstanceOnMouseOverExit(true);
        }

        private void Update()
        {
            if (inputManager.IsPauseOrIsJoystickNotBeingUsed()) return;

            if (inputManager.GetSelectButtonUp())
            {
                // Hover is cleared before the click so the item does not stay highlighted; if the
                // Button is not interactable, the frame goes on to the cancel and axis checks.
                GetCurrentZoomableInstance().OnMouseExit();

                var button = GetCurrentZoomableInstance().GetComponent<Button>();

                if (button.interactable)
                {
                    button.onClick.Invoke();
                    // Returning here skips the cancel and axis checks for this frame.
                    DisableInput();
                    return;
                }
            }

            // Cancel is ignored while the game is already in the inspect-only state.
            if (inputManager.GetCancelButtonUp() && ReferenceSingleton<GameStateManager>.Instance.CurrentState != ReferenceSingleton<GameStateManager>.Instance.ChooseActionStateInspectOnly)
            {
                // The callback is stored before the state changes, for the input manager to run
                // later: it clears the input manager's own hovered item, re-hovers this row,
                // returns to the previous game state, clicks unhide and re-enables this component.
                inputManager.OnUnhideAction = () =>
                {
                    inputManager.CurrentZoomableInstance.OnMouseExit();
                    CurrentZoomableInstanceOnMouseOverExit(true);
                    ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.PreviouslyGameState, true, false);
                    unhideButton.onClick.Invoke();
                    enabled = true;
                };
                CurrentZoomableInstanceOnMouseOverExit(false);
                ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.ChooseActionStateInspectOnly, false, true);
                hideButton.onClick.Invoke();
                DisableInput();
            }

            if (inputManager.GetAxisInput())
            {
                // Example: at index 0, left gives -1, which Mathf.Max clamps back to 0, and the
                // same item is hovered again.
                CurrentZoomableInstanceOnMouseOverExit(false);

                if (inputManager.GetHorizontalAxisLeft())
                {
                    currentIndex--;
                    currentIndex = Mathf.Max(0, currentIndex);
                }
                else if (inputManager.GetHorizontalAxisRight())
                {
                    currentIndex++;
                    currentIndex = Mathf.Min(bottledAuroraOmenCanvas.BottledAuroraOmenZoomableInstances.Count - 1, currentIndex);
                }

                CurrentZoomableInstanceOnMouseOverExit(true);
            }
        }

        /// <summary>
        /// Only stops Update polling; the current hover is left as it is.
        /// </summary>
        public void DisableInput()
        {
            enabled = false;
        }
    }
}
