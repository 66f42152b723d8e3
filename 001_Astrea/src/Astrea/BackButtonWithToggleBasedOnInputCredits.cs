/*
 * Lets the escape key press the credits back button, but only while credits are showing and no
 * joystick is in use; the two event callbacks below track whether credits are showing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Astrea
{
    public class BackButtonWithToggleBasedOnInputCredits : MonoBehaviour
    {
        #region Components
        [Header("Components")]
        [SerializeField]
        private Button backButton = null;
        #endregion
        #region Memento
        /// <summary>
        /// Starts false, so escape does nothing until OnInitializeCredits has run.
        /// </summary>
        bool isOnCredits = false;
        #endregion

        #region Input
        public void OnEscapePress()
        {
            if (!isOnCredits)
            {
                return;
            }

            if (InputManager.Instance.IsJoystickBeingUsed)
            {
                return;
            }

            // The click runs one frame later through InvokeAlternatives, not inside this call.
            InvokeAlternatives.InvokeAfterFrame(this, () => backButton.onClick.Invoke(), false);
        }
        #endregion
        #region Called by Events
        public void OnInitializeCredits()
        {
            isOnCredits = true;
        }

        public void OnCreditsBackButtonPressed()
        {
            isOnCredits = false;
        }
        #endregion
    }
}
