/*
 * Drives joystick and default-keyboard navigation over a grid of control-binding buttons, held as
 * a list of rows whose lengths may differ, and scrolls a scrollbar so the current row is in view.
 * Initialize takes the grid, scrollbar and two exit callbacks, reuses the previous row and column
 * when still valid and subscribes to Rewired's controller-connected event. Disable unsubscribes
 * and stops Update. Moving up past the first row, cancel, start or a newly connected controller
 * calls the leave-up callback, and moving down past the last row calls the leave-down callback.
 * Hover is set when each scroll tween finishes, and input is ignored while a control-mapper window
 * is open.
 */
using Rewired;
using UnityEngine;
using GalreNia;
using DG.Tweening;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

namespace Astrea
{
    public class ControlMapperManagerJoystickInput : BaseJoystickInput
    {
        /// <summary>
        /// Length in seconds of each scroll tween.
        /// </summary>
        protected const float SCROLL_SPEED_DURATION = 0.15f;

        private ControlMapperManager controlMapperManager;
        private int currentRowIndex;
        private int currentColumnIndex;
        /// <summary>
        /// Set while a control-mapper window is open; Update returns early until it is cleared.
        /// </summary>
        private bool isOnWindowControlMapperManager;

        private Tweener tweenerNavigation;
        private Coroutine currentCoroutine;

        private List<List<ZoomableInstance>> currentControlsButtonListList;

        private Scrollbar scrollbar;

        private Action OnLeaveUpAction;
        private Action OnLeaveDownAction;

        private SettingsMenuPlatformSpecific settingsMenuPlatformSpecific;

        /// <summary>
        /// Read from the InputManager singleton each time it is used.
        /// </summary>
        private InputManager inputManager => ReferenceSingleton<InputManager>.Instance;


        public void Initialize(ControlMapperManager controlMapperManager, SettingsMenuPlatformSpecific settingsMenuPlatformSpecific, Action OnLeaveUpAction, Action OnLeaveDownAction)
        {
            this.controlMapperManager = controlMapperManager;
            this.currentControlsButtonListList = controlMapperManager.CurrentControlsButtonListList;
            this.scrollbar = controlMapperManager.Scrollbar;
            this.OnLeaveUpAction = OnLeaveUpAction;
            this.OnLeaveDownAction = OnLeaveDownAction;
            this.settingsMenuPlatformSpecific = settingsMenuPlatformSpecific;

            if (currentControlsButtonListList != null)
            {
                // The saved row and column are kept from the last session when still in range;
                // otherwise they reset to 0,0 and are highlighted once the scroll finishes.
                if (currentRowIndex < this.currentControlsButtonListList.Count && this.currentColumnIndex < this.currentControlsButtonListList[this.currentRowIndex].Count)
                {
                    this.currentControlsButtonListList[this.currentRowIndex][this.currentColumnIndex].OnMouseOver();
                }
                else
                {
                    currentRowIndex = 0;
                    currentColumnIndex = 0;
                }

                ChangeActiveScrollBarValue();
            }

            // Each Initialize adds the handler and Disable removes it, so the two must be paired
            // to avoid a doubled handler.
            ReInput.ControllerConnectedEvent += OnJoystickConnected;

            enabled = true;
        }

        /// <summary>
        /// A controller connecting ends this navigation and leaves upwards.
        /// </summary>
        private void OnJoystickConnected(ControllerStatusChangedEventArgs args)
        {
            Disable();
            OnLeaveUpAction();
        }

