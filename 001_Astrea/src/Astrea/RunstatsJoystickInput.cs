/*
 * Drives gamepad navigation over the run-statistics canvas. It treats its six sections (virtues,
 * modifiers, path, blessings, sentinels and dice) as grids of lines and elements, with a cursor
 * made of a section state, a line index and an element index. Update reads one input per frame and
 * passes directional input to VerifyElement, which moves the cursor inside the current grid
 * through VerifyNextElement. At a grid edge, TrySwitchCurrentState and TrySwitchToNextState hand
 * the cursor to a neighbouring section, skipping empty ones via GetDownState and its sibling
 * tables. Highlighting works by calling OnMouseOver and OnMouseExit on elements, and every move
 * also tweens the scrollbar towards the cursor's line. Initialize must run first; Disable removes
 * the highlight, hides the glyphs, turns the component off and calls the finish callback.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    /// <summary>
    /// Update runs only while enabled: Initialize turns the component on and Disable turns it off.
    /// It also stands idle while either preview joystick input in InputManager is active.
    /// </summary>
    public class RunstatsJoystickInput : MonoBehaviour
    {
        /// <summary>
        /// Length in seconds of the scrollbar tween started on every directional move.
        /// </summary>
        private const float SCROLL_SPEED_DURATION = 0.15f;

        /// <summary>
        /// Section the cursor is in. None is the starting spot before the first highlight and, as a
        /// target, means "stay put". Exit and NoneUp are only ever targets, never the current
        /// state, and reaching either closes the screen through Disable.
        /// </summary>
        private enum State
        {
            None,
            NoneUp,
            Virtues,
            Modifiers,
            Path,
            Blessings,
            Sentinels,
            Dice,
            Exit
        }
        private ZoomableInstance buttonZoomableInstance;
        private CanvasRunStats canvasRunstats;
        private Action onFinished;
        /// <summary>
        /// The cursor is the section, an index into that section's outer list (a visual line) and
        /// an index within that line.
        /// </summary>
        private State currentState;
        private int lineIndex;
        private int elementIndex;
        private Scrollbar scrollbar;
        /// <summary>
        /// Scroll tween in flight, if any. It is killed before a new one starts so two tweens never
        /// fight over the scrollbar value.
        /// </summary>
        private Tweener tweenerNavigation;
        /// <summary>
        /// Number of lines over all sections, with the shared top row of virtues and modifiers
        /// counted once. It is the denominator of the scroll position.
        /// </summary>
        private int totalLineZoommables;

        /// <summary>
        /// Must be called before anything else, since Update and every helper read canvasRunstats.
        /// The glyph fades show the shoulder-button hints, and enabled = true starts Update.
        /// </summary>
        public void Initialize(CanvasRunStats canvasRunstats, Action onFinished)
        {
            this.canvasRunstats = canvasRunstats;
            this.onFinished = onFinished;
            this.scrollbar = canvasRunstats.Scrollbar;

            totalLineZoommables = 0;
            // Virtues and modifiers share the top rows, so only one of them adds lines: modifiers
            // when they have more than one line or outnumber the virtues, otherwise virtues. E.g.
            // 1 modifier line and 2 virtue lines add 2; 3 modifier lines and 5 virtue lines add 3.
            if (canvasRunstats.ModifiersZoomables.Count > 1)
                totalLineZoommables += canvasRunstats.ModifiersZoomables.Count;
            else if (canvasRunstats.ModifiersZoomables.Count > canvasRunstats.VirtuesZoomables.Count)
                totalLineZoommables += canvasRunstats.ModifiersZoomables.Count;
            else
                totalLineZoommables += canvasRunstats.VirtuesZoomables.Count;
            totalLineZoommables += canvasRunstats.PathsZoomables.Count;
            totalLineZoommables += canvasRunstats.BlessingsZoomables.Count;
            totalLineZoommables += canvasRunstats.SentinelItems.Count;
            totalLineZoommables += canvasRunstats.CurrentDiceItems.Count;

            Reset();

             this.canvasRunstats.PreviousButtonGlyph.Fade(true);
             this.canvasRunstats.NextButtonGlyph.Fade(true);
            enabled = true;
        }

        /// <summary>
        /// Puts the cursor back at the start. One frame later it simulates a down press from None,
        /// which lands on the first line of the first non-empty section, starting with virtues.
        /// </summary>
        private void Reset()
        {
            lineIndex = 0;
            elementIndex = 0;
            currentState = State.None;

            // Deferred by a frame. In NextRun and PreviousRun this places the first highlight
            // after the run button's click handler, which those methods invoke right after Reset.
            InvokeAlternatives.InvokeAfterFrame(this, delegate
            {
                VerifyElement(Vector2.down);
            });
        }

        /// <summary>
        /// Sets the cursor indexes without touching the section or the highlight. The caller must
        /// pass indexes valid for the current section, since later moves and ExitElement index the
        /// lists with them directly.
        /// </summary>
        public void SetSelectedElementIndex(int lineIndex, int elementIndex)
        {
            this.lineIndex = lineIndex;
            this.elementIndex = elementIndex;
        }

        /// <summary>
        /// Handles at most one input per frame, in the priority order of the else-if chain; every
        /// directional move also rescrolls.
        /// </summary>
        private void Update()
        {
            if (InputManager.Instance.IsPaused)
                return;

            // While a sentinel or dice preview opened by SelectElement owns the joystick, this
            // component ignores all input.
            if (InputManager.Instance.IsEnabledRunstatsCompanionPreviewJoystickInput() || InputManager.Instance.IsEnabledRunstatsDicePreviewJoystickInput())
                return;

            var axisDirection = Vector2.zero;
            if (InputManager.Instance.GetHorizontalAxisLeft())
            {
                axisDirection.x = -1;
                VerifyElement(axisDirection);
                ChangeActionsActiveScrollBarValue();
            }
            else if (InputManager.Instance.GetHorizontalAxisRight())
            {
                axisDirection.x = 1;
                VerifyElement(axisDirection);
                ChangeActionsActiveScrollBarValue();
            }
            else if (InputManager.Instance.GetVerticalAxisUp())
            {
                axisDirection.y = 1;
                VerifyElement(axisDirection);
                ChangeActionsActiveScrollBarValue();
            }
            else if (InputManager.Instance.GetVerticalAxisDown())
            {
                axisDirection.y = -1;
                VerifyElement(axisDirection);
                ChangeActionsActiveScrollBarValue();
            }
            else if (InputManager.Instance.GetSelectButtonUp())
            {
                SelectElement();
            }
            else if (InputManager.Instance.GetPlayButtonUp())
            {
                if (InputManager.Instance.IsEnabledRunstatsCompanionPreviewJoystickInput() || InputManager.Instance.IsEnabledRunstatsDicePreviewJoystickInput())
                    return;

                Disable();
            }
            else if (InputManager.Instance.GetRightShoulderButtonUp())
            {
                NextRun();
            }
            else if (InputManager.Instance.GetLeftShoulderButtonUp())
            {
                PreviousRun();
            }
            else if (InputManager.Instance.GetCancelButtonUp())
            {
                Disable();
            }
        }

        private void ChangeActionsActiveScrollBarValue()
        {
            var state = State.Virtues;
            var actualListCount = 0;
            // From None or Exit the walk is skipped, so only lineIndex counts.
            if (currentState != State.None && currentState != State.Exit)
            {
                // The walk stops as soon as state reaches currentState. For virtues or modifiers
                // it adds nothing, so both map onto the same top lines.
                while (state != currentState)
                {
                    switch (state)
                    {
                        case State.Virtues:
                            state = State.Modifiers;
                            break;
                        case State.Modifiers:
                            // Adds the shared top row once, using the same rule as Initialize.
                            if (canvasRunstats.ModifiersZoomables.Count > 1)
                                actualListCount += canvasRunstats.ModifiersZoomables.Count;
                            else if (canvasRunstats.ModifiersZoomables.Count > canvasRunstats.VirtuesZoomables.Count)
                                actualListCount += canvasRunstats.ModifiersZoomables.Count;
                            else
                                actualListCount += canvasRunstats.VirtuesZoomables.Count;
                            state = State.Path;
                            break;
                        case State.Path:
                            actualListCount += canvasRunstats.PathsZoomables.Count;
                            state = State.Blessings;
                            break;
                        case State.Blessings:
                            actualListCount += canvasRunstats.BlessingsZoomables.Count;
                            state = State.Sentinels;
                            break;
                        case State.Sentinels:
                            actualListCount += canvasRunstats.SentinelItems.Count;
                            state = State.Dice;
                            break;
                    }
                }
            }

            actualListCount += lineIndex;

            var newScrollValue = 1 - ((float)actualListCount / (totalLineZoommables - 1));

            if (tweenerNavigation != null)
            {
                // Kill(false) stops the old tween where it is, without jumping to its end value,
                // so the new tween starts from the live scrollbar value.
                tweenerNavigation.Kill(false);
                tweenerNavigation = null;
            }

            this.tweenerNavigation = DOTween.To(delegate
            {
                return scrollbar.value;
            }, delegate (float x)
            {
                scrollbar.value = x;
            }, newScrollValue, SCROLL_SPEED_DURATION).OnComplete(delegate
            {
                // Sets the exact target on finish and clears the field so the next move finds no
                // tween running.
                scrollbar.value = newScrollValue;
                this.tweenerNavigation = null;
            });
        }

        /// <summary>
        /// Closes navigation: shuts any open preview input, removes the highlight, hides the button
        /// glyphs and stops Update. Only then does it call onFinished, so the callback sees the
        /// component already disabled.
        /// </summary>
        public void Disable()
        {
            if (InputManager.Instance.IsEnabledRunstatsCompanionPreviewJoystickInput())
                InputManager.Instance.DisableRunstatsCompanionPreviewJoystickInput();

            if (InputManager.Instance.IsEnabledRunstatsDicePreviewJoystickInput())
                InputManager.Instance.DisableRunstatsDicePreviewJoystickInput();

            ExitElement();

            canvasRunstats.PreviousButtonGlyph.Fade(false);
            canvasRunstats.NextButtonGlyph.Fade(false);

            enabled = false;
            onFinished.Invoke();
        }

        /// <summary>
        /// Acts only when the canvas reports the next button enabled. It removes the highlight and
        /// resets the cursor, then fires the button's onClick as if it had been clicked.
        /// </summary>
        private void NextRun()
        {
            if (canvasRunstats.IsEnabledNextButton)
            {
                ExitElement();
                Reset();
                canvasRunstats.NextButton.GetComponent<Button>().onClick.Invoke();
            }
        }

        /// <summary>
        /// Same as NextRun, for the previous-run button.
        /// </summary>
        private void PreviousRun()
        {
            if (canvasRunstats.IsEnabledPreviousButton)
            {
                ExitElement();
                Reset();
                canvasRunstats.PreviousButton.GetComponent<Button>().onClick.Invoke();
            }
        }

        /// <summary>
        /// Only sentinels and dice react to the select button. The element's own OnClick runs, then
        /// a preview joystick input starts on the matching preview canvas, which makes Update
        /// return early until that input is disabled.
        /// </summary>
        private void SelectElement()
        {
            switch (currentState)
            {
                case State.Virtues:
                    break;
                case State.Modifiers:
                    break;
                case State.Path:
                    break;
                case State.Blessings:
                    break;
                case State.Sentinels:
                    canvasRunstats.SentinelItems[lineIndex][elementIndex].GetComponent<SentinelItem>().OnClick();
                    InputManager.Instance.InitializeRunstatsCompanionPreviewJoystickInput(canvasRunstats.RunStatsCompanionPreviewCanvas);
                    break;
                case State.Dice:
                    canvasRunstats.CurrentDiceItems[lineIndex][elementIndex].GetComponent<DiceItem>().OnClick();
                    InputManager.Instance.InitializeRunstatsDicePreviewJoystickInput(canvasRunstats.RunStatsDicePreviewCanvas);
                    break;
                case State.Exit:
                    break;
                case State.None:
                    break;
            }
        }

        /// <summary>
        /// Removes the highlight from the element under the cursor. The non-empty checks keep an
        /// empty section from being indexed; otherwise the indexes must be valid for currentState.
        /// </summary>
        private void ExitElement()
        {
            switch (currentState)
            {
                case State.Virtues:
                    if (canvasRunstats.VirtuesZoomables.Count > 0)
                        canvasRunstats.VirtuesZoomables[lineIndex][elementIndex].OnMouseExit();
                    break;
                case State.Modifiers:
                    if (canvasRunstats.ModifiersZoomables.Count > 0)
                        canvasRunstats.ModifiersZoomables[lineIndex][elementIndex].OnMouseExit();
                    break;
                case State.Path:
                    if (canvasRunstats.PathsZoomables.Count > 0)
                        canvasRunstats.PathsZoomables[lineIndex][elementIndex].OnMouseExit();
                    break;
                case State.Blessings:
                    if (canvasRunstats.BlessingsZoomables.Count > 0)
                        canvasRunstats.BlessingsZoomables[lineIndex][elementIndex].OnMouseExit();
                    break;
                case State.Sentinels:
                    if (canvasRunstats.SentinelItems.Count > 0)
                        canvasRunstats.SentinelItems[lineIndex][elementIndex].OnMouseExit();
                    break;
                case State.Dice:
                    if (canvasRunstats.CurrentDiceItems.Count > 0)
                        canvasRunstats.CurrentDiceItems[lineIndex][elementIndex].OnMouseExit();
                    break;
                case State.Exit:
                    break;
                case State.None:
                    break;
            }
        }

        /// <summary>
        /// Gives VerifyNextElement the current section's grid and its neighbours in the order down,
        /// up, right, left. Virtues and modifiers sit side by side on top with path below, and up
        /// from either leaves through Exit. Dice names itself as its down neighbour, so down on the
        /// last dice line keeps the cursor there.
        /// </summary>
        private void VerifyElement(Vector2 axisDirection)
        {
            switch (currentState)
            {
                // From None there is no grid, so a down press goes straight to virtues and an up
                // press to Exit.
                case State.None:
                    VerifyNextElement(axisDirection, null, currentState, State.Virtues, State.Exit);
                    break;
                case State.Virtues:
                    VerifyNextElement(axisDirection, canvasRunstats.VirtuesZoomables, currentState, State.Path, State.Exit, State.Modifiers, State.None);
                    break;
                case State.Modifiers:
                    VerifyNextElement(axisDirection, canvasRunstats.ModifiersZoomables, currentState, State.Path, State.Exit, State.None, State.Virtues);
                    break;
                case State.Path:
                    VerifyNextElement(axisDirection, canvasRunstats.PathsZoomables, currentState, State.Blessings, State.Virtues);
                    break;
                case State.Blessings:
                    VerifyNextElement(axisDirection, canvasRunstats.BlessingsZoomables, currentState, State.Sentinels, State.Path);
                    break;
                case State.Sentinels:
                    VerifyNextElement(axisDirection, canvasRunstats.SentinelItems, currentState, State.Dice, State.Blessings);
                    break;
                case State.Dice:
                    VerifyNextElement(axisDirection, canvasRunstats.CurrentDiceItems, currentState, State.Dice, State.Sentinels);
                    break;
                case State.Exit:
                case State.NoneUp:
                    break;
            }
        }

        /// <summary>
        /// Moves the cursor one step inside listZoomableInstances and, when the step crosses an
        /// edge, takes the neighbour state for that direction. If the state is unchanged, the new
        /// element is highlighted. Otherwise TrySwitchCurrentState tries to enter that section; if
        /// it fails, cursor, state and highlight are restored, or the screen closes when this
        /// section has no elements.
        /// </summary>
        private void VerifyNextElement(Vector2 axisDirection, List<List<ZoomableInstance>> listZoomableInstances, State elementState, State downState, State upState, State rightState = State.None, State leftState = State.None)
        {
            ZoomableInstance currentZoomableInstance = null;
            if (listZoomableInstances != null && listZoomableInstances.Count > 0)
                currentZoomableInstance = listZoomableInstances[lineIndex][elementIndex];
            // Uses Unity's object-to-bool test. The current element loses its highlight before the
            // cursor moves.
            if (currentZoomableInstance)
                ExitElement();

            // Kept so a failed switch can restore the cursor.
            var currentIndex = elementIndex;
            var currentLine = lineIndex;
            var state = currentState;
            if (axisDirection.x > 0)
            {
                elementIndex++;
                if (elementIndex >= listZoomableInstances[lineIndex].Count)
                {
                    // Clamped to the last element so the indexes stay valid if the switch fails.
                    elementIndex = listZoomableInstances[lineIndex].Count - 1;
                    state = rightState;
                }
            }
            else if (axisDirection.x < 0)
            {
                elementIndex--;
                if (elementIndex < 0)
                {
                    elementIndex = 0;
                    state = leftState;
                }
            }
            else if (axisDirection.y > 0)
            {
                // Lines above have lower indexes. Moving to another line picks the element nearest
                // in world position to the one just left, so the cursor keeps its visual column
                // even when lines differ in length.
                lineIndex--;
                if (lineIndex < 0)
                {
                    lineIndex = 0;
                    state = upState;
                }
                else
                    elementIndex = FindNearestElementIndex(listZoomableInstances[lineIndex].ToArray(), currentZoomableInstance);
            }
            else if (axisDirection.y < 0)
            {
                lineIndex++;
                // A null list only occurs from None, where down always leaves the grid.
                if (listZoomableInstances == null || lineIndex >= listZoomableInstances.Count)
                {
                    if (listZoomableInstances == null)
                        lineIndex = 0;
                    else
                        lineIndex = listZoomableInstances.Count - 1;

                    state = downState;
                }
                else
                    elementIndex = FindNearestElementIndex(listZoomableInstances[lineIndex].ToArray(), currentZoomableInstance);
            }

            // Still in the same section, so highlight the new spot and stop.
            if (state == elementState)
            {
                listZoomableInstances[lineIndex][elementIndex].OnMouseOver();
                return;
            }

            // A false result means the search ended on None, so there is nowhere to go in that
            // direction. The search may have changed lineIndex and elementIndex, so both are
            // restored along with the state.
            if (!TrySwitchCurrentState(state, axisDirection, currentZoomableInstance, downState, upState, rightState, leftState))
            {
                currentState = elementState;
                lineIndex = currentLine;
                elementIndex = currentIndex;
                if (listZoomableInstances != null && listZoomableInstances.Count > 0)
                    listZoomableInstances[lineIndex][elementIndex].OnMouseOver();
                else
                    Disable();
            }
        }

        /// <summary>
        /// Linear scan for the element whose world position is closest to currentZoomableInstance.
        /// Ties keep the lower index, and an empty array returns 0. currentZoomableInstance is
        /// dereferenced, so it must not be null.
        /// </summary>
        private int FindNearestElementIndex(ZoomableInstance[] zoomables, ZoomableInstance currentZoomableInstance)
        {
            var index = 0;
            var minorDistance = float.MaxValue;

            for (var i = 0; i < zoomables.Length; i++)
            {
                var distance = Vector3.Distance(currentZoomableInstance.transform.position, zoomables[i].transform.position);
                if (distance < minorDistance)
                {
                    index = i;
                    minorDistance = distance;
                }
            }

            return index;
        }

        /// <summary>
        /// Tries to put the cursor into nextState. Exit and NoneUp close the screen and report
        /// success, while None re-highlights the element just left (or closes the screen if there
        /// is none) and reports failure. Section states delegate to TrySwitchToNextState with that
        /// section's grid.
        /// </summary>
        private bool TrySwitchCurrentState(State nextState, Vector2 axisDirection, ZoomableInstance lastZoomable, State downState, State upState, State rightState = State.None, State leftState = State.None)
        {
            switch (nextState)
            {
                case State.Exit:
                    Disable();
                    return true;
                case State.NoneUp:
                    Disable();
                    return true;
                case State.None:
                    if (lastZoomable)
                        lastZoomable.OnMouseOver();
                    else
                        Disable();
                    return false;
                case State.Virtues:
                    // Entering the top row: empty virtues hand over to modifiers. Coming up from
                    // path with the cursor past index 10 of path's first line also lands on
                    // modifiers, e.g. up from path element 12 goes to modifiers when there are
                    // any.
                    if (canvasRunstats.VirtuesZoomables.Count() == 0)
                        return TrySwitchToNextState(canvasRunstats.ModifiersZoomables, State.Modifiers, axisDirection, lastZoomable, downState, upState, rightState, leftState);
                    else if (canvasRunstats.ModifiersZoomables.Count > 0 && currentState == State.Path && elementIndex > 10)
                        return TrySwitchToNextState(canvasRunstats.ModifiersZoomables, State.Modifiers, axisDirection, lastZoomable, downState, upState, rightState, leftState);
                    else
                        return TrySwitchToNextState(canvasRunstats.VirtuesZoomables, nextState, axisDirection, lastZoomable, downState, upState, rightState, leftState);
                case State.Modifiers:
                    return TrySwitchToNextState(canvasRunstats.ModifiersZoomables, nextState, axisDirection, lastZoomable, downState, upState, rightState, leftState);
                case State.Path:
                    return TrySwitchToNextState(canvasRunstats.PathsZoomables, nextState, axisDirection, lastZoomable, downState, upState, rightState, leftState);
                case State.Blessings:
                    return TrySwitchToNextState(canvasRunstats.BlessingsZoomables, nextState, axisDirection, lastZoomable, downState, upState, rightState, leftState);
                case State.Sentinels:
                    return TrySwitchToNextState(canvasRunstats.SentinelItems, nextState, axisDirection, lastZoomable, downState, upState, rightState, leftState);
                case State.Dice:
                    return TrySwitchToNextState(canvasRunstats.CurrentDiceItems, nextState, axisDirection, lastZoomable, downState, upState, rightState, leftState);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Enters zoomables from the side the move came from: right starts at the first element of
        /// the same line, left at the last element, down at the first line and up at the last line.
        /// SelectTheNearestElement then moves elementIndex to the element nearest the one just
        /// left. When that entry spot does not exist, it retries with the neighbour for the same
        /// direction via TrySwitchCurrentState. The search ends when a section has elements, when
        /// None is reached (failure) or when Exit or NoneUp closes the screen.
        /// </summary>
        private bool TrySwitchToNextState(List<List<ZoomableInstance>> zoomables, State nextState, Vector2 axisDirection, ZoomableInstance lastZoomable, State downState, State upState, State rightState = State.None, State leftState = State.None)
        {
            if (axisDirection.x > 0)
            {
                // Horizontal entry keeps the current line number, so that line must exist and hold
                // elements in the target; otherwise lineIndex is reset to 0 before searching
                // further.
                if (zoomables.Count > 0 && lineIndex < zoomables.Count && zoomables[lineIndex].Count > 0)
                {
                    elementIndex = 0;
                    SelectTheNearestElement(zoomables[lineIndex].ToArray(), lastZoomable);
                    currentState = nextState;
                    return true;
                }
                else
                {
                    lineIndex = 0;
                    nextState = rightState;
                    return TrySwitchCurrentState(nextState, axisDirection, lastZoomable, GetDownState(nextState), GetUpState(nextState), GetRightState(nextState), GetLeftState(nextState));
                }
            }
            else if (axisDirection.x < 0)
            {
                if (zoomables.Count > 0 && lineIndex < zoomables.Count && zoomables[lineIndex].Count > 0)
                {
                    elementIndex = zoomables[lineIndex].Count - 1;
                    SelectTheNearestElement(zoomables[lineIndex].ToArray(), lastZoomable);
                    currentState = nextState;
                    return true;
                }
                else
                {
                    lineIndex = 0;
                    nextState = leftState;
                    return TrySwitchCurrentState(nextState, axisDirection, lastZoomable, GetDownState(nextState), GetUpState(nextState), GetRightState(nextState), GetLeftState(nextState));
                }
            }
            else if (axisDirection.y < 0)
            {
                // Entering from above only needs the target to have a line; its first line is
                // used.
                if (zoomables.Count > 0)
                {
                    lineIndex = 0;
                    SelectTheNearestElement(zoomables[lineIndex].ToArray(), lastZoomable);
                    currentState = nextState;
                    return true;
                }
                else
                {
                    // On the first call the fallbacks are the starting section's neighbours. E.g.
                    // down from virtues with no path elements: downState is still Path, so path is
                    // retried with GetDownState(Path), which is Blessings, and the search moves on
                    // from there.
                    nextState = downState;
                    return TrySwitchCurrentState(nextState, axisDirection, lastZoomable, GetDownState(nextState), GetUpState(nextState), GetRightState(nextState), GetLeftState(nextState));
                }
            }
            else if (axisDirection.y > 0)
            {
                // Entering from below uses the last line, which must hold elements.
                if (zoomables.Count > 0 && zoomables[zoomables.Count - 1].Count > 0)
                {
                    lineIndex = zoomables.Count - 1;
                    SelectTheNearestElement(zoomables[lineIndex].ToArray(), lastZoomable);
                    currentState = nextState;
                    return true;
                }
                else
                {
                    nextState = upState;
                    return TrySwitchCurrentState(nextState, axisDirection, lastZoomable, GetDownState(nextState), GetUpState(nextState), GetRightState(nextState), GetLeftState(nextState));
                }
            }

            // Reached only when the direction is zero.
            return false;
        }

        /// <summary>
        /// Down neighbours used once the search has moved past the starting section. Below dice
        /// lies None, so the search fails there and the cursor stays put.
        /// </summary>
        private State GetDownState(State currentState)
        {
            switch (currentState)
            {
                case State.Virtues:
                    return State.Path;
                case State.Modifiers:
                    return State.Path;
                case State.Path:
                    return State.Blessings;
                case State.Blessings:
                    return State.Sentinels;
                case State.Sentinels:
                    return State.Dice;
                case State.Dice:
                    return State.None;
                case State.None:
                case State.NoneUp:
                default:
                    return State.None;
            }
        }

        /// <summary>
        /// Up neighbours for the same search. Above the top row lies NoneUp, which closes the
        /// screen just like Exit.
        /// </summary>
        private State GetUpState(State currentState)
        {
            switch (currentState)
            {
                case State.Virtues:
                    return State.NoneUp;
                case State.Modifiers:
                    return State.NoneUp;
                case State.Path:
                    return State.Virtues;
                case State.Blessings:
                    return State.Path;
                case State.Sentinels:
                    return State.Blessings;
                case State.Dice:
                    return State.Sentinels;
                case State.None:
                default:
                    return State.None;
                case State.NoneUp:
                    // A lookup only: TrySwitchCurrentState closes the screen once on NoneUp.
                    return State.None;
            }
        }

        /// <summary>
        /// Only virtues has a right neighbour, modifiers; every other state yields None.
        /// </summary>
        private State GetRightState(State currentState)
        {
            switch (currentState)
            {
                case State.Virtues:
                    return State.Modifiers;
                case State.None:
                default:
                    return State.None;
                case State.NoneUp:
                    return State.None;
            }
        }

        /// <summary>
        /// Only modifiers has a left neighbour, virtues; every other state yields None.
        /// </summary>
        private State GetLeftState(State currentState)
        {
            switch (currentState)
            {
                case State.Virtues:
                    return State.None;
                case State.Modifiers:
                    return State.Virtues;
                case State.None:
                default:
                    return State.None;
                case State.NoneUp:
                    return State.None;
            }
        }

        /// <summary>
        /// Highlights the element of zommables nearest in world position to the element just left
        /// and writes its position into elementIndex. With no element left behind, as on the first
        /// move after Reset, it highlights element 0 and leaves elementIndex untouched. The array
        /// must not be empty, since element 0 is read first.
        /// </summary>
        private void SelectTheNearestElement(ZoomableInstance[] zommables, ZoomableInstance currentZoomableInstance)
        {
            if(currentZoomableInstance == null)
            {
                zommables[0].OnMouseOver();
                return;
            }
            var minorDistance = float.MaxValue;
            var selectedZoomable = zommables[0];
            for (var i = 0;i < zommables.Length;i++)
            {
                var distance = Vector3.Distance(currentZoomableInstance.transform.position, zommables[i].transform.position);
                if (distance < minorDistance)
                {
                    elementIndex = i;
                    minorDistance = distance;
                    selectedZoomable = zommables[i];
                }
            }
            selectedZoomable.OnMouseOver();
        }
    }
}
