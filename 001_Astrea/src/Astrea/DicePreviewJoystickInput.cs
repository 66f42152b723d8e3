/*
 * Drives joystick navigation over the six faces of a dice preview, highlighting one face at a time
 * by calling OnMouseOver and OnMouseExit on it. Initialize sets the preview, the starting face and
 * an optional confirm callback, then enables the component so Unity runs Update each frame. Update
 * handles three things: confirm; a cancel that hides the preview during a precision action and
 * later restores it through the input manager's unhide action; and axis moves. Axis moves use one
 * of two face-adjacency maps, chosen by whether the preview is a dice reward. From face 4 in the
 * reward map, pressing down can hand input to a unit-effects input instead.
 */
using System;

using NaughtyAttributes;

using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class DicePreviewJoystickInput : BaseJoystickInput
    {
        /// <summary>
        /// Source of the faces. When it is null, currentDiceFaceInstance is null and
        /// DisableDicePreviewJoystickInput skips the unhighlight.
        /// </summary>
        DicePreview dicePreview;

        /// <summary>
        /// Index into DiceFaceInstance2Ds. Both adjacency maps keep it between 0 and 5, so the
        /// preview is expected to hold at least six faces.
        /// </summary>
        [ShowNonSerializedField]
        int currentDiceFaceInstanceIndex;
        /// <summary>
        /// Recomputed on every access, so changing the index at once changes which face OnMouseOver
        /// and OnMouseExit act on.
        /// </summary>
        DiceFaceInstance2D currentDiceFaceInstance => dicePreview == null ? null : dicePreview.DiceFaceInstance2Ds[currentDiceFaceInstanceIndex];

        /// <summary>
        /// While true, Update checks the select button for confirming and the cancel button for
        /// hiding. It is set only when a confirm callback was supplied.
        /// </summary>
        [ShowNonSerializedField]
        bool checkForConfirmButtonUp;

        /// <summary>
        /// Called with the highlighted face when select is released. Returning false keeps this
        /// input active on the same face so another choice can be made.
        /// </summary>
        Func<DiceFaceInstance2D, bool> confirmButtonUpAction;

        /// <summary>
        /// Picks the starting face (0 for rewards, 1 otherwise) and the adjacency map that axis
        /// input uses.
        /// </summary>
        bool diceReward;

        public bool CheckForConfirmButtonUp => checkForConfirmButtonUp;

        /// <summary>
        /// When true, a successful confirm only pauses this input and keeps the callback, instead
        /// of clearing it.
        /// </summary>
        bool hasDoubleConfirm;
        /// <summary>
        /// Takes control when down is pressed on face 4 in the reward map and the unit has detail.
        /// When null, navigation stays on the faces.
        /// </summary>
        UnitEffectsJoystickInput unitEffectsJoystickInput;

        /// <summary>
        /// Both are stored only when a confirm callback is given; the cancel branch in Update
        /// clicks them to hide and show the preview.
        /// </summary>
        Button hideButton;
        Button unhideButton;

        /// <summary>
        /// Must run before the component does anything, since it sets the preview and re-enables
        /// Update. Example: a non-reward preview with a callback starts highlighted on face 1, with
        /// both buttons hidden.
        /// </summary>
        public void Initialize(DicePreview dicePreview, bool diceReward, Func<DiceFaceInstance2D, bool> confirmButtonUpAction, bool hasDoubleConfirm, UnitEffectsJoystickInput unitEffectsJoystickInput, Button hideButton = null, Button unhideButton = null)
        {
            this.dicePreview = dicePreview;

            this.diceReward = diceReward;

            this.hasDoubleConfirm = hasDoubleConfirm;

            this.unitEffectsJoystickInput = unitEffectsJoystickInput;

            currentDiceFaceInstanceIndex = diceReward ? 0 : 1;

            currentDiceFaceInstance.OnMouseOver();

            if (confirmButtonUpAction is not null)
            {
                checkForConfirmButtonUp = true;

                this.confirmButtonUpAction = confirmButtonUpAction;

                this.hideButton = hideButton;
                this.unhideButton = unhideButton;

                // Unity's bool conversion on a component treats a missing or destroyed object as
                // false, so each optional button is hidden only when it exists.
                if (hideButton)
                {
                    hideButton.gameObject.SetActive(false);
                }

                if (unhideButton)
                {
                    unhideButton.gameObject.SetActive(false);
                }
            }

            enabled = true;
        }

        /// <summary>
        /// Opening the options menu removes the face highlight; OnAfterResumePressed puts it back
        /// on the same index.
        /// </summary>
        public override void OnAfterOptionPressed()
        {
            currentDiceFaceInstance.OnMouseExit();
        }

        public override void OnAfterResumePressed()
        {
            currentDiceFaceInstance.OnMouseOver();
        }

        void Update()
        {
            // Nothing runs while paused or when the joystick is not in use, so the index and the
            // highlight stay as they are.
            if (inputManager.IsPauseOrIsJoystickNotBeingUsed())
            {
                return;
            }

            if (checkForConfirmButtonUp)
            {
                if (inputManager.GetSelectButtonUp())
                {
                    // The callback receives the face's own DiceFaceInstance2D component. A false
                    // result returns early, leaving the flags and the highlight untouched.
                    if (confirmButtonUpAction(currentDiceFaceInstance.GetComponent<DiceFaceInstance2D>()) == false)
                    {
                        return;
                    }

                    // A single confirm clears the callback and disables the component. A double
                    // confirm only unhighlights and disables, keeping the callback for when
                    // ToggleUpdateDicePreviewJoystickInput(true) re-enables it.
                    if (hasDoubleConfirm == false)
                    {
                        DisableDicePreviewJoystickInput();
                    }
                    else
                    {
                        ToggleUpdateDicePreviewJoystickInput(false);
                    }

                    return;
                }
                else if (ReferenceSingleton<GameStateManager>.Instance.CurrentState == ReferenceSingleton<GameStateManager>.Instance.PrecisionActionState
                    && inputManager.GetCancelButtonUp()
                    && ReferenceSingleton<GameStateManager>.Instance.CurrentState != ReferenceSingleton<GameStateManager>.Instance.ChooseActionStateInspectOnly)
                {
                    // Cancel during a precision action hides the preview and moves the game to the
                    // inspect-only state. The preview and the callback are copied into locals
                    // because the restore lambda captures this object, and by the time it runs
                    // DisableDicePreviewJoystickInput may have cleared the fields or another
                    // Initialize may have replaced them.
                    var dicePreviewTemp = dicePreview;

                    var confirmButtonUpActionTemp = confirmButtonUpAction;

                    // Stored on the input manager and run when the preview is unhidden. It leaves
                    // the current zoomable, returns to the previous game state and clicks unhide.
                    // It then rebuilds this input as a non-reward, single-confirm preview with no
                    // unit-effects link, highlighted on face 1.
                    inputManager.OnUnhideAction =
                        () =>
                        {
                            inputManager.CurrentZoomableInstance.OnMouseExit();

                            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.PreviouslyGameState, true, false);

                            unhideButton.onClick.Invoke();

                            dicePreview = dicePreviewTemp;
                            confirmButtonUpAction = confirmButtonUpActionTemp;

                            checkForConfirmButtonUp = true;

                            diceReward = false;

                            hasDoubleConfirm = false;

                            unitEffectsJoystickInput = null;

                            // diceReward was just set to false, so this always resolves to face 1.
                            currentDiceFaceInstanceIndex = diceReward ? 0 : 1;

                            currentDiceFaceInstance.OnMouseOver();

                            // Puts a player-owned die back in the hand, undoing the removal made
                            // when the preview was hidden.
                            if (dicePreview is DicePreviewPrecisionActionCanvas)
                            {
                                DicePreviewPrecisionActionCanvas dicePreviewPrecisionActionCanvas = dicePreview as DicePreviewPrecisionActionCanvas;

                                if (dicePreviewPrecisionActionCanvas.DiceInstance.DiceOwnerEnum == DiceOwnerEnum.PLAYER)
                                {
                                    ReferenceSingleton<PlayerDiceHandHolder>.Instance.AddDiceInstanceToHand(dicePreviewPrecisionActionCanvas.DiceInstance, dicePreviewPrecisionActionCanvas.DiceInstance.Dice);
                                }
                            }

                            enabled = true;
                        };

                    // A player-owned die is taken out of the hand while the preview is hidden; the
                    // unhide action adds it back.
                    if (dicePreview is DicePreviewPrecisionActionCanvas)
                    {
                        DicePreviewPrecisionActionCanvas dicePreviewPrecisionActionCanvas = dicePreview as DicePreviewPrecisionActionCanvas;

                        if (dicePreviewPrecisionActionCanvas.DiceInstance.DiceOwnerEnum == DiceOwnerEnum.PLAYER)
                        {
                            ReferenceSingleton<PlayerDiceHandHolder>.Instance.RemoveDiceFromHand(dicePreviewPrecisionActionCanvas.DiceInstance);
                        }
                    }

                    currentDiceFaceInstance.OnMouseExit();

                    ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.ChooseActionStateInspectOnly, false, false);

                    hideButton.onClick.Invoke();

                    // Stops Update until the unhide action sets enabled again.
                    enabled = false;
                }
            }

            // The old face is unhighlighted before the index moves and the new face is highlighted
            // after. This keeps exactly one face highlighted, unless the reward map hands input
            // away.
            if (inputManager.GetAxisInput())
            {
                currentDiceFaceInstance.OnMouseExit();

                bool updateMouseOver = true;

                if (diceReward)
                {
                    // A false result means input moved to the unit-effects input, so no face is
                    // highlighted again.
                    updateMouseOver = DiceRewardInput();
                }
                else
                {
                    NonDiceRewardInput();
                }

                if (updateMouseOver)
                {
                    currentDiceFaceInstance.OnMouseOver();
                }
            }
        }

        /// <summary>
        /// Adjacency for the reward layout. Some branches follow an else-if chain with a separate
        /// if (for example the left check on face 0). That if is tested on its own, so when both
        /// fire in one frame the later assignment wins. Returns false only when input is handed to
        /// unit effects.
        /// </summary>
        bool DiceRewardInput()
        {
            if (currentDiceFaceInstanceIndex == 0)
            {
                if (inputManager.GetVerticalAxisUp() || inputManager.GetHorizontalAxisRight())
                {
                    currentDiceFaceInstanceIndex = 1;
                }
                else if (inputManager.GetVerticalAxisDown())
                {
                    currentDiceFaceInstanceIndex = 5;
                }

                if (inputManager.GetHorizontalAxisLeft())
                {
                    currentDiceFaceInstanceIndex = 2;
                }
            }
            else if (currentDiceFaceInstanceIndex == 1)
            {
                if (inputManager.GetHorizontalAxisLeft())
                {
                    currentDiceFaceInstanceIndex = 0;
                }
                else if (inputManager.GetHorizontalAxisRight())
                {
                    currentDiceFaceInstanceIndex = 2;
                }
                else if (inputManager.GetVerticalAxisUp() || inputManager.GetVerticalAxisDown())
                {
                    currentDiceFaceInstanceIndex = 4;
                }
            }
            else if (currentDiceFaceInstanceIndex == 2)
            {
                if (inputManager.GetVerticalAxisUp() || inputManager.GetHorizontalAxisLeft())
                {
                    currentDiceFaceInstanceIndex = 1;
                }
                else if (inputManager.GetVerticalAxisDown())
                {
                    currentDiceFaceInstanceIndex = 3;
                }

                if (inputManager.GetHorizontalAxisRight())
                {
                    currentDiceFaceInstanceIndex = 0;
                }
            }
            else if (currentDiceFaceInstanceIndex == 3)
            {
                if (inputManager.GetVerticalAxisDown() || inputManager.GetHorizontalAxisLeft())
                {
                    currentDiceFaceInstanceIndex = 4;
                }
                else if (inputManager.GetVerticalAxisUp())
                {
                    currentDiceFaceInstanceIndex = 2;
                }

                if (inputManager.GetHorizontalAxisRight())
                {
                    currentDiceFaceInstanceIndex = 5;
                }
            }
            else if (currentDiceFaceInstanceIndex == 4)
            {
                if (inputManager.GetHorizontalAxisLeft())
                {
                    currentDiceFaceInstanceIndex = 5;
                }
                else if (inputManager.GetHorizontalAxisRight())
                {
                    currentDiceFaceInstanceIndex = 3;
                }
                else if (inputManager.GetVerticalAxisUp())
                {
                    currentDiceFaceInstanceIndex = 1;
                }
                else if (inputManager.GetVerticalAxisDown())
                {
                    // With no unit-effects input, or a unit without detail, down from face 4 wraps
                    // to face 1. Example: on face 1, down goes to 4, and down again returns to 1.
                    if (unitEffectsJoystickInput == null)
                    {
                        currentDiceFaceInstanceIndex = 1;
                    }
                    else
                    {
                        if (unitEffectsJoystickInput.UnitHasDetail)
                        {
                            // Unhighlights face 4 and disables this component before enabling the
                            // unit-effects input. It passes this so the other input has a
                            // reference back.
                            ToggleUpdateDicePreviewJoystickInput(false);

                            unitEffectsJoystickInput.EnableInput(this);

                            return false;
                        }
                        else
                        {
                            currentDiceFaceInstanceIndex = 1;
                        }
                    }
                }
            }
            else if (currentDiceFaceInstanceIndex == 5)
            {
                if (inputManager.GetVerticalAxisDown() || inputManager.GetHorizontalAxisRight())
                {
                    currentDiceFaceInstanceIndex = 4;
                }
                else if (inputManager.GetVerticalAxisUp())
                {
                    currentDiceFaceInstanceIndex = 0;
                }

                if (inputManager.GetHorizontalAxisLeft())
                {
                    currentDiceFaceInstanceIndex = 3;
                }
            }

            return true;
        }

        /// <summary>
        /// Adjacency for non-reward previews. Horizontal presses on face 0 or 3 jump straight to
        /// the other. Example: from face 1, up goes to 5 and down to 0; from face 5, down goes back
        /// to 1.
        /// </summary>
        void NonDiceRewardInput()
        {
            if (currentDiceFaceInstanceIndex == 0)
            {
                if (inputManager.GetVerticalAxisUp())
                {
                    currentDiceFaceInstanceIndex = 1;
                }
                else if (inputManager.GetVerticalAxisDown())
                {
                    currentDiceFaceInstanceIndex = 5;
                }

                if (inputManager.GetHorizontalAxisRight() || inputManager.GetHorizontalAxisLeft())
                {
                    currentDiceFaceInstanceIndex = 3;
                }
            }
            else if (currentDiceFaceInstanceIndex == 1)
            {
                if (inputManager.GetHorizontalAxisLeft() || inputManager.GetVerticalAxisDown())
                {
                    currentDiceFaceInstanceIndex = 0;
                }
                else if (inputManager.GetHorizontalAxisRight())
                {
                    currentDiceFaceInstanceIndex = 2;
                }
                else if (inputManager.GetVerticalAxisUp())
                {
                    currentDiceFaceInstanceIndex = 5;
                }
            }
            else if (currentDiceFaceInstanceIndex == 2)
            {
                if (inputManager.GetHorizontalAxisRight() || inputManager.GetVerticalAxisDown())
                {
                    currentDiceFaceInstanceIndex = 3;
                }
                else if (inputManager.GetHorizontalAxisLeft())
                {
                    currentDiceFaceInstanceIndex = 1;
                }
                else if (inputManager.GetVerticalAxisUp())
                {
                    currentDiceFaceInstanceIndex = 4;
                }
            }
            else if (currentDiceFaceInstanceIndex == 3)
            {
                if (inputManager.GetVerticalAxisUp())
                {
                    currentDiceFaceInstanceIndex = 2;
                }
                else if (inputManager.GetVerticalAxisDown())
                {
                    currentDiceFaceInstanceIndex = 4;
                }

                if (inputManager.GetHorizontalAxisRight() || inputManager.GetHorizontalAxisLeft())
                {
                    currentDiceFaceInstanceIndex = 0;
                }
            }
            else if (currentDiceFaceInstanceIndex == 4)
            {
                if (inputManager.GetHorizontalAxisRight() || inputManager.GetVerticalAxisUp())
                {
                    currentDiceFaceInstanceIndex = 3;
                }
                else if (inputManager.GetHorizontalAxisLeft())
                {
                    currentDiceFaceInstanceIndex = 5;
                }
                else if (inputManager.GetVerticalAxisDown())
                {
                    currentDiceFaceInstanceIndex = 2;
                }
            }
            else if (currentDiceFaceInstanceIndex == 5)
            {
                if (inputManager.GetHorizontalAxisLeft() || inputManager.GetVerticalAxisUp())
                {
                    currentDiceFaceInstanceIndex = 0;
                }
                else if (inputManager.GetHorizontalAxisRight())
                {
                    currentDiceFaceInstanceIndex = 4;
                }
                else if (inputManager.GetVerticalAxisDown())
                {
                    currentDiceFaceInstanceIndex = 1;
                }
            }
        }

        /// <summary>
        /// Fully ends this input. It clears the callback and the confirm flag so Update ignores the
        /// buttons, removes the highlight and disables the component. The null check covers a
        /// preview that was never set.
        /// </summary>
        public void DisableDicePreviewJoystickInput()
        {
            confirmButtonUpAction = null;

            checkForConfirmButtonUp = false;

            if (currentDiceFaceInstance != null)
            {
                currentDiceFaceInstance.OnMouseExit();
            }

            enabled = false;
        }

        /// <summary>
        /// Pauses or resumes without touching the callback or the flags. It reads
        /// currentDiceFaceInstance without a null check, so a preview must already be set.
        /// </summary>
        public void ToggleUpdateDicePreviewJoystickInput(bool toggle)
        {
            if (toggle)
            {
                currentDiceFaceInstance.OnMouseOver();
            }
            else
            {
                currentDiceFaceInstance.OnMouseExit();
            }

            enabled = toggle;
        }

        /// <summary>
        /// Raw index of the highlighted face; its meaning depends on the order of the preview's
        /// DiceFaceInstance2Ds.
        /// </summary>
        public int SelectedDiceFaceIndex()
        {
            return currentDiceFaceInstanceIndex;
        }
    }
}
