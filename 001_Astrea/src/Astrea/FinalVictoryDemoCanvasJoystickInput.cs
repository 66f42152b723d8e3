/*
 * Moves gamepad focus over the demo victory screen, arranged as three rows: the wishlist button at
 * index 0, a middle row of buttons, and the Discord button at the last index. Initialize fills the
 * middle row with either the play-again/main-menu holder's buttons or a single continue button,
 * and records which index counts as leave. currentIndexFloor tracks the current row, and
 * lastIndexOnSecondFloor keeps the middle-row column so that vertical moves return to it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    public class FinalVictoryDemoCanvasJoystickInput : RewardJoystickInput
    {
        private ZoomableInstance buttonZoomableInstance;
        private FinalVictoryDemoPanel finalVictoryDemoPanel;
        private int currentIndexFloor;
        private int leaveButtonIndex;
        private int lastIndexOnSecondFloor;
        private bool isContinueButton;
        
        /// <summary>
        /// Row number of the middle row; row 0 holds the wishlist button and row 2 the Discord
        /// button.
        /// </summary>
        private const int SECOND_FLOOR_INDEX = 1;
        
        protected override bool IsShuffleButtonActive()
        {
            return true;
        }
        
        public void Initialize(FinalVictoryDemoPanel finalVictoryDemoPanel, bool isCellariusUnlocked)
        {
            this.finalVictoryDemoPanel = finalVictoryDemoPanel;
            
            zoomableInstances.Clear();
            zoomableInstances.Add(this.finalVictoryDemoPanel.WishlistButton);

            if (isCellariusUnlocked)
            {
                zoomableInstances.AddRange(this.finalVictoryDemoPanel.PlayAgainAndMainMenuButtonsHolder.GetComponent<PlayAgainAndMainMenuButtonsHolder>().GetAllZoomableInstances());
                // Index 2 is the second entry the holder returned, because the holder's entries
                // start at index 1.
                leaveButtonIndex = 2;
            }
            else
            {
                isContinueButton = true;
                zoomableInstances.Add(this.finalVictoryDemoPanel.ContinueButtonFadeCanvasGroup.GetComponent<ZoomableInstance>());
                leaveButtonIndex = 1;
            }
            
            zoomableInstances.Add(this.finalVictoryDemoPanel.DiscordButton);

            // The middle-row memory starts at that row's first button, index 1.
            lastIndexOnSecondFloor = 1;
            currentIndex = 0;
            currentIndexFloor = 0;
            DefaultInitialize(true);
        }

        /// <summary>
        /// Besides returning the leave index, this moves focus there and sets the row to the middle
        /// row.
        /// </summary>
        protected override int GetSkipOrLeaveButtonIndex()
        {
            currentIndexFloor = SECOND_FLOOR_INDEX;
            currentIndex = leaveButtonIndex;
            return leaveButtonIndex;
        }
        
        protected override void ConfirmButtonInput()
        {
            // This local flag is true on the top or bottom row and false on the middle row, and it
            // hides the field of the same name.
            bool isContinueButton = currentIndexFloor != SECOND_FLOOR_INDEX;
            NonRewardButtonsConfirmButtonPressed(isContinueButton);
        }
        
        protected override bool AxisInput()
        {
            if (inputManager.GetVerticalAxisUp())
            {
                if (currentIndexFloor > 0)
                {
                    if (currentIndexFloor == SECOND_FLOOR_INDEX)
                    {
                        lastIndexOnSecondFloor = currentIndex;
                    }
            
                    // GoToButton below sets currentIndex for the new row, so the row change
                    // decides where focus lands.
                    currentIndexFloor--;
                    currentIndex = Mathf.Max(2, currentIndex);
                    GoToButton(currentIndexFloor);
                }
                else
                {
                    inputManager.UpperHUDJoystickInput.GoToUpperHUDRightFirstItem();
                    return true;
                }
            }
            else if (inputManager.GetVerticalAxisDown())
            {
                if (currentIndexFloor == SECOND_FLOOR_INDEX)
                {
                    lastIndexOnSecondFloor = currentIndex;
                }
                
                currentIndexFloor++;
                // The row is capped at 2, so pressing down on the bottom row keeps focus on the
                // Discord button.
                currentIndexFloor = Mathf.Min(2, currentIndexFloor);
                GoToButton(currentIndexFloor);
            }
            else if(inputManager.GetHorizontalAxisRight())
            {
                if (currentIndexFloor == SECOND_FLOOR_INDEX)
                {
                    currentIndex++;
                    // Horizontal moves stay inside the middle row, between index 1 and Count - 2.
                    // With the continue button the list is wishlist, continue, Discord, so both
                    // bounds are 1 and focus stays put.
                    currentIndex = Mathf.Min(zoomableInstances.Count - 2, currentIndex);
                }
            }
            else if(inputManager.GetHorizontalAxisLeft())
            {
                if (currentIndexFloor == SECOND_FLOOR_INDEX)
                {
                    currentIndex--;
                    currentIndex = Mathf.Max(1, currentIndex);
                }
            }

            return false;
        }
        
        /// <summary>
        /// Maps a row to a list index: 0 for the top row, the remembered column for the middle row,
        /// and the last index for any other row.
        /// </summary>
        private void GoToButton(int currentIndexFloor)
        {
            if (currentIndexFloor == 0)
            {
                currentIndex = 0;
            }
            else if (currentIndexFloor == SECOND_FLOOR_INDEX)
            {
                currentIndex = lastIndexOnSecondFloor;
            }
            else
            {
                currentIndex = zoomableInstances.Count - 1;
            }
        }
    }
}
