/*
 * Clicks the assigned back button when escape is pressed, but only while the daily-run canvas is
 * shown and no joystick is in use. The show and hide handlers set the flag that gates this. The
 * click itself runs one frame later through InvokeAfterFrame.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using GalreNia;

namespace Astrea
{
    public class BackButtonWithToggleBasedOnInputDailyRunCanvas : MonoBehaviour
    {
        // ----- ----- ----- ----- Fields ----- ----- ----- -----

        #region Fields - - Serializable

        [Header("Components")]
        [SerializeField]
        private Button backButton = default;

        #endregion


        #region Fields - - Private

        private bool isOnDailyRunCanvas = default;

        #endregion


        // ----- ----- ----- ----- Methods ----- ----- ----- -----

        #region Methods - - Event

        public void OnEscapePress()
        {
            if (!isOnDailyRunCanvas)
                return;

            // With a joystick, DailyRunCanvas handles cancel itself through SelectBackButton, so
            // returning here keeps a single input from clicking back twice.
            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
                return;

            InvokeAlternatives.InvokeAfterFrame(this, delegate
            {
                backButton.onClick.Invoke();
            });
        }

        public void OnShowDailyRunCanvas()
        {
            isOnDailyRunCanvas = true;
        }

        public void OnHideDailyRunCanvas()
        {
            isOnDailyRunCanvas = false;
        }

        #endregion
    }
}
