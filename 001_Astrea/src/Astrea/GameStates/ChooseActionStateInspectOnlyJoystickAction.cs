/*
 * Drives gamepad navigation and inspection in the action-choosing battle state, but selecting an
 * action does nothing. OnStartState builds the navigation rows, moves to the first entry and
 * announces it. Execute then runs each frame. It sends input to the dice preview or the
 * unit-detail view when one is open; otherwise it checks shoulders, inspect, cancel, navigation
 * and select in that order. The shoulder and detail flags live on this asset between frames. The
 * draw-pool, discard and two-shoulder checks share them as one small state machine.
 */
using System.Collections.Generic;
using Astrea.BattleActions;
using GalreNia.Events;
using GalreNia.Variables;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea.GameStates {
    [CreateAssetMenu(fileName = "ChooseActionStateInspectOnlyJoystickAction", menuName = "Data/Battle/Actions/ChooseActionStateInspectOnlyJoystick Action")]
    public class ChooseActionStateInspectOnlyJoystickAction : Action {
        [Header("Assets")]
        [SerializeField] private GameObjectReference runesPanelGameObjectReference;
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;
        [SerializeField] private CurrentCompanions currentCompanions;
        
        [Header("Events")]
        [SerializeField] private VoidEvent OnTryOpenDrawPoolPanel;
        [SerializeField] private VoidEvent OnTryOpenDiscardPanel;
        [SerializeField] private VoidEvent OnMovedToDiceInstance;
        [SerializeField] private VoidEvent OnMovedToRuneInstance;
        [SerializeField] private VoidEvent OnMovedToTargetUnitZoomableInstance;
        [SerializeField] private BoolEvent OnToggleInspectModeBattleTargetUnit;
        [SerializeField] private VoidEvent OnMovedToMouseOverButtons;

        /// <summary>
        /// When set, only dice rows are built, navigation starts at horizontal index 0, shoulder
        /// and select input are skipped, and OnEndState leaves the input manager's previous indices
        /// alone.
        /// </summary>
        [Header("Tutorial Dice Preview")]
        [SerializeField] private bool tutorialDicePreview;
        
        [Header("Components")]
        [SerializeField] private PlayerDiceInventoryData drawPool;
        [SerializeField] private PlayerDiceInventoryData discardPool;

        /// <summary>
        /// True while a unit's detail view is open; Execute then only listens for the close input,
        /// so the selection cannot move and the cast in TurnOffTargetUnitDetailsOn keeps finding a
        /// TargetUnitZoomableInstance.
        /// </summary>
        [System.NonSerialized, ShowNonSerializedField]
        private bool targetUnitDetailsOn;

        /// <summary>
        /// The Up flags latch each shoulder's release during the two-shoulder combo, because the
        /// two buttons can be released on different frames.
        /// </summary>
        [System.NonSerialized, ShowNonSerializedField]
        private bool leftShoulderButtonUp;

        [System.NonSerialized, ShowNonSerializedField]
        private bool rightShoulderButtonUp;

        /// <summary>
        /// The Down flags mark a held shoulder; GetOpenDrawPoolInput and GetOpenDiscardInput set
        /// and clear them, and ShouldersButtonsInput clears both when the combo completes.
        /// </summary>
        [System.NonSerialized, ShowNonSerializedField]
        private bool leftShoulderButtonDown;

        [System.NonSerialized, ShowNonSerializedField]
        private bool rightShoulderButtonDown;

        /// <summary>
        /// Lists must be filled before GoToFirstZoomableInstance can pick an entry, and the
        /// moved-to event is raised by hand because no navigation input produced this first
        /// selection.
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
        /// Rows are added top to bottom in call order; the preview tutorial gets only player dice
        /// and companion/enemy dice, while the full layout adds runes (not in tutorial one), target
        /// units, and the upper HUD (not in tutorials one or two).
        /// </summary>
        private void JoystickPopulateNavigationLists() {
            if (tutorialDicePreview) {
                inputManager.AddPlayerDiceInstanceToVerticalList(false, true, false);
                inputManager.AddCompanionAndEnemyDiceToVerticalList(false, false);
            }
            else {
                inputManager.AddPlayerDiceInstanceToVerticalList(false, false, true);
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
        /// Builds one row from the rune panel read back to front, skipping null or inactive runes,
        /// then adds the dice bag and discard buttons to the same row; runes [A, B inactive, C]
        /// give [C, A] before the buttons.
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
            
            inputManager.AddDiceBagDiscardButtons(verticalList);
            inputManager.AddToVerticalList(verticalList);
        }

        /// <summary>
        /// Builds one row of units: companions, then the player placed among them, then enemies;
        /// two companions and two enemies give [companion 1, player, companion 2, enemy 1, enemy
        /// 2].
        /// </summary>
        private void AddTargetUnitZoomableInstanceToVerticalList() {
            List<ZoomableInstance> targetUnitZoomableInstanceList = new List<ZoomableInstance>();
            
            targetUnitZoomableInstanceList.AddRange(GetTargetUnitZoomableInstanceCompanion());
            AddPlayerToTargetUnitZoomableInstanceList(targetUnitZoomableInstanceList);
            targetUnitZoomableInstanceList.AddRange(GetTargetUnitZoomableInstanceEnemies());

            inputManager.AddToVerticalList(targetUnitZoomableInstanceList);
        }
        
        /// <summary>
        /// One entry per active companion, in list order, taken from the companion object or its
        /// children.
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
        /// Inserts the player relative to companions already in the list: with none the player is
        /// alone, with two the player goes to index 1, and with one the player goes after it if its
        /// PositioningIndex is 0, otherwise before it.
        /// </summary>
        public void AddPlayerToTargetUnitZoomableInstanceList(List<ZoomableInstance> targetUnitZoomableInstanceList) {
            TargetUnitZoomableInstance targetUnitZoomableInstance = ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponentInChildren<TargetUnitZoomableInstance>();

            if (targetUnitZoomableInstanceList.Count > 0) {
                List<GameObject> activeCompanionList = currentCompanions.ActiveCompanions;
                // This reads ActiveCompanions rather than the argument, so the index choices match
                // only when the argument holds one entry per active companion, as
                // GetTargetUnitZoomableInstanceCompanion produces.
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
        /// One entry per active enemy, in the stored order, found on the enemy object or its
        /// children.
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
        /// Nothing runs while battle input is disabled or the HUD map is open; after that, each
        /// handled input returns so later checks in the same frame do not also fire.
        /// </summary>
        public override void Execute(float d) {
            if (!ReferenceSingleton<InputManager>.Instance.IsBattleInputEnabled)
                return;
            
            if (inputManager.UpperHUDJoystickInput.MapOn)
                return;
            
            #region ExecuteSubMenu
            // An open dice preview or unit detail view takes all input, and only the
            // confirm/cancel/inspect/play release closes it.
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
                // Shoulder input is skipped in preview mode and in the rune tutorial; when it
                // opens a panel or completes the combo, the rest of the frame is skipped.
                if (!tutorialDicePreview && !ReferenceSingleton<InputManager>.Instance.IsOnBattleTutorialTwoRuneTutorial && ShouldersButtonsInput()) {
                    return;
                }
                
                if (inputManager.GetInspectButtonUp()) {
                    DetailButtonPressed();
                    return;
                }
            
                // Cancel does not return, so navigation and select are still checked on the same
                // frame.
                if (inputManager.GetCancelButtonUp()) {
                    inputManager.OnUnhideAction?.Invoke();
                }
            
                // Rechecked after the move so no moved-to event is raised if battle input was
                // disabled by then.
                if (inputManager.ZoomableInstanceInput(true)) {
                    if (!ReferenceSingleton<InputManager>.Instance.IsBattleInputEnabled)
                        return;
                    
                    ZoomableInstanceChanged();
                    return;
                }

                if (!tutorialDicePreview) {
                    if (inputManager.GetSelectButtonUp()) {
                        ZoomableInstance currentZoomableInstance = inputManager.CurrentZoomableInstance;
                        // Selecting an action returns without playing it, so this state allows
                        // browsing and inspecting only; buttons are still clicked.
                        if (currentZoomableInstance is ActionInstance) {
                            return;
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
        /// Returns true when shoulder input used up this frame. Both open checks run first and
        /// update the Down flags even when they report nothing. A panel opens only outside
        /// non-battle states and only when its pool holds a die, after OnMouseExit clears the
        /// current hover. Trace: press right, press left, release left (latched), release right;
        /// all four flags reset, true is returned, and neither panel opened.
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
        /// Reports a single left-shoulder press and release. While right is held it only records a
        /// left press and returns false, which turns the input into the combo; otherwise a left
        /// release clears the flag and returns true, and a left press sets it.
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
        /// Same logic for the right shoulder: with left held it only records a right press,
        /// otherwise a right release clears and reports, and a right press is recorded.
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
        /// A die opens the dice preview and a target unit opens its details; any other selection
        /// ignores the press.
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
        /// Units without details are skipped; otherwise hover is cleared, the unit takes its own
        /// input, and the flag sends later frames to Execute's close branch.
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
        /// Undoes TurnOnTargetUnitDetailsOn, then calls OnMouseOver on the unit that is still
        /// selected to bring back its hover state.
        /// </summary>
        private void TurnOffTargetUnitDetailsOn() {
            OnToggleInspectModeBattleTargetUnit.Raise(false);
            (inputManager.CurrentZoomableInstance as TargetUnitZoomableInstance).DisableInput();
            
            targetUnitDetailsOn = false;
            inputManager.CurrentZoomableInstance.OnMouseOver();
        }
        
        /// <summary>
        /// Raises exactly one moved-to event matching the selection's type; a selection of any
        /// other type raises none.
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
        /// Base teardown runs last, after the input manager's previous indices are set.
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
