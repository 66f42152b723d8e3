/*
 * Fits the shared reward joystick flow to the gate screen, where the gate's current button is the
 * only navigable entry. That entry sits at index 0, which is also the skip or leave index. Confirm
 * goes to the non-reward button handler, and stick movement is ignored.
 */
using UnityEngine;

namespace Astrea
{
    public class AstreasGateJoystickInput : RewardJoystickInput
    {
        private AstreasGate astreasGate;

        protected override bool IsShuffleButtonActive()
        {
            return true;
        }

        public void Initialize(AstreasGate astreasGate)
        {
            this.astreasGate = astreasGate;
            zoomableInstances.Clear();
            zoomableInstances.Add(this.astreasGate.CurrentButton.GetComponent<ZoomableInstance>());
            DefaultInitialize(false);
        }

        protected override int GetSkipOrLeaveButtonIndex()
        {
            return 0;
        }

        protected override void ConfirmButtonInput()
        {
            NonRewardButtonsConfirmButtonPressed();
        }

        protected override bool AxisInput()
        {
            return false;
        }
    }
}
