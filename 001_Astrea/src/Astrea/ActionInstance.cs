/*
 * Base behaviour for a draggable die or rune in the battle UI, driving its pick-up, cancel, drop
 * and discard. Subclasses supply the face by overriding GetActionFace. A drag starts in
 * StartFollowingMouse, which checks the cast condition, hides the cursor, makes the face image
 * ignore raycasts and calls ActionSelected to register this instance with the BattleHandler. A
 * cancel plays a drop sound and runs GoBackToOriginalPositionAnimation, and
 * AfterGoBackToOriginalPositionAnimation then picks the next game state and clears the current
 * action instance. DisposeAction sets Discarding, which blocks further drags.
 */
using System.Collections.Generic;
using Astrea.BattleActions;
using Astrea.GameStates;
using GalreNia.Variables;
using FMODUnity;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Astrea
{
    public class ActionInstance : ZoomableInstance
    {
        protected const float endDragAnimDuration = 0.2f;

        [Header("Components")]
        [SerializeField]
        protected Image actionFaceImage;
        [SerializeField]
        protected ActionInstanceTrailHandler actionInstanceTrailHandler;
        [SerializeField]
        protected ActionInstanceOutlineHandler actionInstanceOutlineHandler;

        [Header("Drag and Drop")]
        [SerializeField]
        protected AnimationCurve endDragAnimCurve;

        [Header("Tooltip")]
        [SerializeField]
        private GameObjectReference actionDescriptionActionOwnerReference;

        [Header("Parallax")]
        [SerializeField]
        protected FloatReference parallaxMovementAmountFloatReference;

        [Header("SFX")]
        [SerializeField]
        private EventReference uiDeckVirtuePickSFX;
        [SerializeField]
        private EventReference uiDiceVirtueDropSFX;
        [SerializeField]
        private EventReference cantUseActionSFX;


        /// <summary>
        /// Both properties call GetActionFace on every access, so they follow whatever face the
        /// subclass currently reports.
        /// </summary>
        protected ActionFace actionFace => GetActionFace();

        public ActionFace ActionFace => GetActionFace();

        public DiceOwnerEnum DiceOwnerEnum => diceOwnerEnum;

        public GameObject ActionOwner => actionOwner;

        public bool ActionEnabled => actionEnabled;

        public Vector3 OriginalCastPosition => originalCastPosition;
        public bool DisableDiscard => disableDiscard;
        public bool Dragging => dragging;

        protected GameStateManager gameStateManager => ReferenceSingleton<GameStateManager>.Instance;

        protected bool isOnChooseActionState => gameStateManager.IsOnChooseActionState;

        protected DiceOwnerEnum diceOwnerEnum;
        protected GameObject actionOwner;
        protected bool actionEnabled;
        private Vector3 originalCastPosition;
        private GameState currentState => gameStateManager.CurrentState;
        [ShowNonSerializedField]
        protected bool disableDiscard;
        protected bool dragging;
        /// <summary>
        /// Set by DisposeAction and cleared by InitializeActionInstance. While it is set, CanDrag
        /// returns false and StopFollowingMouse does nothing.
        /// </summary>
        public bool Discarding = false;

        /// <summary>
        /// The states in which CanDrag allows a drag; InitializeActionInstance replaces this list
        /// as a whole.
        /// </summary>
        protected List<GameState> pointAndClickDraggableStates = new List<GameState>();
        private void OnDisable()
        {
            // Hides the tooltip so it does not stay up once the object is disabled.
            OnMouseExitOnlyTooltip();
        }

        public void InitializeActionInstance(ActionInstanceData actionInstanceData)
        {
            // Clears a discard left from an earlier DisposeAction, so the instance can be dragged
            // again.
            Discarding = false;
            pointAndClickDraggableStates = actionInstanceData.PointAndClickDraggableStates;

            // The description panel position is only overridden when the data enables it.
            if (actionInstanceData.EnablePanelPosition)
            {
                actionDescriptionPanelPosition.localPosition = actionInstanceData.ActionDescriptionPanelPosition;
            }
        }

        public override void InitializeActionDescriptionPanel()
        {
            // Publishes the owner for the description panel; the BattleHandler is told about this
            // instance only in a battle scene.
            actionDescriptionActionOwnerReference.Set(actionOwner);

            if (GameScenesUtils.IsBattleScene())
            {
                ReferenceSingleton<BattleHandler>.Instance.SetActionDescriptionActionInstance(this);
            }
        }

        public void DiceDragInputComputed()
        {
            dragging = true;
            // Stays off while dragging, so the image does not catch pointer raycasts meant for
            // whatever lies beneath it.
            actionFaceImage.raycastTarget = false;

            ResetScale();

            if (this is DiceInstance)
            {
                (this as DiceInstance).SetupDiceToStartFollowingMouse();
            }
        }

        /// <summary>
        /// All three condition checks must pass, and the first failure plays the can't-use feedback
        /// and returns false. The value checks use ModifiedActionValue, so modifiers count: a base
        /// of 3 with +2 is checked as 5.
        /// </summary>
        protected bool ActionSelectedCheckConditionToBeCastedWithActionValue(bool playerHand = false)
        {
            if (!actionFace.BattleAction.CheckConditionToBeCasted(playerHand, diceOwnerEnum) ||
                !actionFace.BattleAction.CheckConditionToBeCasted(actionFace.ModifiedActionValue) ||
                !actionFace.BattleAction.CheckConditionToBeCasted(actionFace.ModifiedActionValue, playerHand, diceOwnerEnum))
            {
                PlayCantUseActionFeedback();
                return false;
            }

            return true;
        }


        protected void ActionSelected()
        {
            actionInstanceOutlineHandler.StopShakeCoroutine();

            ReferenceSingleton<SFXHandler>.Instance.PlaySFX(uiDeckVirtuePickSFX);

            ResetScale();

            SpawnTrail();

            // Only in the choose-action state does the instance become the current action and tell
            // the action's logic, using the modified value, that it was grabbed.
            if (isOnChooseActionState)
            {
                ReferenceSingleton<BattleHandler>.Instance.SetCurrentActionInstance(this);
                actionFace.BattleAction.GetDiceActionLogic(actionFace.ModifiedActionValue).ActionGrabbed();
            }
        }

        public void PlayCantUseActionFeedback()
        {
            ReferenceSingleton<SFXHandler>.Instance.PlaySFX(cantUseActionSFX);

            actionInstanceOutlineHandler.Shake();
        }

        private void ActionCanceled()
        {
            // The state is kept in the three dice-choosing states; otherwise it switches to
            // NoInteractionState while the item returns.
            if (currentState != gameStateManager.ChooseDiceState && currentState != gameStateManager.ChooseEnemyDiceState
                && currentState != gameStateManager.ChoosePlayerDiceState)
            {
                gameStateManager.SetState(gameStateManager.NoInteractionState);
            }

            ReferenceSingleton<SFXHandler>.Instance.PlaySFX(uiDiceVirtueDropSFX);

            GoBackToOriginalPositionAnimation(true);
        }

        public virtual bool StartFollowingMouse()
        {
            // Outside the choose-action state no condition is checked here, so a drag can start in
            // other states.
            if (isOnChooseActionState && !actionFace.BattleAction.CheckConditionToBeCasted(actionFace.ModifiedActionValue))
            {
                PlayCantUseActionFeedback();
                return false;
            }

            ReferenceSingleton<CursorHandler>.Instance.ToggleCursor(false);
            actionFaceImage.raycastTarget = false;
            dragging = true;

            // The position is read one frame later, so OriginalCastPosition holds the position at
            // that point; until then it keeps its previous value.
            InvokeAlternatives.InvokeAfterFrame(this, () =>
            {
                originalCastPosition = transform.position;
            });

            ActionSelected();

            return true;
        }

        /// <summary>
        /// With no state passed, the current state is checked. A drag needs that state to be in
        /// pointAndClickDraggableStates, the action to be enabled and no discard to be in progress.
        /// </summary>
        public bool CanDrag(GameState gameState = default)
        {
            if (gameState == default)
            {
                gameState = currentState;
            }

            if (!pointAndClickDraggableStates.Contains(gameState) || !actionEnabled || Discarding)
            {
                return false;
            }

            else
            {
                return true;
            }
        }
        public virtual void StopFollowingMouse()
        {
            // An inactive or discarding instance is left as it is, with no cursor, state or
            // animation change.
            if (!gameObject.activeInHierarchy || Discarding)
            {
                return;
            }

            ReferenceSingleton<CursorHandler>.Instance.ToggleCursor(true);
            dragging = false;
            ActionCanceled();
        }

        public virtual void ActionDroppedOnBattleActionCastSpace()
        {
            dragging = false;
            ReferenceSingleton<CursorHandler>.Instance.ToggleCursor(true);
            actionFaceImage.raycastTarget = true;

            // Only runes move their trail particles to layer 0.
            if (this is RuneInstance)
            {
                actionInstanceTrailHandler.SetParticlesLayer(0);
            }

            actionInstanceOutlineHandler.ToggleOutline(false);
        }

        /// <summary>
        /// Always reports success. Unlike StartFollowingMouse, it checks no cast condition and does
        /// not hide the cursor or change raycasts.
        /// </summary>
        public virtual bool JoystickActionSelected()
        {
            ActionSelected();
            OnMouseExit();
            return true;
        }

        public virtual void JoystickActionCanceled()
        {
            ActionCanceled();
        }

        public virtual void GoBackToOriginalPositionAnimation(bool returningToHandAfterDrag = false, System.Action afterGoBackToOriginalPositionAction = null)
        {
            // The base only stops the trail's glow and emission, spawning a trail first if none
            // exists; dice and other instances pass different layer indexes.
            actionInstanceTrailHandler.OnGoBackToOriginalPositionAnimation(this is DiceInstance ? 6 : 10);
        }

        public virtual void AfterGoBackToOriginalPositionAnimation(System.Action afterGoBackToOriginalPositionAction = null)
        {
            // Returns to the choose-action state unless the current state is one of those listed.
            // A companion die in a NoEnterChooseActionStates state neither enters that state nor,
            // below, clears the current action instance.
            if (currentState != gameStateManager.ChooseDiceState && 
                currentState != gameStateManager.ChoosePlayerDiceState &&
                currentState != gameStateManager.ChooseEnemyDiceState &&
                currentState != gameStateManager.ActionsQueueState && 
                currentState != gameStateManager.ChooseActionState &&
                currentState != gameStateManager.ChooseDiceOnPoolState &&
                currentState != gameStateManager.DeathState &&
                currentState != gameStateManager.PrecisionActionState &&
                currentState != gameStateManager.EndPlayerTurnState &&
                currentState != gameStateManager.CorruptPlayerState)
            {
                bool canEnterChooseActionState = true;

                if (this is DiceInstance && DiceOwnerEnum == DiceOwnerEnum.COMPANION && ReferenceSingleton<GameStateManager>.Instance.NoEnterChooseActionStates.Contains(currentState))
                {
                    canEnterChooseActionState = false;
                }

                if (canEnterChooseActionState)
                {
                    gameStateManager.SetChooseActionState();
                }
            }

            bool canCleanActionInstance = true;

            if (this is DiceInstance && DiceOwnerEnum == DiceOwnerEnum.COMPANION && ReferenceSingleton<GameStateManager>.Instance.NoEnterChooseActionStates.Contains(currentState))
            {
                canCleanActionInstance = false;
            }

            if (canCleanActionInstance)
            {
                ReferenceSingleton<BattleHandler>.Instance.SetCurrentActionInstance(null);
            }

            // Raycasts come back on only once the return has finished.
            actionFaceImage.raycastTarget = true;

            // The callback runs before the trail is stored.
            if (afterGoBackToOriginalPositionAction != null)
            {
                afterGoBackToOriginalPositionAction();
            }

            StoreTrail();
        }

        public virtual void DisposeAction()
        {
            // Set first, so StopFollowingMouse and CanDrag ignore this instance from here on.
            Discarding = true;

            ReferenceSingleton<CursorHandler>.Instance.ToggleCursor(true);
            dragging = false;

            actionFaceImage.raycastTarget = true;

            actionInstanceTrailHandler.OnDisposeAction();

            actionInstanceOutlineHandler.ToggleOutline(false);

            // Joystick selection indexes are reset only while a joystick is in use.
            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
            {
                ReferenceSingleton<InputManager>.Instance.ResetPreviousIndexes();
            }
        }

        public void StoreTrail()
        {
            actionInstanceTrailHandler.StoreTrail();
        }

        private void SpawnTrail()
        {
            actionInstanceTrailHandler.SpawnTrail(this is DiceInstance ? 6 : 10);
        }

        public void KillTrail()
        {
            actionInstanceTrailHandler.KillTrail();
        }

        /// <summary>
        /// Returns null here; a subclass override has to supply the face before any face-based
        /// method is used.
        /// </summary>
        protected virtual ActionFace GetActionFace()
        {
            return null;
        }

        public void SetDragging(bool value)
        {
            dragging = value;
        }

        public void SetDisableDiscard(bool value)
        {
            disableDiscard = value;
        }

        /// <summary>
        /// Reports the same flag as Dragging.
        /// </summary>
        public bool IsFollowingMouse()
        {
            return dragging;
        }
    }
}
