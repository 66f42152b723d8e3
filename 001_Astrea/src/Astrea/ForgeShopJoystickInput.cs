/*
 * Drives gamepad focus across the forge shop panel. Initialize fills the inherited
 * zoomableInstances list in a fixed order: every dice face, then the leave button, then each fixed
 * shop item, then the confirm button. The index getters below address that list by offset from the
 * last dice face. AxisInput routes through ShopNavigation, which picks a handler for the focused
 * slot; the handler either moves currentIndex across the hand-built layout or hands focus to the
 * upper HUD. previewCurrentIndex remembers where focus came from so the confirm button and the
 * corner slots can send it back. ConfirmButtonInput presses reward buttons and then jumps focus to
 * the confirm button.
 */
using UnityEngine;
using GalreNia.Variables;

namespace Astrea
{
    public class ForgeShopJoystickInput : ShopJoystickInput
    {
        /// <summary>
        /// Set in Initialize by casting the panel. Every index getter and IsDiceFaceInstanceActive
        /// reads through it, so none of them may run before Initialize.
        /// </summary>
        private ForgeShopPanel forgeShopPanel;
        /// <summary>
        /// Example: with five dice faces this is 4, so leave is 5, duplicate 6, destroy 7, shuffle
        /// 8 and confirm 9.
        /// </summary>
        private int diceFaceInstancesLastIndex { get { return forgeShopPanel.DiceFaceInstance2DForgeShops.Length - 1; } }
        /// <summary>
        /// The offsets +2, +3 and +4 fall on the fixed shop items in the order Initialize adds
        /// them, so duplicate, destroy and shuffle line up with FixedShopItems entries 0, 1 and 2.
        /// </summary>
        private int duplicateDieIndex { get { return diceFaceInstancesLastIndex + 2; } }
        private int destroyDieIndex { get { return diceFaceInstancesLastIndex + 3; } }

        protected override int GetSkipOrLeaveButtonIndex() { return diceFaceInstancesLastIndex + 1; }
        protected override int GetShuffleButtonIndex() { return diceFaceInstancesLastIndex + 4; }
        /// <summary>
        /// Confirm sits at +5 only when there are exactly three fixed shop items, because
        /// Initialize adds it after all of them.
        /// </summary>
        protected override int GetConfirmButtonIndex() { return diceFaceInstancesLastIndex + 5; }

        /// <summary>
        /// Indexes the panel array directly, so index must be a valid dice face slot. The handlers
        /// below pass literal slots 0 to 4 as well as diceFaceInstancesLastIndex.
        /// </summary>
        public bool IsDiceFaceInstanceActive(int index) { return forgeShopPanel.DiceFaceInstance2DForgeShops[index].ShopItemInstance.IsShopItemInstanceActive; }

        public override void Initialize(ShopPanel shopPanel)
        {
            base.Initialize(shopPanel);

            forgeShopPanel = shopPanel as ForgeShopPanel;

            // Dice faces are added first so that a list position equals the dice face index, which
            // lets the navigation code use slot numbers as currentIndex values.
            for (int i = 0; i < forgeShopPanel.DiceFaceInstance2DForgeShops.Length; i++)
            {
                zoomableInstances.Add(forgeShopPanel.DiceFaceInstance2DForgeShops[i]);
            }

            skipButtonJoystickKeyboardGlyph = null;
            // The glyph is looked up under the leave button, whose entry follows the dice faces at
            // diceFaceInstancesLastIndex + 1.
            skipButtonJoystickKeyboardGlyph = shopPanel.LeaveButtonZoomableInstance.GetComponentInChildren<SkipButtonJoystickKeyboardGlyph>();

			zoomableInstances.Add(shopPanel.LeaveButtonZoomableInstance);

			for (int i = 0; i < shopPanel.FixedShopItems.Length; i++)
            {
                FixedShopItem fixedShopItem = shopPanel.FixedShopItems[i];
                zoomableInstances.Add(fixedShopItem.shopItemInstance.GetComponent<ZoomableInstance>());
            }

            zoomableInstances.Add(shopPanel.ConfirmButtonZoomableInstance);

            // -1 means no earlier position is remembered; the right-press handlers test for it
            // before jumping back.
            previewCurrentIndex = -1;
            // Focus starts on the first active dice face, or on the duplicate die entry if none is
            // active.
            currentIndex = GetFirstActiveDiceFaceInstance2DForge();
            DefaultInitialize();
        }

