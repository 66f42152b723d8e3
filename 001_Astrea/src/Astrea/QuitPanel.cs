/*
 * Lets a joystick move between the quit confirmation panel's options and activate them, and maps
 * keyboard escape to the "No" button. Each ZoomableInstance is paired with its Button by index in
 * Awake. Highlighting reuses the instances' mouse-over and mouse-exit handlers. Update handles
 * joystick input only after OnEnterQuitPanel has marked the panel active, one frame after entry,
 * and OnExitQuitPanel stops it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class QuitPanel : MonoBehaviour
    {
        [SerializeField, Header("Components")] private ZoomableInstance[] zoomableInstances;
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup;

        [SerializeField] private Button QuitButtonNo;

        /// <summary>
        /// Built in Awake with the same length and order as zoomableInstances.
        /// </summary>
        private Button[] buttons;
        
        private bool isQuitPanelActive;
        /// <summary>
        /// Shared by both arrays. Stays within 0 and Length - 1.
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
        /// Keyboard or mouse use skips this entirely. The buttons are then clicked directly or
        /// through OnEscapePress.
        /// </summary>
        private void Update()
        {
            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed == false)
            {
                return;
            }

            if (!isQuitPanelActive)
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
        /// Checked in priority order, and at most one branch runs per frame.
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
                MouseExitOption(currentIndex);
                SelectOption(currentIndex);
            }
            else if (ReferenceSingleton<InputManager>.Instance.GetCancelButtonUp())
            {
                // Cancel moves the highlight back to option 0 without leaving the panel.
                ResetToFirstOption();
            }
            else if (ReferenceSingleton<InputManager>.Instance.GetStartButtonUp())
            {
                // Start always activates option 0: the reset happens before the select.
                ResetToFirstOption();
                MouseExitOption(currentIndex);
                SelectOption(currentIndex);
            }
        }
        
        /// <summary>
        /// Stops at option 0 instead of wrapping to the last option.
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
        /// Example: with 2 options, index 1 plus 1 gives 2, which is clamped back to 1.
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

        public void OnEnterQuitPanel()
        {
            fadeCanvasGroup.Fade(true);
            // The delay keeps input handled in the entry frame from also selecting an option.
            InvokeAlternatives.InvokeAfterFrame(this, () =>
            {
                isQuitPanelActive = true;
            });

            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed == false)
            {
                return;
            }

            // Joystick users start with option 0 highlighted.
            ResetToFirstOption();
        }

        public void OnExitQuitPanel()
        {
            fadeCanvasGroup.Fade(false);
            isQuitPanelActive = false;
        }

        public void OnEscapePress()
        {
            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
            {
                return;
            }

            if (!isQuitPanelActive)
            {
                return;
            }
            
            // Unlike MainMenuPanel, the "No" click runs immediately instead of a frame later.
            QuitButtonNo.onClick.Invoke();
            
        }
    }
}
