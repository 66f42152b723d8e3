/*
 * Fades the joystick and keyboard glyph hints for the dice pool panel in or out on request.
 */
using TMPro;
using UnityEngine;

namespace Astrea
{
    public class DicePoolPanelJoystickKeyboardGlyph : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup;

        public void OnToggleDicePoolPanelJoystickKeyboardGlyph(bool value)
        {
            fadeCanvasGroup.Fade(value, null);
        }
    }
}