        private void Update()
        {
            if (isOnWindowControlMapperManager) return;

            // Each branch clears the current button's hover before moving, and
            // ChangeActiveScrollBarValue hovers the new one once scrolling ends. Only one
            // direction or button is handled per frame.
            if(inputManager.GetHorizontalAxisLeft() || settingsMenuPlatformSpecific.HasDefaultKeyboardLeft())
            {
                currentControlsButtonListList[currentRowIndex][currentColumnIndex].OnMouseExit();
                currentColumnIndex--;
                // Example: at column 0, left gives -1, which is clamped back to 0.
                if (currentColumnIndex <= 0)
                    currentColumnIndex = 0;

                ChangeActiveScrollBarValue();
            }
            else if (inputManager.GetHorizontalAxisRight() || settingsMenuPlatformSpecific.HasDefaultKeyboardRight())
            {
                currentControlsButtonListList[currentRowIndex][currentColumnIndex].OnMouseExit();
                currentColumnIndex++;
                // Rows can differ in length, so the column is clamped to the current row.
                if (currentColumnIndex >= currentControlsButtonListList[currentRowIndex].Count)
                    currentColumnIndex = currentControlsButtonListList[currentRowIndex].Count - 1;

                ChangeActiveScrollBarValue();
            }
            else if (inputManager.GetVerticalAxisUp() || settingsMenuPlatformSpecific.HasDefaultKeyboardUp())
            {
                currentControlsButtonListList[currentRowIndex][currentColumnIndex].OnMouseExit();
                currentRowIndex--;
                // Leaving past the top keeps row 0, runs the leave-up callback and disables
                // without hovering anything.
                if(currentRowIndex < 0)
                {
                    currentRowIndex = 0;

                    OnLeaveUpAction?.Invoke();
                    Disable();
                }
                else
                {
                    // The column is clamped to the new row: moving from column 3 into a row of two
                    // buttons makes it 1.
                    currentColumnIndex = Math.Min(currentColumnIndex, currentControlsButtonListList[currentRowIndex].Count - 1);
                    ChangeActiveScrollBarValue();
                }
            }
            else if (inputManager.GetVerticalAxisDown() || settingsMenuPlatformSpecific.HasDefaultKeyboardDown())
            {
                currentControlsButtonListList[currentRowIndex][currentColumnIndex].OnMouseExit();
                currentRowIndex++;
                // Leaving past the bottom keeps the last row, runs the leave-down callback and
                // disables.
                if (currentRowIndex >= currentControlsButtonListList.Count)
                {
                    currentRowIndex = currentControlsButtonListList.Count - 1;

                    OnLeaveDownAction?.Invoke();
                    Disable();
                }
                else
                {
                    currentColumnIndex = Math.Min(currentColumnIndex, currentControlsButtonListList[currentRowIndex].Count - 1);
                    ChangeActiveScrollBarValue();
                }
            }
            else if (inputManager.GetSelectButtonUp() || settingsMenuPlatformSpecific.HasDefaultKeyboardSelect())
            {
                SelectCurrentButton();
            }
            else if (inputManager.GetCancelButtonUp() || inputManager.GetStartButtonUp())
            {
                currentControlsButtonListList[currentRowIndex][currentColumnIndex].OnMouseExit();
                Disable();
                OnLeaveUpAction?.Invoke();
            }
        }

        private void SelectCurrentButton()
        {
            var button = currentControlsButtonListList[currentRowIndex][currentColumnIndex].GetComponent<Button>();

            // Hover is cleared before the click; nothing happens for a non-interactable button.
            if (button.IsInteractable())
            {
                currentControlsButtonListList[currentRowIndex][currentColumnIndex].OnMouseExit();
                button.onClick.Invoke();
            }
        }

        public void Disable()
        {
            // A running navigation tween is killed before its OnComplete can hover a button, and a
            // fresh untracked tween finishes the scroll to the current row. SetUpdate(true) lets
            // that tween run on unscaled time, so it keeps moving while Time.timeScale is 0.
            if (tweenerNavigation != null)
            {
                // Example: with five rows, row 2 gives 1 - 2/4 = 0.5 and row 0 gives 1.
                float newValue = 1.0f - ((float)currentRowIndex / (float)(currentControlsButtonListList.Count - 1));

                DOTween.To(() => { return scrollbar.value; }, x => { scrollbar.value = x; }, newValue, SCROLL_SPEED_DURATION).SetUpdate(true);

                tweenerNavigation.Kill();
                tweenerNavigation = null;
            }

            ReInput.ControllerConnectedEvent -= OnJoystickConnected;
            enabled = false;
        }

        /// <summary>
        /// Maps the row to a scrollbar value the same way; with five rows, row 4 gives 0. Killing
        /// the previous tween lets rapid presses retarget the scroll. The OnComplete reads the row
        /// and column fields when it runs, so it hovers the latest position.
        /// </summary>
        protected void ChangeActiveScrollBarValue()
        {
            float newScrollValue = 1.0f - ((float)currentRowIndex / (float)(currentControlsButtonListList.Count - 1));

            if (tweenerNavigation != null)
            {
                tweenerNavigation.Kill();
                tweenerNavigation = null;
            }

            tweenerNavigation = DOTween.To(() => { return scrollbar.value; }, x => { scrollbar.value = x; }, newScrollValue, SCROLL_SPEED_DURATION)
                .OnComplete(() =>
                {
                    scrollbar.value = newScrollValue;

                    currentControlsButtonListList[currentRowIndex][currentColumnIndex].OnMouseOver();
                    tweenerNavigation = null;
                }).SetUpdate(true);
        }

        /// <summary>
        /// Ignored while disabled. Clears the hover and stops any coroutine held in
        /// currentCoroutine.
        /// </summary>
        public void OnOpenWindowControlMapperManager()
        {
            if (!enabled) return;

            isOnWindowControlMapperManager = true;

            currentControlsButtonListList[currentRowIndex][currentColumnIndex].OnMouseExit();

            if (currentCoroutine != null)
            {
                ReferenceSingleton<CoroutineHandler>.Instance.StopCoroutine(currentCoroutine);
                currentCoroutine = null;
            }
        }

        /// <summary>
        /// Ignored while disabled; the hover returns at once, without any scroll.
        /// </summary>
        public void OnCloseWindowControlMapperManager()
        {
            if (!enabled) return;

            isOnWindowControlMapperManager = false;
            currentControlsButtonListList[currentRowIndex][currentColumnIndex].OnMouseOver();
        }
    }
}
