/*
 * Chooses which input hint glyphs the battle hint panel shows, and whether the panel is faded in,
 * as the selection moves between dice, runes, target units and buttons and as battle states start.
 * Each selection handler reads the current zoomable instance from the InputManager singleton,
 * casts it to the type in its name, and passes one of the serialized InputStringEnum arrays to the
 * base class's PopulateJoystickKeyboardGlyphPanel. Many handlers compare the current state with
 * ChooseActionStateInspectOnly, which swaps in the sets that carry an unhide glyph. State-start
 * handlers mostly fade the panel out, two of them through a delayed, re-checked hide.
 */
using GalreNia;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Astrea.BattleActions;

namespace Astrea
{
    public class BattleJoystickKeyboardGlyphPanel : JoystickKeyboardGlyphPanelBase
    {
        /// <summary>
        /// Each array's order is the order of the glyph slots it fills in the base class, and slots
        /// beyond its length are hidden.
        /// </summary>
        [SerializeField] private InputStringEnum[] diceInstanceInputStrings;
        [SerializeField] private InputStringEnum[] diceInstanceDisabledInputStrings;
        [SerializeField] private InputStringEnum[] chooseDiceStateInputStrings;
        [SerializeField] private InputStringEnum[] chooseDiceStateDiceDisabledInputStrings;
        [SerializeField] private InputStringEnum[] selectCancelInputStrings;
        [SerializeField] private InputStringEnum[] inspectUnhideInputStrings;
        [SerializeField] private InputStringEnum[] selectUnhideInputStrings;
        [SerializeField] private InputStringEnum[] unhideInputStrings;
        [SerializeField] private InputStringEnum[] hideInputStrings;
        /// <summary>
        /// The wait passed to InvokeAlternatives.Invoke before TryHidePanelWithDelay re-checks the
        /// game state.
        /// </summary>
        [Header("Delay To Try Hiding Panel")]
        [SerializeField] private float delayToTryHidingPanel;

        /// <summary>
        /// This is read fresh on every access. The handlers cast it with as, which yields null for
        /// any other type, so each handler must only run while the selection is of its matching
        /// type.
        /// </summary>
        private ZoomableInstance currentZoomableInstance => ReferenceSingleton<InputManager>.Instance.CurrentZoomableInstance;

        /// <summary>
        /// The panel always fades in here. A draggable die gets the full dice set even in the
        /// inspect-only state, because CanDrag is checked first. Otherwise the inspect-only state
        /// gives the inspect/unhide set and any other state gives the disabled-dice set.
        /// </summary>
        public void OnMovedToDiceInstance()
        {
            OnFadeCanvasGroup(true);

            if((currentZoomableInstance as DiceInstance).CanDrag())
            {
                PopulateJoystickKeyboardGlyphPanel(diceInstanceInputStrings);
                return;
            }

            if(GameStateManager.Instance.CurrentState == GameStateManager.Instance.ChooseActionStateInspectOnly)
            {
                PopulateJoystickKeyboardGlyphPanel(inspectUnhideInputStrings);
                return;
            }

            PopulateJoystickKeyboardGlyphPanel(diceInstanceDisabledInputStrings);
        }

        /// <summary>
        /// Unlike the dice handler, fading in happens per branch. A rune that is both
        /// action-enabled and draggable shows the base select set, the inspect-only state shows the
        /// unhide set, and any other rune fades the panel out.
        /// </summary>
        public void OnMovedToRuneInstance()
        {
            RuneInstance runeInstance = currentZoomableInstance as RuneInstance;
            
            //RUNE ENABLED
            if(runeInstance.ActionEnabled && runeInstance.CanDrag())
            {
                OnFadeCanvasGroup(true);
                PopulateJoystickKeyboardGlyphPanel(selectInputStrings);
                return;
            }

            if(GameStateManager.Instance.CurrentState == GameStateManager.Instance.ChooseActionStateInspectOnly)
            {
                OnFadeCanvasGroup(true);
                PopulateJoystickKeyboardGlyphPanel(unhideInputStrings);
                return;
            }

            OnFadeCanvasGroup(false);
        }

