/*
 * Confirmation panel for erasing the save. It supports joystick navigation across its option
 * buttons. OnErasePanelEnter fades the panel in and enables input handling one frame later. Update
 * then moves a highlight across the options with the horizontal axis, clamped at both ends.
 * Select, cancel and start click the highlighted button a frame later, and cancel and start first
 * move to index 0. OnEraseSaveFile resets input, initialization, locale, music and pause state,
 * deletes the save and all PlayerPrefs, and loads the main menu. OnEscapePress covers the
 * non-joystick path by closing the panel and clicking the No button.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Astrea
{
    public class EraseSavePanel : MonoBehaviour
    {
        [Header("Save System")]
        [SerializeField] private SaveSystem saveSystem;
        [Header("Handler")]
        [SerializeField] private GameController gameController;

        [Header("Components")]
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup;
        [SerializeField] private ZoomableInstance[] options;
        [SerializeField] private Button eraseButtonNo;
        [SerializeField] private CanvasAccessibility canvasAccessibility;

        /// <summary>
        /// Highlighted option. NextOption and PreviousOption keep it within 0 to options.Length -
        /// 1.
        /// </summary>
        private int currentIndex;
        /// <summary>
        /// Becomes true or false only one frame after enter or exit. Update therefore ignores input
        /// during the frame the panel opens.
        /// </summary>
        private bool isInitialized = false;

        void Update()
        {
            if (!ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
                return;

            if (!isInitialized)
                return;

            if (ReferenceSingleton<InputManager>.Instance.GetHorizontalAxisRight())
            {
                NextOption();
                return;
            }

            if (ReferenceSingleton<InputManager>.Instance.GetHorizontalAxisLeft())
            {
                PreviousOption();
                return;
            }

            // Cancel moves the highlight to index 0 and clicks that option. Start below does the
            // same without passing through MouseOver.
            if (ReferenceSingleton<InputManager>.Instance.GetCancelButtonUp())
            {
                GoToFirstOption();
                MouseExit(currentIndex);
                Select(currentIndex);
            }
            else if (ReferenceSingleton<InputManager>.Instance.GetSelectButtonUp())
            {
                MouseExit(currentIndex);
                Select(currentIndex);
            }
            else if (ReferenceSingleton<InputManager>.Instance.GetStartButtonUp())
            {
                MouseExit(currentIndex);
                currentIndex = 0;
                Select(currentIndex);
            }
        }

        private void GoToFirstOption()
        {
            MouseExit(currentIndex);
            currentIndex = 0;
            MouseOver(currentIndex);
        }

        private void PreviousOption()
        {
            MouseExit(currentIndex);
            currentIndex--;
            // No wrap-around: from index 0 the decrement gives -1, and Max brings it back to 0.
            currentIndex = Math.Max(0, currentIndex);
            MouseOver(currentIndex);
        }

        private void NextOption()
        {
            MouseExit(currentIndex);
            currentIndex++;
            // No wrap-around: with two options at index 1, the increment gives 2, and Min brings
            // it back to 1.
            currentIndex = Math.Min(currentIndex, options.Length - 1);
            MouseOver(currentIndex);
        }

        private void Select(int index)
        {
            // The click is deferred by a frame through InvokeAfterFrame, and index is captured by
            // the lambda at call time.
            InvokeAlternatives.InvokeAfterFrame(this, () => { options[index].GetComponent<Button>().onClick?.Invoke(); });
        }

        private void MouseExit(int index)
        {
            options[index].OnMouseExit();
        }

        private void MouseOver(int index)
        {
            options[index].OnMouseOver();
        }

        public void OnErasePanelEnter()
        {
            fadeCanvasGroup.Fade();

            InvokeAlternatives.InvokeAfterFrame(this, () => { isInitialized = true; });

            // With a joystick the first option is highlighted immediately. Mouse users get no
            // highlight.
            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
                GoToFirstOption();
        }

        public void OnErasePanelExit()
        {
            fadeCanvasGroup.Fade(false);

            InvokeAlternatives.InvokeAfterFrame(this, () => { isInitialized = false; });
        }

        public void OnEraseSaveFile()
        {
            // Analytics collection is stopped only when an agreement key exists and the stored
            // agreement is true.
            if (saveSystem.HasAgreementSaveKey() && saveSystem.LoadAgreement())
            {
                Unity.Services.Analytics.AnalyticsService.Instance.StopDataCollection();
            }

            // The analytics manager is told true before the reset steps and false after them,
            // bracketing the erase.
            ReferenceSingleton<AnalyticsManager>.Instance.EraseSaveButtonPressed(true);
            ReferenceSingleton<InputManager>.Instance.SetIsJoysickBeingUsed(false);
            GameInitializer.ResetInitialize();
            canvasAccessibility.ResetLanguageLocaleToAutoDetect();
            BackgroundMusic.instance.GameResume();
            ReferenceSingleton<InputManager>.Instance.SetPauseGame(false);
            saveSystem.DeleteFile();
            // Removes every PlayerPrefs key for the application, not only the ones this panel
            // knows about.
            PlayerPrefs.DeleteAll();
            ReferenceSingleton<AnalyticsManager>.Instance.EraseSaveButtonPressed(false);
            gameController.GoToMainMenu();
        }

        public void OnEscapePress()
        {
            // Joystick input is handled in Update, so escape is only acted on for keyboard or
            // mouse use.
            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
                return;

            if (!isInitialized)
                return;

            OnErasePanelExit();

            // Deferred one frame, after the exit has started the fade-out and scheduled
            // isInitialized to clear.
            InvokeAlternatives.InvokeAfterFrame(this, () => { eraseButtonNo.onClick?.Invoke(); });

        }
    }
}
