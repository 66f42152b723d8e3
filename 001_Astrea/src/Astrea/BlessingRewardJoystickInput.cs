/*
 * Runs joystick navigation for the blessing reward panel over a list built in Initialize. The list
 * holds the omen instances first (three or one), then the shuffle button when active, the confirm
 * button, and the skip buttons when shown. Every index used in navigation and in
 * GetSkipOrLeaveButtonIndex depends on that order; for example, three omens with shuffle give
 * omens 0 to 2, shuffle 3, confirm 4 and skip 5. Confirming an omen selects it and jumps to
 * confirm, confirming shuffle removes the shuffle entry, and previewCurrentIndex remembers the
 * omen to return to.
 */
using UnityEngine;

namespace Astrea
{
    public class BlessingRewardJoystickInput : RewardJoystickInput
    {
        private OmenRewardPanel omenRewardPanel;

        /// <summary>
        /// Set when the skip buttons aren't shown, so the list has no skip entry and
        /// GetSkipOrLeaveButtonIndex returns -1.
        /// </summary>
        private bool blessingRewardWithNoSkipButton;

        protected override bool IsShuffleButtonActive()
        {
            return omenRewardPanel.IsShuffleButtonActive();
        }

        public void Initialize(OmenRewardPanel omenRewardPanel)
        {
            this.omenRewardPanel = omenRewardPanel;
            blessingRewardWithNoSkipButton = false;
            zoomableInstances.Clear();

            if (omenRewardPanel.IsThreeOmensOptions)
            {
                for (int i = 0; i < omenRewardPanel.ThreeOmenRewardInstances.Length; i++)
                {
                    OmenRewardInstance omenRewardInstance = omenRewardPanel.ThreeOmenRewardInstances[i];
                    zoomableInstances.Add(omenRewardInstance.GetComponent<ZoomableInstance>());
                }
            }
            else
            {
                zoomableInstances.Add(omenRewardPanel.OneOmenRewardInstance.GetComponent<ZoomableInstance>());
            }

            // Computed before any buttons are appended, so the count is the omen count; three
            // omens start on index 1, which navigation places between 0 and 2.
            if (zoomableInstances.Count > 1)
                currentIndex = 1;
            else
                currentIndex = 0;

            if (IsShuffleButtonActive())
                zoomableInstances.Add(omenRewardPanel.ShuffleButton.GetComponent<ZoomableInstance>());
            zoomableInstances.Add(omenRewardPanel.ConfirmButtonZoomableInstance);
            // Cleared so that a glyph from an earlier Initialize isn't kept when the skip buttons
            // are hidden.
            skipButtonJoystickKeyboardGlyph = null;

            if (omenRewardPanel.SkipRewardButtons.activeInHierarchy)
            {
                ZoomableInstance skipButtons = omenRewardPanel.SkipRewardButtons.GetComponent<ZoomableInstance>();
                skipButtonJoystickKeyboardGlyph = skipButtons.GetComponentInChildren<SkipButtonJoystickKeyboardGlyph>();
                zoomableInstances.Add(skipButtons);
            }
            else
            {
                blessingRewardWithNoSkipButton = true;
            }

            DefaultInitialize(true);
        }

        protected override int GetSkipOrLeaveButtonIndex()
        {
            if (blessingRewardWithNoSkipButton)
                return -1;

            // Skip is always the last entry. For example, three omens without shuffle give omens 0
            // to 2, confirm 3 and skip 4; one omen with shuffle gives omen 0, shuffle 1, confirm 2
            // and skip 3.
            if (omenRewardPanel.IsThreeOmensOptions)
            {
                if (!IsShuffleButtonActive())
                    return 4;
                else
                    return 5;
            }
            else
            {
                if (!IsShuffleButtonActive())
                    return 2;
                else
                    return 3;
            }

        }

        protected override void ConfirmButtonInput()
        {
            // Confirming an omen selects it through OnPointerDown and remembers it in
            // previewCurrentIndex. The highlight then moves to the confirm button's index, and the
            // move is reported.
            if (GetCurrentZoomableInstance() is OmenRewardZoomableInstance)
            {
                GetCurrentZoomableInstance().GetComponent<OmenRewardInstance>().OnPointerDown(null);
                previewCurrentIndex = currentIndex;
                CurrentZoomableInstanceOnMouseOverExit(false);
                if (omenRewardPanel.IsThreeOmensOptions)
                {
                    currentIndex = IsShuffleButtonActive() ? 4 : 3;
                }
                else
                {
                    currentIndex = IsShuffleButtonActive() ? 2 : 1;
                }
                CurrentZoomableInstanceOnMouseOverExit(true);
                OnMovedToNewZoomableInstanceShopReward.Raise(GetCurrentZoomableInstance());
            }
            else
            {
                // With shuffle active, shuffle is index 3 for three omens and index 1 for one
                // omen. For three omens, index 1 is an omen and is caught above, so the second
                // test only matches the one-omen case.
                if (IsShuffleButtonActive())
                {
                    if (omenRewardPanel.IsThreeOmensOptions && currentIndex == 3)
                    {
                        ConfirmOnShuffleButton();
                    }
                    else if (currentIndex == 1)
                    {
                        ConfirmOnShuffleButton();
                    }
                    else
                    {
                        NonRewardButtonsConfirmButtonPressed();
                    }
                }
                else
                {
                    NonRewardButtonsConfirmButtonPressed();
                }
            }
        }

