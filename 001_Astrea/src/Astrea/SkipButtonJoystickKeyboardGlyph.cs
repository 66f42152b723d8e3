/*
 * Runs a hold-to-skip ring. Pressing the button sets a holding flag, Update fills the ring while
 * it is held and drains it when released, and the skip counts once the fill reaches 1. Image
 * clamps fillAmount to between 0 and 1, so at the default speed of 1 it takes one second of
 * holding to confirm. The toggle handlers reset the ring when the glyphs are shown and fade the
 * glyph canvas in or out.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class SkipButtonJoystickKeyboardGlyph : MonoBehaviour
    {
        [Header("Components")] 
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup;
        [SerializeField] private Image ringConfirmFill;
        [SerializeField] private JoystickKeyboardGlyph joystickKeyboardGlyph;

        [Header("Configuration")] 
        [SerializeField] private float SpeedTimeBySecond = 1f;

        private bool isHolding;

        private void Start() => Reset();

        public void Reset()
        {
            isHolding = false;
            ringConfirmFill.fillAmount = 0;
        }

        /// <summary>
        /// Runs every frame with no check for a full or empty ring, relying on the clamp to stop
        /// the fill at 0 and 1.
        /// </summary>
        private void Update()
        {
            if (isHolding)
                ringConfirmFill.fillAmount += Time.deltaTime * SpeedTimeBySecond;
            else
                ringConfirmFill.fillAmount -= Time.deltaTime * SpeedTimeBySecond;
        }

        public bool IsSkipConfirmed() => ringConfirmFill.fillAmount >= 1;

        public void PressedDownSkipButton() => isHolding = true;

        public void PressedUpSkipButton() => isHolding = false;

        public void OnToggleSkipLeaveButtonGlyphs(bool value)
        {
            if (value)
                Reset();

            fadeCanvasGroup.OnFade(value);
        }

        public void OnToggleShopRewardGlyphs(bool value)
        {
            if (value)
                Reset();

            fadeCanvasGroup.OnFade(value);
        }

        /// <summary>
        /// A value of true means the mouse, so the glyphs fade out. Switching to joystick resets
        /// the ring before the glyphs fade back in.
        /// </summary>
        public void OnInputChangedToMouseToggleObjects(bool value)
        {
            if (!value)
                Reset();

            joystickKeyboardGlyph.InputChangedToMouseToggleObjects(value);
            fadeCanvasGroup.OnFade(!value);
        }
    }
}
