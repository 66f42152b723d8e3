/*
 * Drives the controller while the run stats dice preview is open, handing the detail view itself
 * to the shop reward dice input. Initialize and each shoulder page fetch the preview's
 * ZoomableInstance again and call Inspect on it. Every Update then asks that input's
 * DetailButtonInput whether the view stays open, and Disable runs on the first frame it returns
 * false, returning focus to the dice item in the run stats list.
 */
using GalreNia.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class RunstatsDicePreviewJoystickInput : BaseJoystickInput
    {
        [Header("References")]
        [SerializeField]
        private ShopRewardDicePreviewJoystickInput shopRewardDicePreviewJoystickInput;
        [SerializeField]
        private VoidEvent OnHideDicePreview;
        [SerializeField]
        private VoidEvent OnResetClick;
        [SerializeField]
        private BoolEvent OnToggleRunStatsDicePreviewInstanceJoystickGlyphs;

        private RunStatsDicePreviewCanvas runStatsDicePreviewCanvas;
        private ZoomableInstance zoomableInstance;

        protected override ZoomableInstance GetCurrentZoomableInstance() => zoomableInstance;

        public void Initialize(RunStatsDicePreviewCanvas runStatsDicePreviewCanvas)
        {
            this.runStatsDicePreviewCanvas = runStatsDicePreviewCanvas;
            zoomableInstance = this.runStatsDicePreviewCanvas.GetDicePreview().GetComponent<ZoomableInstance>();
            shopRewardDicePreviewJoystickInput.Inspect(zoomableInstance);
            CurrentZoomableInstanceOnMouseOverExit(true);
            OnToggleRunStatsDicePreviewInstanceJoystickGlyphs.Raise(true);
            enabled = true;
        }

        void Update()
        {
            if (inputManager.IsPaused) return;

            // Paging reads GetDicePreview again, since the shown preview object may change, and
            // closes the input manager's dice preview input before inspecting the new one.
            if (inputManager.GetLeftShoulderButtonUp())
            {
                runStatsDicePreviewCanvas.OnPreviousButtonFakeClick();
                zoomableInstance = this.runStatsDicePreviewCanvas.GetDicePreview().GetComponent<ZoomableInstance>();
                inputManager.DisableDicePreviewJoystickInput(false);
                shopRewardDicePreviewJoystickInput.Inspect(zoomableInstance);
            }
            else if(inputManager.GetRightShoulderButtonUp())
            {
                runStatsDicePreviewCanvas.OnNextButtonFakeClick();
                zoomableInstance = this.runStatsDicePreviewCanvas.GetDicePreview().GetComponent<ZoomableInstance>();
                inputManager.DisableDicePreviewJoystickInput(false);
                shopRewardDicePreviewJoystickInput.Inspect(zoomableInstance);
            }

            // Runs after paging in the same frame; there is no separate cancel check, so closing
            // depends only on this returning false.
            if(shopRewardDicePreviewJoystickInput.DetailButtonInput(zoomableInstance)) return;

            Disable();
        }

        public void Disable()
        {
            // The shop preview is closed only if it is still on; focus then returns to the
            // canvas's current dice item by line and element index.
            if (shopRewardDicePreviewJoystickInput.DicePreviewOn) shopRewardDicePreviewJoystickInput.Disable();
            OnResetClick.Raise();
            DiceItem diceItem = runStatsDicePreviewCanvas.CurrentDiceItem;
            inputManager.SetSelectedElementIndex(diceItem.LineIndex, diceItem.ElementIndex);
            diceItem.OnMouseOver();
            OnHideDicePreview.Raise();
            enabled = false;
        }
    }
}
