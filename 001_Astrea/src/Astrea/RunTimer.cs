/*
 * Shows the run's total play time in the upper HUD when the saved setting turns it on, and moves a
 * nearby glyph to make room for it. The label text is rewritten every frame from the run stats,
 * whether it is faded in or not.
 */
using TMPro;
using UnityEngine;

namespace Astrea
{
    public class RunTimer : MonoBehaviour
    {
        #region Serialized Fields

        [Header("Components")]
        [SerializeField] private TextMeshProUGUI runTimerTMP;
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup;
        [SerializeField] private RectTransform rightUpperHUDJoystickKeyboardGlyph;

        [Header("References")]
        [SerializeField] private SaveSystem saveSystem;

        #endregion


        #region Unity Callbacks

        private void Start()
        {
            if (saveSystem.HasRunTimerSettingSaveKey() && saveSystem.LoadRunTimerSetting())
            {
                EnableRunTimer();
            }
        }

        private void Update()
        {
            System.TimeSpan time = System.TimeSpan.FromSeconds((double)ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats.RunTotalTime);
            // The hh format gives the hours part of the TimeSpan, which wraps after 23. For
            // example, 90061 seconds (1 day, 1 h, 1 min, 1 s) shows as 01:01:01.
            string timerString = time.ToString(@"hh\:mm\:ss");

            runTimerTMP.text = $"\t{timerString}";
        }

        #endregion


        #region Methods

        private void EnableRunTimer()
        {
            // Before the tutorial has been played, the timer stays faded out and the glyph takes
            // the 385 position, the same one used when the timer is hidden. Once the tutorial has
            // been played, the timer fades in and the glyph moves to 365.
            if (saveSystem.PlayerAlreadyPlayedTutorial())
            {
                fadeCanvasGroup.Fade(true);
                // The glyph reference is optional; without it, only the fade happens.
                if (rightUpperHUDJoystickKeyboardGlyph)
                {
                    rightUpperHUDJoystickKeyboardGlyph.SetAnchoredPositionY(365);
                }
            }
            else
            {
                if (rightUpperHUDJoystickKeyboardGlyph)
                {
                    rightUpperHUDJoystickKeyboardGlyph.SetAnchoredPositionY(385);
                }
            }
        }

        public void OnShowRunTimer()
        {
            EnableRunTimer();
        }

        public void OnHideRunTimer()
        {
            fadeCanvasGroup.Fade(false);
            if (rightUpperHUDJoystickKeyboardGlyph)
            {
                rightUpperHUDJoystickKeyboardGlyph.SetAnchoredPositionY(385);
            }
        }

        #endregion
    }
}
