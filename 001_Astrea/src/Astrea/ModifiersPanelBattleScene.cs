/*
 * Shows and hides the run modifiers panel with a fade, either during battle or over the upper HUD
 * map. Opening populates the panel and routes the close shortcut to the back button. For joystick
 * players with at least one modifier, it also moves focus to the first modifier and suspends the
 * battle or HUD input underneath. Hiding clears the shortcut and, only if input was suspended at
 * show time, restores it a frame later and puts hover back.
 */
using DG.Tweening;
using GalreNia;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class ModifiersPanelBattleScene : ModifiersPanel
    {
        [Header("ModifiersPanelBattleScene")]
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup;

        [SerializeField] private Canvas backButtonCanvas;

        private InputManager inputManager => ReferenceSingleton<InputManager>.Instance;

        private bool joystickInputSuspended;

        /// <summary>
        /// This counts as battle only in the choose-action state with the upper HUD map off; in
        /// every other case the HUD input is the one suspended.
        /// </summary>
        private bool isOnBattle => ReferenceSingleton<GameStateManager>.Instance.IsOnChooseActionState && !inputManager.UpperHUDJoystickInput.MapOn;

        /// <summary>
        /// While input is suspended, the focused modifier loses hover when the option menu opens
        /// and regains it on resume.
        /// </summary>
        public virtual void OnAfterOptionPressed() => currentZoomableInstance.OnMouseExit();

        public virtual void OnAfterResumePressed() => currentZoomableInstance.OnMouseOver();

        public override void OnShowModifiersPanel()
        {
            this.backButtonCanvas.enabled = true;
            fadeCanvasGroup.Fade(true, null);
            // The panel counts as open only a frame later, so OnEscapePress ignores presses made
            // in the same frame it opened.
            InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance, delegate
            {
                isOnModifierPanel = true;
            });
            Populate();

            // The layout is rebuilt right after populating, so the new rows have their sizes
            // before focus and scroll values are set.
            LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformParent);

            ReferenceSingleton<InputManager>.Instance.OpenedUICloseItAction = delegate
            {
                ShortcutButtonPressedClosePanel();
            };
            // Everything below is joystick-only: the focus is reset to the first modifier, and
            // battle or HUD input is suspended while the panel is open. With no active modifier
            // the only row is empty, so there is nothing to focus.
            if (!inputManager.IsJoystickBeingUsed || modifierHorizontalLayoutListList[0].Count == 0) return;

            currentModifierElementIndex = 0;
            currentModifierLineIndex = 0;
            ChangeState(StateEnum.Modifiers);
            ChangeModifierActiveScrollBarValue();

            if (isOnBattle)
            {
                ReferenceSingleton<GameStateManager>.Instance.SetDisableCurrentStateInput(true);
            }
            else
            {
                inputManager.UpperHUDJoystickInput.SetModifiersPanelOn(true);
            }
            // These subscriptions are removed in OnHideModifiersPanel, whenever they were added
            // at show time.
            inputManager.OnAfterOptionPressed += OnAfterOptionPressed;
            inputManager.OnAfterResumePressed += OnAfterResumePressed;
            joystickInputSuspended = true;
        }

        private void ShortcutButtonPressedClosePanel()
        {
            OnEscapePress();
        }

        public override void OnHideModifiersPanel()
        {
            fadeCanvasGroup.Fade(false, () =>
            {
                this.backButtonCanvas.enabled = false;
            });
            isOnModifierPanel = false;
            ReferenceSingleton<InputManager>.Instance.OpenedUICloseItAction = null;

            // The restore is skipped when show time did not suspend input, for example with mouse
            // use or no modifiers.
            if (!joystickInputSuspended) return;
            joystickInputSuspended = false;

            currentZoomableInstance.OnMouseExit();
            inputManager.OnAfterOptionPressed -= OnAfterOptionPressed;
            inputManager.OnAfterResumePressed -= OnAfterResumePressed;

            // isOnBattle is read when the delayed call runs; it decides whether battle input or
            // HUD input is given back and which instance regains hover.
            InvokeAlternatives.InvokeAfterFrame(this, delegate
            {
                if (isOnBattle)
                {
                    ReferenceSingleton<GameStateManager>.Instance.SetDisableCurrentStateInput(false);
                    inputManager.CurrentZoomableInstance.OnMouseOver();
                }
                else
                {
                    inputManager.UpperHUDJoystickInput.SetModifiersPanelOn(false);
                    inputManager.UpperHUDJoystickInput.GetCurrentZoomableInstanceUpperHUD().OnMouseOver();
                }
            });
        }

        public void OnEscapePress()
        {
            // Escape closes the panel only while the back button object is active and the panel is
            // marked open.
            if (!backButton.gameObject.activeSelf)
            {
                return;
            }

            if (!isOnModifierPanel)
            {
                return;
            }

            backButton.onClick.Invoke();
        }
    }
}
