/*
 * Runs a confirmation panel whose options are zoomable instances that each carry a Button. Mouse
 * users click normally and can answer "no" through OnEscapePress. With a joystick, Update moves a
 * hover highlight left and right and invokes the highlighted button's onClick. OnEnterWarningPanel
 * and OnExitWarningPanel fade the panel and set isOnWarningPanel, which gates both input paths.
 * OnInputChangedToMouseToggleObjects hides or restores the highlight when the input device
 * changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class WarningPanel : MonoBehaviour
    {
        #region Fields
        //Components
        [Header("Components")]
        [SerializeField]
        protected ZoomableInstance[] zoomableInstances;

        [SerializeField]
        protected FadeCanvasGroup fadeCanvasGroup;

        [SerializeField]
        protected Button buttonNo;

        private Button[] buttons;

        private bool isOnWarningPanel;

        private int currentIndex = 0;
        #endregion

        #region Methods
        private void Awake()
        {
            // buttons[i] is the Button on zoomableInstances[i], so one option index addresses both
            // arrays. Every zoomable needs a Button for SelectOption to work.
            buttons = new Button[zoomableInstances.Length];

            for (int i = 0; i < zoomableInstances.Length; i++)
            {
                buttons[i] = zoomableInstances[i].GetComponent<Button>();
            }
        }

        private void Update()
        {
            if (!ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
                return;

            if (!isOnWarningPanel)
                return;

            HandleItems();
        }

        private void ResetToFirstOption()
        {
            MouseExitOption(currentIndex);
            currentIndex = 0;
            MouseOverOption(currentIndex);
        }

        /// <summary>
        /// Only one input is handled per frame, checked in this order: left, right, select, cancel,
        /// start.
        /// </summary>
        private void HandleItems()
        {
            if (ReferenceSingleton<InputManager>.Instance.GetHorizontalAxisLeft())
            {
                PreviousOption();
            }
            else if(ReferenceSingleton<InputManager>.Instance.GetHorizontalAxisRight())
            {
                NextOption();
            }
            else if(ReferenceSingleton<InputManager>.Instance.GetSelectButtonUp())
            {
                MouseExitOption(currentIndex);
                // The highlight is cleared before the click, so the option does not stay hovered
                // after the panel reacts.
                SelectOption(currentIndex);
            }
            else if (ReferenceSingleton<InputManager>.Instance.GetCancelButtonUp())
            {
                // Cancel only moves the highlight back to the first option; nothing is clicked.
                ResetToFirstOption();
            }
            else if (ReferenceSingleton<InputManager>.Instance.GetStartButtonUp())
            {
                // Start always answers with the first option: the highlight moves to index 0, is
                // cleared, and option 0 is clicked.
                ResetToFirstOption();
                MouseExitOption(currentIndex);
                SelectOption(currentIndex);
            }
        }

        private void PreviousOption()
        {
            MouseExitOption(currentIndex);

            currentIndex--;

            // There is no wrap-around. Left at index 0 stays at 0, and the same option is exited
            // and hovered again.
            if (currentIndex < 0)
            {
                currentIndex = 0;
            }

            MouseOverOption(currentIndex);
        }

        private void NextOption()
        {
            MouseExitOption(currentIndex);

            currentIndex++;

            if(currentIndex >= zoomableInstances.Length)
            {
                currentIndex = zoomableInstances.Length - 1;
            }

            MouseOverOption(currentIndex);
        }

        public void SelectOption(int index)
        {
            buttons[index].onClick.Invoke();
        }

        private void MouseExitOption(int index)
        {
            zoomableInstances[index].OnMouseExit();
        }

        private void MouseOverOption(int index)
        {
            zoomableInstances[index].OnMouseOver();
        }

        public void OnEnterWarningPanel()
        {
            fadeCanvasGroup.Fade(true, null, -1);

            // The flag is set inside a callback passed to InvokeAfterFrame rather than
            // immediately. Update and OnEscapePress ignore the panel until that callback runs.
            InvokeAlternatives.InvokeAfterFrame(this, () =>
            {
                isOnWarningPanel = true;

            }, false);

            if (!ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
                return;

            // Joystick users start with the first option highlighted; mouse users get no
            // highlight.
            ResetToFirstOption();
        }

        public void OnExitWarningPanel()
        {
            fadeCanvasGroup.Fade(false, null, -1);

            // Cleared immediately, unlike on entry, so no further input reaches the panel while it
            // fades out.
            isOnWarningPanel = false;
        }

        public void OnEscapePress()
        {
            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
                return;

            if (!isOnWarningPanel)
                return;

            buttonNo.onClick.Invoke();
        }

        public void OnInputChangedToMouseToggleObjects(bool value)
        {
            if (!isOnWarningPanel)
                return;

            // True removes the hover from the current option. False puts it back on the same
            // index, so the joystick resumes where it left off.
            if (value)
                MouseExitOption(currentIndex);
            else
                MouseOverOption(currentIndex);
        }
        #endregion
    }
}