        private int GetFirstActiveDiceFaceInstance2DForge()
        {
            DiceFaceInstance2DForgeShop[] diceFaceInstance2DForgeShops = forgeShopPanel.DiceFaceInstance2DForgeShops;

            for (int i = 0; i < diceFaceInstance2DForgeShops.Length; i++)
            {
                if (IsDiceFaceInstanceActive(i))
                {
                    return i;
                }
            }

            // Fallback when every dice face is inactive; with five faces this returns 6.
            return duplicateDieIndex;
        }

        protected override void ConfirmButtonInput()
        {
            // Only entries carrying a RewardButton are pressed here; everything else, the confirm
            // button included, takes the else branch.
            RewardButton rewardButton = GetCurrentZoomableInstance().GetComponent<RewardButton>();

            if (rewardButton != null)
            {
                // Fires the button's pointer-down handler with null event data.
                rewardButton.OnPointerDown(null);

                // Recorded for the later confirm press: if the last reward button pressed was
                // shuffle, confirming re-enables shop joystick input.
                shuffleButtonPressed = WasShuffleButtonPressed();

                if (IsConfirmButtonActive())
                {
                    // The index is saved before moving so that a left press on the confirm button
                    // can return here.
                    previewCurrentIndex = currentIndex;
                    // The old entry is unhighlighted before currentIndex changes, because
                    // CurrentZoomableInstanceOnMouseOverExit acts on whatever currentIndex points
                    // at.
                    CurrentZoomableInstanceOnMouseOverExit(false);
                    currentIndex = GetConfirmButtonIndex();
                    GetCurrentZoomableInstance().SetEnableDelayHighlight(true);
                    CurrentZoomableInstanceOnMouseOverExit(true);
                }
            }
			else
            {
                NonRewardButtonsConfirmButtonPressed();

                // Shop joystick input is re-enabled only when the confirm press follows a shuffle
                // press recorded above.
                if (WasConfirmButtonPressed() && shuffleButtonPressed)
                {
                    EnableShopJoystickInput();
                }
            }
        }

        private bool WasShuffleButtonPressed()
        {
            // Compares transforms, so this is true only when focus sits on the shuffle button
            // itself.
            return shopPanel.ShuffleButtonTransform == GetCurrentZoomableInstance().transform;
        }

        protected override bool DetailButtonInput() { return false; }

        /// <summary>
        /// true means focus has left this panel for the upper HUD; every move inside the panel
        /// returns false.
        /// </summary>
        protected override bool AxisInput()
        {
            if (ShopNavigation() == true)
            {
                return true;
            }
            return false;
        }

        private bool ShopNavigation()
        {
            // Slots 0 to 4 are fixed dice face positions: 0 upper left, 1 upper center, 2 upper
            // right, 3 bottom right and 4 bottom left. The moves below bear this out: right from 0
            // reaches 1, right from 1 reaches 2, down from 2 reaches 3, and left from 3 reaches 4.
            if (currentIndex == 0)
            {
                if (UpperLeftForgeActionInput())
                {
                    return true;
                }
            }
            else if (currentIndex == 1)
            {
                if (UpperCenterForgeActionInput())
                {
                    return true;
                }
            }
            else if (currentIndex == 2)
            {
                if (UpperRightForgeActionInput())
                {
                    return true;
                }
            }
            else if (currentIndex == 3)
            {
                if (BottomRightForgeActionInput())
                {
                    return true;
                }
            }
            else if (currentIndex == 4)
            {
                if(BottomLeftForgeActionInput())
                {
                    return true;
                }
            }
            else if (currentIndex == duplicateDieIndex)
            {
                if (DuplicateDieInput())
                {
                    return true;
                }
            }
            else if (currentIndex == destroyDieIndex)
            {
                if (DestroyDieInput())
                {
                    return true;
                }
            }
            else if (currentIndex == GetShuffleButtonIndex())
            {
                // The shuffle handler never hands focus to the upper HUD, so its result is not
                // checked.
                ShuffleInput();
            }
            else if (currentIndex == GetConfirmButtonIndex())
            {
                if (inputManager.GetVerticalAxisUp())
                {
                    inputManager.UpperHUDJoystickInput.GoToUpperHUDRightFirstItem();
                    return true;
                }
                else if (inputManager.GetHorizontalAxisLeft())
                {
                    // Left from confirm returns to previewCurrentIndex, which every path into the
                    // confirm button in this class sets first.
                    currentIndex = previewCurrentIndex;
                }
            }
            return false;
        }

