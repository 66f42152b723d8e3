/*
 * Lets Escape trigger the back button, but only while the game stats screen is open and no
 * joystick is in use. The two OnGameStats methods track that state.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class BackButtonWithToggleBasedOnInputGameStats : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private Button backButton;

        bool isOnGameStats;

        public void OnEscapePress()
        {
            if (!isOnGameStats)
                return;

            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
                return;

            // Clicks the button one frame later, so the Escape press is handled before the screen
            // closes.
            InvokeAlternatives.InvokeAfterFrame(this,
                () =>
                {
                    backButton.onClick.Invoke();
                }, false);
        }

        public void GoBack()
        {
            backButton.onClick?.Invoke();
        }

        public void OnGameStatsButtonPressed() => isOnGameStats = true;

        public void OnCloseGameStats() => isOnGameStats = false;
    }
}
