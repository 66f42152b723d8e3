/*
 * Drives one virtue slot in the runes panel. It shows the rune's face and slides between a lowered
 * disabled position and a raised enabled one. While selected, it is reparented to a drag canvas
 * and follows the mouse. Initialize sets up the face and records both slide positions three frames
 * later; OnToggleActionButton animates between them and marks the action enabled only when a slide
 * ends. Selection stores the sibling index that the return animation and DisposeAction use to put
 * the rune back under holder. DisposeAction also moves the rune's index from the active and
 * refreshed lists to the used list.
 */
using Febucci.UI;
using GalreNia;
using GalreNia.Variables;
using NaughtyAttributes;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Astrea.BattleActions
{

    public class RuneInstance : ActionInstance
    {
        [Header("Assets")]
        [SerializeField] private ActionInstanceData actionInstanceData = null;
        [Header("Activating Animation"), SerializeField]
        private float moveAmount = 0;
        /// <summary>
        /// Lift used instead of moveAmount for a no-condition rune; RunesPanelInitializer passes
        /// that flag for slot 0.
        /// </summary>
        [SerializeField] private float noConditionRuneMoveAmount = 35;
        [SerializeField] private float moveDuration = 0;
        [SerializeField] private AnimationCurve moveCurve = null;
        [Header("Rune Instance Components")]
        [SerializeField] private RectTransform rect = null;
        [SerializeField] private ActionFaceInstance2D actionFaceInstance2D = null;
        [SerializeField] private PlayerCurrentRunes playerCurrentRunes = null;
        [SerializeField] private GameObjectReference playerGameObjectReference = null;
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals = null;
        [SerializeField] protected CanvasReference dragCanvasReference;
        [SerializeField] private CameraReference mainCameraReference = null;
        [SerializeField] private CameraReference dicePreviewCameraReference = null;
        [SerializeField] private GameObject virtueEnableVFXPrefab = null;
        [Header("Action Description Panel Positioning")]
        [SerializeField] private bool positionOverride = false;
        [ShowIf("positionOverride")]
        [SerializeField] private TransformPositionOverride[] transformPositionOverrides = null;
        [Header("Run Stats")]
        [SerializeField] private bool disableActionDescriptionPanelDescription = false;

        protected Rune rune = null;
        /// <summary>
        /// Local positions relative to holder; they stay Vector3.zero until Initialize's delayed
        /// step first sets them.
        /// </summary>
        private Vector3 disabledPosition;
        private Vector3 enabledPosition;
        private Coroutine movementCoroutine = null;
        private bool isInitialized = false;
        private RunesPanel runesPanel = null;
        private UnityEngine.Transform holder;
        /// <summary>
        /// Child index under holder, captured when a drag or joystick selection starts and restored
        /// on return or disposal.
        /// </summary>
        private int siblingIndex = 0;
        /// <summary>
        /// Reused out buffer for the screen-to-canvas conversion.
        /// </summary>
        private Vector2 pos;
        private Coroutine dragOutCoroutine = null;
        /// <summary>
        /// Pooled glow shown after an enabling slide. It is null whenever none is active, so
        /// neither the timed release nor a drag start stores it twice.
        /// </summary>
        private GameObject runeInstanceEnabledVFX;

        public ActionFaceInstance2D ActionFaceInstance2D { get => actionFaceInstance2D; }
        public Rune Rune { get => rune; }

        private void Update()
        {
            if (dragging)
                transform.position = GetRuneInstanceConvertedPosition();
        }

        /// <summary>
        /// Maps the mouse's screen position into the drag canvas's local space through that
        /// canvas's world camera, then back to world space. This keeps the rune under the cursor
        /// whichever camera ToggleOnDragCanvasLayerAndCamera has assigned.
        /// </summary>
        private Vector3 GetRuneInstanceConvertedPosition()
        {
            RectTransformUtility.ScreenPointToLocalPointInRectangle(
            dragCanvasReference.Value.transform as RectTransform,
            Input.mousePosition, dragCanvasReference.Value.worldCamera,
            out pos);

            return dragCanvasReference.Value.transform.TransformPoint(pos);
        }

        protected override void Awake()
        {
            base.Awake();
            InitializeActionInstance(actionInstanceData);
            disableDiscard = false;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // holder is the parent as seen one frame after enabling; returns and disposal reparent
            // to it.
            InvokeAlternatives.InvokeAfterFrame(this, () =>
            {
                holder = transform.parent;
            });
        }


        public virtual void Initialize(Rune rune, RunesPanel runesPanel, bool noConditionRune = false)
        {
            // A fresh rune starts disabled with a 0.7 grey face until OnToggleActionButton raises
            // it.
            actionEnabled = false;
            this.runesPanel = runesPanel;
            actionFaceInstance2D.Initialize(rune.BattleAction, rune.ValueText(rune.ModifiedActionValue), rune.ActionValueModifier > 0, CompendiumItemState.Discovered);
            actionFaceInstance2D.ToggleActionFace(false, new Color(0.7f, 0.7f, 0.7f));
            actionOwner = playerGameObjectReference.value;
            diceOwnerEnum = DiceOwnerEnum.PLAYER;

            ResetScale();

            this.rune = rune;
            actionInstanceOutlineHandler.UpdateOutlineAndMustUse();
            dragging = false;

            //Account for level layout
            InvokeAlternatives.InvokeAfterMultipleFrames(this, 3, () =>
            {
                // Worked example: localPosition (0, -100, 0) with moveAmount 20 gives disabled (0,
                // -100, 0) and enabled (0, -80, 0).
                disabledPosition = transform.localPosition;
                InitializeEnabledPosition(noConditionRune);
            });
        }

        /// <summary>
        /// Adds the lift to the position at call time, so it expects the rune to be sitting at its
        /// disabled position when called.
        /// </summary>
        public void InitializeEnabledPosition(bool noConditionRune = false)
        {
            if (noConditionRune)
            {
                var enableNoConditionPosition = transform.localPosition + noConditionRuneMoveAmount * Vector3.up;
                SetEnabledPosition(enableNoConditionPosition);
            }
            else
            {
                var enabledPosition = transform.localPosition + moveAmount * Vector3.up;
                SetEnabledPosition(enabledPosition);
            }
        }
        public void SetEnabledPosition(Vector3 value)
        {
            enabledPosition = value;
        }

        /// <summary>
        /// Shared gate for mouse and joystick selection. It refuses when dragging isn't allowed, or
        /// when in the choose-action state the action can't be cast with its value. On success it
        /// records the sibling index and moves the rune onto the drag canvas before the base
        /// selection runs.
        /// </summary>
        private bool RuneActionSelectedCheck()
        {
            if (!CanDrag())
                return false;
            if (isOnChooseActionState && !ActionSelectedCheckConditionToBeCastedWithActionValue())
                return false;

            siblingIndex = transform.GetSiblingIndex();
            transform.SetParent(dragCanvasReference.Value.transform);
            return true;
        }

        public override bool StartFollowingMouse()
        {
            if (!RuneActionSelectedCheck())
                return false;
            bool started = base.StartFollowingMouse();

            // The enable glow is pooled as soon as a drag starts. Clearing the field stops the
            // three-second timer from storing it again.
            if (runeInstanceEnabledVFX != null)
            {
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(runeInstanceEnabledVFX);
                runeInstanceEnabledVFX = null;
            }
            return started;
        }

        public override void ActionDroppedOnBattleActionCastSpace()
        {
            (actionInstanceOutlineHandler as RuneInstanceOutlineHandler).RemoveHighlightRuneInstance();
            ReferenceSingleton<PlayerDiceHandPositioningAnimationManager>.Instance.UpdateDiceInHandPosition(null);
            base.ActionDroppedOnBattleActionCastSpace();

            // A pending return animation is stopped, so its completion can't reparent the rune
            // back to holder after the drop.
            if (dragOutCoroutine != null)
                StopCoroutine(dragOutCoroutine);

            ToggleOnDragCanvasLayerAndCamera(true);
        }
        /// <summary>
        /// true puts the drag canvas on the main camera and layer 5; false puts it on the dice
        /// preview camera and layer 10.
        /// </summary>
        public void ToggleOnDragCanvasLayerAndCamera(bool mainCamera)
        {
            dragCanvasReference.Value.worldCamera = mainCamera ? mainCameraReference.value : dicePreviewCameraReference.value;
            dragCanvasReference.Value.gameObject.layer = mainCamera ? 5 : 10;
        }

        public void HighlightRuneInstance()
        {
            (actionInstanceOutlineHandler as RuneInstanceOutlineHandler).HighlightRuneInstance();
        }
        public void RemoveHighlightRuneInstance()
        {
            (actionInstanceOutlineHandler as RuneInstanceOutlineHandler).RemoveHighlightRuneInstance();
        }
        public override bool JoystickActionSelected()
        {
            if (!RuneActionSelectedCheck())
                return false;

            return base.JoystickActionSelected();
        }

        /// <summary>
        /// Returns to enabledPosition, not disabledPosition. The target is shifted left by the main
        /// camera's x, and after reparenting the rune is shifted right by the same amount. With
        /// camera x 10 and a holder target at x 50, the slide ends at 40 and the rune lands at 50.
        /// </summary>
        public override void GoBackToOriginalPositionAnimation(bool returningToHandAfterDrag = false, Action afterGoBackToOriginalPositionAction = null)
        {
            base.GoBackToOriginalPositionAnimation(returningToHandAfterDrag, afterGoBackToOriginalPositionAction);

            Vector3 startPosition = transform.position;
            Vector3 targetPosition = holder.TransformPoint(enabledPosition) - Vector3.right * mainCameraReference.value.transform.position.x;
            if (dragOutCoroutine != null)
                StopCoroutine(dragOutCoroutine);
            dragOutCoroutine = StartCoroutine(CoroutineUtility.CurveRoutine(endDragAnimDuration, endDragAnimCurve,
            (t, v) =>
            {
                transform.position = Vector3.Lerp(startPosition, targetPosition, v);
            },
            () =>
            {
                transform.SetParent(holder);
                transform.SetSiblingIndex(siblingIndex);
                transform.position = transform.position + Vector3.right * mainCameraReference.value.transform.position.x;
                AfterGoBackToOriginalPositionAnimation(afterGoBackToOriginalPositionAction);
            }));
        }

        public override void AfterGoBackToOriginalPositionAnimation(Action afterGoBackToOriginalPositionAction = null)
        {
            base.AfterGoBackToOriginalPositionAnimation(afterGoBackToOriginalPositionAction);
            actionInstanceOutlineHandler.ToggleOutline(true, true);
            // Cleared so later stop checks see no return in progress.
            dragOutCoroutine = null;
        }
        public void OnToggleActionButton(bool toggle)
        {
            // Asking for the state the rune is already in, with no slide running, does nothing,
            // so no animation restarts.
            if (actionEnabled == toggle && movementCoroutine == null)
                return;

            if (!isInitialized) isInitialized = true;

            actionInstanceOutlineHandler.ToggleOutline(toggle, true);
            // actionEnabled stays false for the whole slide and takes the requested value only
            // when it ends, so a half-moved rune never counts as usable. For the same reason,
            // calling with true during an enabling slide still passes the early-return check and
            // restarts the slide.
            actionEnabled = false;

            actionFaceInstance2D.ToggleActionFace(toggle, new Color(0.7f, 0.7f, 0.7f));

            Vector3 startPosition = transform.localPosition;
            Vector3 targetPosition = toggle ? enabledPosition : disabledPosition;
            // An interrupted slide is stopped, and the new one starts from wherever the rune is
            // now.
            if (movementCoroutine != null)
            {
                StopCoroutine(movementCoroutine);
                movementCoroutine = null;
            }

            movementCoroutine = StartCoroutine(CoroutineUtility.CurveRoutine(moveDuration, moveCurve,
            (t, v) =>
            {
                rect.localPosition = Vector3.Lerp(startPosition, targetPosition, v);
            },
            () =>
            {
                // The glow appears only when raising, in a battle scene, with VFX enabled. It is
                // pooled after 3 seconds unless a drag already pooled it.
                if (toggle && GameScenesUtils.IsBattleScene() && ReferenceSingleton<GalreNia.VFXHandler>.Instance.IsVFXEnabled())
                {
                    runeInstanceEnabledVFX = ReferenceSingleton<GalreNia.VFXHandler>.Instance.GetVFX(virtueEnableVFXPrefab, transform.position, transform);
                    InvokeAlternatives.Invoke(this, 3f, () =>
                    {
                        if (runeInstanceEnabledVFX != null)
                        {
                            ReferenceSingleton<PoolHandler>.Instance.StoreObject(runeInstanceEnabledVFX);
                            runeInstanceEnabledVFX = null;
                        }
                    });
                }

                movementCoroutine = null;
                StoreTrail();
                actionEnabled = toggle;
            }));
        }

        /// <summary>
        /// The omen runs before the base disposal. The reparent and lowering wait one frame, and
        /// Discarding stays set for moveDuration seconds, the length of that lowering slide.
        /// </summary>
        public override void DisposeAction()
        {
            playerCurrentRunes.ActivateCodexOfBurdenOmen();
            base.DisposeAction();

            if (dragOutCoroutine != null)
                StopCoroutine(dragOutCoroutine);
            InvokeAlternatives.InvokeAfterFrame(this, () =>
            {
                transform.SetParent(holder);
                transform.SetSiblingIndex(siblingIndex);
                OnToggleActionButton(false);
            });

            InvokeAlternatives.Invoke(this, moveDuration, () =>
            {
                Discarding = false;
            });


            runesPanel.ToggleRuneSlotSprite(false, rune.index);
            actionInstanceTrailHandler.KillTrail();

            // Moves this slot from the active and refreshed index lists into usedRuneIndexes.
            playerCurrentRunes.usedRuneIndexes.Add(rune.index);
            playerCurrentRunes.activeRuneIndexes.Remove(rune.index);
            playerCurrentRunes.refreshedRuneIndexes.Remove(rune.index);

            (actionInstanceOutlineHandler as RuneInstanceOutlineHandler).RemoveHighlightRuneInstance();
        }


        protected override ActionFace GetActionFace()
        {
            return rune;
        }

        /// <summary>
        /// Position overrides are applied before the base initialization, and the panel is titled
        /// with the localized "Virtue" string.
        /// </summary>
        public override void InitializeActionDescriptionPanel()
        {
            if (positionOverride)
                actionDescriptionPanel.OverridePositions(transformPositionOverrides);
            base.InitializeActionDescriptionPanel();
            string text = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("Virtue");
            actionDescriptionPanel.Initialize(rune, text, null, true, false, false, DiceOwnerEnum.PLAYER);

            if (disableActionDescriptionPanelDescription)
                CheckDisableActionDescriptionPanelDescription();
        }
        /// <summary>
        /// Compares the battle action asset's name exactly, so only an action named
        /// EmptyVirtueSlotAction hides the description.
        /// </summary>
        protected void CheckDisableActionDescriptionPanelDescription()
        {
            if (rune.BattleAction.name == "EmptyVirtueSlotAction")
                actionDescriptionPanel.DisableActionDescriptionPanelDescription();
        }

        /// <summary>
        /// Re-renders the face from the rune's current ModifiedActionValue and modifier, leaving
        /// enabled state, outline and positions as they are.
        /// </summary>
        public void UpdateActionFace()
        {
            actionFaceInstance2D.Initialize(rune.BattleAction, rune.ValueText(rune.ModifiedActionValue), rune.ActionValueModifier > 0, CompendiumItemState.Discovered);
        }

        public void ToggleActionFace(bool toggle)
        {
            actionFaceInstance2D.ToggleActionFace(toggle, new Color(0.7f, 0.7f, 0.7f));
        }
    }
}