        private bool UpperLeftForgeActionInput()
        {
            if (inputManager.GetVerticalAxisUp())
            {
                // Up from slot 0 goes to the upper center face if it is active; otherwise focus
                // leaves the panel for the upper HUD.
                if(IsDiceFaceInstanceActive(1))
                {
                    currentIndex = 1;
                }
                else
                {
                    inputManager.UpperHUDJoystickInput.TryGoToUpperHUDLeftFirstItemIfNotGoUpperHUDRight();
                    return true;
                }
            }
            else if (inputManager.GetHorizontalAxisRight())
            {
                if (IsDiceFaceInstanceActive(1))
                {
                    currentIndex = 1;
                }
                else if (IsDiceFaceInstanceActive(2))
                {
                    currentIndex = 2;
                }
                else if (previewCurrentIndex != -1 && currentIndex != previewCurrentIndex)
                {
                    currentIndex = previewCurrentIndex;
                }
                else
                {
                    currentIndex = destroyDieIndex;
                }
            }
            else if (inputManager.GetVerticalAxisDown())
            {
                // Down tries the last dice face first (slot 4 when there are five), then slot 3.
                if (IsDiceFaceInstanceActive(diceFaceInstancesLastIndex))
                {
                    currentIndex = diceFaceInstancesLastIndex;
                }
                else
                {
                    if (IsDiceFaceInstanceActive(3))
                    {
                        currentIndex = 3;
                    }
                }
            }
            return false;
        }

        private bool UpperCenterForgeActionInput()
        {
            if (inputManager.GetVerticalAxisUp())
            {
                // Up from the center slot always leaves for the upper HUD.
                inputManager.UpperHUDJoystickInput.TryGoToUpperHUDLeftFirstItemIfNotGoUpperHUDRight();
                return true;
            }
            else if (inputManager.GetVerticalAxisDown())
            {
                if (IsDiceFaceInstanceActive(diceFaceInstancesLastIndex))
                {
                    currentIndex = diceFaceInstancesLastIndex;
                }
                else if (IsDiceFaceInstanceActive(3))
                {
                    currentIndex = 3;
                }
            }
            else if (inputManager.GetHorizontalAxisLeft())
            {
                if (IsDiceFaceInstanceActive(0))
                {
                    currentIndex = 0;
                }
            }
            else if (inputManager.GetHorizontalAxisRight())
            {
                if (IsDiceFaceInstanceActive(2))
                {
                    currentIndex = 2;
                }
                else if (previewCurrentIndex != -1 && currentIndex != previewCurrentIndex)
                {
                    currentIndex = previewCurrentIndex;
                }
                else
                {
                    currentIndex = duplicateDieIndex;
                }
            }
            return false;
        }

        private bool UpperRightForgeActionInput()
        {
            if (inputManager.GetVerticalAxisUp())
            {
                if (IsDiceFaceInstanceActive(1))
                {
                    currentIndex = 1;
                }
                else
                {
                    inputManager.UpperHUDJoystickInput.TryGoToUpperHUDLeftFirstItemIfNotGoUpperHUDRight();
                    return true;
                }
            }
            else if (inputManager.GetHorizontalAxisLeft())
            {
                if (IsDiceFaceInstanceActive(1))
                {
                    currentIndex = 1;
                }
                else if (IsDiceFaceInstanceActive(0))
                {
                    currentIndex = 0;
                }
                else if (IsDiceFaceInstanceActive(diceFaceInstancesLastIndex))
                {
                    currentIndex = diceFaceInstancesLastIndex;
                }
            }
            else if (inputManager.GetVerticalAxisDown())
            {
                if (IsDiceFaceInstanceActive(3))
                {
                    currentIndex = 3;
                }
                else if (IsDiceFaceInstanceActive(diceFaceInstancesLastIndex))
                {
                    currentIndex = diceFaceInstancesLastIndex;
                }
            }
            else if (inputManager.GetHorizontalAxisRight())
            {
                // Only a remembered index of 4 or more, meaning the bottom-left face or a button,
                // is revisited. Example: pressing left on duplicate with slot 2 active sets the
                // preview to 6 and focus to 2. Right then goes back to 6, while a preview of 1
                // would send focus to destroy.
                if (previewCurrentIndex != -1 && (currentIndex != previewCurrentIndex) && ((4) <= previewCurrentIndex))
                {
                    currentIndex = previewCurrentIndex;
                }
                else
                {
                    currentIndex = destroyDieIndex;
                }
            }
            return false;
        }

