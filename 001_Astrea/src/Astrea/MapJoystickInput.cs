/*
 * Moves a gamepad highlight across the map's nodes, held by the map manager as rows of zoomable
 * instances. Initialize blocks the current game state's input, picks a starting row and node,
 * highlights it and hands the upper HUD this input. Each Update gives the upper HUD the first
 * chance at input, then handles cancel, select or movement. A vertical move disables the component
 * until the map manager finishes scrolling to the new row. DisableMapJoystickInput restores the
 * state input and the upper HUD, and clears the highlight.
 */
using GalreNia;
using GalreNia.Events;
using NaughtyAttributes;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    public class MapJoystickInput : BaseJoystickInput
    {
        [Header("Assets")]
        [SerializeField]
        private MapHandler mapHandler;

        [SerializeField]
        private BoolEvent OnToggleMap;

        private MapManager mapManager;

        /// <summary>
        /// verticalIndex picks a row of verticalZoomableInstanceList, and horizontalIndex picks a
        /// node within that row.
        /// </summary>
        [ShowNonSerializedField]
        private int horizontalIndex, verticalIndex;

        private GameStateManager gameStateManager { get { return ReferenceSingleton<GameStateManager>.Instance; } }
        private bool isOnMapState { get { return gameStateManager.CurrentState == gameStateManager.MapState; } }
        private List<List<ZoomableInstance>> verticalZoomableInstanceList { get { return mapManager.VerticalZoomableInstanceList; } }
        private List<ZoomableInstance> horizontalZoomableInstanceList { get { return verticalZoomableInstanceList[verticalIndex]; } }
        protected override ZoomableInstance GetCurrentZoomableInstance() { return horizontalZoomableInstanceList[horizontalIndex]; }

        private UpperHUDJoystickInput upperHUDJoystickInput { get { return inputManager.UpperHUDJoystickInput; } }

        public void Initialize(MapManager mapManager)
        {
            this.mapManager = mapManager;

            // The active game state's own input stays blocked while the map has the gamepad;
            // DisableMapJoystickInput lifts the block.
            ReferenceSingleton<GameStateManager>.Instance.SetDisableCurrentStateInput(true);

            if (!isOnMapState)
            {
                // Opened outside the map state, focus starts on the current node.
                horizontalIndex = mapHandler.CurrentNodeIndex;
            }
            else
            {
                // In the map state, level -1 starts on node 0; otherwise focus goes to the target
                // of the current node's first outgoing link.
                if (mapHandler.CurrentAreaLevelIndex == -1)
                {
                    horizontalIndex = 0;
                }
                else
                {
                    horizontalIndex = mapManager.MapLevelNodes[mapHandler.CurrentAreaLevelIndex].nodes[mapHandler.CurrentNodeIndex].Outgoing[0].NodeIndex;
                }

            }

            // In the map state focus starts one row ahead. Example: CurrentAreaLevelIndex 2 gives
            // row 3 in the map state and row 2 otherwise; -1 gives row 0 in the map state.
            verticalIndex = mapHandler.CurrentAreaLevelIndex + (isOnMapState ? 1 : 0);

            if (gameStateManager.CurrentState == gameStateManager.ChooseActionState)
            {
                // In the choose-action state the input manager's hovered instance is exited before
                // the map entry is highlighted.
                inputManager.CurrentZoomableInstance.OnMouseExit();
            }

            CurrentZoomableInstanceOnMouseOverExit(true);

            upperHUDJoystickInput.Initialize(this);
            enabled = true;
        }

        public override void OnAfterOptionPressed()
        {
            ZoomableInstance upperHUDZoomableInstance = upperHUDJoystickInput.GetCurrentZoomableInstanceUpperHUD();

            // While the upper HUD holds an item, pausing unhovers that item; otherwise it
            // unhighlights the map entry.
            if (upperHUDZoomableInstance)
            {
                upperHUDZoomableInstance.OnMouseExit();
            }
            else
            {
                CurrentZoomableInstanceOnMouseOverExit(false);
            }

        }

        public override void OnAfterResumePressed()
        {
            ZoomableInstance upperHUDZoomableInstance = upperHUDJoystickInput.GetCurrentZoomableInstanceUpperHUD();

            if (upperHUDZoomableInstance)
            {
                upperHUDZoomableInstance.OnMouseOver();
            }
            else
            {
                CurrentZoomableInstanceOnMouseOverExit(true);
            }
        }

        private void Update()
        {
            if (inputManager.IsPauseOrIsJoystickNotBeingUsed()) { return; }

            // The upper HUD gets the first turn; map input runs only when Execute returns false.
            if (!upperHUDJoystickInput.Execute())
            {
                DicePoolPanelOffInput();
            }
        }

        private void DicePoolPanelOffInput()
        {
            if (gameStateManager.CurrentState != gameStateManager.MapState && inputManager.GetCancelButtonUp())
            {
                DisableMapJoystickInput();
            }
            else if (gameStateManager.CurrentState == gameStateManager.MapState && inputManager.GetSelectButtonUp())
            {
                // Select acts only on MouseOverButtons that report themselves clickable, and input
                // is disabled before the click.
                if (GetCurrentZoomableInstance() is MouseOverButtons)
                {
                    MouseOverButtons mouseOverButtons = GetCurrentZoomableInstance() as MouseOverButtons;

                    if (mouseOverButtons.IsButtonClickable())
                    {
                        DisableMapJoystickInput();
                        mouseOverButtons.ClickButton();
                    }
                }
            }
            else
            {
                ZoomableInstanceInput();
            }
        }

        private void ZoomableInstanceInput()
        {
            if (inputManager.GetVerticalAxisUp())
            {
                ZoomableInstanceMovement(false, 1);
            }
            else if (inputManager.GetVerticalAxisDown())
            {
                ZoomableInstanceMovement(false, -1);
            }
            else if (inputManager.GetHorizontalAxisRight())
            {
                ZoomableInstanceMovement(true, 1);
            }
            else if (inputManager.GetHorizontalAxisLeft())
            {
                ZoomableInstanceMovement(true, -1);
            }
        }

        private void ZoomableInstanceMovement(bool horizontal, int axisValue)
        {
            int listCount = horizontal ? horizontalZoomableInstanceList.Count : verticalZoomableInstanceList.Count;
            // Example: moving right in a row of 4 at index 3 hits boundary 3 and does nothing;
            // moving down on row 0 stops the same way.
            int boundaryValue = axisValue == 1 ? listCount - 1 : 0;
            int currentIndex = horizontal ? horizontalIndex : verticalIndex;

            if (currentIndex == boundaryValue) { return; }

            CurrentZoomableInstanceOnMouseOverExit(false);

            if(!horizontal)
            {
                // The nearest node on the next row is found while currentIndex still names the old
                // row and GetCurrentZoomableInstance still returns the old entry, so this must run
                // before verticalIndex changes.
                horizontalIndex = inputManager.GetHorizontalIndexToNearestZoomableInstanceOnNextHorizontalList(currentIndex, axisValue, 1, verticalZoomableInstanceList, horizontalZoomableInstanceList, GetCurrentZoomableInstance());
            }

            if (horizontal)
            {
                horizontalIndex += axisValue;
                CurrentZoomableInstanceOnMouseOverExit(true);
                return;
            }

            // Input stays off during the scroll; the callback highlights the new entry and
            // re-enables the component.
            enabled = false;
            verticalIndex += axisValue;

            mapManager.JoystickScrollToNextVerticalZoomableList(verticalIndex, () =>
            {
                CurrentZoomableInstanceOnMouseOverExit(true);
                enabled = true;
            });
        }

        public void DisableMapJoystickInput()
        {
            if (gameStateManager.CurrentState != gameStateManager.MapState)
            {
                // Outside the map state, the map toggle event fires five frames later through the
                // coroutine handler.
                ReferenceSingleton<GalreNia.CoroutineHandler>.Instance.InvokeAfterMultipleFrames(5, () => OnToggleMap.Raise(false));
            }

            // In the map and choose-action states only the upper HUD glyph is hidden; other states
            // hand control back to the previously active joystick input.
            if (gameStateManager.CurrentState == gameStateManager.MapState || gameStateManager.CurrentState == gameStateManager.ChooseActionState || gameStateManager.CurrentState == gameStateManager.ChooseActionStateInspectOnly)
            {
               upperHUDJoystickInput.OnToggleUpperHUDJoystickGlyphEvent.Raise(false);

            }
			else
            {
                upperHUDJoystickInput.SetPreviouslyBaseJoystickInput();

                if (upperHUDJoystickInput.GetCurrentZoomableInstanceUpperHUD() != null)
                {
                    upperHUDJoystickInput.GetCurrentZoomableInstanceUpperHUD().OnMouseOver();
                }
                else
                {
                    // With no upper HUD item to re-hover, the right navigation index is set to 3
                    // instead.
                    upperHUDJoystickInput.SetUpperHUDNavigationRightIndex(3);
                }
            }

            ReferenceSingleton<GameStateManager>.Instance.SetDisableCurrentStateInput(false);
            enabled = false;
            upperHUDJoystickInput.SetMapOn(false);
            CurrentZoomableInstanceOnMouseOverExit(false);
        }
    }
}
