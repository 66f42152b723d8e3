/*
 * Joystick handling for a unit detail view with a single focus target, the soul-heat zoomable
 * instance. Entering the detail hovers it and leaving removes the hover. No axis direction has
 * anywhere to move, so each one exits and re-enters hover on the same instance.
 */
using UnityEngine;
using GalreNia.Variables;

namespace Astrea
{
    [CreateAssetMenu(fileName = "SothisUnitDetailJoystickInput", menuName = "Data/Characters/SothisUnitDetailJoystickInput")]
    public class SothisUnitDetailJoystickInput : UnitDetailJoystickInput
    {
        [SerializeField] private ZoomableInstanceReference soulHeatZoomableInstanceReference;

        public override void GoToCharacterDetail()
        {
            soulHeatZoomableInstanceReference.Value.OnMouseOver();
        }

        public override void DisableCharacterDetail()
        {
            soulHeatZoomableInstanceReference.Value.OnMouseExit();
        }

        public override void AxisLeftInput()
        {
            OnMouseExitOnMouseOver();
        }
        public override void AxisRightInput()
        {
            OnMouseExitOnMouseOver();
        }

        public override void AxisUpInput()
        {
            OnMouseExitOnMouseOver();
        }

        public override void AxisDownInput()
        {
            OnMouseExitOnMouseOver();
        }

        private void OnMouseExitOnMouseOver()
        {
            soulHeatZoomableInstanceReference.Value.OnMouseExit(); 
            soulHeatZoomableInstanceReference.Value.OnMouseOver();
        }
    }
}
