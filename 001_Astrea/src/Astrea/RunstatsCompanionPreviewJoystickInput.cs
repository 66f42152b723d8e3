/*
 * Drives the controller while a single companion preview from the run stats screen is open.
 * Initialize wraps the preview's companion reward in a one-element array and focuses it. Update
 * then pages companions with the shoulder buttons, switches views with play, opens the detail view
 * through the shop reward companion input, and closes on cancel. isInspecting is shared state:
 * while it is set, the shop input gets each frame first, and Disable uses it to close the detail
 * view before returning focus to the run stats list.
 */
using GalreNia.Events;
using GalreNia.Extensions;
using UnityEngine;

namespace Astrea
{
    public class RunstatsCompanionPreviewJoystickInput : BaseJoystickInput
    {
        [Header("References")]
        [SerializeField]
        private ShopRewardCompanionPreviewJoystickInput shopRewardCompanionPreviewJoystickInput;
        [SerializeField]
        private VoidEvent OnHideCompanionPreview;
        [SerializeField]
        private VoidEvent OnResetClick;
        [SerializeField]
        private BoolEvent OnToggleRunStatsCompanionPreviewInstanceJoystickGlyphs;

        private RunStatsCompanionPreviewCanvas runStatsCompanionPreviewCanvas;
        /// <summary>
        /// Holds one element, the companion reward's ZoomableInstance; paging does not rebuild the
        /// array, so the same instance stays focused.
        /// </summary>
        private ZoomableInstance[] zoomableInstances;

        protected override ZoomableInstance GetCurrentZoomableInstance() => zoomableInstances.First();

        private bool isInspecting;

        /// <summary>
        /// The canvas must already hold its CompanionReward, whose ZoomableInstance is looked up
        /// once here; glyphs, hover and the input manager's focus are all set before Update is
        /// enabled.
        /// </summary>
        public void Initialize(RunStatsCompanionPreviewCanvas runStatsCompanionPreviewCanvas)
        {
            this.runStatsCompanionPreviewCanvas = runStatsCompanionPreviewCanvas;
            zoomableInstances = new ZoomableInstance[] { this.runStatsCompanionPreviewCanvas.CompanionReward.GetComponent<ZoomableInstance>() };
            OnToggleRunStatsCompanionPreviewInstanceJoystickGlyphs.Raise(true);
            CurrentZoomableInstanceOnMouseOverExit(true);
            inputManager.MoveToNextZoomableInstance(zoomableInstances.First());
            enabled = true;
        }

        void Update()
        {
            if (inputManager.IsPaused) return;

            // While the detail view is open, the shop input handles the frame. Once it returns
            // false, inspect mode ends, hover and glyphs come back, and the same frame goes on to
            // the buttons below.
            if (isInspecting && shopRewardCompanionPreviewJoystickInput.DetailButtonInput(zoomableInstances.First(), runStatsCompanionPreviewCanvas.CompanionReward.ShowingCompanion, true))
            {
                return;
            }
            else if (isInspecting)
            {
                isInspecting = false;
                CurrentZoomableInstanceOnMouseOverExit(true);
                OnToggleRunStatsCompanionPreviewInstanceJoystickGlyphs.Raise(true);
            }

            if (inputManager.GetPlayButtonUp())
            {
                runStatsCompanionPreviewCanvas.SwitchBetweenDiceCompanionButton.PressButton();
                return;
            }
            else if (inputManager.GetLeftShoulderButtonUp())
            {
                runStatsCompanionPreviewCanvas.OnPreviousButtonFakeClick();
                // Focus is sent again to the same instance after paging, since the array holds the
                // one reward object.
                inputManager.MoveToNextZoomableInstance(zoomableInstances[0]);
                return;
            }
            else if (inputManager.GetRightShoulderButtonUp())
            {
                runStatsCompanionPreviewCanvas.OnNextButtonFakeClick();
                inputManager.MoveToNextZoomableInstance(zoomableInstances[0]);
                return;
            }
            else if (inputManager.GetInspectButtonUp())
            {
                // Hover and this screen's glyphs are switched off before the detail view opens,
                // and isInspecting sends the following frames to the shop input.
                CurrentZoomableInstanceOnMouseOverExit(false);
                shopRewardCompanionPreviewJoystickInput.OnDetailButtonUp(zoomableInstances[0], runStatsCompanionPreviewCanvas.CompanionReward.ShowingCompanion, true);
                isInspecting = true;
                OnToggleRunStatsCompanionPreviewInstanceJoystickGlyphs.Raise(false);
                return;
            }
            else if (inputManager.GetCancelButtonUp())
            {
                Disable();
                return;
            }
        }

        /// <summary>
        /// Callable with the detail view open: it closes that view first, using the
        /// CompanionRewardInstance on the focused object and the UnitEffectsJoystickInput on its
        /// CompanionInitializer. It then puts the input manager's selection back on the canvas's
        /// current sentinel item by line and element index, hovers it, hides the preview and stops
        /// Update.
        /// </summary>
        public void Disable()
        {
            if(isInspecting)
            {
                var companionRewardInstance = zoomableInstances[0].GetComponent<CompanionRewardInstance>();
                var rerollJoystickInput = companionRewardInstance.CompanionInitializer.GetComponent<UnitEffectsJoystickInput>();
                shopRewardCompanionPreviewJoystickInput.DisableInspect(runStatsCompanionPreviewCanvas.CompanionReward.ShowingCompanion, true, companionRewardInstance, rerollJoystickInput);
                isInspecting = false;
            }
            OnResetClick.Raise();
            var sentinelItem = runStatsCompanionPreviewCanvas.CurrentSentinelItem;
            inputManager.SetSelectedElementIndex(sentinelItem.LineIndex, sentinelItem.ElementIndex);
            sentinelItem.OnMouseOver();
            OnHideCompanionPreview.Raise();
            enabled = false;
        }
    }
}
