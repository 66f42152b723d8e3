/*
 * Represents one die in play as an ActionInstance. It holds the die, the index of the rolled face,
 * a DiceState, and the target cast space the die sits on, and it hands rolling, movement and
 * visuals to three components. A die is set up by Initialize, put into WaitingToBeRolled by
 * SetupDiceToRoll, and fixed to a face by UpdateRolledActionFace. Mouse drags and joystick
 * selections pass through DiceActionSelectedCheck, which moves the die to Dragged.
 * GoBackToOriginalPositionAnimation stores a pending callback that the return animations invoke
 * and then clear. DisposeAction discards player dice through an event and sends companion dice
 * back to their place.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GalreNia.Variables;
using GalreNia.Events;
using Febucci.UI.Effects;
using Febucci.UI;
using DG.Tweening;
using TMPro;
using FMODUnity;
using Astrea.GameStates;
using Astrea.GameStates.BattleStates;
using Astrea.GameStates.ExplorationStates;
using Astrea.BattleActions;
using GalreNia;
using Rewired;

namespace Astrea
{
    public class DiceInstance : ActionInstance
    {
        [Header("Components Dice Instance")]
        [SerializeField] private ListDiceInstanceEvent OnDiscardUsedDices = default;
        /// <summary>
        /// The battle action on this reference's action face is cast to ChooseDiceAction, and that
        /// action decides whether a die may be picked outside the choose-action state.
        /// </summary>
        [SerializeField] private ActionInstanceReference chooseDiceActionInstanceReference = default;
        [SerializeField] private DiceRolling diceRolling = default;
        [SerializeField] private DiceMovement diceMovement = default;
        [SerializeField] private DiceVisuals diceVisuals = default;
        [Header("Destroy Die VFX")]
        [SerializeField] private GameObject destroyDieVFXPrefab = default;
        [SerializeField] private EventReference destroyDiceSFX = default;
        [Header("Enemies and Companions")]
        [SerializeField] private float diceRotationX = default;
        [Header("Sea Requiem")]
        [SerializeField] private SeaRequiemAction seaRequiemAction = default;
        [Header("Runtime")]
        [SerializeField] private DiceState diceState = default;
        /// <summary>
        /// dice is the die currently shown and used, and UpdateDice or SetDice can replace it.
        /// originalDice changes only through SetOriginalDice.
        /// </summary>
        [SerializeField] private Dice dice = default, originalDice = default;
        /// <summary>
        /// Index into dice.GetDiceFaces(false); GetActionFace reads the active face through it.
        /// </summary>
        [SerializeField] private int rolledDiceFaceIndex = default;
        /// <summary>
        /// While true, mouse-over skips the action description panel and the visuals draw the face
        /// hidden.
        /// </summary>
        private bool hideDiceFace = false;
        public DiceTargetCastSpaceInstance diceTargetCastSpaceInstance = default;
        /// <summary>
        /// Callback saved by GoBackToOriginalPositionAnimation. Each return animation runs it once
        /// after it finishes and then sets it to null, so it cannot fire twice.
        /// </summary>
        private System.Action afterGoBackToOriginalPositionAction;
        public System.Action AfterDiscardAction;
        /// <summary>
        /// A Vector2, so assigning a transform position drops z. It is the return and draw target
        /// for companion and enemy dice.
        /// </summary>
        private Vector2 originalPosition = default;
        /// <summary>
        /// Set by SetupCurrentActionInstanceForRearmReroll and cleared by
        /// ConsumeIgnoreNextDisposeAction or Initialize.
        /// </summary>
        private bool ignoreNextDisposeAction = false;

        public ActionInstanceReference ChooseDiceActionInstanceReference => chooseDiceActionInstanceReference;
        public DiceRolling DiceRolling => diceRolling;
        public DiceMovement DiceMovement => diceMovement;
        public DiceVisuals DiceVisuals => diceVisuals;
        public DiceState DiceState => diceState;
        public Dice Dice => dice;
        public Dice OriginalDice => originalDice;
        public int RolledDiceFaceIndex => rolledDiceFaceIndex;
        public bool HideDiceFace => hideDiceFace;
        public DiceTargetCastSpaceInstance DiceTargetCastSpaceInstance => diceTargetCastSpaceInstance;

        /// <summary>
        /// Read-and-clear: the first call after the flag is set returns true, and every later call
        /// returns false until the flag is set again.
        /// </summary>
        public bool ConsumeIgnoreNextDisposeAction()
        {
            bool value = ignoreNextDisposeAction;
            ignoreNextDisposeAction = false;
            return value;
        }

        #region Setup

        /// <summary>
        /// Returns the whole object to the pool instead of destroying it.
        /// </summary>
        public void OnPlayerCompletelyCorruptedAnimation()
        {
            ReferenceSingleton<PoolHandler>.Instance.StoreObject(this.gameObject);
        }

        /// <summary>
        /// A die with a hidden face gets the panel-less hover. Otherwise the base hover runs only
        /// on the first frame of hovering, never during a drag, and only while the die is in the
        /// hand or on one of the two cast spaces.
        /// </summary>
        public override void OnMouseOver()
        {
            if (hideDiceFace)
            {
                OnMouseOverNoActionDescriptionPanel();
                return;
            }
            if (mouseOver == false && dragging == false)
            {
                if(diceState == DiceState.OnHand 
                    || diceState == DiceState.OnDiceTargetCastSpace 
                    || diceState == DiceState.OnBattleActionCastSpace)
                {
                    base.OnMouseOver();
                }
            }
        }

        /// <summary>
        /// cameraEnum is assigned before base.Awake, so it already holds DiceTossing when the base
        /// initialization runs.
        /// </summary>
        protected override void Awake()
        {
            cameraEnum = CameraEnum.DiceTossing;
            base.Awake();
        }

        #endregion

        #region Actions

        /// <summary>
        /// Resets all per-use state, so a pooled instance can be reused: no target cast space,
        /// action enabled, not dragging, discard allowed, no skipped dispose. It then gives the die
        /// and hide flag to the visuals. Discard is re-enabled after InitializeActionInstance, and
        /// SetDiceFaceIndex recomputes it once the die rolls.
        /// </summary>
        public void Initialize(Dice dice, ActionInstanceData actionInstanceData, GameObject actionOwner = null, DiceOwnerEnum diceOwnerEnum = DiceOwnerEnum.PLAYER, bool hideDiceFace = false)
        {
            this.dice = dice;
            this.actionOwner = actionOwner;
            this.diceOwnerEnum = diceOwnerEnum;
            this.hideDiceFace = hideDiceFace;
            ResetDiceTargetCastSpaceInstance();
            actionEnabled = true;
            dragging = false;
            InitializeActionInstance(actionInstanceData);
            this.disableDiscard = false;
            diceVisuals.Initialize(dice, hideDiceFace);
            ignoreNextDisposeAction = false;
        }

        /// <summary>
        /// Puts the die and all three components back into their pre-roll setup and ends any drag.
        /// </summary>
        public void SetupDiceToRoll()
        {
            SetDiceState(DiceState.WaitingToBeRolled);
            diceRolling.SetupDiceToRoll();
            diceVisuals.SetupDiceToRoll();
            diceMovement.SetupDiceToRoll();
            dragging = false;
        }

        /// <summary>
        /// A lighter re-roll setup: only the state and the rolling component are reset, and visuals
        /// and movement stay as they are.
        /// </summary>
        public void SetupDiceRollRepairAction()
        {
            SetDiceState(DiceState.WaitingToBeRolled);
            diceRolling.SetupDiceToRoll();
        }

        /// <summary>
        /// Gate shared by mouse drags (joystick false) and joystick selection (joystick true). It
        /// returns true only after the die has been switched to Dragged and set up to follow the
        /// cursor. Callers start the base drag or selection only on true.
        /// </summary>
        bool DiceActionSelectedCheck(bool joystick)
        {
            // In the choose-action state, a face that has no dice action logic for its modified
            // value can't be picked.
            if (actionFace.BattleAction.GetDiceActionLogic(actionFace.ModifiedActionValue) == null &&
                isOnChooseActionState == true)
            {
                Debug.Log("DICE INSTANCE: DiceActionLogic null && not ChooseDiceState && not ChoosePlayerDiceState");
                return false;
            }

            // Outside the choose-action state, the ChooseDiceAction condition decides, and it
            // plays the can't-use feedback when it rejects the die.
            if (isOnChooseActionState == false && ChooseDiceStateCheckCondition() == false)
            {
                return false;
            }

            if (isOnChooseActionState == true)
            {
                // The cast check gets true only for player dice, so companion and enemy dice are
                // checked with that flag off.
                if (ActionSelectedCheckConditionToBeCastedWithActionValue(diceOwnerEnum == DiceOwnerEnum.PLAYER) == false)
                {
                    return false;
                }
                else
                {
                    // On joystick, an action whose game state is the dice target cast state is
                    // selected directly. The method then returns false, so no drag starts.
                    if (joystick && 
                        actionFace.BattleAction.GetDiceActionLogic(actionFace.ModifiedActionValue).ActionGameState == ReferenceSingleton<GameStateManager>.Instance.DiceTargetCastState)
                    {
                        ActionSelected();
                        return false;
                    }
                }
            }

            (actionInstanceOutlineHandler as DiceInstanceOutlineHandler).SetTransitionOutlineLayer();

            // The state is set to Dragged before the hand layout is refreshed in
            // SetupDiceToStartFollowingMouse.
            SetDiceState(DiceState.Dragged);
            SetupDiceToStartFollowingMouse();

            actionInstanceOutlineHandler.StopShakeCoroutine();

            // Only outside the choose-action state is this die registered with the battle handler
            // as the current action.
            if (isOnChooseActionState == false)
            {
                ReferenceSingleton<BattleHandler>.Instance.SetCurrentActionInstance(this);
            }

            return true;
        }

        /// <summary>
        /// Starts the movement component's follow rotation and re-lays out the remaining dice in
        /// the hand.
        /// </summary>
        public void SetupDiceToStartFollowingMouse()
        {
            diceMovement.StartFollowingMouseRotationAnimation();
            ReferenceSingleton<PlayerDiceHandPositioningAnimationManager>.Instance.UpdateDiceInHandPosition();
        }

        /// <summary>
        /// Throws if the reference's action is not a ChooseDiceAction, because the cast result is
        /// used without a null check.
        /// </summary>
        public bool ChooseDiceStateCheckCondition()
        {
            ChooseDiceAction chooseDiceAction = chooseDiceActionInstanceReference.Value.ActionFace.BattleAction as ChooseDiceAction;
            if (chooseDiceAction.CheckCondition(this) == false)
            {
                PlayCantUseActionFeedback();
                return false;
            }

            return true;
        }

        #region Dice Targeted Cast Space

        /// <summary>
        /// Requires diceTargetCastSpaceInstance to be set: the space is told the die left, and then
        /// the link is cleared.
        /// </summary>
        public void DiceRemovedFromDiceTargetCastSpaceInstance()
        {
            Debug.Log("DICE INSTANCE: diceTargetCastSpaceInstance " + this.diceTargetCastSpaceInstance);
            this.diceTargetCastSpaceInstance.ActionRemoved(this);
            ResetDiceTargetCastSpaceInstance();
        }

        /// <summary>
        /// The base handling runs first; the die is then marked as on the battle action cast space,
        /// and the hand closes the gap.
        /// </summary>
        public override void ActionDroppedOnBattleActionCastSpace()
        {
            base.ActionDroppedOnBattleActionCastSpace();

            SetDiceState(DiceState.OnBattleActionCastSpace);
            ReferenceSingleton<PlayerDiceHandPositioningAnimationManager>.Instance.UpdateDiceInHandPosition();
        }

        /// <summary>
        /// Links the die to the space and ends the drag: the cursor comes back, and raycasts and
        /// the outline are switched on again.
        /// </summary>
        public void DicePlacedOnDiceTargetCastSpace(DiceTargetCastSpaceInstance diceTargetCastSpaceInstance)
        {
            this.diceTargetCastSpaceInstance = diceTargetCastSpaceInstance;
            Debug.Log("DICE INSTANCE PLACED: diceTargetCastSpaceInstance" + this.diceTargetCastSpaceInstance);
            SetDiceState(DiceState.OnDiceTargetCastSpace);
            dragging = false;
            ReferenceSingleton<CursorHandler>.Instance.ToggleCursor(true);
            actionFaceImage.raycastTarget = true;
            actionInstanceOutlineHandler.ToggleOutline(true, true);
            // Storing the trail waits one frame.
            InvokeAlternatives.InvokeAfterFrame(this, () => { StoreTrail(); });
        }

        /// <summary>
        /// The order matters. The original position is captured before the die leaves a target
        /// space, and the selection check runs after the die has been removed from it.
        /// </summary>
        public override bool StartFollowingMouse()
        {
            if (CanDrag(null) == false)
            {
                return false;
            }

            // Only a die picked up from the hand records its position. A die lifted from a target
            // space keeps the earlier hand position as the place to return to.
            if (diceTargetCastSpaceInstance == null)
                originalPosition = this.transform.position;

            if (diceTargetCastSpaceInstance != null)
                DiceRemovedFromDiceTargetCastSpaceInstance();

            if (DiceActionSelectedCheck(false) == false)
            {
                return false;
            }

            return base.StartFollowingMouse();
        }

        public override void StopFollowingMouse()
        {
            base.StopFollowingMouse();
            ReferenceSingleton<PlayerDiceHandPositioningAnimationManager>.Instance.UpdateDiceInHandPosition();
        }

        /// <summary>
        /// Same drag test as StartFollowingMouse, but against a given game state; the failure
        /// feedback plays only on request.
        /// </summary>
        public bool CheckPointAndClickDraggableStates(GameState gameStateToCheck, bool playCantUseActionFeedback = false)
        {
            if (CanDrag(gameStateToCheck) == false)
            {
                if (playCantUseActionFeedback)
                {
                    PlayCantUseActionFeedback();
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Turns off raycasts so the die ignores the pointer while it tweens. It moves to the input
        /// manager's adjusted position over the standard movement duration and is marked as on the
        /// target cast space at once, without waiting for the tween.
        /// </summary>
        public void ChooseDiceStateFirstDiceChosen(Vector3 diceTargetCastSpaceInstancePosition)
        {
            actionFaceImage.raycastTarget = false;
            Vector3 position = (ReferenceSingleton<InputManager>.Instance.GetDiceOnTargetCastSpacePositionAdjustment(diceTargetCastSpaceInstancePosition));

            diceMovement.StartFollowingMouseRotationAnimation();
            transform.DOMove(position, ReferenceSingleton<InputManager>.Instance.ActionInstanceMovementDuration);

            SetDiceState(DiceState.OnDiceTargetCastSpace);
        }

        #endregion

        /// <summary>
        /// Same gate as a mouse drag but with the joystick flag, so a target-cast action is
        /// selected instead of dragged.
        /// </summary>
        public override bool JoystickActionSelected()
        {
            if (CanDrag(null) == false)
            {
                return false;
            }

            if (DiceActionSelectedCheck(true) == false)
            {
                return false;
            }

            return base.JoystickActionSelected();
        }

        /// <summary>
        /// After the base cancel, the hand re-lays out to take the die back.
        /// </summary>
        public override void JoystickActionCanceled()
        {
            base.JoystickActionCanceled();
            ReferenceSingleton<PlayerDiceHandPositioningAnimationManager>.Instance.UpdateDiceInHandPosition();
        }

        /// <summary>
        /// The base runs first, then the callback is stored for the completion handlers. Player
        /// dice only get a returning state here, and a separate call plays their movement.
        /// Companion and enemy dice animate to originalPosition at once.
        /// </summary>
        public override void GoBackToOriginalPositionAnimation(bool returningToHandAfterDrag = false, System.Action afterGoBackToOriginalPositionAction = null)
        {
            base.GoBackToOriginalPositionAnimation(returningToHandAfterDrag, afterGoBackToOriginalPositionAction);

            this.afterGoBackToOriginalPositionAction = afterGoBackToOriginalPositionAction;

            if (DiceOwnerEnum == DiceOwnerEnum.PLAYER)
            {   
                if(returningToHandAfterDrag)
                {
                    SetDiceState(DiceState.ReturningToHandAfterDrag);
                }
                else
                {
                    SetDiceState(DiceState.ReturningToHandAfterTargetSpace);
                }
            }
            else
            {
                PlayGoBackToOriginalPositionAnimationCompanionsAndEnemies(diceRotationX, 0);
            }
        }

        /// <summary>
        /// When the tween completes, the handler waits three more frames before running the
        /// after-return logic with the stored callback and then clears it.
        /// </summary>
        private void PlayGoBackToOriginalPositionAnimationCompanionsAndEnemies(float rotationX, float rotationZ)
        {
            float duration = endDragAnimDuration;
            diceMovement.PlayGoBackToOriginalPositionAnimation(this.originalPosition, duration, endDragAnimCurve, rotationX, rotationZ, () =>
            {
                InvokeAlternatives.InvokeAfterMultipleFrames(this, 3, () =>
                {
                    AfterGoBackToOriginalPositionAnimation(afterGoBackToOriginalPositionAction);
                    afterGoBackToOriginalPositionAction = null;
                });
            });
        }

        /// <summary>
        /// Same completion path as the companion and enemy version, but the caller chooses the end
        /// position and rotation.
        /// </summary>
        public void PlayGoBackToHandFromDiceCastSpaceOrFromDragAnimation(Vector3 endPosition, float rotationX, float rotationZ)
        {
            float duration = endDragAnimDuration;
            diceMovement.PlayGoBackToOriginalPositionAnimation(endPosition, duration, endDragAnimCurve, rotationX, rotationZ, () =>
            {
                InvokeAlternatives.InvokeAfterMultipleFrames(this, 3, () =>
                {
                    AfterGoBackToOriginalPositionAnimation(afterGoBackToOriginalPositionAction);
                    afterGoBackToOriginalPositionAction = null;
                });
            });
        }

        /// <summary>
        /// Unlike the other two returns, this one skips AfterGoBackToOriginalPositionAnimation. It
        /// restores the outline and raycasts itself, runs the stored callback, and stores the
        /// trail.
        /// </summary>
        public void PlayGoBackToHandFromTargetSpaceAnimation(Vector3 endPosition, float rotationX, float rotationZ)
        {
            float duration = endDragAnimDuration;
            diceMovement.PlayGoBackToOriginalPositionAnimation(endPosition, duration, endDragAnimCurve, rotationX, rotationZ, () =>
            {
                InvokeAlternatives.InvokeAfterMultipleFrames(this, 3, () =>
                {
                    actionInstanceOutlineHandler.ToggleOutline(true, true);
                    actionFaceImage.raycastTarget = true;
                    afterGoBackToOriginalPositionAction?.Invoke();
                    afterGoBackToOriginalPositionAction = null;
                    StoreTrail();
                });
            });
        }


        /// <summary>
        /// Wraps the caller's callback so the face is refreshed after it runs.
        /// </summary>
        public void PlayAnimationAfterDiceDraw(Vector3 endPosition, float rotationX, float rotationZ, System.Action afterPositionedAction)
        {
            diceMovement.PlayAnimationAfterDiceDraw(endPosition, rotationX, rotationZ, GetAfterPositionedActionWithUpdateDiceFace(afterPositionedAction));
        }

        /// <summary>
        /// Draw animation for non-player dice, aimed at originalPosition with a Z rotation of 0.
        /// </summary>
        public void PlayAnimationAfterDiceDrawCompanionsAndEnemies(System.Action afterPositionedAction)
        {
            diceMovement.PlayAnimationAfterDiceDraw(originalPosition, diceRotationX, 0, GetAfterPositionedActionWithUpdateDiceFace(afterPositionedAction));
        }

        /// <summary>
        /// The caller's action runs first, and then UpdateDiceFace with the outline refresh; a null
        /// action is skipped.
        /// </summary>
        private System.Action GetAfterPositionedActionWithUpdateDiceFace(System.Action afterPositionedAction)
        {
            return () =>
            {
                afterPositionedAction?.Invoke();
                UpdateDiceFace();
            };
        }

        /// <summary>
        /// The outline comes back for player and companion dice. For enemy dice it comes back only
        /// when the game is not in the choose-action state. The base handling always runs last.
        /// </summary>
        public override void AfterGoBackToOriginalPositionAnimation(System.Action afterGoBackToOriginalPositionAction = null)
        {
            if(DiceOwnerEnum == DiceOwnerEnum.PLAYER)
            {
                actionInstanceOutlineHandler.ToggleOutline(true, true);
            }
            else if(DiceOwnerEnum == DiceOwnerEnum.COMPANION)
            {
                actionInstanceOutlineHandler.ToggleOutline(true, true);
            }
            else if(DiceOwnerEnum == DiceOwnerEnum.ENEMY)
            {
                if(ReferenceSingleton<GameStateManager>.Instance.IsOnChooseActionState == false)
                {
                    actionInstanceOutlineHandler.ToggleOutline(true, true);
                }
            }
            base.AfterGoBackToOriginalPositionAnimation(afterGoBackToOriginalPositionAction);
        }

        /// <summary>
        /// The base dispose always runs first. Enemy dice get no extra handling here.
        /// </summary>
        public override void DisposeAction()
        {
            base.DisposeAction();

            if (DiceOwnerEnum == DiceOwnerEnum.PLAYER)
            {
                // The event takes a list, so the single die is wrapped in one.
                List<DiceInstance> diceInstances = new List<DiceInstance>();
                diceInstances.Add(this);
                OnDiscardUsedDices.Raise(diceInstances);
            }
            else if(DiceOwnerEnum == DiceOwnerEnum.COMPANION)
            {
                // A companion die is disabled, greyed and un-outlined before it returns. Its
                // Discarding flag is cleared only when the return callback runs.
                ToggleActionEnabled(false);
                ToggleCompanionDice(false);
                actionInstanceOutlineHandler.ToggleOutline(false, true);

                GoBackToOriginalPositionAnimation(false, () =>
                {
                    this.Discarding = false;
                });

                if (dice.DiceHasAction(seaRequiemAction))
                {
                    seaRequiemAction.AddSeaRequiem(1);
                }
            }
        }

        /// <summary>
        /// Plays the destroy effect and sound at the die's position, removes it from the hand and
        /// pools it. It also resets cursor, drag and raycast state. The joystick selection indexes
        /// are reset only while a joystick is in use.
        /// </summary>
        public void DestroyDiceDisposeAction()
        {
            ReferenceSingleton<VFXHandler>.Instance.SpawnVFX(destroyDieVFXPrefab, transform.position, 4);
            ReferenceSingleton<SFXHandler>.Instance.PlaySFX(destroyDiceSFX);
            ReferenceSingleton<PlayerDiceHandHolder>.Instance.RemoveDiceFromHand(this);
            StoreDiceInstance();
            ReferenceSingleton<CursorHandler>.Instance.ToggleCursor(true);
            dragging = false;
            actionFaceImage.raycastTarget = true;

            if(ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
            {
                ReferenceSingleton<InputManager>.Instance.ResetPreviousIndexes();
            }
        }

        public void TryDiscardDiceFromTraySetTrailEmissionRate()
        {
            actionInstanceTrailHandler.TryDiscardDiceFromTraySetTrailEmissionRate();
        }

        /// <summary>
        /// Trail particles, trail and model are stored before the object itself is returned to the
        /// pool.
        /// </summary>
        public void StoreDiceInstance()
        {
            diceVisuals.StoreDiceTrailParticles();
            StoreTrail();

            DiceVisuals.StoreDiceModel();
            ReferenceSingleton<PoolHandler>.Instance.StoreObject(gameObject);
        }

        /// <summary>
        /// Makes the next dispose of this die skippable, and hides its trail, outline and drag
        /// state.
        /// </summary>
        public void SetupCurrentActionInstanceForRearmReroll()
        {
            ignoreNextDisposeAction = true;
            KillTrail();
            ToggleOutline(false);
            dragging = false;
        }

        /// <summary>
        /// Throws if rolledDiceFaceIndex is outside the face array.
        /// </summary>
        protected override ActionFace GetActionFace()
        {
            return dice.GetDiceFaces(false)[rolledDiceFaceIndex];
        }

        /// <summary>
        /// Finds the given face by reference. If it appears more than once, the last match wins,
        /// and if it is not found the index is 0. Example: faces [A, B, A] with A gives index 2,
        /// and a face not in the array gives 0.
        /// </summary>
        public void RotateToDiceFace(DiceFace diceFace, float diceRotationAnimationDuration, AnimationCurve diceRotationAnimationCurve)
        {
            int newRolledDiceFaceIndex = 0;
            for (int i = 0; i < dice.GetDiceFaces(false).Length; i++)
            {
                if (diceFace == dice.GetDiceFaces(false)[i])
                {
                    newRolledDiceFaceIndex = i;
                }
            }

            SetDiceFaceIndex(newRolledDiceFaceIndex);
            diceMovement.RotateToNewDiceFace(diceRotationAnimationDuration, diceRotationAnimationCurve);
        }

        /// <summary>
        /// Called when a roll lands, so the die leaves the rolling states.
        /// </summary>
        public void UpdateRolledActionFace(int rolledDiceFaceIndex)
        {
            SetDiceFaceIndex(rolledDiceFaceIndex);
            SetDiceState(DiceState.FinishedRolling);
        }

        /// <summary>
        /// Recomputes disableDiscard from the chosen face. It becomes true when the face is
        /// Timeless, when its battle action is Timeless, or when its second action is enabled and
        /// Timeless; otherwise it stays false. The index must be within the face array.
        /// </summary>
        public void SetDiceFaceIndex(int rolledDiceFaceIndex)
        {
            disableDiscard = false;
            this.rolledDiceFaceIndex = rolledDiceFaceIndex;

            if(dice.GetDiceFaces(false)[rolledDiceFaceIndex].Timeless)
            {
                disableDiscard = true;
                return;
            }

            if(dice.GetDiceFaces(false)[rolledDiceFaceIndex].BattleAction.Timeless)
            {
                disableDiscard = true;
                return;
            }

            if(dice.GetDiceFaces(false)[rolledDiceFaceIndex].EnableSecondAction && dice.GetDiceFaces(false)[rolledDiceFaceIndex].SecondBattleAction.Timeless)
            {
                disableDiscard = true;
                return;
            }
        }

        public void ResetDiceTargetCastSpaceInstance()
        {
            diceTargetCastSpaceInstance = null;
        }

        /// <summary>
        /// Unlike SetDice, this also passes the new die to the visuals.
        /// </summary>
        public void UpdateDice(Dice dice)
        {
            this.dice = dice;
            diceVisuals.UpdateDice(dice);
        }

        /// <summary>
        /// With updateOutline false, the outline, raycast and companion greying are left as they
        /// are, and only the face visuals and owner-specific outline rules run. Faces are drawn as
        /// Discovered.
        /// </summary>
        public void UpdateDiceFace(bool updateOutline = true)
        {
            if (updateOutline)
            {
                actionInstanceOutlineHandler.UpdateOutlineAndMustUse();
                actionFaceImage.raycastTarget = true;
            }
            diceVisuals.UpdateDiceFaces(hideDiceFace, CompendiumItemState.Discovered);

            // Enemy dice always end up without an outline.
            if (DiceOwnerEnum == DiceOwnerEnum.ENEMY)
            {
                actionInstanceOutlineHandler.ToggleOutline(false, false);
            }
            else if(DiceOwnerEnum == DiceOwnerEnum.COMPANION)
            {
                if (updateOutline)
                {
                    if (actionEnabled == false)
                    {
                        actionInstanceOutlineHandler.ToggleOutline(false, true);
                        ToggleCompanionDice(false);
                    }
                    else
                    {
                        actionInstanceOutlineHandler.ToggleOutline(true, true);
                        ToggleCompanionDice(true);
                    }
                }
            }
            else if(DiceOwnerEnum == DiceOwnerEnum.PLAYER)
            {
                // A player die that is still rolling keeps its outline off.
                if(diceState != DiceState.Rolling)
                {
                    actionInstanceOutlineHandler.ToggleOutline(true, true);   
                }
            }
        }

        /// <summary>
        /// The face is redrawn only when a die is assigned, so the flag can be set before
        /// Initialize without error.
        /// </summary>
        public void ToggleHideDiceFace(bool value)
        {
            hideDiceFace = value;
            if (dice != null)
            {
                UpdateDiceFace();
            }
        }

        /// <summary>
        /// Builds the panel title. For player dice it uses the modded name or the localized name,
        /// adds tier stars, and adds a localized custom suffix for modded dice. Other owners use
        /// the localized tier label, or "Debug Die" when the tier has no identifier. A magnetized
        /// player die gets one more suffix.
        /// </summary>
        public override void InitializeActionDescriptionPanel()
        {
            base.InitializeActionDescriptionPanel();

            string title = "";
            if (DiceOwnerEnum == DiceOwnerEnum.PLAYER)
            {
                if (dice.Mod)
                {
                    title = dice.GetModdedName();
                }
                else
                {
                    title = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(dice.GetNameID());
                }

                title = dice.DiceTier.GetDiceNameWithStars(title);

                if(dice.IsModdedDie())
                {
                    title = title + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedCustom();
                }
            }
            else
            {
                if(dice.DiceTier.DiceTierID == "")
                {
                    title = "Debug Die";
                }
                else
                {
                    title = dice.DiceTier.GetLocalizedDiceTierWithDie();
                }
            }

            if (dice is PlayerDice && (dice as PlayerDice).Magnetized == true)
            {
                title = title + " " + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("Magnetized");
            }


            // Only player dice pass true for the player flag; the owner enum is passed as well.
            actionDescriptionPanel.Initialize(actionFace, title, this.dice, DiceOwnerEnum == DiceOwnerEnum.PLAYER, false, true, DiceOwnerEnum);
        }

        /// <summary>
        /// Always uses the second outline argument as true.
        /// </summary>
        public void ToggleOutline(bool value)
        {
            actionInstanceOutlineHandler.ToggleOutline(value, true);
        }

        public void UpdateTransitionOutlineLayer()
        {
            (actionInstanceOutlineHandler as DiceInstanceOutlineHandler).UpdateTransitionOutlineLayer();
        }

        /// <summary>
        /// Only stores the flag; UpdateDiceFace reads it to grey companion dice.
        /// </summary>
        public void ToggleActionEnabled(bool value)
        {
            this.actionEnabled = value;
        }

        public void ToggleCompanionDice(bool value)
        {
            diceVisuals.ToggleCompanionDice(value);
        }

        public void SetDiceState(DiceState diceState)
        {
            this.diceState = diceState;
        }

        /// <summary>
        /// Moves the die, makes that spot the return target, and updates the movement component's
        /// draw X.
        /// </summary>
        public void SetNewPosition(Vector3 position)
        {
            transform.position = position;
            SetOriginalPositionAsCurrentPosition();
            diceMovement.SetDrawTurnPositionX(position);
        }

        /// <summary>
        /// Sets the return target without moving the die, and updates the draw X the same way.
        /// </summary>
        public void SetOriginalPosition(Vector3 position)
        {
            originalPosition = position;
            diceMovement.SetDrawTurnPositionX(position);
        }

        public void SetOriginalPositionAsCurrentPosition()
        {
            originalPosition = this.transform.position;
        }

        /// <summary>
        /// Keeps the stored Y and takes only the current X.
        /// </summary>
        public void SetOriginalPositionAsCurrentPositionX()
        {
            originalPosition = new Vector2(this.transform.position.x, originalPosition.y);
        }

        public void SetOriginalDice(Dice originalDice)
        {
            this.originalDice = originalDice;
        }

        /// <summary>
        /// Unlike UpdateDice, the visuals are not refreshed.
        /// </summary>
        public void SetDice(Dice dice)
        {
            this.dice = dice;
        }

        /// <summary>
        /// Player dice take modifiers from the hand holder. Companion and enemy dice take them from
        /// the owner's UnitsDiceActivation. Any other owner passes an empty list.
        /// </summary>
        public void UpdateActionValueModifier()
        {
            List< ActionValueModifier > actionValueModifiers = new();
            if(DiceOwnerEnum == DiceOwnerEnum.PLAYER)
            {
                actionValueModifiers = ReferenceSingleton<PlayerDiceHandHolder>.Instance.ActionValueModifiers;
            }
            else if(DiceOwnerEnum == DiceOwnerEnum.COMPANION || DiceOwnerEnum == DiceOwnerEnum.ENEMY)
            {
                actionValueModifiers = actionOwner.GetComponent<UnitsDiceActivation>().ActionValueModifiers;
            }
            
            actionFace.ToggleActionValueModifier(actionValueModifiers);
        }

        #endregion
    }
}
