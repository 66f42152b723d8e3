/*
 * Shows or hides a glyph child, or fades a canvas group instead, depending on whether the mouse or
 * a joystick is active. The turnOffOnJoystick flag inverts which device shows it.
 */
using UnityEngine;
using NaughtyAttributes;

namespace Astrea
{
    public class ToggleGlyphBasedOnInput : MonoBehaviour
    {
        [SerializeField] private bool enableFadeCanvasGroup;
        [SerializeField, ShowIf(nameof(enableFadeCanvasGroup))] private FadeCanvasGroup fadeCanvasGroup;
        [SerializeField] private bool turnOffOnJoystick;
        [SerializeField] private bool onStartDisableIfNotJoystick;

        private void Start()
        {
            // Both start paths wait a frame before reading the input device. The first path only
            // hides the first child when no joystick is in use, and never shows it.
            if (onStartDisableIfNotJoystick)
                InvokeAlternatives.InvokeAfterFrame(this, () => { if (!InputManager.Instance.IsJoystickBeingUsed) transform.GetFirstChild().gameObject.SetActive(false); });
            else
                InvokeAlternatives.InvokeAfterFrame(this, () => OnInputChangedToMouseToggleObjects(!InputManager.Instance.IsJoystickBeingUsed));
        }

        public void OnInputChangedToMouseToggleObjects(bool mouse)
        {
            var child = transform.GetFirstChild();

            // With turnOffOnJoystick, the glyph is visible for the mouse and hidden for a
            // joystick. Without it, the reverse holds.
            if (turnOffOnJoystick)
            {
                if (enableFadeCanvasGroup)
                    fadeCanvasGroup.Fade(mouse);
                else
                    child.gameObject.SetActive(mouse);
            }
            else
            {
                if (enableFadeCanvasGroup)
                    fadeCanvasGroup.Fade(!mouse);
                else
                    child.gameObject.SetActive(!mouse);
            }
        }
    }
}