        private bool BottomRightForgeActionInput()
        {
            if (inputManager.GetVerticalAxisUp())
            {
                // Up climbs back through the upper row from right to left, and leaves for the
                // upper HUD only when all three upper faces are inactive.
                if (IsDiceFaceInstanceActive(2))
                {
                    currentIndex = 2;
                }
                else if (IsDiceFaceInstanceActive(1))
                {
                    currentIndex = 1;
                }
                else if (IsDiceFaceInstanceActive(0))
                {
                    currentIndex = 0;
                }
                else
                {
                    inputManager.UpperHUDJoystickInput.TryGoToUpperHUDLeftFirstItemIfNotGoUpperHUDRight();
                    return true;
                }
            }
            else if (inputManager.GetHorizontalAxisLeft())
            {
                if(IsDiceFaceInstanceActive(4))
                {
                    currentIndex = 4;
                }
                else if (IsDiceFaceInstanceActive(0))
                {
                    currentIndex = 0;
                }
            }
            else if (inputManager.GetHorizontalAxisRight())
            {
                // Right reaches the button column: shuffle if it is active, otherwise destroy.
                if (IsShuffleButtonActive())
                {
                    currentIndex = GetShuffleButtonIndex();
                }
                else
                {
                    currentIndex = destroyDieIndex;
                }
            }
            return false;
        }

        private bool BottomLeftForgeActionInput()
        {
            if (inputManager.GetVerticalAxisUp())
            {
                if (IsDiceFaceInstanceActive(0))
                {
                    currentIndex = 0;
                }
                else if (IsDiceFaceInstanceActive(1))
                {
                    currentIndex = 1;
                }
                else
                {
                    inputManager.UpperHUDJoystickInput.TryGoToUpperHUDLeftFirstItemIfNotGoUpperHUDRight();
                    return true;
                }
            }
            else if (inputManager.GetHorizontalAxisRight())
            {
                // Right crosses to slot 3, then slot 2, then the shuffle button or the destroy
                // button.
                if (IsDiceFaceInstanceActive(3))
                {
                    currentIndex = 3;
                }
                else if (IsDiceFaceInstanceActive(2))
                {
                    currentIndex = 2;
                }
                else if (IsShuffleButtonActive())
                {
                    currentIndex = GetShuffleButtonIndex();
                }
                else
                {
                    currentIndex = destroyDieIndex;
                }
            }
            return false;
        }

        private bool LeaveButtonInput()
        {
            if (inputManager.GetHorizontalAxisRight())
            {
                if (IsDiceFaceInstanceActive(diceFaceInstancesLastIndex))
                {
                    currentIndex = diceFaceInstancesLastIndex;
                }
                else if (IsDiceFaceInstanceActive(3))
                {
                    currentIndex = 3;
                }
                else if (IsShuffleButtonActive())
                {
                    currentIndex = GetShuffleButtonIndex();
                }
                else
                {
                    currentIndex = destroyDieIndex;
                }
            }
            else if (inputManager.GetVerticalAxisUp())
            {
                if (IsDiceFaceInstanceActive(diceFaceInstancesLastIndex))
                {
                    currentIndex = diceFaceInstancesLastIndex;
                }
                else if (IsDiceFaceInstanceActive(0))
                {
                    currentIndex = 0;
                }
                else if (IsDiceFaceInstanceActive(1))
                {
                    currentIndex = 1;
                }
                else
                {
                    inputManager.UpperHUDJoystickInput.TryGoToUpperHUDLeftFirstItemIfNotGoUpperHUDRight();
                    return true;
                }
            }
            return false;
        }

