/*
 * Drives gamepad input in the action-choosing battle state, including selecting actions and ending
 * the turn. OnStartState fills the navigation rows, selects the first entry and announces it.
 * Execute then sends each frame's input to the open dice preview or unit-detail view if there is
 * one. Otherwise it checks shoulders, inspect, navigation and select in that order. Flags kept on
 * the asset between frames track held shoulders for the draw-pool, discard and end-turn combos,
 * plus whether unit details are open.
 */
using System.Collections.Generic;
using Astrea.BattleActions;
using GalreNia.Events;
using GalreNia.Variables;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea.GameStates {
    [CreateAssetMenu(fileName = "ChooseActionStateJoystickAction", menuName = "Data/Battle/Actions/ChooseActionStateJoystick Action")]
    public class ChooseActionStateJoystickAction : Action {
        [Header("Assets")]
        [SerializeField] private GameObjectReference runesPanelGameObjectReference;
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;
        [SerializeField] private CurrentCompanions currentCompanions;
        /// <summary>
        /// Used only by the two-shoulder combo: EndTurnAvailable gates it, and
        /// EndTurnButtonZoomableInstanceReference supplies the button to click.
        /// </summary>
        [SerializeField] private ChooseActionState chooseActionState;
        
        [Header("Events")]
        [SerializeField] private VoidEvent OnTryOpenDrawPoolPanel;
        [SerializeField] private VoidEvent OnTryOpenDiscardPanel;
        [SerializeField] private VoidEvent OnMovedToDiceInstance;
        [SerializeField] private VoidEvent OnMovedToRuneInstance;
        [SerializeField] private VoidEvent OnMovedToTargetUnitZoomableInstance;
        [SerializeField] private BoolEvent OnToggleInspectModeBattleTargetUnit;
        [SerializeField] private VoidEvent OnMovedToMouseOverButtons;

        /// <summary>
        /// When set, rows hold only dice, navigation starts at horizontal index 0, shoulder and
        /// select input are ignored, and OnEndState skips setting previous indices.
        /// </summary>
        [Header("Tutorial Dice Preview")]
        [SerializeField] private bool tutorialDicePreview;
        
        [Header("Components")]
        [SerializeField] private PlayerDiceInventoryData drawPool;
        [SerializeField] private PlayerDiceInventoryData discardPool;

        /// <summary>
        /// Stays true while a unit's detail view is open; Execute then handles only closing, so the
        /// selection is fixed and TurnOffTargetUnitDetailsOn's cast finds the same unit.
        /// </summary>
        [System.NonSerialized, ShowNonSerializedField]
        private bool targetUnitDetailsOn;

        /// <summary>
        /// Up flags hold each shoulder's release until the other shoulder is also released, since
        /// the releases may come on separate frames.
        /// </summary>
        [System.NonSerialized, ShowNonSerializedField]
        private bool leftShoulderButtonUp;

        [System.NonSerialized, ShowNonSerializedField]
        private bool rightShoulderButtonUp;

        /// <summary>
        /// Down flags mark a held shoulder; they are written by the two open checks and cleared by
        /// a release or a finished combo.
        /// </summary>
        [System.NonSerialized, ShowNonSerializedField]
        private bool leftShoulderButtonDown;

        [System.NonSerialized, ShowNonSerializedField]
        private bool rightShoulderButtonDown;

        /// <summary>
        /// The rows must exist before GoToFirstZoomableInstance, and ZoomableInstanceChanged is
        /// called directly so listeners learn of the starting selection.
        /// </summary>
        public override void OnStartState() {
            base.OnStartState();
            inputManager.SetHorizontalIndexWithPreviousCheck(tutorialDicePreview ? 0 : 1);
            inputManager.SetVerticalIndexWithPreviousCheck(0);
            
            JoystickPopulateNavigationLists();
            inputManager.GoToFirstZoomableInstance();
            ZoomableInstanceChanged();
        }

        /// <summary>
        /// Each call adds one row below the previous; preview mode builds just the player's dice
        /// and companion/enemy dice, and the full layout adds runes (skipped in tutorial one),
        /// units, and the upper HUD (skipped in tutorials one and two).
        /// </summary>
        private void JoystickPopulateNavigationLists() {
            if (tutorialDicePreview) {
                inputManager.AddPlayerDiceInstanceToVerticalList(false, true, false);
                inputManager.AddCompanionAndEnemyDiceToVerticalList(false, false);
            }
            else {
                inputManager.AddPlayerDiceInstanceToVerticalList(false, false, false);
                if (!inputManager.IsOnBattleTutorialOne) {
                    AddRuneInstanceToVerticalList();
                }
            
                AddTargetUnitZoomableInstanceToVerticalList();
                inputManager.AddCompanionAndEnemyDiceToVerticalList(false, false);
            
                if (!inputManager.IsOnBattleTutorialOne && !inputManager.IsOnBattleTutorialTwo) {
                    inputManager.AddUpperHUDToVerticalList();
                }
            }
        }

        /// <summary>
        /// Collects active, non-null runes from last to first into one row; [A, B inactive, C]
        /// yields [C, A].
        /// </summary>
        private void AddRuneInstanceToVerticalList() {
            var verticalList = new List<ZoomableInstance>();

            List<RuneInstance> runesInPanel = runesPanelGameObjectReference.value.GetComponent<RunesPanel>().runeInstances;

            int count = runesInPanel.Count;
            for (int i = count - 1; i >= 0; i--) {
                if (runesInPanel[i] != null && runesInPanel[i].gameObject.activeInHierarchy) {
                    verticalList.Add(runesInPanel[i]);
                }
            }
            
            // The dice bag, discard and end-turn buttons join the rune row here, so end turn can
            // also be reached by navigation.
            inputManager.AddDiceBagDiscardAndEndTurnButtons(verticalList);
            inputManager.AddToVerticalList(verticalList);
        }

        /// <summary>
        /// Unit row order is companions with the player slotted among them, then enemies; one
        /// companion at PositioningIndex 0 plus one enemy gives [companion, player, enemy].
        /// </summary>
        private void AddTargetUnitZoomableInstanceToVerticalList() {
            List<ZoomableInstance> targetUnitZoomableInstanceList = new List<ZoomableInstance>();
            
            targetUnitZoomableInstanceList.AddRange(GetTargetUnitZoomableInstanceCompanion());
            AddPlayerToTargetUnitZoomableInstanceList(targetUnitZoomableInstanceList);
            targetUnitZoomableInstanceList.AddRange(GetTargetUnitZoomableInstanceEnemies());

            inputManager.AddToVerticalList(targetUnitZoomableInstanceList);
        }
        
        /// <summary>
        /// Returns one entry per active companion, found on the companion object or its children.
        /// </summary>
        public List<ZoomableInstance> GetTargetUnitZoomableInstanceCompanion() {
            List<GameObject> companionGameObjectList = currentCompanions.ActiveCompanions;
            List<ZoomableInstance> targetUnitZoomableInstanceList = new List<ZoomableInstance>();

            for (int i = 0; i < companionGameObjectList.Count; i++) {
                targetUnitZoomableInstanceList.Add(companionGameObjectList[i].GetComponentInChildren<TargetUnitZoomableInstance>());
            }

            return targetUnitZoomableInstanceList;
        }

        /// <summary>
        /// Slots the player into the companion list: alone if it is empty, at index 1 with two
        /// companions, and after or before a single companion depending on whether its
        /// PositioningIndex is 0.
        /// </summary>
        public void AddPlayerToTargetUnitZoomableInstanceList(List<ZoomableInstance> targetUnitZoomableInstanceList) {
            TargetUnitZoomableInstance targetUnitZoomableInstance = ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponentInChildren<TargetUnitZoomableInstance>();

            if (targetUnitZoomableInstanceList.Count > 0) {
                List<GameObject> activeCompanionList = currentCompanions.ActiveCompanions;
                // The count is read from ActiveCompanions, not from the argument, so the chosen
                // index fits only when the argument has one entry per active companion.
                if (currentCompanions.ActiveCompanions.Count == 2) {
                    targetUnitZoomableInstanceList.Insert(1, targetUnitZoomableInstance);
                }
                else if (activeCompanionList.First().GetComponent<CompanionInitializer>().PositioningIndex == 0) {
                    targetUnitZoomableInstanceList.Add(targetUnitZoomableInstance);
                }
                else {
                    targetUnitZoomableInstanceList.Insert(0, targetUnitZoomableInstance);
                }
            }
            else {
                targetUnitZoomableInstanceList.Add(targetUnitZoomableInstance);
            }
        }
        
        /// <summary>
        /// Returns one entry per active enemy, in stored order.
        /// </summary>
        public List<ZoomableInstance> GetTargetUnitZoomableInstanceEnemies() {
            List<GameObject> enemyGameObjectList = currentCorruptedAnimals.activeCorruptedAnimals;
            List<ZoomableInstance> targetUnitZoomableInstanceList = new List<ZoomableInstance>();

            for (int i = 0; i < enemyGameObjectList.Count; i++) {
                targetUnitZoomableInstanceList.Add(enemyGameObjectList[i].GetComponentInChildren<TargetUnitZoomableInstance>());
            }

            return targetUnitZoomableInstanceList;
        }

        /// <summary>
        /// Returns at once while battle input is off or the HUD map is open; after that, any branch
        /// that handles input returns so no second action fires in the same frame.
        /// </summary>
        public override void Execute(float d) {
            if (!ReferenceSingleton<InputManager>.Instance.IsBattleInputEnabled)
                return;
            
            if (inputManager.UpperHUDJoystickInput.MapOn)
                return;
            
            #region ExecuteSubMenu
            // While the dice preview or unit details are open, only the
            // confirm/cancel/inspect/play release is read, and it closes that view.
            if (inputManager.DicePreviewOn) {
				if (inputManager.GetConfirmCanceInspectOrPlayButtonUp()) {
                    inputManager.TurnOffDicePreview(tutorialDicePreview);
                }
            }
            else if (targetUnitDetailsOn) {
                if (inputManager.GetConfirmCanceInspectOrPlayButtonUp()) {
                    TurnOffTargetUnitDetailsOn();
                }
            }
            else {
                // Skipped in preview mode and in the rune tutorial; a handled panel or combo ends
                // the frame here.
                if (!tutorialDicePreview && !ReferenceSingleton<InputManager>.Instance.IsOnBattleTutorialTwoRuneTutorial && ShouldersButtonsInput()) {
                    return;
                }
                
                if (inputManager.GetInspectButtonUp()) {
                    DetailButtonPressed();
                    return;
                }
            
                // The enable flag is checked again after moving, so no moved-to event fires once
                // battle input has been turned off.
                if (inputManager.ZoomableInstanceInput(true)) {
                    if (!ReferenceSingleton<InputManager>.Instance.IsBattleInputEnabled)
                        return;
                    
                    ZoomableInstanceChanged();
                    return;
                }

                if (!tutorialDicePreview) {
                    if (inputManager.GetSelectButtonUp()) {
                        ZoomableInstance currentZoomableInstance = inputManager.CurrentZoomableInstance;
                        // A selected action runs its joystick selection handler; a button is
                        // clicked instead.
                        if (currentZoomableInstance is ActionInstance) {
                            (currentZoomableInstance as ActionInstance).JoystickActionSelected();
                        }
                        else if (currentZoomableInstance is MouseOverButtons) {
                            (currentZoomableInstance as MouseOverButtons).ClickButton();
                        }
                    }
                }
            }
            #endregion ExecuteSubMenu
        }

        /// <summary>
        /// True when shoulders used up the frame. Both open checks always run first and may set
        /// Down flags while reporting nothing. A panel opens only outside non-battle states, with a
        /// non-empty pool, after the current hover is cleared. Trace: hold left, press right,
        /// release right (latched), release left; the combo completes, flags reset, no panel opens.
        /// </summary>
        private bool ShouldersButtonsInput() {
            // Opening Draw/Discard
            if (GetOpenDrawPoolInput() && !ReferenceSingleton<GameStateManager>.Instance.CurrentGameStateIsNonBattleState() && drawPool.GetDicesAmount() > 0) {
                inputManager.CurrentZoomableInstance.OnMouseExit();
                OnTryOpenDrawPoolPanel.Raise();
                return true;
            }
                
            if (GetOpenDiscardInput() && !ReferenceSingleton<GameStateManager>.Instance.CurrentGameStateIsNonBattleState() && discardPool.GetDicesAmount() > 0) {
                inputManager.CurrentZoomableInstance.OnMouseExit();
                OnTryOpenDiscardPanel.Raise();
                return true;
            }
                
            // Check End Turn Input
            if (leftShoulderButtonDown && rightShoulderButtonDown) {
                if (!leftShoulderButtonUp) {
                    leftShoulderButtonUp = inputManager.GetLeftShoulderButtonUp();
                }
                
                if (!rightShoulderButtonUp) {
                    rightShoulderButtonUp = inputManager.GetRightShoulderButtonUp();
                }
                
                if (leftShoulderButtonUp && rightShoulderButtonUp) {
                    // The turn ends through the button's onClick listeners; when ending is
                    // unavailable the combo is still consumed and the flags reset.
                    if (chooseActionState.EndTurnAvailable) {
                        chooseActionState.EndTurnButtonZoomableInstanceReference.Value.GetComponent<Button>().onClick.Invoke();
                    }
                    leftShoulderButtonUp = false;
                    leftShoulderButtonDown = false;
                    
                    rightShoulderButtonUp = false;
                    rightShoulderButtonDown = false;
                    
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Left shoulder: with right held it only records the left press and reports false, forming
        /// the combo; otherwise a left release clears and reports true, and a left press is
        /// recorded.
        /// </summary>
        private bool GetOpenDrawPoolInput() {
            if (rightShoulderButtonDown) {
                if (!leftShoulderButtonDown) {
                    if (inputManager.GetLeftShoulderButtonDown()) {
                        leftShoulderButtonDown = true;
                    }
                }

                return false;
            }

            if (inputManager.GetLeftShoulderButtonUp()) {
                leftShoulderButtonDown = false;
                return true;
            }
                
            if (!leftShoulderButtonDown) {
                if (inputManager.GetLeftShoulderButtonDown()) {
                    leftShoulderButtonDown = true;
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// Right shoulder, same rules: held left means only record, a release clears and reports, a
        /// press records.
        /// </summary>
        private bool GetOpenDiscardInput() {
            if (leftShoulderButtonDown) {
                if (!rightShoulderButtonDown) {
                    if (inputManager.GetRightShoulderButtonDown()) {
                        rightShoulderButtonDown = true;
                    }
                }
                    
                return false;
            }

            if (inputManager.GetRightShoulderButtonUp()) {
                rightShoulderButtonDown = false;
                return true;
            }

            if (inputManager.GetRightShoulderButtonDown()) {
                rightShoulderButtonDown = true;
                return false;
            }

            return false;
        }
        
        /// <summary>
        /// Opens the dice preview for a die or details for a target unit; other selections ignore
        /// inspect.
        /// </summary>
        private void DetailButtonPressed() {
            ZoomableInstance currentZoomableInstance = inputManager.CurrentZoomableInstance;
            
            if (currentZoomableInstance is DiceInstance) {
                inputManager.TurnOnDicePreview();
            }
            else if (currentZoomableInstance is TargetUnitZoomableInstance) {
                TurnOnTargetUnitDetailsOn();
            }
        }

        /// <summary>
        /// Nothing happens for units without details; otherwise hover clears, the unit gets input,
        /// and Execute switches to its close branch.
        /// </summary>
        private void TurnOnTargetUnitDetailsOn() {
            ZoomableInstance currentZoomableInstance = inputManager.CurrentZoomableInstance;
            TargetUnitZoomableInstance targetUnitZoomableInstance = currentZoomableInstance as TargetUnitZoomableInstance;

            if (targetUnitZoomableInstance.UnitHasDetail) {
                OnToggleInspectModeBattleTargetUnit.Raise(true);
                currentZoomableInstance.OnMouseExit();
                targetUnitZoomableInstance.EnableInput();

                targetUnitDetailsOn = true;
            }
        }

        /// <summary>
        /// Reverses TurnOnTargetUnitDetailsOn and calls OnMouseOver so the still-selected unit
        /// shows hover again.
        /// </summary>
        private void TurnOffTargetUnitDetailsOn() {
            OnToggleInspectModeBattleTargetUnit.Raise(false);
            (inputManager.CurrentZoomableInstance as TargetUnitZoomableInstance).DisableInput();
            
            targetUnitDetailsOn = false;
            inputManager.CurrentZoomableInstance.OnMouseOver();
        }
        
        /// <summary>
        /// One event per matching selection type; unmatched types raise nothing.
        /// </summary>
        private void ZoomableInstanceChanged() {
            ZoomableInstance currentZoomableInstance = inputManager.CurrentZoomableInstance;
	        
            if (currentZoomableInstance is DiceInstance) {
                OnMovedToDiceInstance.Raise();
            }
            else if (currentZoomableInstance is RuneInstance) {
                OnMovedToRuneInstance.Raise();
            }
            else if (currentZoomableInstance is TargetUnitZoomableInstance) {
                OnMovedToTargetUnitZoomableInstance.Raise();
            }
            else if (currentZoomableInstance is MouseOverButtons) {
                OnMovedToMouseOverButtons.Raise();
            }
        }

        /// <summary>
        /// The input manager's previous indices are set before base teardown, except in preview
        /// mode.
        /// </summary>
        public override void OnEndState() {
            if (!tutorialDicePreview) {
                inputManager.SetPreviousHorizontalIndex();
                inputManager.SetPreviousVerticalIndex();
            }
            
            base.OnEndState();
        }
    }
}
