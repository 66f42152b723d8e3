/*
 * Base for joystick navigation over a list of reward or shop entries. Each frame, Update reads the
 * controller and moves currentIndex over zoomableInstances, and subclasses supply axis movement,
 * confirm and the skip or leave target. The upper HUD input is asked first, and only when its
 * Execute returns false does this class handle cancel, play, select and axis.
 * CurrentZoomableInstanceOnMouseOverExit is called with false before currentIndex changes and with
 * true afterwards. Setup runs through DefaultInitialize, which enables the component, and
 * DisableShopRewardJoystickInput turns it off again.
 */
using GalreNia.Events;
using NaughtyAttributes;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Astrea
{
    public abstract class RewardJoystickInput : BaseJoystickInput
    {
        [SerializeField]
        protected ZoomableInstanceEvent OnMovedToNewZoomableInstanceShopReward;

        /// <summary>
        /// Must hold at least one entry, with currentIndex in range, before DefaultInitialize or
        /// Update runs, since GetCurrentZoomableInstance indexes it without a check.
        /// </summary>
        protected List<ZoomableInstance> zoomableInstances = new List<ZoomableInstance>();

        /// <summary>
        /// Position of the focused entry in zoomableInstances; subclasses move it in AxisInput, and
        /// Update moves it to GetSkipOrLeaveButtonIndex on skip or cancel.
        /// </summary>
        [ShowNonSerializedField] protected int currentIndex;
        [ShowNonSerializedField] protected int previewCurrentIndex;
        /// <summary>
        /// When set, cancel drives a hold-to-skip glyph instead of jumping straight to the skip or
        /// leave entry; Unity's object null check also treats a destroyed glyph as absent.
        /// </summary>
        protected SkipButtonJoystickKeyboardGlyph skipButtonJoystickKeyboardGlyph;

        protected override ZoomableInstance GetCurrentZoomableInstance() => zoomableInstances[currentIndex];
        protected abstract bool IsShuffleButtonActive();
        protected abstract int GetSkipOrLeaveButtonIndex();
        protected abstract void ConfirmButtonInput();
        protected abstract bool AxisInput();

        /// <summary>
        /// While the upper HUD map is open, Update ignores all input here.
        /// </summary>
        bool mapOn => inputManager.UpperHUDJoystickInput.MapOn;

        /// <summary>
        /// Highlights and announces the current entry, then either hands the upper HUD input this
        /// component with joystick interaction on, or turns its joystick interaction off. Enabling
        /// comes last, so Update never runs before focus is set.
        /// </summary>
        protected void DefaultInitialize(bool enableUpperHUDJoystickinput = true)
        {
            CurrentZoomableInstanceOnMouseOverExit(true);
            OnMovedToNewZoomableInstanceShopReward.Raise(GetCurrentZoomableInstance());
            if (enableUpperHUDJoystickinput)
            {
                inputManager.UpperHUDJoystickInput.Initialize(this, false);
                inputManager.UpperHUDJoystickInput.SetJoystickInteraction(true);
            }
            else
            {
                inputManager.UpperHUDJoystickInput.SetJoystickInteraction(false);
            }
            enabled = true;
        }

        /// <summary>
        /// Drops hover on whatever has focus when the options menu opens, checking the upper HUD
        /// first, then reward entries with their joystick-specific exit, then the generic helper;
        /// OnAfterResumePressed follows the same order to restore it.
        /// </summary>
        public override void OnAfterOptionPressed()
        {
            var currentZoomableInstanceUpperHUD = inputManager.UpperHUDJoystickInput.GetCurrentZoomableInstanceUpperHUD();
            if (currentZoomableInstanceUpperHUD)
            {
                currentZoomableInstanceUpperHUD.OnMouseExit();
            }
            else if (GetCurrentZoomableInstance() is RewardZoomableInstance)
            {
                (GetCurrentZoomableInstance() as RewardZoomableInstance).OnMouseExitJoystick();
            }
            else
            {
                CurrentZoomableInstanceOnMouseOverExit(false);
            }
        }
        
        public override void OnAfterResumePressed()
        {
            var currentZoomableInstanceUpperHUD = inputManager.UpperHUDJoystickInput.GetCurrentZoomableInstanceUpperHUD();
            if (currentZoomableInstanceUpperHUD)
            {
                currentZoomableInstanceUpperHUD.OnMouseOver();
            }
            else if (GetCurrentZoomableInstance() is RewardZoomableInstance)
            {
                (GetCurrentZoomableInstance() as RewardZoomableInstance).OnMouseOverJoystick();
            }
            else
            {
                CurrentZoomableInstanceOnMouseOverExit(true);
            }
        }

        /// <summary>
        /// Clicks the focused entry's Unity Button only if it is interactable, so a greyed-out
        /// button does nothing. Unless the caller passes true, this input is turned off and the
        /// hover cleared before onClick runs, so the click handler sees this component already
        /// disabled.
        /// </summary>
        protected void NonRewardButtonsConfirmButtonPressed(bool dontDisableShopRewardJoystickInput = false)
        {
            ZoomableInstance zoomableInstance = GetCurrentZoomableInstance();
            Button button = zoomableInstance.GetComponent<Button>();
            if (button.interactable)
            {
                if(!dontDisableShopRewardJoystickInput) DisableShopRewardJoystickInput();
                zoomableInstance.OnMouseExit();
                button.onClick.Invoke();
            }
        }

        void Update()
        {
            // Input is ignored while paused, when the joystick isn't in use, while the map is open
            // or when joystick interaction is off.
            if (inputManager.IsPauseOrIsJoystickNotBeingUsed()) return;
            if (mapOn) return;
            if (!inputManager.IsJoystickInteractionEnabled) return;
            // Execute returning true means the upper HUD took this frame's input, so nothing below
            // runs.
            if (!inputManager.UpperHUDJoystickInput.Execute())
            {
                if (DetailButtonInput()) return;
                if (skipButtonJoystickKeyboardGlyph)
                {
                    // A confirmed hold moves focus to the skip or leave entry, runs the subclass
                    // confirm on it, then resets the glyph for its next use. Cancel down and up
                    // only feed the hold state; if none of the three fires, play, select and axis
                    // are still checked.
                    if (skipButtonJoystickKeyboardGlyph.IsSkipConfirmed())
                    {
                        CurrentZoomableInstanceOnMouseOverExit(false);
                        currentIndex = GetSkipOrLeaveButtonIndex();
                        CurrentZoomableInstanceOnMouseOverExit(true);
                        ConfirmButtonInput();
                        skipButtonJoystickKeyboardGlyph.Reset();
                        return;
                    }
                    else if (inputManager.GetCancelButtonDown())
                    {
                        skipButtonJoystickKeyboardGlyph.PressedDownSkipButton();
                        return;
                    }
                    else if (inputManager.GetCancelButtonUp())
                    {
                        skipButtonJoystickKeyboardGlyph.PressedUpSkipButton();
                        return;
                    }
                }
                else if (inputManager.GetCancelButtonUp())
                {
                    // Without a glyph, releasing cancel only moves focus to the skip or leave
                    // entry and does not confirm it; -1 means there is none, so the index stays
                    // and the same entry is highlighted again.
                    CurrentZoomableInstanceOnMouseOverExit(false);
                    var skipOrLeaveButtonIndex = GetSkipOrLeaveButtonIndex();
                    if (skipOrLeaveButtonIndex != -1) currentIndex = skipOrLeaveButtonIndex;
                    CurrentZoomableInstanceOnMouseOverExit(true);
                    return;
                }
                if (inputManager.GetPlayButtonUp())
                {
                    PlayButtonInput();
                    return;
                }
                if (inputManager.GetSelectButtonUp())
                {
                    ConfirmButtonInput();
                    return;
                }
                if (inputManager.GetAxisInput())
                {
                    // AxisInput returning true means the subclass already handled the move, so the
                    // re-highlight and the event are skipped; otherwise the new entry is
                    // highlighted and announced.
                    CurrentZoomableInstanceOnMouseOverExit(false);
                    if (AxisInput()) return;
                    CurrentZoomableInstanceOnMouseOverExit(true);
                    OnMovedToNewZoomableInstanceShopReward.Raise(GetCurrentZoomableInstance());
                }
            }
        }

        /// <summary>
        /// Hook for subclasses; returning true ends the frame before skip, cancel and the other
        /// buttons are read.
        /// </summary>
        protected virtual bool DetailButtonInput()
        {
            return false;
        }

        protected virtual void PlayButtonInput()
        {

        }

        /// <summary>
        /// Clears hover, stops Update by disabling this component, hides the upper HUD joystick
        /// glyphs, and passes false to the GameStateManager singleton's
        /// SetDisableCurrentStateInput.
        /// </summary>
        public void DisableShopRewardJoystickInput()
        {
            CurrentZoomableInstanceOnMouseOverExit(false);
            this.enabled = false;
            inputManager.UpperHUDJoystickInput.OnToggleUpperHUDJoystickGlyphEvent.Raise(false);
            ReferenceSingleton<GameStateManager>.Instance.SetDisableCurrentStateInput(false);
        }
    }
}
