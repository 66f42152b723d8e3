/*
 * Lets a joystick step through the main-menu confirmation panel's options and activate them, and
 * maps keyboard escape to the panel's "No" button. Each option is a ZoomableInstance whose Button
 * is looked up once in Awake. Highlighting is done by calling the instance's mouse-over and
 * mouse-exit handlers. Joystick handling in Update runs only while the panel is marked active.
 * Keyboard escape is handled only when no joystick is in use.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class MainMenuPanel : MonoBehaviour
    {
        [SerializeField, Header("Components")] private ZoomableInstance[] zoomableInstances;
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup;
        [SerializeField] private GameController gameController;

        [SerializeField] private Button mainMenButtonNo;

        /// <summary>
        /// Parallel to zoomableInstances: buttons[i] is the Button on zoomableInstances[i], so both
        /// arrays share currentIndex.
        /// </summary>
        private Button[] buttons;
        
        private bool isMainMenuPanelActive;
        /// <summary>
        /// The highlighted option. It is clamped to the array bounds and never wraps.
        /// </summary>
        private int currentIndex;

        private void Awake()
        {
            buttons = new Button[zoomableInstances.Length];
            for (int i = 0; i < zoomableInstances.Length; i++)
            {
                buttons[i] = zoomableInstances[i].GetComponent<Button>();
            }
        }

        /// <summary>
        /// Runs only for joystick input on an active panel. Keyboard and mouse users interact with
        /// the buttons directly.
        /// </summary>
        private void Update()
        {
            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed == false)
            {
                return;
            }

            if (!isMainMenuPanelActive)
            {
                return;
            }
            HandleItems();
        }
        
        private void ResetToFirstOption()
        {
            MouseExitOption(currentIndex);
            currentIndex = 0;
            MouseOverOption(currentIndex);
        }

        /// <summary>
        /// Only the first matching input is handled each frame, in the order left, right, select,
        /// cancel, start.
        /// </summary>
        private void HandleItems()
        {
            if (ReferenceSingleton<InputManager>.Instance.GetHorizontalAxisLeft())
            {
                PreviousOption();
            }
            
            else if (ReferenceSingleton<InputManager>.Instance.GetHorizontalAxisRight())
            {
                NextOption();
            }
            else if (ReferenceSingleton<InputManager>.Instance.GetSelectButtonUp())
            {
                // The highlight is removed before clicking, so the option does not stay zoomed
                // after the panel reacts.
                MouseExitOption(currentIndex);
                SelectOption(currentIndex);
            }
            else if (ReferenceSingleton<InputManager>.Instance.GetCancelButtonUp())
            {
                // Cancel only moves the highlight back to option 0 and does not close the panel.
                ResetToFirstOption();
            }
            else if (ReferenceSingleton<InputManager>.Instance.GetStartButtonUp())
            {
                // Start always activates option 0, whichever option was highlighted.
                ResetToFirstOption();
                MouseExitOption(currentIndex);
                SelectOption(currentIndex);
            }
        }
        
        /// <summary>
        /// Example: at index 0, Previous gives -1, which is clamped back to 0 and re-highlighted.
        /// </summary>
        private void PreviousOption()
        {
            MouseExitOption(currentIndex);
            currentIndex--;
            if (currentIndex < 0)
            {
                currentIndex = 0;
            }
            MouseOverOption(currentIndex);
        }

        /// <summary>
        /// Example: with 2 options at index 1, Next gives 2, which is clamped to 1.
        /// </summary>
        private void NextOption()
        {
            MouseExitOption(currentIndex);
            currentIndex++;
            if (currentIndex >= zoomableInstances.Length)
            {
                currentIndex = zoomableInstances.Length-1;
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

        public void OnEnterMainMenuPanel()
        {
            fadeCanvasGroup.Fade(true);
            // Activation waits one frame, so input handled in the frame that opened the panel does
            // not also drive it.
            InvokeAlternatives.InvokeAfterFrame(this, () =>
            {
                isMainMenuPanelActive = true;
            });

            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed == false)
            {
                return;
            }

            // A joystick user starts with option 0 highlighted.
            ResetToFirstOption();
        }

        public void OnExitMainMenuPanel()
        {
            fadeCanvasGroup.Fade(false);
            isMainMenuPanelActive = false;
        }

        /// <summary>
        /// Disabling the component stops Update from handling any further joystick input here.
        /// </summary>
        public void OnMainMenuButtonYes()
        {
            gameController.GoToMainMenu();
            enabled = false;
        }

        public void OnEscapePress()
        {
            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
            {
                return;
            }

            if (!isMainMenuPanelActive)
            {
                return;
            }
            
            // Clicking "No" is delayed by one frame.
            InvokeAlternatives.InvokeAfterFrame(this, () => mainMenButtonNo.onClick.Invoke());
        }
    }
}
