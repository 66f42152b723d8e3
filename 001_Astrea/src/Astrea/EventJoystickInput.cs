/*
 * Moves gamepad focus up and down a vertical list of event buttons taken from the events panel,
 * with index 0 at the top. Up from the top hands focus to the upper HUD, down stops at the last
 * button, and confirm forwards the focused event's flag to the shared confirm handling.
 */
using UnityEngine;

namespace Astrea
{
    public class EventJoystickInput : RewardJoystickInput
    {
        private EventsPanel eventsPanel;

        protected override bool IsShuffleButtonActive()
        {
            return true;
        }
        
        protected override int GetSkipOrLeaveButtonIndex()
        {
            return 0;
        }
        
        public void Initialize(EventsPanel eventsPanel)
        {
            this.eventsPanel = eventsPanel;
            
            zoomableInstances.Clear();
            zoomableInstances = eventsPanel.GetEventsButtonZoomableInstance();
            currentIndex = 0;
            DefaultInitialize(true);
        }

        protected override void ConfirmButtonInput()
        {
            EventButton eventButton = GetCurrentZoomableInstance() as EventButton;
            // The event action's DontDisableShopRewardJoystickInput flag is passed unchanged to
            // the shared confirm handling.
            NonRewardButtonsConfirmButtonPressed(eventButton.EventButtonData.eventAction.DontDisableShopRewardJoystickInput);
        }

        protected override bool AxisInput()
        {
            if (inputManager.GetVerticalAxisUp())
            {
                if (currentIndex == 0)
                {
                    inputManager.UpperHUDJoystickInput.TryGoToUpperHUDLeftFirstItemIfNotGoUpperHUDRight();
                    return true;
                }
                currentIndex--;
            }
            else if (inputManager.GetVerticalAxisDown())
            {
                currentIndex++;
                // Clamps at the last button: with three buttons, down from 2 gives 3, which is
                // reduced back to 2.
                currentIndex = Mathf.Min(zoomableInstances.Count - 1, currentIndex);
            }

            return false;
        }
    }
}
