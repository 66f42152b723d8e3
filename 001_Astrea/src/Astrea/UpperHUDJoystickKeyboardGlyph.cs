/*
 * Shows or hides the joystick and keyboard glyph by passing the toggle straight to its
 * FadeCanvasGroup.
 */
namespace Astrea
{
    using UnityEngine;

    public class UpperHUDJoystickKeyboardGlyph : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] FadeCanvasGroup fadeCanvasGroup = default;

        public void OnToggleUpperHUDJoystickGlyph(bool value)
        {
            fadeCanvasGroup.Fade(value);
        }
    }
}