        /// <summary>
        /// A unit with detail always shows the panel, using the unhide variant in the inspect-only
        /// state. A unit without detail shows only the unhide set in that state and otherwise hides
        /// the panel.
        /// </summary>
        public void OnMovedToTargetUnitZoomableInstance()
        {
            if((currentZoomableInstance as TargetUnitZoomableInstance).UnitHasDetail)
            {
                OnFadeCanvasGroup(true);

                if(GameStateManager.Instance.CurrentState == GameStateManager.Instance.ChooseActionStateInspectOnly)
                {
                    PopulateJoystickKeyboardGlyphPanel(inspectUnhideInputStrings);
                    return;
                }

                PopulateJoystickKeyboardGlyphPanel(inspectInputStrings);
            }
            else
            {
                if(GameStateManager.Instance.CurrentState == GameStateManager.Instance.ChooseActionStateInspectOnly)
                {
                    OnFadeCanvasGroup(true);
                    PopulateJoystickKeyboardGlyphPanel(unhideInputStrings);
                    return;
                }

                OnFadeCanvasGroup(false);
            }
        }

        /// <summary>
        /// This swaps glyphs without touching the fade, so it relies on the visibility set when the
        /// unit was reached. Leaving inspect mode restores the same set
        /// OnMovedToTargetUnitZoomableInstance picks for a unit with detail.
        /// </summary>
        public void OnToggleInspectModeBattleTargetUnit(bool value)
        {
            if(value)
            {
                PopulateJoystickKeyboardGlyphPanel(inspectCancelInputStrings);
            }
            else
            {
                if(GameStateManager.Instance.CurrentState == GameStateManager.Instance
                .ChooseActionStateInspectOnly)
                {
                    PopulateJoystickKeyboardGlyphPanel(inspectUnhideInputStrings);
                    return;
                }

                PopulateJoystickKeyboardGlyphPanel(inspectInputStrings);
            }
        }

        /// <summary>
        /// This has the same shape as the target unit handler, keyed on whether the button is
        /// clickable.
        /// </summary>
        public void OnMovedToMouseOverButtons()
        {
            if((currentZoomableInstance as MouseOverButtons).IsButtonClickable())
            {
                OnFadeCanvasGroup(true);

                if(GameStateManager.Instance.CurrentState == GameStateManager.Instance.ChooseActionStateInspectOnly)
                {
                    PopulateJoystickKeyboardGlyphPanel(selectUnhideInputStrings);
                    return;
                }

                PopulateJoystickKeyboardGlyphPanel(selectInputStrings);
            }
            else
            {
                if(GameStateManager.Instance.CurrentState == GameStateManager.Instance.ChooseActionStateInspectOnly)
                {
                    OnFadeCanvasGroup(true);
                    PopulateJoystickKeyboardGlyphPanel(unhideInputStrings);
                    return;
                }
                OnFadeCanvasGroup(false);
            }
        }

        public void OnStartAnyChooseTargetStateJoystick()
        {
            OnFadeCanvasGroup(true);
            PopulateJoystickKeyboardGlyphPanel(selectCancelInputStrings);
        }

        public void OnStartActionsQueueState()
        {
            TryHidePanelWithDelay();
        }

        public void OnStartChooseDiceOnPoolState()
        {
            OnFadeCanvasGroup(false);
        }

        public void OnStartNoTargetSelectionCastStateJoystick()
        {
            OnStartAnyChooseTargetStateJoystick();
        }

        public void OnStartDrawDiceState()
        {
            OnFadeCanvasGroup(false);
        }

        public void OnStartEndPlayerTurnState()
        {
            OnFadeCanvasGroup(false);
        }

        public void OnStartNoInteractionState()
        {
            TryHidePanelWithDelay();
        }

        /// <summary>
        /// The lambda checks IsOnChooseActionState when the delay ends, not when it is scheduled.
        /// If a choose-action state has begun in the meantime, the panel is left as it is;
        /// otherwise it fades out.
        /// </summary>
        void TryHidePanelWithDelay()
        {
            InvokeAlternatives.Invoke(this, delayToTryHidingPanel, () =>
            {
                if(!ReferenceSingleton<GameStateManager>.Instance.IsOnChooseActionState)
                    OnFadeCanvasGroup(false);
            });
        }

        public void OnStartPrecisionActionState()
        {
            OnFadeCanvasGroup(false);
        }

        public void OnStartRerollingDiceState()
        {
            OnFadeCanvasGroup(false);
        }

        /// <summary>
        /// This changes only the glyphs and leaves the fade as it is.
        /// </summary>
        public void OnMovedToDiceInstanceChooseDiceState()
        {
            if((currentZoomableInstance as DiceInstance).CanDrag())
            {
                PopulateJoystickKeyboardGlyphPanel(chooseDiceStateInputStrings);
                return;
            }

            PopulateJoystickKeyboardGlyphPanel(chooseDiceStateDiceDisabledInputStrings);
        }

        public void OnShowHideGlyphPanel()
        {
            OnFadeCanvasGroup(true);
            PopulateJoystickKeyboardGlyphPanel(hideInputStrings);
        }
    }
}
