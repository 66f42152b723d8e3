/*
 * Drives joystick and keyboard navigation over a paged grid of dice previews. It has two modes,
 * switched by dicePreviewOn: browsing the panel, and a zoomed preview run by the input manager's
 * dice preview input. Initialize records which buttons matter (cancel, the confirm callback,
 * search-dice hiding, back and skip), then highlights the first preview, and Update runs every
 * frame while the component is enabled. DisableAllDicePanelJoystickInput ends a session and undoes
 * Initialize's battle-state lock, while DisableUpdate only pauses and keeps the stored setup for
 * EnableUpdate. Highlight moves by pairing OnMouseExitJoystick on the old preview with
 * OnMouseOverJoystick on the new one.
 */
using GalreNia.Events;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Astrea
{
    public class AllDicePanelJoystickInput : BaseJoystickInput
    {
        /// <summary>
        /// Slot on the current page. Navigation treats 0 and 1 as a vertical pair to the left of
        /// slot 2, and 3 and 4 as a vertical pair to its right.
        /// </summary>
        [ShowNonSerializedField] private int currentZoomableDicePreviewIndex = 0;
        /// <summary>
        /// Slot held just before moving onto slot 2, so leaving the middle can go back to the same
        /// side. It is written even when the move to 2 is rejected, and it is not reset on a page
        /// change.
        /// </summary>
        [ShowNonSerializedField] private int previewCurrentZoomableDicePreviewIndexNotOnMiddle = 0;
        /// <summary>
        /// Number of previews active in the hierarchy on this page. Slot checks allow indices 0 to
        /// this count minus one, so a count of 4 rejects slot 4.
        /// </summary>
        [ShowNonSerializedField] private int amountOfZoomableDicePreviewActive = 0;
        /// <summary>
        /// True while a zoomed preview is open; Update then only looks for the buttons that close
        /// it.
        /// </summary>
        [ShowNonSerializedField] private bool dicePreviewOn = false;

        [SerializeField]
        private VoidEvent OnHideAllDicePanel;

        [SerializeField]
        private MapHandler mapHandler;

        [SerializeField]
        private BoolEvent OnToggleDicePoolPanelJoystickKeyboardGlyph;

        [SerializeField]
        private BoolEvent OnToggleInspectDicePanelReward;

        [SerializeField]
        private BoolEvent OnToggleInspectDicePanelForge;

        [SerializeField]
        private BoolEvent OnToggleInspectNonRewardDicePanel;

        private bool isOnForgeShop => mapHandler.IsShopSetup;
        private DicePoolPanel dicePoolPanel;

        /// <summary>
        /// Reads the panel's preview array directly, so currentZoomableDicePreviewIndex must stay
        /// below its length.
        /// </summary>
        private ZoomableDicePreview currentZoomableDicePreview => dicePoolPanel.ZoomableDicePreviews[currentZoomableDicePreviewIndex];

        /// <summary>
        /// Handed to the dice preview input when a preview is opened. Together with a confirm
        /// action, it also selects the forge inspect event.
        /// </summary>
        private System.Func<DiceFaceInstance2D, bool> confirmButtonUpActionDicePreview;

        [ShowNonSerializedField] private bool checkForCancelButtonUp = false;
        [ShowNonSerializedField] private bool checkForConfirmButtonUp = false;
        /// <summary>
        /// When true, a confirm keeps this input running instead of pausing it.
        /// </summary>
        [ShowNonSerializedField] private bool dontDisableAllDicePanelJoystickInputAfterConfirmButton = false;

        /// <summary>
        /// Called with the highlighted preview's DicePreview when the select button is released. A
        /// non-null value also turns on confirm handling.
        /// </summary>
        private System.Action<DicePreview> confirmButtonUpAction;
        private Button unhideButton;

        /// <summary>
        /// Lets other code mark a preview as already open, so the next Update treats buttons as
        /// closing it rather than as browsing.
        /// </summary>
        public void SetDicePreviewOnTrue()
        {
            dicePreviewOn = true;
        }

        /// <summary>
        /// Battle means the choose-action state with the map closed in the upper HUD. It is
        /// evaluated on each read, not stored.
        /// </summary>
        private bool isOnBattle => ReferenceSingleton<GameStateManager>.Instance.IsOnChooseActionState && !inputManager.UpperHUDJoystickInput.MapOn;

        /// <summary>
        /// Starts a session: marks the upper HUD as on the dice pool panel, stores the callbacks
        /// and flags, raises the inspect event with false, highlights slot 0 and enables the
        /// component.
        /// </summary>
        public void Initialize(DicePoolPanel dicePoolPanel, bool checkForCancelButtonUp, System.Action<DicePreview> confirmButtonUpAction, bool dontDisableAllDicePanelJoystickInputAfterConfirmButton,
            System.Func<DiceFaceInstance2D, bool> confirmButtonUpActionDicePreview)
        {
            inputManager.UpperHUDJoystickInput.SetDicePoolPanelOn(true);

            // In battle, the current game state's input is turned off while this panel has
            // control; DisableAllDicePanelJoystickInput turns it back on.
            if (isOnBattle)
                ReferenceSingleton<GameStateManager>.Instance.SetDisableCurrentStateInput(true);
            else
                ReferenceSingleton<GameStateManager>.Instance.SetDisableCurrentStateInput(false);

            this.dicePoolPanel = dicePoolPanel;

            // The on-screen back button is hidden on panels that can go back. Cancel then reaches
            // it through the back branch in DicePreviewOffInput, which clicks it.
            if (dicePoolPanel.CanGoBack)
                dicePoolPanel.BackButton.gameObject.SetActive(false);

            this.checkForCancelButtonUp = checkForCancelButtonUp;

            // A null action turns off select handling, so DicePreviewOffInput goes straight to the
            // shared inspect, page and movement input.
            if (confirmButtonUpAction != null)
            {
                checkForConfirmButtonUp = true;
                this.confirmButtonUpAction = confirmButtonUpAction;
            }
            else
            {
                checkForConfirmButtonUp = false;
                this.confirmButtonUpAction = null;
            }

            // On search-dice panels both the hide and unhide buttons are hidden. The unhide button
            // is kept so the callback set on cancel can click it later.
            if (dicePoolPanel.DicePreviewSearchDiceAction)
            {
                unhideButton = dicePoolPanel.UnhideButton;
                unhideButton.gameObject.SetActive(false);
                dicePoolPanel.HideButton.gameObject.SetActive(false);
            }

            this.dontDisableAllDicePanelJoystickInputAfterConfirmButton = dontDisableAllDicePanelJoystickInputAfterConfirmButton;

            this.confirmButtonUpActionDicePreview = confirmButtonUpActionDicePreview;

            // Must follow the assignments above, because the event is chosen from the callbacks
            // just stored.
            GetOnToggleInspectDicePanelEvent().Raise(false);
            InitializeDicePoolPage();

            inputManager.EnableInteractionJoystick(true);

            // Enabling the component starts Update.
            enabled = true;

            OnToggleDicePoolPanelJoystickKeyboardGlyph.Raise(true);
        }

        /// <summary>
        /// Opening the options menu removes the highlight, and resuming restores it on the same
        /// slot.
        /// </summary>
        public override void OnAfterOptionPressed()
        {
            currentZoomableDicePreview.OnMouseExitJoystick();
        }

        public override void OnAfterResumePressed()
        {
            currentZoomableDicePreview.OnMouseOverJoystick();
        }

        /// <summary>
        /// Confirm with no preview callback picks the reward event, confirm with one picks the
        /// forge event, and no confirm action picks the non-reward event.
        /// </summary>
        private BoolEvent GetOnToggleInspectDicePanelEvent()
        {
            if (checkForConfirmButtonUp)
            {
                if (confirmButtonUpActionDicePreview == null)
                    return OnToggleInspectDicePanelReward;
                else
                    return OnToggleInspectDicePanelForge;
            }

            return OnToggleInspectNonRewardDicePanel;
        }

        /// <summary>
        /// Resets to slot 0 and recounts active previews. It runs on open and after each page turn,
        /// so the count matches the page shown.
        /// </summary>
        private void InitializeDicePoolPage()
        {
            currentZoomableDicePreviewIndex = 0;
            currentZoomableDicePreview.OnMouseOverJoystick();
            amountOfZoomableDicePreviewActive = 0;
            // Counts every active entry in the array; the slot checks then compare indices against
            // this count.
            for (int i = 0; i < dicePoolPanel.ZoomableDicePreviews.Length; i++)
            {
                if (dicePoolPanel.ZoomableDicePreviews[i].gameObject.activeInHierarchy)
                    amountOfZoomableDicePreviewActive++;
            }
        }

        private void Update()
        {
            // Nothing is handled while paused, when the joystick isn't in use, or while joystick
            // interaction is turned off.
            if (inputManager.IsPauseOrIsJoystickNotBeingUsed())
                return;

            if (!inputManager.IsJoystickInteractionEnabled)
                return;

            if (dicePreviewOn)
            {
                // When the preview input isn't waiting for its own confirm, any button matched by
                // GetConfirmCanceInspectOrPlayButtonUp closes the preview. Focus is then handed
                // back through the input manager's MoveToNextZoomableInstance.
                if (!inputManager.DicePreviewJoystickInput.CheckForConfirmButtonUp)
                {
                    if (inputManager.GetConfirmCanceInspectOrPlayButtonUp())
                    {
                        // Restores the panel glyphs, switches off the preview input and raises the
                        // inspect event with false, undoing what opening a preview did.
                        OnToggleDicePoolPanelJoystickKeyboardGlyph.Raise(true);
                        inputManager.DisableDicePreviewJoystickInput(false);
                        dicePreviewOn = false;
                        GetOnToggleInspectDicePanelEvent().Raise(false);
                        inputManager.MoveToNextZoomableInstance(currentZoomableDicePreview);
                        return;
                    }
                }
                else
                {
                    // When the preview input owns confirm, only inspect or cancel closes the
                    // preview, and this panel re-highlights the current slot itself.
                    if (inputManager.GetInspectButtonUp() || inputManager.GetCancelButtonUp())
                    {
                        OnToggleDicePoolPanelJoystickKeyboardGlyph.Raise(true);
                        inputManager.DisableDicePreviewJoystickInput(false);
                        dicePreviewOn = false;
                        GetOnToggleInspectDicePanelEvent().Raise(false);
                        currentZoomableDicePreview.OnMouseOverJoystick();
                        return;
                    }
                }
            }
            else
            {
                DicePreviewOffInput();
            }
        }

        /// <summary>
        /// Handles browsing. Exit buttons are checked first, in the order cancel, select,
        /// search-dice cancel, then back and skip. Anything that doesn't return falls through to
        /// inspect, page turns and movement.
        /// </summary>
        private void DicePreviewOffInput()
        {
            // Runs only when cancel was enabled for this session. Outside battle, focus goes back
            // to the upper HUD's current item before the session ends.
            if (checkForCancelButtonUp && inputManager.GetCancelButtonUp())
            {
                currentZoomableDicePreview.OnMouseExitJoystick();

                if (!isOnBattle)
                {
                    inputManager.UpperHUDJoystickInput.SetDicePoolPanelOn(false);
                    inputManager.UpperHUDJoystickInput.GetCurrentZoomableInstanceUpperHUD().OnMouseOver();
                }

                DisableAllDicePanelJoystickInput();
                return;
            }
            else if (checkForConfirmButtonUp)
            {
                // Releasing select passes the highlighted preview to the confirm action. By
                // default the component is then paused but keeps its setup, so EnableUpdate can
                // resume the same session.
                if (inputManager.GetSelectButtonUp())
                {
                    currentZoomableDicePreview.OnMouseExitJoystick();
                    confirmButtonUpAction(currentZoomableDicePreview.GetComponent<DicePreview>());

                    if (!dontDisableAllDicePanelJoystickInputAfterConfirmButton)
                        DisableUpdate();
                    else
                    {
                        GetOnToggleInspectDicePanelEvent().Raise(true);
                    }
                    return;
                }
                else if (dicePoolPanel.DicePreviewSearchDiceAction)
                {
                    // On a search-dice panel, cancel hides the panel and switches to the
                    // inspect-only state, unless that state is already current.
                    if (inputManager.GetCancelButtonUp())
                    {
                        if (ReferenceSingleton<GameStateManager>.Instance.CurrentState != ReferenceSingleton<GameStateManager>.Instance.ChooseActionStateInspectOnly)
                        {
                            // Stored for the input manager to run later: it leaves the current
                            // instance, restores the previous game state and clicks the hidden
                            // unhide button.
                            inputManager.OnUnhideAction = () =>
                            {
                                inputManager.CurrentZoomableInstance.OnMouseExit();
                                ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.PreviouslyGameState, false, false);
                                unhideButton.onClick.Invoke();
                            };

                            currentZoomableDicePreview.OnMouseExitJoystick();
                            // State input is turned back on before entering the inspect-only
                            // state, so that state receives input while this component is paused.
                            ReferenceSingleton<GameStateManager>.Instance.SetDisableCurrentStateInput(false);
                            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.ChooseActionStateInspectOnly, false, false);
                            dicePoolPanel.HideButton.onClick.Invoke();
                            DisableUpdate();
                        }
                    }
                }
                else if (dicePoolPanel.CanGoBack)
                {
                    // Pressing cancel starts the skip glyph's press and releasing it ends the
                    // press. With no skip button shown, releasing cancel clicks the back button
                    // unless DisableJoystickGoBackExternal is set.
                    if ((inputManager.GetCancelButtonDown()))
                    {
                        if (dicePoolPanel.SkipRewardButton.gameObject.activeSelf)
                            dicePoolPanel.SkipRewardButton.SkipButtonJoystickKeyboardGlyph.PressedDownSkipButton();
                    }
                    else if ((inputManager.GetCancelButtonUp()))
                    {
                        if (dicePoolPanel.SkipRewardButton.gameObject.activeSelf)
                        {
                            dicePoolPanel.SkipRewardButton.SkipButtonJoystickKeyboardGlyph.PressedUpSkipButton();
                        }
                        else
                        {
                            if (!dicePoolPanel.DisableJoystickGoBackExternal)
                            {
                                dicePoolPanel.BackButton.onClick.Invoke();

                                DisableAllDicePanelJoystickInput();
                            }
                        }

                        return;
                    }

                    // Checked every frame, not only on a button event, so the skip runs as soon as
                    // IsSkipConfirmed reports true. The glyph is reset before the skip button is
                    // clicked.
                    if (dicePoolPanel.SkipRewardButton.gameObject.activeSelf && dicePoolPanel.SkipRewardButton.SkipButtonJoystickKeyboardGlyph.IsSkipConfirmed())
                    {
                        dicePoolPanel.SkipRewardButton.SkipButtonJoystickKeyboardGlyph.Reset();
                        dicePoolPanel.SkipRewardButton.SkipButton.onClick.Invoke();

                        DisableAllDicePanelJoystickInput();
                        return;
                    }
                }
            }

            // Inspect opens a zoomed preview of the highlighted slot, passing the preview
            // callback, and switches Update to the preview branch.
            if (inputManager.GetInspectButtonUp())
            {
                inputManager.InitializeDicePreviewJoystickInput(false, currentZoomableDicePreview.GetComponent<DicePreview>(), false, confirmButtonUpActionDicePreview, false, null, null, null);
                dicePreviewOn = true;
                OnToggleDicePoolPanelJoystickKeyboardGlyph.Raise(false);
                GetOnToggleInspectDicePanelEvent().Raise(true);
            }
            else if (inputManager.GetLeftShoulderButtonUp() && dicePoolPanel.PreviousButton.activeInHierarchy)
            {
                // Page turns run only when the matching page button is active. The old highlight
                // is cleared before the page changes, and InitializeDicePoolPage restarts at slot
                // 0.
                currentZoomableDicePreview.OnMouseExitJoystick();
                dicePoolPanel.GoToPreviousPage();
                InitializeDicePoolPage();
            }
            else if (inputManager.GetRightShoulderButtonUp() && dicePoolPanel.NextButton.activeInHierarchy)
            {
                currentZoomableDicePreview.OnMouseExitJoystick();
                dicePoolPanel.GoToNextPage();
                InitializeDicePoolPage();
            }
            else if (inputManager.GetAxisInput())
            {
                // The old slot is unhighlighted first and the resulting slot is highlighted at the
                // end, even when a move is rejected and the slot stays the same.
                currentZoomableDicePreview.OnMouseExitJoystick();

                if (currentZoomableDicePreviewIndex == 0)
                {
                    if (inputManager.GetVerticalAxisDown())
                    {
                        SetCurrentZoomableDicePreviewIndexWithLengthCheck(1);
                    }
                    else if (inputManager.GetHorizontalAxisRight())
                    {
                        SetCurrentZoomableDicePreviewIndexToMiddle();
                    }
                }
                else if (currentZoomableDicePreviewIndex == 1)
                {
                    if (inputManager.GetVerticalAxisUp())
                    {
                        SetCurrentZoomableDicePreviewIndexWithLengthCheck(0);
                    }
                    else if (inputManager.GetHorizontalAxisRight())
                    {
                        SetCurrentZoomableDicePreviewIndexToMiddle();
                    }
                }
                else if (currentZoomableDicePreviewIndex == 2)
                {
                    if (inputManager.GetVerticalAxisDown())
                    {
                        // Down from the middle goes back to the side it came from. Coming from the
                        // right, it goes to slot 4 when at least 5 previews are active (4 <= count
                        // - 1), otherwise to slot 1. Coming from the left, it goes to slot 1.
                        if (previewCurrentZoomableDicePreviewIndexNotOnMiddle == 3 || previewCurrentZoomableDicePreviewIndexNotOnMiddle == 4)
                        {
                            if (4 <= amountOfZoomableDicePreviewActive - 1)
                                currentZoomableDicePreviewIndex = 4;
                            else
                                currentZoomableDicePreviewIndex = 1;
                        }
                        else if (previewCurrentZoomableDicePreviewIndexNotOnMiddle == 0 || previewCurrentZoomableDicePreviewIndexNotOnMiddle == 1)
                        {
                            currentZoomableDicePreviewIndex = 1;
                        }
                    }
                    else if (inputManager.GetVerticalAxisUp())
                    {
                        // Up from the middle goes to the top slot of the remembered side. For
                        // example, a remembered 4 gives slot 3.
                        if (previewCurrentZoomableDicePreviewIndexNotOnMiddle == 3 || previewCurrentZoomableDicePreviewIndexNotOnMiddle == 4)
                        {
                            currentZoomableDicePreviewIndex = 3;
                        }
                        else if (previewCurrentZoomableDicePreviewIndexNotOnMiddle == 0 || previewCurrentZoomableDicePreviewIndexNotOnMiddle == 1)
                        {
                            currentZoomableDicePreviewIndex = 0;
                        }
                    }
                    else if (inputManager.GetHorizontalAxisRight())
                    {
                        // Right goes back to the remembered right-side slot, or tries slot 3 when
                        // coming from the left. Left below mirrors this with slots 0 and 1; for
                        // example, with 5 active, 4 → left → 2 → right → 4.
                        if (previewCurrentZoomableDicePreviewIndexNotOnMiddle == 3 || previewCurrentZoomableDicePreviewIndexNotOnMiddle == 4)
                        {
                            currentZoomableDicePreviewIndex = previewCurrentZoomableDicePreviewIndexNotOnMiddle;
                        }
                        else
                        {
                            SetCurrentZoomableDicePreviewIndexWithLengthCheck(3);
                        }
                    }
                    else if (inputManager.GetHorizontalAxisLeft())
                    {
                        if (previewCurrentZoomableDicePreviewIndexNotOnMiddle == 0 || previewCurrentZoomableDicePreviewIndexNotOnMiddle == 1)
                        {
                            currentZoomableDicePreviewIndex = previewCurrentZoomableDicePreviewIndexNotOnMiddle;
                        }
                        else
                        {
                            SetCurrentZoomableDicePreviewIndexWithLengthCheck(0);
                        }
                    }
                }
                else if (currentZoomableDicePreviewIndex == 3)
                {
                    if (inputManager.GetVerticalAxisDown())
                    {
                        SetCurrentZoomableDicePreviewIndexWithLengthCheck(4);
                    }
                    else if (inputManager.GetHorizontalAxisLeft())
                    {
                        SetCurrentZoomableDicePreviewIndexToMiddle();
                    }
                }
                else if (currentZoomableDicePreviewIndex == 4)
                {
                    if (inputManager.GetVerticalAxisUp())
                    {
                        currentZoomableDicePreviewIndex = 3;
                    }
                    else if (inputManager.GetHorizontalAxisLeft())
                    {
                        SetCurrentZoomableDicePreviewIndexToMiddle();
                    }
                }



                currentZoomableDicePreview.OnMouseOverJoystick();
            }
        }

        /// <summary>
        /// Moves only to an active slot. For example, with 3 active, slot 3 is rejected because 3
        /// &gt; 2, and the index stays where it was.
        /// </summary>
        private void SetCurrentZoomableDicePreviewIndexWithLengthCheck(int newIndex)
        {
            if (newIndex <= amountOfZoomableDicePreviewActive - 1)
                currentZoomableDicePreviewIndex = newIndex;
        }

        /// <summary>
        /// Records the side before entering the middle; the record changes even if slot 2 isn't
        /// active and the move fails.
        /// </summary>
        private void SetCurrentZoomableDicePreviewIndexToMiddle()
        {
            previewCurrentZoomableDicePreviewIndexNotOnMiddle = currentZoomableDicePreviewIndex;
            SetCurrentZoomableDicePreviewIndexWithLengthCheck(2);
        }

        /// <summary>
        /// Ends the session. If cancel was enabled, it hides the panel and, in battle,
        /// re-highlights the battle's current instance. It then re-enables battle state input and,
        /// on the forge shop with an upper HUD right index of -1, hands control back to the forge
        /// shop input.
        /// </summary>
        public void DisableAllDicePanelJoystickInput()
        {
            if (checkForCancelButtonUp)
            {
                OnHideAllDicePanel.Raise();
                if (isOnBattle)
                    inputManager.CurrentZoomableInstance.OnMouseOver();
            }


            currentZoomableDicePreview.OnMouseExitJoystick();

            if (isOnBattle)
                ReferenceSingleton<GameStateManager>.Instance.SetDisableCurrentStateInput(false);

            if (isOnForgeShop && inputManager.UpperHUDJoystickInput.UpperHUDNavigationRightIndex == -1)
                inputManager.EnableForgeShopJoystickInput();

            // The slot index and the preview callback are not cleared here; Initialize sets both
            // again.
            enabled = false;
            checkForConfirmButtonUp = false;
            checkForCancelButtonUp = false;
            dontDisableAllDicePanelJoystickInputAfterConfirmButton = false;
            confirmButtonUpAction = null;
            dicePreviewOn = false;
        }

        /// <summary>
        /// Pauses Update only. Unlike DisableAllDicePanelJoystickInput, it leaves the game state,
        /// flags and highlights untouched.
        /// </summary>
        public void DisableUpdate()
        {
            enabled = false;
        }

        /// <summary>
        /// Resumes a paused session. The current slot is re-highlighted unless the dice preview
        /// input is enabled and holds the highlight.
        /// </summary>
        public void EnableUpdate()
        {
            if (currentZoomableDicePreview && !inputManager.DicePreviewJoystickInput.enabled)
                currentZoomableDicePreview.OnMouseOverJoystick();

            enabled = true;
        }
    }
}