        /// <summary>
        /// Passes true to the base confirm handler and refocuses the omen focused at start. Shuffle
        /// is then removed from the list, which shifts the confirm and skip entries down one place.
        /// </summary>
        private void ConfirmOnShuffleButton()
        {
            NonRewardButtonsConfirmButtonPressed(true);
            if (omenRewardPanel.IsThreeOmensOptions)
            {
                currentIndex = 1;
            }
            else
            {
                currentIndex = 0;
            }
            GetCurrentZoomableInstance().OnMouseOver();
            zoomableInstances.Remove(omenRewardPanel.ShuffleButton.GetComponent<ZoomableInstance>());
        }

        /// <summary>
        /// Returns true only when focus has left for the upper HUD.
        /// </summary>
        protected override bool AxisInput()
        {
            if (omenRewardPanel.IsThreeOmensOptions)
            {
                if (ThreeOmensInput())
                {
                    return true;
                }
            }
            else
            {
                if (OneOmenInput())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Index 1 sits above 0 and 2 and between them. Up from 0 or 2 goes to 1 and records that
        /// side, and down from 1 goes back to it, or to 0 when previewCurrentIndex is 1, as after
        /// confirming omen 1.
        /// </summary>
        private bool ThreeOmensInput()
        {
            if (currentIndex == 0)
            {
                if (inputManager.GetVerticalAxisUp())
                {
                    previewCurrentIndex = 0;
                    currentIndex = 1;
                }
                else if (inputManager.GetHorizontalAxisRight())
                {
                    currentIndex = 2;
                }
                else if (inputManager.GetVerticalAxisDown())
                {
                    // Down from 0 goes to index 3 (shuffle, or confirm without shuffle), and down
                    // from 2 goes to the confirm index; both record the omen being left.
                    previewCurrentIndex = 0;
                    currentIndex = 3;
                }
            }
            else if (currentIndex == 1)
            {
                if (inputManager.GetVerticalAxisUp())
                {
                    inputManager.UpperHUDJoystickInput.GoToUpperHUDRightFirstItem();
                    return true;
                }
                else if (inputManager.GetHorizontalAxisLeft())
                {
                    currentIndex = 0;
                }
                else if (inputManager.GetHorizontalAxisRight())
                {
                    currentIndex = 2;
                }
                else if (inputManager.GetVerticalAxisDown())
                {
                    if (currentIndex != previewCurrentIndex)
                        currentIndex = previewCurrentIndex;
                    else
                        currentIndex = 0;
                }
            }
            else if (currentIndex == 2)
            {
                if (inputManager.GetVerticalAxisUp())
                {
                    previewCurrentIndex = 2;
                    currentIndex = 1;
                }
                else if (inputManager.GetHorizontalAxisLeft())
                {
                    currentIndex = 0;
                }
                else if (inputManager.GetVerticalAxisDown())
                {
                    previewCurrentIndex = 2;
                    currentIndex = IsShuffleButtonActive() ? 4 : 3;
                }
            }
            else if (currentIndex == 3)
            {
                if (inputManager.GetVerticalAxisUp())
                {
                    // Up from 3 goes to 0 when 3 is shuffle, or back to the remembered omen when 3
                    // is confirm.
                    currentIndex = IsShuffleButtonActive() ? 0 : previewCurrentIndex;
                }
                else if (inputManager.GetHorizontalAxisRight() && IsShuffleButtonActive())
                {
                    currentIndex = 4;
                }
            }
            else if (currentIndex == 4)
            {
                // Both branches move the same way: up to omen 2 and left to index 3. Index 4 is
                // confirm with shuffle and skip without it.
                if (IsShuffleButtonActive())
                {
                    if (inputManager.GetVerticalAxisUp())
                    {
                        currentIndex = 2;
                    }
                    else if (inputManager.GetHorizontalAxisLeft())
                    {
                        currentIndex = 3;
                    }
                }
                else
                {
                    if (inputManager.GetVerticalAxisUp())
                    {
                        currentIndex = 2;
                    }
                    else if (inputManager.GetHorizontalAxisLeft())
                    {
                        currentIndex = 3;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// With one omen, 0 is the omen, 1 below it is shuffle or confirm, and 2 to the right of 1
        /// is confirm or skip. Right from 1 only moves when shuffle is active, and up from 0 leaves
        /// for the upper HUD.
        /// </summary>
        private bool OneOmenInput()
        {
            if (currentIndex == 0)
            {
                if (inputManager.GetVerticalAxisUp())
                {
                    inputManager.UpperHUDJoystickInput.GoToUpperHUDRightFirstItem();
                    return true;
                }
                else if (inputManager.GetVerticalAxisDown())
                {
                    currentIndex = 1;
                }
            }
            else if (currentIndex == 1)
            {
                if (inputManager.GetHorizontalAxisRight())
                {
                    if (IsShuffleButtonActive())
                        currentIndex = 2;
                }
                else if (inputManager.GetVerticalAxisUp())
                {
                    currentIndex = 0;
                }
            }
            else if (currentIndex == 2)
            {
                if (IsShuffleButtonActive())
                {
                    if (inputManager.GetHorizontalAxisLeft())
                    {
                        currentIndex = 1;
                    }
                    else if (inputManager.GetVerticalAxisUp())
                    {
                        currentIndex = 0;
                    }
                }
                else
                {
                    if (inputManager.GetHorizontalAxisLeft())
                    {
                        currentIndex = 1;
                    }
                    else if (inputManager.GetVerticalAxisUp())
                    {
                        currentIndex = 0;
                    }
                }
            }
            return false;
        }
    }
}
