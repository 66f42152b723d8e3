/*
 * Adapts the run-stats dice preview to the daily-run panel. Selecting a dice item points the
 * preview's list at that item's canvas. With a joystick, stepping to the previous or next dice
 * also moves the canvas focus. A flag set one frame after showing marks the preview as open for
 * joystick input.
 */
using UnityEngine;
using UnityEngine.Events;
using Rewired;

namespace Astrea {
    public class DailyRunPanelDicePreview : RunStatsDicePreviewCanvas {
        private bool isOnDicePreview;
        private DailyRunDiceItem dailyRunDiceItem;
        private InputManager input => ReferenceSingleton<InputManager>.Instance;

        public override void OnShowDicePreview(Dice dice) {
            base.OnShowDicePreview(dice);
            InvokeAlternatives.InvokeAfterFrame(this, delegate {
                isOnDicePreview = true;
            });
            input.InitializeRunstatsDicePreviewJoystickInput(this, true);
        }

        public override void OnHideDicePreview() {
            base.OnHideDicePreview();
            isOnDicePreview = false;
        }

        public override void OnSelectDiceItem(DiceItem diceItem) {
            // The cast expects a DailyRunDiceItem; its canvas provides the list that the previous
            // and next buttons step through, and it is set before the base selection runs.
            dailyRunDiceItem = diceItem as DailyRunDiceItem;
            SetListDiceItems(dailyRunDiceItem.DailyRunCanvas.DiceZoomableInstanceList);
            base.OnSelectDiceItem(diceItem);
        }

        public override void OnToggleRunStatsDicePreviewInstanceJoystickGlyphs(bool value) {
            base.OnToggleRunStatsDicePreviewInstanceJoystickGlyphs(value);
            // Acts once per opening: the flag is cleared after joystick input is switched off or
            // back on.
            if(isOnDicePreview == false) {
                return;
            }
            if(value == true) {
                input.DisableRunstatsDicePreviewJoystickInput();
            } else {
                input.InitializeRunstatsDicePreviewJoystickInput(this, false);
            }
            isOnDicePreview = false;
        }

        public override void OnPreviousButton() {
            base.OnPreviousButton();
            // Canvas focus follows only with a joystick, so the highlighted dice keeps up with the
            // previewed one.
            if(input.IsJoystickBeingUsed == true) {
                dailyRunDiceItem.DailyRunCanvas.SetNewDiceZoomable(CurrentDiceItem);
            }
        }

        public override void OnNextButton() {
            base.OnNextButton();
            if(input.IsJoystickBeingUsed == true) {
                dailyRunDiceItem.DailyRunCanvas.SetNewDiceZoomable(CurrentDiceItem);
            }
        }
    }
}
