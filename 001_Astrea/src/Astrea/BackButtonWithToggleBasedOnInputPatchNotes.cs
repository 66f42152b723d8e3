/*
 * Lets the escape key press the patch-notes back button, but only while patch notes are open and
 * no joystick is in use; the enter and exit callbacks below track whether they are open.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Astrea
{
    public class BackButtonWithToggleBasedOnInputPatchNotes : MonoBehaviour
    {
        #region Components
        [Header("Components")]
        [SerializeField]
        private Button backButton = null;
        #endregion
        #region Memento
        /// <summary>
        /// Starts false, so escape does nothing until OnEnterPatchNotes has run.
        /// </summary>
        bool isOnPatchNotes = false;
        #endregion

        #region Input
        public void OnEscapePress()
        {
            if (!isOnPatchNotes)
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
        public void OnEnterPatchNotes()
        {
            isOnPatchNotes = true;
        }

        public void OnExitPatchNotes()
        {
            isOnPatchNotes = false;
        }
        #endregion
    }
}
