/*
 * Lets a joystick move hover focus across four star ability slots in the unit detail view. Each
 * move calls OnMouseExit on the current instance, changes currentIndex with wraparound, then calls
 * OnMouseOver on the new one, so one instance shows hover at a time. InitializeZoomableInstance
 * must run before any input, since until then the array is empty and currentZoomableInstance has
 * nothing to index.
 */
using UnityEngine;

namespace Astrea {
    [CreateAssetMenu(fileName = "OrionUnitDetailJoystickInput", menuName = "Data/Characters/OrionUnitDetailJoystickInput")]
    public class OrionUnitDetailJoystickInput: UnitDetailJoystickInput {
        private ZoomableInstance[] zoomableInstances = new ZoomableInstance[0];
        private int currentIndex = 0;
        private ZoomableInstance currentZoomableInstance => zoomableInstances[currentIndex];

        public void InitializeZoomableInstance(StarAbilityInstance[] starAbilityInstances) {
            // The array always has four slots, and instances are copied into it in order from
            // index 0.
            zoomableInstances = new ZoomableInstance[4];
            for (int i = 0; i < starAbilityInstances.Length; i++) {
                zoomableInstances[i] = starAbilityInstances[i];
            }
        }

        public override void AxisLeftInput() {
            currentZoomableInstance.OnMouseExit();

            // Left steps forward, so with four slots index 3 wraps to 0.
            if (currentIndex < (zoomableInstances.Length - 1)) {
                currentIndex++;
            } else {
                currentIndex = 0;
            }

            currentZoomableInstance.OnMouseOver();
        }

        public override void AxisRightInput() {
            currentZoomableInstance.OnMouseExit();

            // Right steps backward, so index 0 wraps to 3.
            if (currentIndex > 0) {
                currentIndex--;
            } else {
                currentIndex = zoomableInstances.Length - 1;
            }

            currentZoomableInstance.OnMouseOver();
        }

        public override void AxisUpInput() {
            OnMouseExitOnMouseOver();
        }

        public override void AxisDownInput() {
            OnMouseExitOnMouseOver();
        }

        public override void GoToCharacterDetail() {
            // Entering the detail view always restarts focus at the first instance.
            currentIndex = 0;
            currentZoomableInstance.OnMouseOver();
        }

        public override void DisableCharacterDetail() {
            currentZoomableInstance.OnMouseExit();
        }

        private void OnMouseExitOnMouseOver() {
            currentZoomableInstance.OnMouseExit();
            currentZoomableInstance.OnMouseOver();
        }
    }
}
