/*
 * Shows a blocker image while a joystick is in use and hides it for the mouse, reading the current
 * input device at Start.
 */
using UnityEngine;

namespace Astrea
{
    public class MouseInputBlockerCanvas : MonoBehaviour
    {
        [SerializeField] private GameObject blockerImage;

        private void Start() => OnInputChangedToMouseToggleObjects(!InputManager.Instance.IsJoystickBeingUsed);

        public void OnInputChangedToMouseToggleObjects(bool value) => blockerImage.SetActive(!value);

        /// <summary>
        /// Debug toggling acts only while a joystick is in use, hiding the blocker when debug turns
        /// on.
        /// </summary>
        public void OnToggleDebug(bool value)
        {
            if (InputManager.Instance.IsJoystickBeingUsed)
                blockerImage.SetActive(!value);
        }
    }
}
