/*
 * Handles the dice preview opened from the starter dice sets panel and adds joystick handling on
 * top of the run stats preview canvas. Showing a preview turns on its joystick input. It also arms
 * isOnDicePreview inside a callback passed to InvokeAfterFrame. The first glyph toggle after that
 * either disables or re-initializes joystick input, then disarms the flag. Selecting an item makes
 * its horizontal set's zoomable instances the browse list. Joystick previous/next pushes the new
 * current item back into that set, so the preview and the set stay on the same die.
 */
using UnityEngine;

namespace Astrea
{
    public class ChooseStarterDiceSetsPanelDicePreview : RunStatsDicePreviewCanvas
    {
        #region Fields

        /// <summary>
        /// Set only by the callback queued in OnShowDicePreview. Until that callback runs, and
        /// again after the first glyph toggle, the toggle handler returns early.
        /// </summary>
        private bool isOnDicePreview;

        private StarterDiceSetsModDiceItem starterDiceSetsModDiceItem;
        #endregion

        #region Properties

        private InputManager input => ReferenceSingleton<InputManager>.Instance;
        #endregion


        #region Methods

        #region On dice preview
        public override void OnShowDicePreview(Dice dice)
        {
            base.OnShowDicePreview(dice);

            InvokeAlternatives.InvokeAfterFrame(this, () =>
            {
                isOnDicePreview = true;

            }, false);

            input.InitializeRunstatsDicePreviewJoystickInput(this, true);
        }

        public override void OnHideDicePreview()
        {
            base.OnHideDicePreview();

            isOnDicePreview = false;
        }

        public override void OnSelectDiceItem(DiceItem diceItem)
        {
            // Precondition: diceItem must be a StarterDiceSetsModDiceItem, because the cast result
            // is dereferenced on the next line. The browse list is replaced before the base
            // selection runs.
            starterDiceSetsModDiceItem = diceItem as StarterDiceSetsModDiceItem;
            SetListDiceItems(starterDiceSetsModDiceItem.HorizontalStarterDiceSet.ZoomableInstances);

            base.OnSelectDiceItem(diceItem);
        }

        public override void OnToggleRunStatsDicePreviewInstanceJoystickGlyphs(bool value)
        {
            base.OnToggleRunStatsDicePreviewInstanceJoystickGlyphs(value);

            if (!isOnDicePreview)
                return;

            if (value)
            {
                input.DisableRunstatsDicePreviewJoystickInput();
            }
            else
            {
                input.InitializeRunstatsDicePreviewJoystickInput(this, false);
            }

            // Clearing the flag here means only the first toggle per shown preview changes
            // joystick input. Later toggles wait for the next OnShowDicePreview.
            isOnDicePreview = false;
        }

        public override void OnPreviousButton()
        {
            base.OnPreviousButton();

            if(input.IsJoystickBeingUsed)
            {
                // SetNewZoomable copies the element and line indices of CurrentDiceItem into the
                // set, so the set's inspection cursor follows the preview.
                starterDiceSetsModDiceItem.HorizontalStarterDiceSet.SetNewZoomable(CurrentDiceItem);
            }
        }

        public override void OnNextButton()
        {
            base.OnNextButton();

            if (input.IsJoystickBeingUsed)
            {
                starterDiceSetsModDiceItem.HorizontalStarterDiceSet.SetNewZoomable(CurrentDiceItem);
            }
        }
        #endregion
        #endregion
    }
}
