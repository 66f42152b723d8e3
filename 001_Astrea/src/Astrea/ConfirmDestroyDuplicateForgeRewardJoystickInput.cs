/*
 * Drives a joystick choice between the buttons of a ConfirmDestroyDuplicateForgeCanvas. Initialize
 * lists the cancel button only when it is active, then the confirm button, and starts on confirm.
 * Update then clicks the hovered button on select, clicks index 0 on cancel, or moves left and
 * right with clamping. Clicking disables this component until the next Initialize.
 */
using UnityEngine;
using NaughtyAttributes;
using Astrea;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Astrea
{
    public class ConfirmDestroyDuplicateForgeRewardJoystickInput : BaseJoystickInput
    {
        [ShowNonSerializedField]
        private int currentIndex;

        private List<ZoomableInstance> zoomableInstances = new List<ZoomableInstance>();

        protected override ZoomableInstance GetCurrentZoomableInstance()
        {
            return zoomableInstances[currentIndex];
        }

        public void Initialize(ConfirmDestroyDuplicateForgeCanvas confirmDestroyDuplicateForgeCanvas)
        {
            zoomableInstances.Clear();
            
            if (confirmDestroyDuplicateForgeCanvas.CancelButtonZoomableInstance.gameObject.activeInHierarchy)
            {
                zoomableInstances.Add(confirmDestroyDuplicateForgeCanvas.CancelButtonZoomableInstance);
                // With cancel listed first, index 1 is the confirm button added below; without it,
                // confirm is index 0.
                currentIndex = 1;
            }
            else
            {
                currentIndex = 0;
            }

            zoomableInstances.Add(confirmDestroyDuplicateForgeCanvas.ConfirmButtonZoomableInstance);

            CurrentZoomableInstanceOnMouseOverExit(true);

            enabled = true;
        }

        public override void OnAfterOptionPressed()
        {
            CurrentZoomableInstanceOnMouseOverExit(false);
        }

        public override void OnAfterResumePressed()
        {
            CurrentZoomableInstanceOnMouseOverExit(true);
        }

        private void Update()
        {
            if (inputManager.IsPauseOrIsJoystickNotBeingUsed()) return;

            if (inputManager.GetSelectButtonUp())
            {
                SelectCurrentZoomable();
            }
            else if (inputManager.GetCancelButtonUp())
            {
                CurrentZoomableInstanceOnMouseOverExit(false);

                // Index 0 is the cancel button when it was listed and the confirm button
                // otherwise.
                currentIndex = 0;
                SelectCurrentZoomable();
            }
            else
            {
                if (inputManager.GetAxisInput())
                {
                    CurrentZoomableInstanceOnMouseOverExit(false);
                    AxisInput();
                    CurrentZoomableInstanceOnMouseOverExit(true);
                }
            }

        }

        /// <summary>
        /// Does nothing for a non-interactable button, leaving input enabled. Otherwise hover and
        /// highlight are cleared and Update is stopped before the click runs.
        /// </summary>
        private void SelectCurrentZoomable()
        {
            var button = GetCurrentZoomableInstance().GetComponent<Button>();

            if (button.interactable)
            {
                CurrentZoomableInstanceOnMouseOverExit(false);
                inputManager.FadeHighlight(null);
                enabled = false;
                button.onClick.Invoke();
            }
        }

        /// <summary>
        /// With only the confirm button listed, both directions clamp back to 0.
        /// </summary>
        protected void AxisInput()
        {
            if (inputManager.GetHorizontalAxisRight())
            {
                currentIndex++;
                currentIndex = Mathf.Min(zoomableInstances.Count - 1, currentIndex);
            }
            else if (inputManager.GetHorizontalAxisLeft())
            {
                currentIndex--;
                currentIndex = Mathf.Max(0, currentIndex);
            }
        }
    }
}