        private bool DuplicateDieInput()
        {
            if (inputManager.GetVerticalAxisUp())
            {
                // Up always leaves for the first item on the right of the upper HUD.
                inputManager.UpperHUDJoystickInput.GoToUpperHUDRightFirstItem();
                return true;
            }
            else if (inputManager.GetVerticalAxisDown())
            {
                currentIndex = destroyDieIndex;
            }
            else if (inputManager.GetHorizontalAxisLeft())
            {
                // The duplicate index is stored before moving so that the right press from slot 2
                // can come back here, since 6 passes the ">= 4" test.
                previewCurrentIndex = duplicateDieIndex;
                GoingBackToForgeActionsFromDuplicateOrDestroy();
            }
            else if (inputManager.GetHorizontalAxisRight() && IsConfirmButtonActive())
            {
                previewCurrentIndex = duplicateDieIndex;
                GoToConfirmButton();
            }
            return false;
        }

        private void GoingBackToForgeActionsFromDuplicateOrDestroy()
        {
            // Tries slots in the order 2, 1, 0, 3, 4. If none is active, currentIndex stays
            // unchanged and focus remains on the button.
            if (IsDiceFaceInstanceActive(2))
            {
                currentIndex = 2;
            }
            else if (IsDiceFaceInstanceActive(1))
            {
                currentIndex = 1;
            }
            else if (IsDiceFaceInstanceActive(0))
            {
                currentIndex = 0;
            }
            else if (IsDiceFaceInstanceActive(3))
            {
                currentIndex = 3;
            }
            else if (IsDiceFaceInstanceActive(4))
            {
                currentIndex = 4;
            }
        }

        private bool DestroyDieInput()
        {
            // Up returns to duplicate; down moves to shuffle only when shuffle is active.
            if (inputManager.GetVerticalAxisUp())
            {
                currentIndex = duplicateDieIndex;
            }
            else if (inputManager.GetVerticalAxisDown())
            {
                if (IsShuffleButtonActive())
                {
                    currentIndex = GetShuffleButtonIndex();
                }
            }
            else if (inputManager.GetHorizontalAxisLeft())
            {
                // As with duplicate, the destroy index is remembered for the way back.
                previewCurrentIndex = destroyDieIndex;
                GoingBackToForgeActionsFromDuplicateOrDestroy();
            }
            else if (inputManager.GetHorizontalAxisRight() && IsConfirmButtonActive())
            {
                previewCurrentIndex = destroyDieIndex;

                GoToConfirmButton();
            }
            return false;
        }

        private void ShuffleInput()
        {
            if (inputManager.GetVerticalAxisUp())
            {
                currentIndex = destroyDieIndex;
            }
            else if (inputManager.GetHorizontalAxisLeft())
            {
                // Left tries slot 3 first. Only the slot 2 case records the shuffle index, which
                // the upper-right right press accepts because it is at least 4.
                if(IsDiceFaceInstanceActive(3))
                {
                    currentIndex = 3;
                }
                else if(IsDiceFaceInstanceActive(2))
                {
                    previewCurrentIndex = GetShuffleButtonIndex();
                    currentIndex = 2;
                }
                else if(IsDiceFaceInstanceActive(diceFaceInstancesLastIndex))
                {
                    currentIndex = diceFaceInstancesLastIndex;
                }
                else if(IsDiceFaceInstanceActive(1))
                {
                    currentIndex = 1;
                }
                else if (IsDiceFaceInstanceActive(0))
                {
                    currentIndex = 0;
                }
            }
            else if (inputManager.GetHorizontalAxisRight() && IsConfirmButtonActive())
            {
                // Remembered so that left from confirm returns to shuffle.
                previewCurrentIndex = GetShuffleButtonIndex();
                GoToConfirmButton();
            }
        }

        private void GoToConfirmButton()
        {
            currentIndex = GetConfirmButtonIndex();
            // Turns the delay highlight off, whereas ConfirmButtonInput turns it on after a reward
            // press.
            GetCurrentZoomableInstance().SetEnableDelayHighlight(false);
        }
    }
}
