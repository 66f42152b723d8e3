/*
 * Drives joystick navigation on a CompanionRewardPanel by filling the base RewardJoystickInput's
 * list and index and overriding its hooks. Initialize lists the reward instances, the shuffle
 * button only when it is active, then the confirm and skip buttons, and hands over to
 * DefaultInitialize. Play goes to the dice/companion switch, and detail goes to the shared
 * ShopRewardCompanionPreviewJoystickInput. Select on a reward picks it and jumps to confirm. Stick
 * movement follows a fixed layout in which moving up from the reward row passes focus to the upper
 * HUD.
 */
using Astrea;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class CompanionRewardJoystickInput : RewardJoystickInput
    {
        [SerializeField]
        private ShopRewardCompanionPreviewJoystickInput shopRewardCompanionPreviewJoystickInput;

        private CompanionRewardPanel companionRewardPanel;

        protected override bool IsShuffleButtonActive()
        {
            return companionRewardPanel.IsShuffleButtonActive();
        }

        public void Initialize(CompanionRewardPanel companionRewardPanel)
        {
            this.companionRewardPanel = companionRewardPanel;

            // Rebuilt on each Initialize, so the indices below depend on whether shuffle was
            // active at that moment.
            zoomableInstances.Clear();

            for (int i = 0; i < companionRewardPanel.CompanionRewardInstances.Length; i++)
            {
                zoomableInstances.Add(companionRewardPanel.CompanionRewardInstances[i].GetComponent<ZoomableInstance>());
            }

            if (IsShuffleButtonActive())
            {
                zoomableInstances.Add(companionRewardPanel.ShuffleButton.GetComponent<ZoomableInstance>());
            }

            zoomableInstances.Add(companionRewardPanel.ConfirmButtonZoomableInstance);

            skipButtonJoystickKeyboardGlyph = null;
            // The skip glyph is looked up again from the current panel's skip button on every
            // Initialize.
            skipButtonJoystickKeyboardGlyph = companionRewardPanel.SkipButtonZoomableInstance.GetComponentInChildren<SkipButtonJoystickKeyboardGlyph>();
            zoomableInstances.Add(companionRewardPanel.SkipButtonZoomableInstance);

            currentIndex = 0;

            DefaultInitialize(true);
        }

        public override void CurrentZoomableInstanceOnMouseOverExit(bool value)
        {
            // Reward instances are hovered through pointer enter and exit with null event data;
            // everything else uses the base behaviour.
            if (GetCurrentZoomableInstance() is RewardZoomableInstance)
            {
                RewardZoomableInstance rewardZoomableInstance = GetCurrentZoomableInstance() as RewardZoomableInstance;
                if (value)
                    rewardZoomableInstance.OnPointerEnter(null);
                else
                    rewardZoomableInstance.OnPointerExit(null);
            }
            else
            {
                base.CurrentZoomableInstanceOnMouseOverExit(value);
            }
        }

        protected override void PlayButtonInput()
        {
            companionRewardPanel.SwitchBetweenDiceCompanionButton.PressButton();
        }

        protected override bool DetailButtonInput()
        {
            return shopRewardCompanionPreviewJoystickInput.DetailButtonInput(GetCurrentZoomableInstance(), companionRewardPanel.SwitchBetweenDiceCompanionButton.ShowingCompanion); 
        }

        /// <summary>
        /// With three reward instances, the list is rewards 0 to 2, then confirm at 3 and skip at
        /// 4; an active shuffle button inserted at 3 pushes skip to 5.
        /// </summary>
        protected override int GetSkipOrLeaveButtonIndex()
        {
            if(!IsShuffleButtonActive())
                return 4;

           return 5;
        }

        protected override void ConfirmButtonInput()
        {
            if (GetCurrentZoomableInstance() is RewardZoomableInstance)
            {
                // The reward is picked first. Then the index it came from is remembered, focus
                // jumps to confirm (4 with shuffle listed, 3 without) and listeners are told.
                GetCurrentZoomableInstance().GetComponent<CompanionRewardButton>().OnPointerDown(null);

                previewCurrentIndex = currentIndex;
                CurrentZoomableInstanceOnMouseOverExit(false);

                currentIndex = IsShuffleButtonActive() ? 4 : 3;

                CurrentZoomableInstanceOnMouseOverExit(true);

                OnMovedToNewZoomableInstanceShopReward.Raise(GetCurrentZoomableInstance());
            }
            else
            {
                // Shuffle, confirm and skip go to the base handler.
                NonRewardButtonsConfirmButtonPressed(false);
            }
        }

        protected override bool AxisInput()
        {
            return CompanionRewardInput();
        }

        /// <summary>
        /// Returns true only when focus has been handed to the upper HUD, telling the caller this
        /// panel no longer owns the move. Every other case returns false, even when the index did
        /// not change.
        /// </summary>
        private bool CompanionRewardInput()
        {
            if (currentIndex == 0)
            {
                // From the first reward, up tries the upper HUD's left first item and otherwise
                // its right one; from the other rewards, up goes to the right first item.
                if (inputManager.GetVerticalAxisUp())
                {
                    inputManager.UpperHUDJoystickInput.TryGoToUpperHUDLeftFirstItemIfNotGoUpperHUDRight();
                    return true;
                }
                else if (inputManager.GetHorizontalAxisRight())
                {
                    currentIndex = 1; 
                }
                else if(inputManager.GetVerticalAxisDown())
                {
                    // Down from reward 0 or 1 lands on index 3, which is shuffle when it is listed
                    // and confirm otherwise, and always records 2 as the remembered index.
                    previewCurrentIndex = 2;
                    currentIndex = 3; 
                }
            }
            else if(currentIndex == 1)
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
                    previewCurrentIndex = 2;
                    currentIndex = 3;
                }
            }

            else if (currentIndex == 2)
            {
                if (inputManager.GetVerticalAxisUp())
                {
                    inputManager.UpperHUDJoystickInput.GoToUpperHUDRightFirstItem();
                    return true;
                }
                else if (inputManager.GetHorizontalAxisLeft())
                {
                    currentIndex = 1;
                }
                else if (inputManager.GetVerticalAxisDown())
                {
                    previewCurrentIndex = 2;
                    // From reward 2, down goes straight to confirm.
                    currentIndex = IsShuffleButtonActive() ? 4 : 3;
                }
            }
            else if (currentIndex == 3)
            {
                // Index 3 is shuffle or confirm: up from shuffle goes to reward 0, up from confirm
                // goes to reward 1, and right moves from shuffle to confirm.
                if (inputManager.GetVerticalAxisUp())
                {
                    if(IsShuffleButtonActive())
                       currentIndex = 0;
                    else
                        currentIndex = 1;
                }
                else if (inputManager.GetHorizontalAxisRight())
                {
                    if (IsShuffleButtonActive())
                        currentIndex = 4;
                }
            }
            else if (currentIndex == 4)
            {
                // Index 4 is confirm when shuffle is listed and skip when it is not; up goes to
                // reward 2 and left goes to index 3.
                if (inputManager.GetVerticalAxisUp())
                {
                    currentIndex = 2;
                }
                else if (inputManager.GetHorizontalAxisLeft())
                {
                    currentIndex = 3;
                }
            }

            return false;
        }
    }
}
