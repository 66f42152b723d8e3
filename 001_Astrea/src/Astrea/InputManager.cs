/*
 * Routes player input for battle and menu screens through Rewired's first player and keeps a
 * shared flag saying whether joystick/keyboard navigation or the mouse is active. Outside battle
 * scenes, input from the other kind of device flips that flag a frame later, saves the choice
 * through SaveSystem, and rebinds the Rewired UI input module's navigation actions. For joystick
 * play in battle it keeps a grid of zoomable instances (rows in verticalZoomableInstanceList,
 * cursor at verticalIndex/horizontalIndex) and a single row of target instances that shares
 * horizontalIndex, moving hover with OnMouseExit/OnMouseOver and tweening the current action
 * instance toward targets. Callers rebuild the grid by clearing it and then adding rows in the
 * order they should be navigated. Mouse click/drag detection, pause and resume, and thin wrappers
 * that start or stop per-screen joystick input components make up the rest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using GalreNia;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Rewired;
using Rewired.Integration.UnityUI;
using Astrea.BattleActions;
using Astrea.GameStates;
using Astrea.RunModifiers;
using Astrea.VirtuesAndFaiths;
using Action = System.Action;

namespace Astrea
{
    /// <summary>
    /// Singleton through ReferenceSingleton, reached elsewhere as InputManager.Instance or
    /// ReferenceSingleton&lt;InputManager&gt;.Instance; every field below is state of that one
    /// scene instance.
    /// </summary>
    public class InputManager : ReferenceSingleton<InputManager>
    {
        [Header("Save System")]

        [SerializeField] private SaveSystem saveSystem = default;

        [Header("Pause")]

        [SerializeField] private GalreNia.Variables.BoolReference isPaused = default;

        [Header("Mouse")]

        [SerializeField] private float mouseHoldTimeInSeconds = default;
        /// <summary>
        /// Minimum world distance between the current action instance and its OriginalCastPosition
        /// for IsMouseOrTouchOnCastRange to report true.
        /// </summary>
        [SerializeField] private float noTargetSelectionCastStateMouseRange = default;
        /// <summary>
        /// The current action instance must also sit above this world y value before
        /// IsMouseOrTouchOnCastRange reports true.
        /// </summary>
        [SerializeField] private float noTargetSelectionDiceTrayCastYPosition = -2.1f;
        /// <summary>
        /// Added on top of the shared parallax amount as a rightward offset in both mouse position
        /// conversion and GetDiceOnTargetCastSpacePositionAdjustment.
        /// </summary>
        [SerializeField] private float diceParallaxMovementAdjustmentMouse = default;
        /// <summary>
        /// Divisor applied to the world mouse position in GetActionInstanceConvertedPositionMouse;
        /// with 1.1, a world point (2.2, 1.1) becomes (2, 1) before the offsets are added.
        /// </summary>
        [SerializeField] private float dicePositioningFactorMouse = 1.1f;
        /// <summary>
        /// Upward offset added after the mouse divisor is applied.
        /// </summary>
        [SerializeField] private float diceYAdjustmentMouse = default;
        /// <summary>
        /// Written into z as a forward offset while a die follows the mouse, so the dragged die is
        /// placed at this depth.
        /// </summary>
        [SerializeField] private float diceDepthWhenDraggingMouse = -1.25f;
        /// <summary>
        /// Divisor for dice positions on the target cast space; applied after the parallax offset
        /// is added, unlike the joystick conversion.
        /// </summary>
        [SerializeField] private float dicePositioningTargetCastSpaceInstanceFactorMouse = 1.052f;
        /// <summary>
        /// Upward offset added after the cast-space divisor.
        /// </summary>
        [SerializeField] private float diceYAdjustmentTargetCastSpaceInstanceMouse = 0.08f;

        [Header("Touch")]

        [SerializeField] private float startDraggingRange = 0.5f;
        [SerializeField] private float touchHoldingTimeForDicePreview = 0.5f;

        [Header("Joystick")]

        [SerializeField] private float dicePositioningFactorJoystick = default;
        /// <summary>
        /// Upward offset for dice in joystick mode, added after the joystick divisor.
        /// </summary>
        [SerializeField] private float diceYAdjustmentJoystick = default;
        [Header("References")]

        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals = default;
        /// <summary>
        /// Source of companions for the dice row, the target list and the player's slot in
        /// AddPlayerToTargetList.
        /// </summary>
        [SerializeField] private CurrentCompanions currentCompanions = default;
        /// <summary>
        /// Dice bag button, always inserted at index 0 of the hand row when buttons are added.
        /// </summary>
        [SerializeField] private GalreNia.Variables.ZoomableInstanceReference diceBagButtonZoomableInstanceReference = default;
        /// <summary>
        /// Discard pool button, appended last to the hand row when buttons are added.
        /// </summary>
        [SerializeField] private GalreNia.Variables.ZoomableInstanceReference discardPoolButtonZoomableInstanceReference = default;
        /// <summary>
        /// End turn button, placed just before the discard button; left out during the rune
        /// tutorial and reinserted when it ends.
        /// </summary>
        [SerializeField] private GalreNia.Variables.ZoomableInstanceReference endTurnButtonZoomableInstanceReference = default;
        /// <summary>
        /// Camera whose ScreenToWorldPoint turns the mouse position into world space for dragging.
        /// </summary>
        [SerializeField] private GalreNia.Variables.CameraReference mainCameraReference = default;
        /// <summary>
        /// Action instance running the current ChooseDiceAction; its condition filters selectable
        /// dice, and TouchDragInput refuses to drag it during the choose-dice states.
        /// </summary>
        [SerializeField] private GalreNia.Variables.ActionInstanceReference chooseDiceActionInstanceReference = default;
        /// <summary>
        /// Its ActiveOmens form the blessing grid inside the left part of the upper HUD row.
        /// </summary>
        [SerializeField] private PlayerCurrentOmens playerCurrentOmens = default;
        /// <summary>
        /// Heart preview button; joins the right upper HUD only while its Button is interactable.
        /// </summary>
        [SerializeField] private GalreNia.Variables.ZoomableInstanceReference heartPreviewButtonZoomableInstanceReference = default;
        /// <summary>
        /// The five references from here to settingsButtonZoomableInstanceReference are always
        /// added, in this order, to the right upper HUD group after the optional heart button.
        /// </summary>
        [SerializeField] private GalreNia.Variables.ZoomableInstanceReference dicePoolButtonZoomableInstanceReference = default;
        [SerializeField] private GalreNia.Variables.ZoomableInstanceReference companionPreviewButtonZoomableInstanceReference = default;
        [SerializeField] private GalreNia.Variables.ZoomableInstanceReference mapButtonZoomableInstanceReference = default;
        [SerializeField] private GalreNia.Variables.ZoomableInstanceReference starShardsZoomableInstanceReference = default;
        [SerializeField] private GalreNia.Variables.ZoomableInstanceReference settingsButtonZoomableInstanceReference = default;
        /// <summary>
        /// Anomaly level indicator; added to the left upper HUD only while the run has the anomaly
        /// level active.
        /// </summary>
        [SerializeField] private GalreNia.Variables.ZoomableInstanceReference anomalyLevelZoomableInstanceReference = default;
        /// <summary>
        /// Astrea level indicator; added to the left upper HUD only while the run has Astrea's
        /// heart enabled, and ahead of the anomaly indicator when both are present.
        /// </summary>
        [SerializeField] private GalreNia.Variables.ZoomableInstanceReference astreaLevelZoomableInstanceReference = default;
        /// <summary>
        /// Object carrying RunModifiersHolders, which supplies the modifier entries and the extra
        /// entry shown when there are more than four modifiers.
        /// </summary>
        [SerializeField] private GalreNia.Variables.GameObjectReference runModifiersHoldersGameObjectReference = default;
        /// <summary>
        /// Right-click dice preview; TouchDragInput cancels touches while its preview is on and
        /// GetUIShortcutInput turns it off before running a shortcut.
        /// </summary>
        [SerializeField] private OnMouseRightClickPreviewDice onMouseRightClickPreviewDice = default;
        /// <summary>
        /// Panel whose RunesPanelInitializer is cached in battle scenes; must be assigned there or
        /// InitializeDiceAndVirtuesButtons fails.
        /// </summary>
        [SerializeField] private GalreNia.Variables.GameObjectReference runesPanelReference = default;

        [Header("Dice Preview")]

        [SerializeField] private GalreNia.Events.DiceEvent OnShowDicePreview = default;
        [SerializeField] private GalreNia.Events.VoidEvent OnHideDicePreview = default;
        /// <summary>
        /// Holds the previewed die's ActionOwner while the preview is shown and is reset to null
        /// when it closes.
        /// </summary>
        [SerializeField] private GalreNia.Variables.GameObjectReference actionDescriptionActionOwnerReference = default;

        [Header("Action Instance Movement Animation")]

        [SerializeField] private float actionInstanceMovementDuration = default;
        /// <summary>
        /// Shared parallax amount, read through parallaxMovementAmount as a rightward offset in
        /// every position conversion.
        /// </summary>
        [SerializeField] private GalreNia.Variables.FloatReference parallaxMovementAmountFloatReference = default;
        /// <summary>
        /// Transform marking where an action instance is placed when cast without picking a target.
        /// </summary>
        [SerializeField] private GalreNia.Variables.TransformReference battleActionCastDicePlacementTransformReference = default;

        [Header("Input Components")]

        [SerializeField] private DicePreviewJoystickInput dicePreviewJoystickInput = default;
        [SerializeField] private AllDicePanelJoystickInput allDicePanelJoystickInput = default;
        [SerializeField] private ConfirmDestroyDuplicateForgeRewardJoystickInput confirmDestroyDuplicateForgeRewardJoystickInput = default;
        [SerializeField] private CompanionPreviewPanelJoystickInput companionPreviewPanelJoystickInput = default;
        [SerializeField] private MapJoystickInput mapJoystickInput = default;
        [SerializeField] private BlessingRewardJoystickInput blessingRewardJoystickInput = default;
        [SerializeField] private UpperHUDJoystickInput upperHUDJoystickInput = default;
        [SerializeField] private DiceRewardJoystickInput diceRewardJoystickInput = default;
        [SerializeField] private CompanionRewardJoystickInput companionRewardJoystickInput = default;
        [SerializeField] private ForgeShopJoystickInput forgeShopJoystickInput = default;
        [SerializeField] private EpicShopJoystickInput epicShopJoystickInput = default;
        [SerializeField] private SentinelShopJoystickInput sentinelShopJoystickInput = default;
        [SerializeField] private ShrineJoystickInput shrineJoystickInput = default;
        [SerializeField] private MeissaBattleHandlerJoystickInput meissaBattleHandlerJoystickInput = default;
        [SerializeField] private CorruptedChestBattleHandlerJoystickInput corruptedChestBattleHandlerJoystickInput = default;
        [SerializeField] private BattleVictoryJoystickInput battleVictoryJoystickInput = default;
        [SerializeField] private HeartPreviewPanelJoystickInput heartPreviewPanelJoystickInput = default;
        [SerializeField] private AstreasGateJoystickInput astreasGateJoystickInput = default;
        [SerializeField] private FinalVictoryDemoCanvasJoystickInput finalVictoryDemoCanvasJoystickInput = default;
        [SerializeField] private LoseFinalVictoryCanvasJoystickInput loseFinalVictoryCanvasJoystickInput = default;
        [SerializeField] private TryAgainMainMenuButtonsHolderJoystickInput tryAgainMainMenuButtonsHolderJoystickInput = default;
        [SerializeField] private VictoryDefeatScorePanelJoystickInput victoryDefeatScorePanelJoystickInput = default;
        [SerializeField] private UnlockablesPanelJoystickInput unlockablesPanelJoystickInput = default;
        [SerializeField] private EventJoystickInput eventJoystickInput = default;
        [SerializeField] private BottledAuroraOmenJoystickInput bottledAuroraOmenJoystickInput = default;
        [SerializeField] private DropdownJoystickInput dropdownJoystickInput = default;
        [SerializeField] private RunstatsJoystickInput runstatsJoystickInput = default;
        [SerializeField] private RunstatsCompanionPreviewJoystickInput runstatsCompanionPreviewJoystickInput = default;
        [SerializeField] private RunstatsDicePreviewJoystickInput runstatsDicePreviewJoystickInput = default;

        /// <summary>
        /// Serialized by reference rather than by value; reached only through the control mapper
        /// wrapper methods and its enabled flag.
        /// </summary>
        [SerializeReference] private ControlMapperManagerJoystickInput controlMapperManagerJoystickInput = default;

        [Header("Events")]

        [SerializeField] private GalreNia.Events.VoidEvent OnUpdateGlyphs = default;
        /// <summary>
        /// Raised inside the deferred pause callback of OptionsButtonPressed, after time has been
        /// stopped.
        /// </summary>
        [SerializeField] private GalreNia.Events.VoidEvent OnOptionsButtonPressedAlternative = default;

        [Header("Joystick Variable")]

        [Space(10)]

        [SerializeField] private GalreNia.Variables.BoolReference isJoystickBeingUsedBoolReference = default;
        /// <summary>
        /// Raised with true on switching to mouse and with false on switching to joystick or
        /// keyboard.
        /// </summary>
        [SerializeField] private GalreNia.Events.BoolEvent OnInputChangedToMouseToggleObjects = default;

        [Header("Highlight Cursor")]

        [SerializeField] private HighlightCursorCanvas highlightCursorCanvas = default;

        [Header("Esc")]

        [SerializeField] private GalreNia.Events.VoidEvent OnEscapePress = default;

        /// <summary>
        /// Only the most recently added handler runs, and only in joystick mode; with none
        /// registered OptionsButtonPressed removes hover from the current grid element instead.
        /// </summary>
        public Action OnAfterOptionPressed;

        /// <summary>
        /// Same rule as OnAfterOptionPressed, applied inside the deferred resume; with none
        /// registered the current grid element is hovered again.
        /// </summary>
        public Action OnAfterResumePressed;

        /// <summary>
        /// True while a deferred mode switch is scheduled; both switch paths check it so a second
        /// input in the same frame cannot schedule another switch.
        /// </summary>
        private bool isChangingController = false;

        /// <summary>
        /// Time scale captured when the pause takes effect; restored on resume only when the game
        /// state matches none of the battle speed rules.
        /// </summary>
        private float previouslyTimeScale;

        /// <summary>
        /// Null until FindRewiredStandaloneInputModule finds the EventSystem's module and it is a
        /// RewiredStandaloneInputModule; HasInputModuleForJoystick just tests it.
        /// </summary>
        private RewiredStandaloneInputModule rewiredStandaloneInputModule;

        #region InputVariables

        /// <summary>
        /// Action ids written to the UI module; noneId unbinds an action and also marks a saved
        /// previous index as empty, while the other four equal the ordinals of Horizontal,
        /// Vertical, Select and Cancel in JoystickActionName.
        /// </summary>
        private const int noneId = -1;
        private const int horizontalId = 0;
        private const int verticalId = 1;
        private const int submitId = 2;
        private const int cancelId = 3;

        #endregion

        #region TouchDraggingVariables

        /// <summary>
        /// Handle of the hold timer, kept so a new press or a release can stop it before starting
        /// another.
        /// </summary>
        private Coroutine coroutineDetectMouseHoldAction = null;
        /// <summary>
        /// Result of the last GetMouseInputDragAndDropPointAndClick call.
        /// </summary>
        private bool input = default;
        /// <summary>
        /// Cached joystick maps of the player, re-read when a controller connects or disconnects so
        /// new maps are included.
        /// </summary>
        private ControllerMap[] joystickControllerMaps;

        /// <summary>
        /// Rewired player 0, fetched in Awake before anything else uses it.
        /// </summary>
        private Player player;
        /// <summary>
        /// Kept only so OnDestroy can remove the same delegate that SetupOnInputTypeChangedSystem
        /// added.
        /// </summary>
        private Action<InputActionEventData> inputTypeChangedDelegate;
        public bool IsPaused { get => isPaused.Value; }
        public float TouchStartDraggingRange { get => startDraggingRange; }
        public float TouchHoldingTimeForDicePreview { get => touchHoldingTimeForDicePreview; }
        public float ActionInstanceMovementDuration { get => actionInstanceMovementDuration; }
        /// <summary>
        /// Read at use time, so a changed parallax amount affects the next conversion without
        /// caching.
        /// </summary>
        protected float parallaxMovementAmount { get => parallaxMovementAmountFloatReference.Value; }
        public DicePreviewJoystickInput DicePreviewJoystickInput { get => dicePreviewJoystickInput; }
        public MapJoystickInput MapJoystickInput { get => mapJoystickInput; }
        public UpperHUDJoystickInput UpperHUDJoystickInput { get => upperHUDJoystickInput; }
        public SentinelShopJoystickInput SentinelShopJoystickInput { get => sentinelShopJoystickInput; }
        public DropdownJoystickInput DropdownJoystickInput { get => dropdownJoystickInput; }
        /// <summary>
        /// These four return the Rewired action names for the enum ordinals, so they depend on the
        /// same ordering rule as every other action lookup here.
        /// </summary>
        public string SelectString { get => ReInput.mapping.GetAction((int)JoystickActionName.Select).name; }
        public string CancelString { get => ReInput.mapping.GetAction((int)JoystickActionName.Cancel).name; }
        public string PlayString { get => ReInput.mapping.GetAction((int)JoystickActionName.Play).name; }
        public string InspectString { get => ReInput.mapping.GetAction((int)JoystickActionName.Inspect).name; }
        public Player Player { get => player; }
        public bool IsJoystickBeingUsed { get => isJoystickBeingUsedBoolReference.Value; }

        /// <summary>
        /// Writes only the shared flag; UI module bindings and toggled objects change only through
        /// ChangeToMouse or ChangeToKeyboardOrJoystick.
        /// </summary>
        public void SetIsJoysickBeingUsed(bool value)
        {
            isJoystickBeingUsedBoolReference.SetValue(value);
        }

        /// <summary>
        /// Each member's ordinal is cast to int and used directly as a Rewired action id, so the
        /// order here must match the action ids in the Rewired configuration; inserting or
        /// reordering members remaps every button.
        /// </summary>
        private enum JoystickActionName
        {
            Horizontal, Vertical, Select, Cancel, Play, Inspect, ShoulderLeft, ShoulderRight, Start, DicePool, DrawPool, Discard,
            OpenSettings, EndTurn, CorruptionMeter, Sentinels, Map, CloseSettings, RuneOne, RuneTwo, RuneThree, RuneFour, RuneFive,
            RuneSix, RuneSeven, RuneEight, OmenOne, OmenTwo, OmenThree, OmenFour, OmenFive, OmenSix, OmenSeven
        }

        /// <summary>
        /// Set by TurnOnDicePreview and cleared by TurnOffDicePreview; not serialized but shown in
        /// the inspector for inspection.
        /// </summary>
        [NonSerialized, ShowNonSerializedField] private bool dicePreviewOn;

        private Controller currentController;

        public bool DicePreviewOn { get => dicePreviewOn; }
        /// <summary>
        /// Resolved lazily: the first read after it is null calls TryToFindController, which in
        /// mouse mode yields the keyboard.
        /// </summary>
        public Controller CurrentController
        {
            get
            {
                if (currentController == null)
                {
                    TryToFindController();
                }

                return currentController;
            }
        }

        #endregion

        public Action OnUnhideAction;

        /// <summary>
        /// Size of the right group at the end of the upper HUD row, recorded by
        /// AddUpperHUDToVerticalList; CalculateNextZoomableOnUpperHUD subtracts it from the row
        /// length to find where that group starts.
        /// </summary>
        int rightUpperHUDTotalZoomables;

        #region Controller Mapper Manager
        /// <summary>
        /// While true, Update does not raise OnEscapePress and VerifyIfNeedsToChangeController does
        /// not switch modes; it stays true for 1.5 realtime seconds after the window closes.
        /// </summary>
        private bool isOnWindowControlMapperManager;
        private Coroutine coroutineOnCloseWindow;
        #endregion

        #region InputTutorial
        /// <summary>
        /// While either of the first two tutorial flags is set, ZoomableInstanceMovement skips the
        /// upper HUD rules; tutorial one also lets an empty hand add a row and resets
        /// horizontalIndex to 0.
        /// </summary>
        private bool isOnBattleTutorialOne = default;
        private bool isOnBattleTutorialTwo = default;
        private bool isOnBattleTutorialTwoRuneTutorial = default;

        public bool IsOnBattleTutorialOne
        {
            get => isOnBattleTutorialOne;
        }

        public void SetOnBattleTutorialOne(bool value)
        {
            isOnBattleTutorialOne = value;
        }

        public bool IsOnBattleTutorialTwo
        {
            get => isOnBattleTutorialTwo;
        }

        public void SetOnBattleTutorialTwo(bool value)
        {
            isOnBattleTutorialTwo = value;
        }
        public bool IsOnBattleTutorialTwoRuneTutorial
        {
            get => isOnBattleTutorialTwoRuneTutorial;
        }

        /// <summary>
        /// Turning the rune tutorial off restores the end turn button that
        /// AddDiceBagDiscardAndEndTurnButtons left out, inserting it before the last entry of rows
        /// 0 and 1 so the discard button stays last; turning it off when already off returns early,
        /// and the first two rows must exist.
        /// </summary>
        public void SetIsOnBattleTutorialTwoRuneTutorial(bool value)
        {
            if (value == false)
            {
                if (isOnBattleTutorialTwoRuneTutorial == false)
                {
                    return;
                }

                // Example: a first row [bag, d1, d2, discard] becomes [bag, d1, d2, endTurn,
                // discard]; the Contains check keeps a second call from adding a duplicate.
                if (verticalZoomableInstanceList.First().Contains(endTurnButtonZoomableInstanceReference.Value) == false)
                {
                    verticalZoomableInstanceList.First().Insert(verticalZoomableInstanceList.First().Count - 1, endTurnButtonZoomableInstanceReference.Value);
                }

                if (verticalZoomableInstanceList[1].Contains(endTurnButtonZoomableInstanceReference.Value) == false)
                {
                    verticalZoomableInstanceList[1].Insert(verticalZoomableInstanceList[1].Count - 1, endTurnButtonZoomableInstanceReference.Value);
                }
            }

            isOnBattleTutorialTwoRuneTutorial = value;
        }
        #endregion

        #region BattleInput
        /// <summary>
        /// Starts true; the pause callback clears it and the resume callback sets it again,
        /// alongside the explicit enable and disable methods.
        /// </summary>
        [NonSerialized, ShowNonSerializedField] private bool isBattleInputEnabled = true;
        [NonSerialized, ShowNonSerializedField] private bool isJoystickInteractionEnabled = true;

        public bool IsBattleInputEnabled => isBattleInputEnabled;
        public bool IsJoystickInteractionEnabled => isJoystickInteractionEnabled;

        public void SetJoystickInteractionEnabled(bool value)
        {
            isJoystickInteractionEnabled = value;
        }

        public void EnableBattleInputs()
        {
            isBattleInputEnabled = true;
        }

        public void DisableBattleInputs()
        {
            isBattleInputEnabled = false;
        }

        /// <summary>
        /// The delayed path waits 0.25 seconds of realtime through CoroutineHandler, so it still
        /// fires while time scale is 0; in mouse mode only battle input is re-enabled and the
        /// joystick interaction flag is left untouched.
        /// </summary>
        public void EnableInteractionJoystick(bool useDelay = false)
        {
            if (useDelay)
            {
                InvokeAlternatives.InvokeRealtime(
                    ReferenceSingleton<CoroutineHandler>.Instance, 0.25f,
                    () =>
                    {
                        EnableBattleInputs();

                        if (IsJoystickBeingUsed)
                        {
                            SetJoystickInteractionEnabled(true);
                        }
                    }
                );
            }
            else
            {
                EnableBattleInputs();

                if (IsJoystickBeingUsed)
                {
                    SetJoystickInteractionEnabled(true);
                }
            }
        }

        /// <summary>
        /// Mirror of EnableInteractionJoystick without a delay; in mouse mode the joystick
        /// interaction flag keeps its value.
        /// </summary>
        public void DisableInteractionJoystick()
        {
            DisableBattleInputs();

            if (IsJoystickBeingUsed)
            {
                SetJoystickInteractionEnabled(false);
            }
        }

        /// <summary>
        /// True when paused or in mouse mode, which lets callers skip joystick handling in either
        /// case.
        /// </summary>
        public bool IsPauseOrIsJoystickNotBeingUsed()
        {
            return IsPaused || !IsJoystickBeingUsed;
        }

        /// <summary>
        /// Same value as IsJoystickBeingUsed; used as the gate in
        /// CheckIsJoystickBeingUsedDynamicInputWithAction and the pause delegate checks.
        /// </summary>
        public bool IsJoystickBeingUsedDynamicInput()
        {
            return IsJoystickBeingUsed;
        }
        #endregion

        /// <summary>
        /// Only sets the shared flag; time scale, music and battle input are handled by the pause
        /// and resume callbacks.
        /// </summary>
        public void SetPauseGame(bool value)
        {
            isPaused.SetValue(value);
        }
        #region Input

        /// <summary>
        /// When true, the select and cancel getters read each other's action and
        /// UpdateConfirmAndCancelBehaviour swaps the module's submit and cancel ids.
        /// </summary>
        private bool confirmAndCancelReversed;

        public bool HasInputModuleForJoystick()
        {
            return rewiredStandaloneInputModule != null;
        }

        /// <summary>
        /// Runs as a coroutine started by ChangeToKeyboardOrJoystick; the selection is cleared
        /// first so no UI element stays selected from mouse mode, then it waits until the module
        /// has been found before touching it.
        /// </summary>
        public IEnumerator EnableRewiredInputModuleForJoystick()
        {
            EventSystem.current.SetSelectedGameObject(null);

            yield return new WaitUntil(() => ReferenceSingleton<InputManager>.Instance.HasInputModuleForJoystick());

            // Re-enables the Start binding that mouse mode turns off.
            SetEnabledJoystickControllerMap(true);

            // Rebinds the UI module's navigation, submit and cancel to the first four actions so
            // the EventSystem responds to the joystick or keyboard again.
            rewiredStandaloneInputModule.HorizontalActionId = horizontalId;
            rewiredStandaloneInputModule.VerticalActionId = verticalId;
            rewiredStandaloneInputModule.SubmitActionId = submitId;
            rewiredStandaloneInputModule.CancelActionId = cancelId;

            if (currentController == null)
            {
                TryToFindController();
            }

            // Prompts are redrawn last, once the controller used to choose glyphs has been
            // resolved.
            OnUpdateGlyphs.Raise();
        }

        /// <summary>
        /// Called from ChangeToMouse; requires the module to have been found already, since the id
        /// writes below do not check for null.
        /// </summary>
        public void DisableRewiredInputModuleForJoystick()
        {
            SetEnabledJoystickControllerMap(false);

            // All four actions are unbound, so the UI module stops navigating or submitting from
            // controller actions while the mouse is in use.
            rewiredStandaloneInputModule.HorizontalActionId = noneId;
            rewiredStandaloneInputModule.VerticalActionId = noneId;
            rewiredStandaloneInputModule.SubmitActionId = noneId;
            rewiredStandaloneInputModule.CancelActionId = noneId;
        }

        /// <summary>
        /// Polls once per frame until the EventSystem has an input module; the as cast leaves the
        /// field null if that module is a different type, which keeps HasInputModuleForJoystick
        /// false.
        /// </summary>
        private IEnumerator FindRewiredStandaloneInputModule()
        {
            while (EventSystem.current.currentInputModule == null)
            {
                yield return null;
            }

            rewiredStandaloneInputModule = EventSystem.current.currentInputModule as RewiredStandaloneInputModule;

            // Applied only once the module is known, so a reversed confirm/cancel setting can swap
            // its ids.
            UpdateConfirmAndCancelBehaviour();
        }

        #endregion

        #region ZoomableInstances

        /// <summary>
        /// Rows for joystick navigation; row order is the order rows were added after
        /// ClearZoomableInstanceVerticalList, and pressing up increases verticalIndex, so the upper
        /// HUD row is expected to be added last.
        /// </summary>
        public List<List<ZoomableInstance>> verticalZoomableInstanceList = new List<List<ZoomableInstance>>();
        /// <summary>
        /// Always the row at verticalIndex, so it changes as soon as verticalIndex does and throws
        /// if verticalIndex is outside the list.
        /// </summary>
        public List<ZoomableInstance> horizontalZoomableInstanceList => verticalZoomableInstanceList[verticalIndex];
        /// <summary>
        /// Single row of targets; it shares horizontalIndex with the zoomable grid, so clearing
        /// either list resets that shared index.
        /// </summary>
        public List<TargetInstance> horizontalTargetInstanceList = new List<TargetInstance>();

        /// <summary>
        /// No range check; HasCurrentZoomableInstance below checks that the current row exists and
        /// is non-empty but not that horizontalIndex is inside it.
        /// </summary>
        public ZoomableInstance CurrentZoomableInstance => horizontalZoomableInstanceList[horizontalIndex];
        public bool HasCurrentZoomableInstance => verticalZoomableInstanceList != null && verticalZoomableInstanceList.Count > 0 && verticalIndex < verticalZoomableInstanceList.Count && verticalZoomableInstanceList[verticalIndex].Count > 0;
        /// <summary>
        /// Last element handed to the highlight cursor, kept so UpdateZoomableInstancePosition can
        /// re-place the highlight.
        /// </summary>
        public ZoomableInstance LastZoomableInstance { get; private set; }

        /// <summary>
        /// Shared by the zoomable grid and the target row; ClearZoomableInstanceVerticalList sets
        /// it to 1 and ClearTargetInstanceVerticalList sets it to 0.
        /// </summary>
        [NonSerialized, ShowNonSerializedField] int horizontalIndex = 0;
        [NonSerialized, ShowNonSerializedField] int verticalIndex = 0;

        /// <summary>
        /// One-shot saved indexes: SetPreviousHorizontalIndex or SetPreviousVerticalIndex store
        /// one, and the next WithPreviousCheck setter consumes it and puts noneId back.
        /// </summary>
        int previousHorizontalIndex = noneId;
        int previousVerticalIndex = noneId;

        /// <summary>
        /// Compared against rounded axis values of -1, 0 or 1, so at 1 any non-zero repeating axis
        /// counts as a step in its direction; a value above 1 would block every step.
        /// </summary>
        public float deadZone = 1f;

        /// <summary>
        /// Filled only in battle scenes; entry i checks the release of action RuneOne plus i, and
        /// GetVirtuesButtonUpInputs entry i the release of OmenOne plus i.
        /// </summary>
        public List<Func<bool>> GetDiceButtonUpInputs = new List<Func<bool>>();
        public List<Func<bool>> GetVirtuesButtonUpInputs = new List<Func<bool>>();

        #region Target

        /// <summary>
        /// Indexed with the shared horizontalIndex and not range-checked.
        /// </summary>
        public TargetInstance CurrentTargetInstance => horizontalTargetInstanceList[horizontalIndex];

        #endregion

        public int HorizontalIndex { get => horizontalIndex; }

        public void SetHorizontalIndex(int index)
        {
            horizontalIndex = index;
        }

        /// <summary>
        /// Example: after SetPreviousHorizontalIndex at 3, a call with 0 restores 3 and clears the
        /// saved value, and the next call with 0 sets 0.
        /// </summary>
        public void SetHorizontalIndexWithPreviousCheck(int index)
        {
            if (previousHorizontalIndex != noneId)
            {
                horizontalIndex = previousHorizontalIndex;
                previousHorizontalIndex = noneId;
                return;
            }

            horizontalIndex = index;
        }

        public void SetPreviousHorizontalIndex()
        {
            previousHorizontalIndex = horizontalIndex;
        }

        public int VerticalIndex { get => verticalIndex; }

        public void SetVerticalIndex(int index)
        {
            verticalIndex = index;
        }

        public void SetVerticalIndexWithPreviousCheck(int index)
        {
            if (previousVerticalIndex != noneId)
            {
                verticalIndex = previousVerticalIndex;
                previousVerticalIndex = noneId;
                return;
            }

            verticalIndex = index;
        }

        public void SetPreviousVerticalIndex()
        {
            previousVerticalIndex = verticalIndex;
        }

        /// <summary>
        /// Drops both saved indexes so the next WithPreviousCheck calls use the index passed in.
        /// </summary>
        public void ResetPreviousIndexes()
        {
            previousHorizontalIndex = noneId;
            previousVerticalIndex = noneId;
        }

        #endregion

        /// <summary>
        /// Player 0 is fetched before map lookup, controller lookup and the input delegate because
        /// all three read it; the connect and disconnect handlers are removed again in OnDestroy.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            player = ReInput.players.GetPlayer(0);

            ReInput.ControllerConnectedEvent += OnControllerConnected;
            ReInput.ControllerDisconnectedEvent += OnControllerDisconnected;

            TryToFindJoystickControllerMap();

            if (IsJoystickBeingUsed)
            {
                TryToFindController();
            }

            SetupOnInputTypeChangedSystem();
        }

        /// <summary>
        /// The module search runs as a coroutine because the EventSystem may not have an input
        /// module yet; the pause flag is reset on every scene start, and the rune and omen shortcut
        /// lists are only filled in battle scenes.
        /// </summary>
        private void Start()
        {
            StartCoroutine(FindRewiredStandaloneInputModule());

            SetPauseGame(false);

            if (GameScenesUtils.IsBattleScene())
            {
                InitializeDiceAndVirtuesButtons();
            }
        }

        /// <summary>
        /// Unsubscribes from the static Rewired events so a destroyed instance is not called, and
        /// removes the input delegate only if Awake got far enough to add it.
        /// </summary>
        private void OnDestroy()
        {
            ReInput.ControllerConnectedEvent -= OnControllerConnected;
            ReInput.ControllerDisconnectedEvent -= OnControllerDisconnected;

            if (player != null && inputTypeChangedDelegate != null)
            {
                player.RemoveInputEventDelegate(inputTypeChangedDelegate);
            }
        }

        private void OnControllerDisconnected(ControllerStatusChangedEventArgs args)
        {
            SetupJoystickMaps();
        }

        private void OnControllerConnected(ControllerStatusChangedEventArgs args)
        {
            SetupJoystickMaps();
        }

        /// <summary>
        /// Re-reads the joystick maps because a newly connected controller brings its own maps,
        /// then sets their Start binding to match the current mode.
        /// </summary>
        void SetupJoystickMaps()
        {
            TryToFindJoystickControllerMap();

            if (IsJoystickBeingUsed)
            {
                SetEnabledJoystickControllerMap(true);
            }
            else
            {
                SetEnabledJoystickControllerMap(false);
            }
        }

        /// <summary>
        /// Only handles the mouse-mode escape: in joystick mode it returns at once, and the release
        /// of CloseSettings is ignored while the control mapper window (or its 1.5 second grace
        /// period) is active.
        /// </summary>
        private void Update()
        {
            if (IsJoystickBeingUsed)
            {
                return;
            }

            if (GetSettingsBackButtonUp() && !isOnWindowControlMapperManager)
            {
                OnEscapePress.Raise();
            }
        }

        private void TryToFindJoystickControllerMap()
        {
            // Keeps only the JoystickMap entries among all of the player's maps.
            joystickControllerMaps = player.controllers.maps.GetAllMaps().Where(a => a is JoystickMap).ToArray();
        }

        /// <summary>
        /// Toggles the Start action binding rather than whole maps, so the other joystick bindings
        /// stay live in both modes; the maps are looked up first if none are cached.
        /// </summary>
        private void SetEnabledJoystickControllerMap(bool value)
        {
            if (joystickControllerMaps == null)
            {
                TryToFindJoystickControllerMap();
            }

            if (joystickControllerMaps != null && joystickControllerMaps.Length > 0)
            {
                for (int i = 0; i < joystickControllerMaps.Length; i++)
                {
                    // Only the first Start binding found in each map is toggled; maps without one
                    // are skipped.
                    ActionElementMap actionElementMap = joystickControllerMaps[i].ButtonMaps.FirstOrDefault(a => a.actionId == (int)JoystickActionName.Start);

                    if (actionElementMap != null)
                    {
                        actionElementMap.enabled = value;
                    }
                }
            }
        }

        /// <summary>
        /// Mouse mode always resolves to the keyboard; joystick mode prefers the last active
        /// controller and, before any input has made one active, the first joystick or else the
        /// keyboard.
        /// </summary>
        private void TryToFindController()
        {
            if (!IsJoystickBeingUsed)
            {
                currentController = player.controllers.Keyboard;
                return;
            }

            currentController = player.controllers.GetLastActiveController();

            if (currentController == null)
            {
                if (player.controllers.joystickCount > 0 && IsJoystickBeingUsed)
                {
                    currentController = player.controllers.Joysticks[0];
                }
                else
                {
                    currentController = player.controllers.Keyboard;
                }
            }
        }

        ///Descobre o novo controler a utilizar baseado em qualquer input
        private void SetupOnInputTypeChangedSystem()
        {
            // Registered for every action of player 0 in the Update loop; each event may schedule
            // a mode switch, and in joystick mode it also checks whether prompts must follow a
            // different controller.
            Action<InputActionEventData> inputAction = (inputEvent) =>
            {
                VerifyIfNeedsToChangeController(inputEvent);

                if (IsJoystickBeingUsed)
                {
                    VerifyGlyphsForJoystickOrKeyboard(inputEvent);
                }
            };
            player.AddInputEventDelegate(inputAction, UpdateLoopType.Update);
            inputTypeChangedDelegate = inputAction;
        }
        
        /// <summary>
        /// Mode switching is off in battle scenes and while the control mapper window or its grace
        /// period is active, so input there never changes the mode.
        /// </summary>
        private void VerifyIfNeedsToChangeController(InputActionEventData inputEvent)
        {
            if (GameScenesUtils.IsBattleScene() || isOnWindowControlMapperManager)
            {
                return;
            }

            if (IsJoystickBeingUsed)
            {
                TryToChangeToMouse();
            }
            else
            {
                TryToChangeToJoystickOrKeyboard(inputEvent);
            }
        }

        /// <summary>
        /// Triggers while any mouse button is held and the UI module exists; the switch is deferred
        /// one frame, and the destroyed-object check skips it if the manager was destroyed in
        /// between.
        /// </summary>
        private void TryToChangeToMouse()
        {
            if (player.controllers.Mouse.GetAnyButton() && HasInputModuleForJoystick())
            {
                if (isChangingController)
                {
                    return;
                }

                isChangingController = true;

                InvokeAlternatives.InvokeAfterFrame(
                    ReferenceSingleton<CoroutineHandler>.instance, () =>
                    {
                        if (this == null)
                        {
                            return;
                        }

                        ChangeToMouse();

                        isChangingController = false;

                        // Mouse mode is saved as controls index 0, while joystick mode below
                        // saves 1 (CanvasControls' scheme).
                        saveSystem.SaveControls(0);
                    });
            }
        }

        /// <summary>
        /// Switches only on the release of a joystick or keyboard action, so a press alone does
        /// nothing; Start and CloseSettings are excluded because in mouse mode they open or close
        /// settings, and CloseSettings raises OnEscapePress from Update.
        /// </summary>
        private void TryToChangeToJoystickOrKeyboard(InputActionEventData inputEvent)
        {
            if ((inputEvent.IsCurrentInputSource(ControllerType.Joystick)
                || inputEvent.IsCurrentInputSource(ControllerType.Keyboard))
                && HasInputModuleForJoystick())
            {
                if (isChangingController)
                {
                    return;
                }

                if (!inputEvent.GetButtonUp())
                {
                    return;
                }

                if (inputEvent.actionId == (int)JoystickActionName.Start || inputEvent.actionId == (int)JoystickActionName.CloseSettings)
                {
                    return;
                }

                isChangingController = true;
                
                InvokeAlternatives.InvokeAfterFrame(
                    ReferenceSingleton<CoroutineHandler>.Instance, () =>
                    {
                        ChangeToKeyboardOrJoystick();

                        isChangingController = false;

                        saveSystem.SaveControls(1);
                    });
            }
        }

        /// <summary>
        /// Compares hardware type GUIDs rather than controller objects, so moving between two pads
        /// of the same model keeps the prompts, while moving between keyboard and a pad raises
        /// OnUpdateGlyphs.
        /// </summary>
        private void VerifyGlyphsForJoystickOrKeyboard(InputActionEventData inputEvent)
        {
            if (inputEvent.IsCurrentInputSource(ControllerType.Joystick) || inputEvent.IsCurrentInputSource(ControllerType.Keyboard))
            {
                if (currentController == null)
                {
                    TryToFindController();
                }

                // The source check above guarantees at least one current input source, so First
                // does not throw here.
                var newController = inputEvent.GetCurrentInputSources().First().controller;

                var hardwareTypeGuid = newController.hardwareTypeGuid;

                if (currentController.hardwareTypeGuid != hardwareTypeGuid)
                {
                    currentController = newController;

                    OnUpdateGlyphs.Raise();
                }
            }
        }

        /// <summary>
        /// The flag is set before the module coroutine runs, so code that reads IsJoystickBeingUsed
        /// during the wait already sees joystick mode.
        /// </summary>
        public void ChangeToKeyboardOrJoystick()
        {
            SetIsJoysickBeingUsed(true);

            OnInputChangedToMouseToggleObjects.Raise(false);

            ReferenceSingleton<CoroutineHandler>.instance.Run(EnableRewiredInputModuleForJoystick());
        }

        /// <summary>
        /// Reverses ChangeToKeyboardOrJoystick synchronously; the UI module must already exist.
        /// </summary>
        public void ChangeToMouse()
        {
            SetIsJoysickBeingUsed(false);

            OnInputChangedToMouseToggleObjects.Raise(true);

            DisableRewiredInputModuleForJoystick();
        }

        public void ForceUpdateGlyphs()
        {
            OnUpdateGlyphs.Raise();
        }

        /// <summary>
        /// Runs once when the module is found; in the reversed case prompts are refreshed even if
        /// the module was not a RewiredStandaloneInputModule.
        /// </summary>
        private void UpdateConfirmAndCancelBehaviour()
        {
            if (confirmAndCancelReversed)
            {
                if (rewiredStandaloneInputModule != null)
                {
                    rewiredStandaloneInputModule.SubmitActionId = cancelId;
                    rewiredStandaloneInputModule.CancelActionId = submitId;
                }

                ForceUpdateGlyphs();
            }
        }

        public bool GetConfirmAndCancelReversed()
        {
            return confirmAndCancelReversed;
        }

        /// <summary>
        /// True when any button of player 0 was released this frame.
        /// </summary>
        public bool GetAnyInput()
        {
            return player.GetAnyButtonUp();
        }

        /// <summary>
        /// The four select and cancel getters read the opposite action when
        /// confirmAndCancelReversed is set, so callers always get the logical meaning.
        /// </summary>
        public bool GetSelectButtonUp()
        {
            return player.GetButtonUp(confirmAndCancelReversed == false ? (int)JoystickActionName.Select : (int)JoystickActionName.Cancel);
        }

        public bool GetSelectButtonDown()
        {
            return player.GetButtonDown(confirmAndCancelReversed == false ? (int)JoystickActionName.Select : (int)JoystickActionName.Cancel);
        }

        public bool GetCancelButtonUp()
        {
            return player.GetButtonUp(confirmAndCancelReversed == false ? (int)JoystickActionName.Cancel : (int)JoystickActionName.Select);
        }

        public bool GetCancelButtonDown()
        {
            return player.GetButtonDown(confirmAndCancelReversed == false ? (int)JoystickActionName.Cancel : (int)JoystickActionName.Select);
        }

        public bool GetPlayButtonUp()
        {
            return player.GetButtonUp((int)JoystickActionName.Play);
        }

        public bool GetInspectButtonUp()
        {
            return player.GetButtonUp((int)JoystickActionName.Inspect);
        }

        public bool GetInspectButtonDown()
        {
            return player.GetButtonDown((int)JoystickActionName.Inspect);
        }

        public bool GetInspectButtonHeld()
        {
            return player.GetButton((int)JoystickActionName.Inspect);
        }

        /// <summary>
        /// Any one of the four logical buttons released this frame.
        /// </summary>
        public bool GetConfirmCanceInspectOrPlayButtonUp()
        {
            return GetSelectButtonUp() || GetCancelButtonUp() || GetInspectButtonUp() || GetPlayButtonUp();
        }

        /// <summary>
        /// The movement tween is killed first so a die still moving toward a target does not keep
        /// moving after its action has been canceled.
        /// </summary>
        public void GetCancelButtonUpCancelBattleAction(ActionInstance actionInstance)
        {
            if (GetCancelButtonUp())
            {
                KillActionInstanceMovementTween();
                actionInstance.JoystickActionCanceled();
            }
        }

        public bool GetLeftShoulderButtonUp()
        {
            return player.GetButtonUp((int)JoystickActionName.ShoulderLeft);
        }

        public bool GetRightShoulderButtonUp()
        {
            return player.GetButtonUp((int)JoystickActionName.ShoulderRight);
        }

        public bool GetLeftShoulderButtonDown()
        {
            return player.GetButtonDown((int)JoystickActionName.ShoulderLeft);
        }

        public bool GetRightShoulderButtonDown()
        {
            return player.GetButtonDown((int)JoystickActionName.ShoulderRight);
        }

        public bool GetLeftShoulderButtonHeld()
        {
            return player.GetButton((int)JoystickActionName.ShoulderLeft);
        }

        public bool GetRightShoulderButtonHeld()
        {
            return player.GetButton((int)JoystickActionName.ShoulderRight);
        }

        public bool GetStartButtonUp()
        {
            return player.GetButtonUp((int)JoystickActionName.Start);
        }

        public bool GetStartButtonDown()
        {
            return player.GetButtonDown((int)JoystickActionName.Start);
        }

        /// <summary>
        /// Each direction reads GetAxis, which is non-zero only on Rewired's repeating frames, so a
        /// held stick yields separate steps at the repeat rate instead of one every frame.
        /// </summary>
        public bool GetHorizontalAxisRight()
        {
            return GetAxis((int)JoystickActionName.Horizontal) >= deadZone;
        }

        public bool GetHorizontalAxisLeft()
        {
            return GetAxis((int)JoystickActionName.Horizontal) <= -deadZone;
        }

        public bool GetVerticalAxisUp()
        {
            return GetAxis((int)JoystickActionName.Vertical) >= deadZone;
        }

        public bool GetVerticalAxisDown()
        {
            return GetAxis((int)JoystickActionName.Vertical) <= -deadZone;
        }

        public bool GetAxisInput()
        {
            return GetHorizontalAxisRight() || GetHorizontalAxisLeft() || GetVerticalAxisUp() || GetVerticalAxisDown();
        }

        /// <summary>
        /// Returns the rounded axis value only on frames where the action reports a repeat and 0
        /// otherwise.
        /// </summary>
        private float GetAxis(int actionName)
        {
            if (player.GetButtonRepeating(actionName))
            {
                return GetAxisValue(actionName);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Rounds away from zero: 0.2 becomes 1, -0.7 becomes -1, and 0 stays 0, so an axis in the
        /// range -1 to 1 always yields -1, 0 or 1.
        /// </summary>
        private float GetAxisValue(int actionName)
        {
            float value = player.GetAxis(actionName);
            if (value > 0)
            {
                value = Mathf.CeilToInt(value);
            }
            else if (value < 0)
            {
                value = Mathf.FloorToInt(value);
            }

            return value;
        }

        #region ZoomableInstances

        /// <summary>
        /// Checks up, down, right and left in that order and moves at most once per call; up passes
        /// +1, which raises verticalIndex, and the result is true whenever a direction fired, even
        /// if the move stopped at an edge.
        /// </summary>
        public bool ZoomableInstanceInput(bool hasUpperHUD = false)
        {
            bool moved = false;

            if (GetVerticalAxisUp())
            {
                ZoomableInstanceMovement(false, 1, hasUpperHUD);
                moved = true;
            }
            else if (GetVerticalAxisDown())
            {
                ZoomableInstanceMovement(false, -1, hasUpperHUD);
                moved = true;
            }
            else if (GetHorizontalAxisRight())
            {
                ZoomableInstanceMovement(true, 1, hasUpperHUD);
                moved = true;
            }
            else if (GetHorizontalAxisLeft())
            {
                ZoomableInstanceMovement(true, -1, hasUpperHUD);
                moved = true;
            }

            return moved;
        }

        #region Target

        /// <summary>
        /// Targets form a single row, so only horizontal input is read and it moves through
        /// horizontalTargetInstanceList.
        /// </summary>
        public void TargetInstanceInput()
        {
            if (GetHorizontalAxisRight())
            {
                TargetInstanceMovement(1);
            }
            else if (GetHorizontalAxisLeft())
            {
                TargetInstanceMovement(-1);
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// On a click event, raycasts UI under the mouse and passes the first hit's GameObject to
        /// the callback, or calls the fallback when nothing was hit; with beforeRaycastCheck false
        /// the event is still read, updating hold state, but nothing is called.
        /// </summary>
        public void MouseInput(Action<GameObject> mouseInputAction, Action noValidRaycastMouseInputAction = null, bool beforeRaycastCheck = true)
        {
            if (GetMouseInputDragAndDropPointAndClick(true))
            {
                if (!beforeRaycastCheck)
                {
                    return;
                }

                List<RaycastResult> results = MouseInputUtility.GetUIObjectsOverMouse();

                if (results.Count > 0)
                {
                    RaycastResult gameObjectRaycasted = results.First();
                    mouseInputAction(gameObjectRaycasted.gameObject);
                }
                else if (noValidRaycastMouseInputAction != null)
                {
                    noValidRaycastMouseInputAction();
                }
            }
        }
        /// <summary>
        /// Unlike MouseInput, passes the full raycast list to the callback even when it is empty.
        /// </summary>
        public void MouseInputNoTargetSelectionCastStateMouseAction(Action<List<RaycastResult>> mouseInputAction, bool beforeRaycastCheck) //repetition
        {
            if (GetMouseInputDragAndDropPointAndClick(false))
            {
                if (!beforeRaycastCheck)
                {
                    return;
                }

                List<RaycastResult> results = MouseInputUtility.GetUIObjectsOverMouse();

                mouseInputAction(results);
            }
        }

        /// <summary>
        /// Hold: starts to drag the ActionInstance. Performs a normal click if the player is not holding the mouse button before the range specified (mouseHoldTimeInSeconds).
        /// </summary>
        /// <returns></returns>
        private bool GetMouseInputDragAndDropPointAndClick(bool setWaitingForTargetOrDiceMode)
        {
            // With no current action instance the press itself counts; once one exists only a
            // release outside the hold window counts. Example with a 0.2 second window: press at 0
            // counts, a release at 0.1 is ignored, and a later release after 0.2 counts, so a
            // quick click and a held drag both end with exactly one release event.
            input = BattleHandler.instance.CurrentActionInstance == null ? GetHoldAction() : GetReleaseAction();

            return input;
        }

        /// <summary>
        /// Counts only the press frame; a pending hold timer is stopped before a new one starts,
        /// and isHolding blocks a second start until that timer runs out.
        /// </summary>
        private bool GetHoldAction()
        {
            if (Input.GetMouseButtonDown(0) && isHolding == false)
            {
                isHolding = true;
                if (coroutineDetectMouseHoldAction != null)
                {
                    StopCoroutine(coroutineDetectMouseHoldAction);
                    coroutineDetectMouseHoldAction = null;
                }
                coroutineDetectMouseHoldAction = StartCoroutine(EnableReleaseActionAfterSecondsRoutine(mouseHoldTimeInSeconds));
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Counts a release only after the hold timer has cleared isHolding, and stops any timer
        /// still stored.
        /// </summary>
        private bool GetReleaseAction()
        {
            if (isHolding == false && Input.GetMouseButtonUp(0))
            {
                if (coroutineDetectMouseHoldAction != null)
                {
                    StopCoroutine(coroutineDetectMouseHoldAction);
                    coroutineDetectMouseHoldAction = null;
                }

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// True from a counted press until mouseHoldTimeInSeconds of realtime has passed.
        /// </summary>
        private bool isHolding = false;

        /// <summary>
        /// Uses realtime so the window still ends while the game is paused at time scale 0.
        /// </summary>
        private IEnumerator EnableReleaseActionAfterSecondsRoutine(float timeInSeconds)
        {
            yield return new WaitForSecondsRealtime(timeInSeconds);
            isHolding = false;
            coroutineDetectMouseHoldAction = null;
        }

        /// <summary>
        /// Example with a range of 1: cast position (0, -3) and the instance at (0, -1) give
        /// distance 2, above 1, and y -1 above -2.1, so it returns true; without a current action
        /// instance it returns false.
        /// </summary>
        public bool IsMouseOrTouchOnCastRange()
        {
            ActionInstance actionInstance = ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance;

            if (actionInstance != null)
            {
                if (Vector3.Distance(actionInstance.transform.position, actionInstance.OriginalCastPosition) > noTargetSelectionCastStateMouseRange &&
                    actionInstance.transform.position.y > noTargetSelectionDiceTrayCastYPosition)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// While true, TouchDragInput ignores drag movement; DisableWaitingForTargetOrDiceMode
        /// clears it.
        /// </summary>
        private bool waitingForTargetOrDiceMode = false;
        /// <summary>
        /// Converted mouse position recorded on touch down, compared with later positions to decide
        /// when a drag starts.
        /// </summary>
        private Vector3 waitingForDraggingOnChooseTargetOrDiceModeStartingPosition = default;

        public void DisableWaitingForTargetOrDiceMode()
        {
            waitingForTargetOrDiceMode = false;
        }

        /// <summary>
        /// Called every frame for touch-style dragging: on a press the first UI hit's parent
        /// ActionInstance is remembered along with the start position, and while the button stays
        /// down the drag begins once the touch has moved far enough.
        /// </summary>
        public void TouchDragInput()
        {
            if (Input.GetMouseButtonDown(0))
            {
                List<RaycastResult> results = MouseInputUtility.GetUIObjectsOverMouse();

                if (results.Count > 0)
                {
                    RaycastResult gameObjectRaycasted = results.First();
                    actionInstanceTouched = gameObjectRaycasted.gameObject.GetComponentInParent<ActionInstance>();

                    if (actionInstanceTouched != null)
                    {
                        // In waiting mode a new touch on an action instance only stops the current
                        // instance from following the mouse, and the frame ends there.
                        if (waitingForTargetOrDiceMode && ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance != null)
                        {
                            ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance.StopFollowingMouse();
                            return;
                        }
                        else
                        {
                            waitingForTargetOrDiceMode = false;
                            waitingForDraggingOnChooseTargetOrDiceModeStartingPosition = GetActionInstanceConvertedMousePosition();
                        }
                    }
                }
            }
            if (waitingForTargetOrDiceMode)
            {
                return;
            }

            // With the right-click dice preview open, any remembered touch is dropped so no drag
            // can start underneath the preview.
            if (onMouseRightClickPreviewDice.DicePreviewOn == false)
            {
                if (Input.GetMouseButton(0) && actionInstanceTouched != null)
                {
                    // The instance running the choose-dice action cannot be dragged during any of
                    // the three choose-dice states; the touch is dropped instead.
                    if ((ReferenceSingleton<GameStateManager>.Instance.CurrentState == ReferenceSingleton<GameStateManager>.Instance.ChooseDiceState ||
                        ReferenceSingleton<GameStateManager>.Instance.CurrentState == ReferenceSingleton<GameStateManager>.Instance.ChooseEnemyDiceState ||
                        ReferenceSingleton<GameStateManager>.Instance.CurrentState == ReferenceSingleton<GameStateManager>.Instance.ChoosePlayerDiceState) &&
                        actionInstanceTouched == chooseDiceActionInstanceReference.Value)
                    {
                        actionInstanceTouched = null;
                        return;
                    }

                    // Example with a range of 0.5: start (1, 1) and current (1.3, 1.4) give
                    // exactly 0.5, so nothing happens; at (1.4, 1.5) the distance is about 0.64
                    // and the drag starts. Both points are in converted space, so the range is
                    // measured after the mouse divisor.
                    if (Vector3.Distance(waitingForDraggingOnChooseTargetOrDiceModeStartingPosition, GetActionInstanceConvertedMousePosition()) > InputManager.Instance.TouchStartDraggingRange)
                    {
                        if (actionInstanceTouched.StartFollowingMouse())
                        {
                            actionInstanceTouched.DiceDragInputComputed();
                        }

                        // Cleared whether or not StartFollowingMouse succeeded, so each touch
                        // makes at most one drag attempt.
                        actionInstanceTouched = null;
                    }
                }
            }
            else
            {
                actionInstanceTouched = null;
            }
        }

        /// <summary>
        /// Instance under the current touch; set on press and cleared once a drag is attempted or
        /// refused.
        /// </summary>
        ActionInstance actionInstanceTouched;

        public OnMouseRightClickPreviewDice OnMouseRightClickPreviewDice { get => onMouseRightClickPreviewDice; }

        /// <summary>
        /// One-shot close callback for an open UI; CheckOpenedUICloseIt invokes it and then clears
        /// it.
        /// </summary>
        public Action OpenedUICloseItAction;

        /// <summary>
        /// Mouse/keyboard mode only: when the shortcut fired and an open UI was closed by it, the
        /// press is spent on the close; otherwise the dice preview is turned off and the shortcut
        /// runs.
        /// </summary>
        public void GetUIShortcutInput(bool inputCheck, Action inputAction)
        {
            if (IsJoystickBeingUsed)
            {
                return;
            }

            if (inputCheck && !CheckOpenedUICloseIt())
            {
                onMouseRightClickPreviewDice.TryTurnOffDicePreview();

                inputAction();
            }
        }

        /// <summary>
        /// If there is a UI open it will be closed
        /// </summary>
        /// <returns></returns>
        public bool CheckOpenedUICloseIt()
        {
            // Set to null after the call, so each registration closes its UI at most once.
            if (OpenedUICloseItAction != null)
            {
                OpenedUICloseItAction();
                OpenedUICloseItAction = null;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Dice pool, draw pool, discard, corruption meter and sentinel buttons respond in both
        /// modes.
        /// </summary>
        public bool GetDicePoolButtonUp()
        {
            bool value = player.GetButtonUp((int)JoystickActionName.DicePool);

            return value;
        }

        public bool GetDrawPoolButtonUp()
        {
            bool value = player.GetButtonUp((int)JoystickActionName.DrawPool);

            return value;
        }

        public bool GetDiscardButtonUp()
        {
            bool value = player.GetButtonUp((int)JoystickActionName.Discard);

            return value;
        }

        public bool GetCorruptionMeterButtonUp()
        {
            bool value = player.GetButtonUp((int)JoystickActionName.CorruptionMeter);

            return value;
        }

        public bool GetSentinelsButtonUp()
        {
            bool value = player.GetButtonUp((int)JoystickActionName.Sentinels);

            return value;
        }

        /// <summary>
        /// Map and end turn shortcuts answer only in mouse/keyboard mode and always return false in
        /// joystick mode.
        /// </summary>
        public bool GetMapButtonUp()
        {
            if (IsJoystickBeingUsed)
            {
                return false;
            }

            bool value = player.GetButtonUp((int)JoystickActionName.Map);

            return value;
        }

        public bool GetEndTurnButtonUp()
        {
            if (IsJoystickBeingUsed)
            {
                return false;
            }

            bool value = player.GetButtonUp((int)JoystickActionName.EndTurn);

            return value;
        }

        /// <summary>
        /// Also read by Update for the mouse-mode escape.
        /// </summary>
        public bool GetSettingsBackButtonUp()
        {
            bool value = player.GetButtonUp((int)JoystickActionName.CloseSettings);

            return value;
        }

        /// <summary>
        /// Assigned only by InitializeDiceAndVirtuesButtons, so it stays null outside battle
        /// scenes.
        /// </summary>
        private RunesPanelInitializer runesPanelInitializer;

        public RunesPanelInitializer RunesPanelInitializer { get => runesPanelInitializer; }

        /// <summary>
        /// Private and only called from Start in battle scenes; the closures are appended, so entry
        /// order fixes which shortcut maps to which action.
        /// </summary>
        private void InitializeDiceAndVirtuesButtons()
        {
            GetDiceButtonUpInputs.Add(() =>
            {
                bool value = player.GetButtonUp((int)JoystickActionName.RuneOne);
                return value;
            });

            GetDiceButtonUpInputs.Add(() =>
            {
                bool value = player.GetButtonUp((int)JoystickActionName.RuneTwo);
                return value;
            });

            GetDiceButtonUpInputs.Add(() =>
            {    
                bool value = player.GetButtonUp((int)JoystickActionName.RuneThree);
                return value;
            });

            GetDiceButtonUpInputs.Add(() =>
            {
                bool value = player.GetButtonUp((int)JoystickActionName.RuneFour);
                return value;
            });

            GetDiceButtonUpInputs.Add(() =>
            {
                bool value = player.GetButtonUp((int)JoystickActionName.RuneFive);
                return value;
            });

            GetDiceButtonUpInputs.Add(() =>
            {
                bool value = player.GetButtonUp((int)JoystickActionName.RuneSix);
                return value;
            });

            GetDiceButtonUpInputs.Add(() =>
            {
                bool value = player.GetButtonUp((int)JoystickActionName.RuneSeven);
                return value;
            });

            GetDiceButtonUpInputs.Add(() =>
            {
                bool value = player.GetButtonUp((int)JoystickActionName.RuneEight);
                return value;
            });

            GetVirtuesButtonUpInputs.Add(() =>
            {
                bool value = player.GetButtonUp((int)JoystickActionName.OmenOne);
                return value;
            });

            GetVirtuesButtonUpInputs.Add(() =>
            {
                bool value = player.GetButtonUp((int)JoystickActionName.OmenTwo);
                return value;
            });

            GetVirtuesButtonUpInputs.Add(() =>
            {
                bool value = player.GetButtonUp((int)JoystickActionName.OmenThree);
                return value;
            });

            GetVirtuesButtonUpInputs.Add(() =>
            {
                bool value = player.GetButtonUp((int)JoystickActionName.OmenFour);
                return value;
            });

            GetVirtuesButtonUpInputs.Add(() =>
            {
                bool value = player.GetButtonUp((int)JoystickActionName.OmenFive);
                return value;
            });

            GetVirtuesButtonUpInputs.Add(() =>
            {
                bool value = player.GetButtonUp((int)JoystickActionName.OmenSix);
                return value;
            });

            GetVirtuesButtonUpInputs.Add(() =>
            {
                bool value = player.GetButtonUp((int)JoystickActionName.OmenSeven);
                return value;
            });

            runesPanelInitializer = runesPanelReference.value.GetComponent<RunesPanelInitializer>();
        }

        #region ZoomableInstance

        /// <summary>
        /// Steps the cursor one cell; maxIndex is the edge in the direction of travel, e.g. a
        /// six-entry row gives 5 for right and 0 for left, and a move starting there is dropped.
        /// </summary>
        private void ZoomableInstanceMovement(bool horizontal, int axisValue, bool hasUpperHUD = false)
        {
            int currentListCount = horizontal ? horizontalZoomableInstanceList.Count : verticalZoomableInstanceList.Count;
            int maxIndex = axisValue == 1 ? currentListCount - 1 : 0;
            int currentIndex = horizontal ? horizontalIndex : verticalIndex;

            // Outside the first two tutorials, a move on the last row with hasUpperHUD set goes
            // through the upper HUD layout rules first; hover is moved off and back on around that
            // call.
            if (isOnBattleTutorialOne == false && isOnBattleTutorialTwo == false)
            {
                if (hasUpperHUD && verticalIndex == verticalZoomableInstanceList.Count - 1)
                {
                    CurrentZoomableInstance.OnMouseExit();

                    bool hasChanged = CalculateNextZoomableOnUpperHUD(horizontal, axisValue);

                    CurrentZoomableInstance.OnMouseOver();

                    // A true result means the upper HUD rules handled the move; false falls
                    // through to the generic grid move below.
                    if (hasChanged)
                    {
                        return;
                    }
                }
            }

            if (currentIndex == maxIndex)
            {
                return;
            }

            int verticalAxisValueMultiplier = 1;

            if (!horizontal)
            {
                // Vertical moves may skip one empty row; a multiplier of 0 means there is no
                // non-empty row to go to.
                verticalAxisValueMultiplier = TryJumpingEmptyHorizontalList(currentIndex, axisValue);

                if (verticalAxisValueMultiplier == 0)
                {
                    return;
                }
            }

            // Hover is removed while the indexes still point at the old element and added after
            // they point at the new one.
            CurrentZoomableInstance.OnMouseExit();

            if (!horizontal)
            {
                // Computed before verticalIndex changes, so horizontalZoomableInstanceList and
                // CurrentZoomableInstance still refer to the row being left.
                horizontalIndex = GetHorizontalIndexToNearestZoomableInstanceOnNextHorizontalList(
                    currentIndex, axisValue, verticalAxisValueMultiplier, verticalZoomableInstanceList,
                    horizontalZoomableInstanceList, CurrentZoomableInstance);
            }

            if (horizontal)
            {
                horizontalIndex += axisValue;
            }
            else
            {
                // A multiplier of 2 jumps over the empty row in between.
                verticalIndex += axisValue * verticalAxisValueMultiplier;
            }


            CurrentZoomableInstance.OnMouseOver();
        }

        /// <summary>
        /// Moves within the upper HUD row laid out by GetLeftUpperHUDHorizontalList then
        /// GetRightUpperHUDHorizontalList: a leading group at indexes 0 to omensListMaxIndex, the
        /// active omens as a grid totalBlessingByLine wide, then the right group from
        /// rightBlessingsMinIndex. Returns false to hand the move back to the generic grid logic.
        /// </summary>
        private bool CalculateNextZoomableOnUpperHUD(bool horizontal, int axisValue)
        {
            // The leading group starts with one slot for each active level indicator.
            int omensListCount = (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentRunAnomalyLevelActive ? 1 : 0) +
            (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentRunAstreasHeartEnabled ? 1 : 0);

            int omensListMaxIndex = omensListCount - 1;
            int totalBlessingByLine = upperHUDJoystickInput.TotalBlessingByLine;
            // Example used below: 2 modifiers and only the anomaly level give omensListCount 3 and
            // omensListMaxIndex 2; 7 omens, a line width of 4 and a right group of 6 give a
            // 16-entry row with rightBlessingsMinIndex 10 and omens at indexes 3 to 9.
            int rightBlessingsMinIndex = verticalZoomableInstanceList[verticalIndex].Count - rightUpperHUDTotalZoomables;

            List<RunModifier> activeRunModifiers = ReferenceSingleton<AssetsReference>.Instance.DailyRunHandler.RunModifiersHandler.ActiveRunModifiers;

            // Capped at five because GetLeftUpperHUDHorizontalList shows at most four modifiers
            // plus one extra entry once there are more than four.
            if (activeRunModifiers.Count >= 5)
            {
                omensListMaxIndex = omensListMaxIndex + 5;
                omensListCount = omensListCount + 5;
            }
            else
            {
                omensListMaxIndex = omensListMaxIndex + activeRunModifiers.Count;
                omensListCount = omensListCount + activeRunModifiers.Count;
            }

            // Right group: vertical moves always return false so the generic code changes row.
            if (horizontalIndex >= rightBlessingsMinIndex)
            {
                if (horizontalIndex == rightBlessingsMinIndex)
                {
                    if (horizontal)
                    {
                        if (axisValue < 0)
                        {
                            // Moving left off the first right entry jumps to the last omen of the
                            // first grid line: 4 plus 2 gives index 6 in the example, used only if
                            // it lies before the right group; otherwise the entry just before the
                            // group, clamped at 0.
                            int omenIndex = totalBlessingByLine + omensListMaxIndex;

                            if (rightBlessingsMinIndex > omenIndex)
                            {
                                horizontalIndex = omenIndex;
                            }
                            else
                            {
                                horizontalIndex = rightBlessingsMinIndex - 1;

                                if (horizontalIndex < 0)
                                {
                                    horizontalIndex = 0;
                                }
                            }
                        }
                        else
                        {
                            horizontalIndex += axisValue;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    if (horizontal)
                    {
                        horizontalIndex += axisValue;

                        // Inside the right group a horizontal step is clamped at the row's last
                        // entry.
                        if (horizontalIndex >= verticalZoomableInstanceList[verticalIndex].Count)
                        {
                            horizontalIndex = verticalZoomableInstanceList[verticalIndex].Count - 1;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            else if (horizontalIndex > omensListMaxIndex && horizontalIndex < rightBlessingsMinIndex)
            {
                // One-based position inside the omen grid: in the example index 3 gives 1, index 6
                // gives 4 and index 7 gives 5.
                int blessingIndex = horizontalIndex - omensListCount + 1;

                if (horizontal)
                {
                    if (axisValue > 0)
                    {
                        // Right from the end of a grid line or from the last omen jumps into the
                        // right group: index 6 (position 4) or index 9 both go to 10, while index
                        // 4 just moves to 5.
                        if (blessingIndex % totalBlessingByLine == 0 || horizontalIndex == rightBlessingsMinIndex - 1)
                        {
                            horizontalIndex = rightBlessingsMinIndex;
                        }
                        else
                        {
                            horizontalIndex += axisValue;
                        }
                    }
                    else
                    {
                        int divideByBlessingsRowMinCount = blessingIndex / totalBlessingByLine;

                        if (divideByBlessingsRowMinCount == 0)
                        {
                            divideByBlessingsRowMinCount = 1;
                        }

                        // Left from the start of a line returns to the leading group: index 7 is
                        // position 5, 5 divided by 4 is 1, the modulus is 5 and 5 mod 5 is 0, so
                        // it goes to index 2; index 3 also qualifies through position 1, and index
                        // 5 (position 3) just moves to 4.
                        int modBlessingRowPlusOmen = totalBlessingByLine * divideByBlessingsRowMinCount + 1;

                        if (blessingIndex % modBlessingRowPlusOmen == 0 || blessingIndex - 1 == 0)
                        {
                            // An empty leading group leaves the index where it is.
                            if (omensListCount > 0)
                            {
                                horizontalIndex = omensListMaxIndex;
                            }
                        }
                        else
                        {
                            horizontalIndex += axisValue;
                        }
                    }
                }
                else
                {
                    if (axisValue > 0)
                    {
                        // Up moves back one grid line only while the result stays past the leading
                        // group: index 7 becomes 3, but index 5 would give 1 and stays.
                        if (horizontalIndex - totalBlessingByLine > omensListMaxIndex)
                        {
                            horizontalIndex -= totalBlessingByLine;
                        }
                    }
                    else
                    {
                        // Down stays within the grid while a full line fits before the right
                        // group; index 5 simply becomes 9.
                        if (horizontalIndex + totalBlessingByLine >= rightBlessingsMinIndex)
                        {
                            int previousMaxIndex = 0;

                            // Finds the last value reached by stepping from omensListMaxIndex in
                            // steps of line width plus one; in the example that is 2 then 7, so
                            // previousMaxIndex is 7.
                            for (int i = omensListMaxIndex; i < rightBlessingsMinIndex; i += totalBlessingByLine + 1)
                            {
                                previousMaxIndex = i;
                            }

                            // From index 7 or later the move returns false so the generic logic
                            // leaves the row; index 6 instead goes to 9, the last omen.
                            if (horizontalIndex >= previousMaxIndex)
                            {
                                return false;
                            }
                            else
                            {
                                horizontalIndex = rightBlessingsMinIndex - 1;
                            }
                        }
                        else
                        {
                            horizontalIndex += totalBlessingByLine;
                        }
                    }
                }
            }
            else
            {
                // Leading group: right jumps to the first omen and left does nothing.
                if (horizontal)
                {
                    if (axisValue > 0)
                    {
                        horizontalIndex = omensListCount;
                    }
                }
                else
                {
                    // Vertical input moves sideways inside the leading group; moving down past
                    // index 0 resets it to 0 and drops verticalIndex to the next non-empty row
                    // below.
                    horizontalIndex += axisValue;

                    if (horizontalIndex <= -1)
                    {
                        horizontalIndex = 0;

                        int previousVerticalIndex = verticalIndex;

                        verticalIndex += axisValue;

                        while (verticalZoomableInstanceList[verticalIndex].Count() == 0)
                        {
                            verticalIndex += axisValue;

                            if (verticalIndex < 0)
                            {
                                verticalIndex = previousVerticalIndex;
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns 1 when the next row has entries, 2 when it is empty but the row after it is the
        /// final row in that direction and has entries, and 0 otherwise. Example: rows [A, empty,
        /// C] moving up from 0 return 2; with a fourth row above C they return 0.
        /// </summary>
        private int TryJumpingEmptyHorizontalList(int listIndex, int axisValue)
        {
            int tryingListIndex = listIndex + axisValue;
            if (verticalZoomableInstanceList[tryingListIndex].Count == 0)
            {
                tryingListIndex = listIndex + (axisValue * 2);

                int maxIndex = axisValue == 1 ? verticalZoomableInstanceList.Count - 1 : 0;

                if (tryingListIndex == maxIndex)
                {
                    if (verticalZoomableInstanceList[tryingListIndex].Count == 0)
                    {
                        return 0;
                    }
                    else
                    {
                        return 2;
                    }
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// Picks the entry in the target row closest in 2D to the current element, ignoring entries
        /// that also appear in the current row, and returns its first index in the full target row;
        /// if nothing remains, IndexOf(null) gives -1.
        /// </summary>
        public int GetHorizontalIndexToNearestZoomableInstanceOnNextHorizontalList(int listIndex, int axisValue, int verticalAxisValueMultiplier,
            List<List<ZoomableInstance>> verticalList, List<ZoomableInstance> horizontalList, ZoomableInstance currentZoomableInstance)
        {
            int nextListIndex = listIndex + axisValue * verticalAxisValueMultiplier;
            List<ZoomableInstance> possibleZoomableInstances = verticalList[nextListIndex].Duplicate();
            // Large starting distance so the first candidate always becomes the nearest.
            float nearestDistance = 100000000;
            ZoomableInstance nearestZoomableInstanceMouse = null;

            possibleZoomableInstances.RemoveAll(z => horizontalList.Contains(z));

            for (int i = 0; i < possibleZoomableInstances.Count; i++)
            {
                // Vector2.Distance drops z, so depth differences between rows do not affect the
                // choice.
                float distance = Vector2.Distance(possibleZoomableInstances[i].transform.position, currentZoomableInstance.transform.position);
                if (distance < nearestDistance)
                {
                    nearestDistance = distance;

                    nearestZoomableInstanceMouse = possibleZoomableInstances[i];
                }
            }

            return verticalList[nextListIndex].IndexOf(nearestZoomableInstanceMouse);
        }

        /// <summary>
        /// Hovers whatever the indexes already point at; callers set the indexes first.
        /// </summary>
        public void GoToFirstZoomableInstance()
        {
            CurrentZoomableInstance.OnMouseOver();
        }

        #endregion

        #region Target

        /// <summary>
        /// Stops at either end of the target row; otherwise moves hover to the neighbouring target
        /// and tweens the current action instance onto that target's dice placement.
        /// </summary>
        private void TargetInstanceMovement(int axisValue)
        {
            int maxIndex = axisValue == 1 ? horizontalTargetInstanceList.Count - 1 : 0;

            if (horizontalIndex == maxIndex)
            {
                return;
            }

            CurrentTargetInstance.OnMouseExit();

            horizontalIndex += axisValue;

            CurrentTargetInstance.OnMouseOver();

            MoveActionInstanceToCurrentTargetInstance();
        }

        /// <summary>
        /// Applies hover and the action instance move for the target at the current index, which
        /// callers set beforehand.
        /// </summary>
        public void GoToFirstTargetInstance()
        {
            CurrentTargetInstance.OnMouseOver();

            MoveActionInstanceToCurrentTargetInstance();
        }

        #endregion

        #region ActionInstance
        /// <summary>
        /// Most recent movement tween, kept so a new move or a cancel can kill it.
        /// </summary>
        Tween diceMovementTween;

        /// <summary>
        /// Requires a current action instance in BattleHandler; any earlier tween is killed first,
        /// so only the latest move runs, and the callback is attached after the tween is created.
        /// </summary>
        public void MoveActionInstance(Vector3 position, TweenCallback afterActionInstanceMovementAction = null)
        {
            Transform positionToMoveTransform = ReferenceSingleton<BattleHandler>.instance.CurrentActionInstance.transform;

            KillActionInstanceMovementTween();

            diceMovementTween = positionToMoveTransform.DOMove(position, actionInstanceMovementDuration);

            diceMovementTween.onComplete = afterActionInstanceMovementAction;
        }

        public void KillActionInstanceMovementTween()
        {
            // DOTween's Kill without arguments does not complete the tween, so its onComplete
            // callback does not run.
            if (diceMovementTween != null)
            {
                diceMovementTween.Kill();
            }
        }

        /// <summary>
        /// Dice get the cast-space adjustment below; other action instances go to the placement
        /// point with z set to 0.
        /// </summary>
        public void MoveActionInstanceToDicePlacementCastAction(TweenCallback afterActionInstanceMovementAction = null)
        {
            Vector3 position = GetDiceOnTargetCastSpacePositionAdjustment(battleActionCastDicePlacementTransformReference.value.position, ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance is DiceInstance);
            
            MoveActionInstance(position, afterActionInstanceMovementAction);
        }
        
        /// <summary>
        /// Example with parallax 0.2, offset 0.1, divisor 1.052 and y offset 0.08: (3, 1, 5)
        /// becomes (3.3, 1, 0), then about (3.137, 0.951, 0), then (3.137, 1.031, 0).
        /// </summary>
        public Vector3 GetDiceOnTargetCastSpacePositionAdjustment(Vector3 noTargetCastSpaceInstancePosition, bool diceInstance = true)
        {
            if (diceInstance)
            {
                Vector3 parallaxAdjustment = Vector3.right * (parallaxMovementAmount + diceParallaxMovementAdjustmentMouse);
                Vector3 yAdjustment = Vector3.up * diceYAdjustmentTargetCastSpaceInstanceMouse;
                return (noTargetCastSpaceInstancePosition.ZeroZ() + parallaxAdjustment) / dicePositioningTargetCastSpaceInstanceFactorMouse + yAdjustment;
            }
            else
            {
                return noTargetCastSpaceInstancePosition.ZeroZ();
            }
        }

        private void MoveActionInstanceToCurrentTargetInstance()
        {
            // The placement is the first DicePlacement under the target's parent, so the target
            // and its placement must share that parent.
            Vector3 position = CurrentTargetInstance.transform.parent.GetComponentInChildren<DicePlacement>().transform.position.ZeroZ();

            MoveActionInstance(GetActionInstanceConvertedPositionJoystick(position));
        }

        /// <summary>
        /// For dice the position is divided and shifted up before the parallax offset is added;
        /// other action instances only get the parallax offset.
        /// </summary>
        private Vector3 GetActionInstanceConvertedPositionJoystick(Vector3 position)
        {
            Vector3 parallaxAdjustment = Vector3.right * parallaxMovementAmount;
            if (ReferenceSingleton<BattleHandler>.instance.CurrentActionInstance is DiceInstance)
            {
                Vector3 yAdjustment = Vector3.up * diceYAdjustmentJoystick;
                return (position / dicePositioningFactorJoystick + yAdjustment) + parallaxAdjustment;
            }
            else
            {
                return position + parallaxAdjustment;
            }
        }

        public Vector3 GetActionInstanceConvertedMousePosition()
        {
            // Mouse position is taken to world space through the main camera and z is cleared
            // before conversion.
            Vector3 position = mainCameraReference.value.ScreenToWorldPoint(Input.mousePosition).ZeroZ();
            return GetActionInstanceConvertedPositionMouse(position);
        }

        /// <summary>
        /// Example with divisor 1.1, no y offset, no parallax and depth -1.25: world (2.2, 1.1, 0)
        /// becomes (2, 1, -1.25).
        /// </summary>
        private Vector3 GetActionInstanceConvertedPositionMouse(Vector3 position)
        {
            Vector3 parallaxAdjustment = Vector3.right * (parallaxMovementAmount + diceParallaxMovementAdjustmentMouse);
            Vector3 depthPosition = Vector3.forward * diceDepthWhenDraggingMouse;
            Vector3 yAdjustment = Vector3.up * diceYAdjustmentMouse;
            return (position / dicePositioningFactorMouse + yAdjustment) + depthPosition + parallaxAdjustment;
        }

        /// <summary>
        /// The current action instance is cast with as and used without a null check, so it must be
        /// a DiceInstance; hand positions are refreshed even when nothing was being dragged.
        /// </summary>
        public void CheckIfAnyDiceIsBeingDraggedAndCancelDrag()
        {
            if (ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance != null)
            {
                DiceInstance draggedDice = ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance as DiceInstance;

                draggedDice.SetDragging(false);

                draggedDice.GoBackToOriginalPositionAnimation(returningToHandAfterDrag: true);

                ReferenceSingleton<CursorHandler>.Instance.ToggleCursor(true);
            }

            ReferenceSingleton<PlayerDiceHandPositioningAnimationManager>.Instance.UpdateDiceInHandPosition();
        }
        #endregion


        #region Fill Zoomable Instance List

        /// <summary>
        /// horizontalIndex becomes 1 because hand rows built with buttons put the dice bag at index
        /// 0, so index 1 is the first entry after it.
        /// </summary>
        public void ClearZoomableInstanceVerticalList()
        {
            horizontalIndex = 1;
            verticalIndex = 0;
            verticalZoomableInstanceList.Clear();
        }

        /// <summary>
        /// Stores the caller's list itself, so later changes to that list change the row.
        /// </summary>
        public void AddToVerticalList(List<ZoomableInstance> zoomableInstances)
        {
            verticalZoomableInstanceList.Add(zoomableInstances);
        }

        /// <summary>
        /// Filtering parses as not-filtering, or (passes the ChooseDiceAction condition and is not
        /// on the cast space), so without filtering every hand die is added. Buttons are added only
        /// when neither filtering nor in the preview tutorial. Example row: [bag, d1, d2, d3,
        /// endTurn, discard].
        /// </summary>
        public void AddPlayerDiceInstanceToVerticalList(bool chooseDiceActionRemoveNonValidDice = false, bool dicePreviewTutorial = false, bool ignoreEndTurn = false)
        {
            List<ZoomableInstance> diceInstances = new List<ZoomableInstance>();

            List<DiceInstance> handDices = ReferenceSingleton<PlayerDiceHandHolder>.Instance.handDices;

            for (int i = 0; i < handDices.Count; i++)
            {
                if (!chooseDiceActionRemoveNonValidDice || ((chooseDiceActionInstanceReference.Value.ActionFace.BattleAction as ChooseDiceAction).CheckCondition(handDices[i])) &&
                    handDices[i].DiceState != DiceState.OnBattleActionCastSpace)
                {
                    diceInstances.Add(handDices[i]);
                }
            }
            
            // An empty hand adds no row outside tutorial one, which shifts the index of every row
            // added afterwards.
            if (handDices.Count > 0 || isOnBattleTutorialOne)
            {
                if (!chooseDiceActionRemoveNonValidDice && !dicePreviewTutorial)
                {
                    if (ignoreEndTurn)
                    {
                        AddDiceBagDiscardButtons(diceInstances);
                    }
                    else
                    {
                        AddDiceBagDiscardAndEndTurnButtons(diceInstances);
                    }
                }

                verticalZoomableInstanceList.Add(diceInstances);
            }

            if (isOnBattleTutorialOne && handDices.Count == 0)
            {
                horizontalIndex = 0;
            }
        }

        /// <summary>
        /// Dice bag first, end turn unless the rune tutorial is on, discard last;
        /// SetIsOnBattleTutorialTwoRuneTutorial relies on discard being last when it reinserts end
        /// turn.
        /// </summary>
        public void AddDiceBagDiscardAndEndTurnButtons(List<ZoomableInstance> horizontalList)
        {
            horizontalList.Insert(0, diceBagButtonZoomableInstanceReference.Value);

            if (!isOnBattleTutorialTwoRuneTutorial)
            {
                horizontalList.Add(endTurnButtonZoomableInstanceReference.Value);
            }

            horizontalList.Add(discardPoolButtonZoomableInstanceReference.Value);
        }

        public void AddDiceBagDiscardButtons(List<ZoomableInstance> horizontalList)
        {
            horizontalList.Insert(0, diceBagButtonZoomableInstanceReference.Value);

            horizontalList.Add(discardPoolButtonZoomableInstanceReference.Value);
        }

        /// <summary>
        /// Companions come before enemies, each unit contributing the dice its UnitsDiceActivation
        /// offers; the row is added even when empty, and TryJumpingEmptyHorizontalList lets
        /// vertical moves skip it.
        /// </summary>
        public void AddCompanionAndEnemyDiceToVerticalList(bool chooseDiceActionRemoveNonValidDice = false, bool addOnlyEnemies = false)
        {
            List<ZoomableInstance> allInstances = new List<ZoomableInstance>();

            List<GameObject> entities = new List<GameObject>();

            if (!addOnlyEnemies)
            {
                entities.AddRange(currentCompanions.ActiveCompanions);
            }

            entities.AddRange(currentCorruptedAnimals.activeCorruptedAnimals);

            for (int i = 0; i < entities.Count; i++)
            {
                List<DiceInstance> instances = entities[i].GetComponent<UnitsDiceActivation>().GetDiceInstancesToRoll(chooseDiceActionRemoveNonValidDice);

                if (chooseDiceActionRemoveNonValidDice)
                {
                    ChooseDiceAction currentChooseDiceAction = chooseDiceActionInstanceReference.Value.ActionFace.BattleAction as ChooseDiceAction;

                    // Filtering also drops dice already on the cast space, matching the hand row's
                    // rule.
                    instances.RemoveAll((DiceInstance diceInstance) => !currentChooseDiceAction.CheckCondition(diceInstance) || diceInstance.DiceState == DiceState.OnBattleActionCastSpace);
                }

                if (instances.Count > 0)
                {
                    allInstances.AddRange(instances);
                }
            }

            verticalZoomableInstanceList.Add(allInstances);
        }

        /// <summary>
        /// Builds the row CalculateNextZoomableOnUpperHUD expects and records the right group's
        /// size, so it must be rebuilt whenever that group changes.
        /// </summary>
        public void AddUpperHUDToVerticalList()
        {
            List<ZoomableInstance> upperHUD = new List<ZoomableInstance>();

            upperHUD.AddRange(GetLeftUpperHUDHorizontalList());

            List<ZoomableInstance> rightList = GetRightUpperHUDHorizontalList();

            rightUpperHUDTotalZoomables = rightList.Count;

            upperHUD.AddRange(rightList);

            verticalZoomableInstanceList.Add(upperHUD);
        }

        /// <summary>
        /// Example with six modifiers: the row starts with the extra entry followed by modifiers 3,
        /// 2, 1, 0; then the Astrea and/or anomaly indicators, then the active omens.
        /// </summary>
        public List<ZoomableInstance> GetLeftUpperHUDHorizontalList()
        {
            List<ZoomableInstance> leftUpperHUD = new List<ZoomableInstance>();

            RunModifiersHolders runModifiersHolders = runModifiersHoldersGameObjectReference.value.GetComponent<RunModifiersHolders>();

            List<RunModifier> activeRunModifiers = ReferenceSingleton<AssetsReference>.Instance.DailyRunHandler.RunModifiersHandler.ActiveRunModifiers;

            int modifiersCountForLoop = activeRunModifiers.Count;

            if (activeRunModifiers.Count > 4)
            {
                leftUpperHUD.Add(runModifiersHolders.MoreModifiersZoomablesInstances);

                modifiersCountForLoop = 4;
            }

            for (int i = modifiersCountForLoop - 1; i >= 0; i--)
            {
                leftUpperHUD.Add(runModifiersHolders.ModifiersZoomablesInstances[i]);
            }

            bool hasAnomalyLevelActive = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentRunAnomalyLevelActive;
            bool hasAstreasGateActive = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentRunAstreasHeartEnabled;

            if (hasAnomalyLevelActive && hasAstreasGateActive)
            {
                leftUpperHUD.Add(astreaLevelZoomableInstanceReference.Value);
                leftUpperHUD.Add(anomalyLevelZoomableInstanceReference.Value);
            }
            else if (hasAnomalyLevelActive)
            {
                leftUpperHUD.Add(anomalyLevelZoomableInstanceReference.Value);
            }
            else  if (hasAstreasGateActive)
            {
                leftUpperHUD.Add(astreaLevelZoomableInstanceReference.Value);
            }

            leftUpperHUD.AddRange(playerCurrentOmens.ActiveOmens);

            return leftUpperHUD;
        }

        /// <summary>
        /// Five or six entries, depending on whether the heart preview button is interactable.
        /// </summary>
        public List<ZoomableInstance> GetRightUpperHUDHorizontalList()
        {
            List<ZoomableInstance> rightUpperHUD = new List<ZoomableInstance>();

            if (heartPreviewButtonZoomableInstanceReference.Value.GetComponent<Button>().interactable)
            {
                rightUpperHUD.Add(heartPreviewButtonZoomableInstanceReference.Value);
            }

            rightUpperHUD.Add(dicePoolButtonZoomableInstanceReference.Value);
            rightUpperHUD.Add(companionPreviewButtonZoomableInstanceReference.Value);
            rightUpperHUD.Add(mapButtonZoomableInstanceReference.Value);
            rightUpperHUD.Add(starShardsZoomableInstanceReference.Value);
            rightUpperHUD.Add(settingsButtonZoomableInstanceReference.Value);

            return rightUpperHUD;
        }

        /// <summary>
        /// Resets the shared horizontalIndex as well, which also moves the zoomable grid cursor.
        /// </summary>
        public void ClearTargetInstanceVerticalList()
        {
            horizontalIndex = 0;
            horizontalTargetInstanceList.Clear();
        }

        /// <summary>
        /// Uses the first TargetInstance found under each companion, in ActiveCompanions order.
        /// </summary>
        public void AddCompanionToTargetInstanceList()
        {
            List<GameObject> currentCompanionsList = currentCompanions.ActiveCompanions;

            for (int i = 0; i < currentCompanionsList.Count; i++)
            {
                horizontalTargetInstanceList.Add(currentCompanionsList[i].GetComponentInChildren<TargetInstance>());
            }
        }

        /// <summary>
        /// Places the player relative to companions already in the list: between two companions,
        /// after a single companion whose PositioningIndex is 0, otherwise before it; with an empty
        /// list the player is simply added. Example: [c0, c1] becomes [c0, player, c1].
        /// </summary>
        public void AddPlayerToTargetList()
        {
            TargetInstance playerTargetInstance = BattleHandler.Instance.PlayerGameObject.GetComponentInChildren<TargetInstance>();

            if (horizontalTargetInstanceList.Count > 0)
            {
                List<GameObject> currentCompanionsList = currentCompanions.ActiveCompanions;

                if (currentCompanions.ActiveCompanions.Count == 2)
                {
                    horizontalTargetInstanceList.Insert(1, playerTargetInstance);
                }
                else if (currentCompanionsList.First().GetComponent<CompanionInitializer>().PositioningIndex == 0)
                {
                    horizontalTargetInstanceList.Add(playerTargetInstance);
                }
                else
                {
                    horizontalTargetInstanceList.Insert(0, playerTargetInstance);
                }
            }
            else
            {
                horizontalTargetInstanceList.Add(playerTargetInstance);
            }
        }

        /// <summary>
        /// Enemies are appended after anything already in the list.
        /// </summary>
        public void AddEnemiesToTargetInstanceList()
        {
            List<GameObject> corruptedAnimalsList = currentCorruptedAnimals.activeCorruptedAnimals;

            for (int i = 0; i < corruptedAnimalsList.Count; i++)
            {
                horizontalTargetInstanceList.Add(corruptedAnimalsList[i].GetComponentInChildren<TargetInstance>());
            }
        }

        /// <summary>
        /// Adds the target belonging to the owner of BattleHandler's current action instance.
        /// </summary>
        public void AddCurrentActionInstanceOwnerToTargetInstanceList()
        {
            horizontalTargetInstanceList.Add(ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance.ActionOwner.GetComponentInChildren<TargetInstance>());
        }

        #endregion

        #region Panel Joystick Inputs
        /// <summary>
        /// With check true the action runs only in joystick mode; with false it always runs, which
        /// several disable and update wrappers use so teardown still happens after switching to the
        /// mouse.
        /// </summary>
        private void CheckIsJoystickBeingUsedDynamicInputWithAction(Action isJoystickBeingUsedDynamicInputWithAction, bool check = true)
        {
            if (check && !IsJoystickBeingUsedDynamicInput())
            {
                return;
            }

            isJoystickBeingUsedDynamicInputWithAction();
        }

        #region Dice Preview Joystick Input
        /// <summary>
        /// The gate is chosen by the caller here, unlike most initializers, which always apply it.
        /// </summary>
        public void InitializeDicePreviewJoystickInput(bool check, DicePreview dicePreview, bool diceReward = false, 
            Func<DiceFaceInstance2D, bool> confirmButtonUpAction = null, bool hasDoubleConfirm = false, UnitEffectsJoystickInput unitEffectsJoystickInput = null,
            Button hideButton = null, Button unhideButton = null)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(
                () =>
                {
                    dicePreviewJoystickInput.Initialize(dicePreview, diceReward, confirmButtonUpAction, hasDoubleConfirm, unitEffectsJoystickInput, hideButton, unhideButton);
                },
                check
                );
        }

        /// <summary>
        /// Ungated by default, so the preview input can be disabled in either mode.
        /// </summary>
        public void DisableDicePreviewJoystickInput(bool check = false)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(
                () =>
                {
                    dicePreviewJoystickInput.DisableDicePreviewJoystickInput();
                },
                check
            );
        }

        public void ToggleUpdateDicePreviewJoystickInput(bool value, bool check = false)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(
                () =>
                {
                    dicePreviewJoystickInput.ToggleUpdateDicePreviewJoystickInput(value);
                },
                check
                );
        }

        public DicePreviewJoystickInput GetDicePreviewJoystickInput()
        {
            return dicePreviewJoystickInput;
        }
        #endregion

        #region All Dice Panels Joystick Input
        /// <summary>
        /// Always gated, so in mouse mode the panel gets no joystick input.
        /// </summary>
        public void InitializeAllDicePanelJoystickInput(DicePoolPanel dicePoolPanel, bool isPreviewCompanion, Action<DicePreview> confirmButtonUpAction,
            bool dontDisableAllDicePanelJoystickInputAfterConfirmButton, Func<DiceFaceInstance2D, bool> confirmButtonUpActionDicePreview)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(
                () =>
                {
                    allDicePanelJoystickInput.Initialize(dicePoolPanel, isPreviewCompanion, confirmButtonUpAction, dontDisableAllDicePanelJoystickInputAfterConfirmButton, confirmButtonUpActionDicePreview);
                },
                true
                );
        }

        public void DisableAllDicePanelJoystickInput(bool check)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(
                () =>
                {
                    allDicePanelJoystickInput.DisableAllDicePanelJoystickInput();
                },
                check
                );
        }

        /// <summary>
        /// Ungated so updates stop in either mode, while EnableAllDicePanelJoystickInputUpdate
        /// below is gated and only resumes them in joystick mode.
        /// </summary>
        public void DisableAllDicePanelJoystickInputUpdate()
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(
                () =>
                {
                    allDicePanelJoystickInput.DisableUpdate();
                },
                false
                );
        }

        public void EnableAllDicePanelJoystickInputUpdate()
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(
                () =>
                {
                    allDicePanelJoystickInput.EnableUpdate();
                },
                true
                );
        }

        #endregion

        /// <summary>
        /// Gated initializer for the destroy-duplicate forge reward confirmation.
        /// </summary>
        public void InitializeConfirmDestroyDuplicateForgeRewardJoystickInput(ConfirmDestroyDuplicateForgeCanvas confirmDestroyDuplicateForgeCanvas)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(
                () =>
                {
                    confirmDestroyDuplicateForgeRewardJoystickInput.Initialize(confirmDestroyDuplicateForgeCanvas);
                },
                true
                );
        }

        /// <summary>
        /// Ungated, so the panel's dice preview flag is set in both modes.
        /// </summary>
        public void SetDicePreviewOnTrueAllDicePanelJoystickInput()
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(
                () =>
                {
                    allDicePanelJoystickInput.SetDicePreviewOnTrue();
                },
                false
                );
        }

        #region Companion Preview Panel Joystick Input
        /// <summary>
        /// Despite the name, this overload starts companionPreviewPanelJoystickInput for a
        /// companion preview panel.
        /// </summary>
        public void InitializeAllDicePanelJoystickInput(CompanionPreviewPanel companionPreviewPanel, bool isPreviewCompanion, bool disableBackButton = false)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(
                () =>
                {
                    companionPreviewPanelJoystickInput.Initialize(companionPreviewPanel, isPreviewCompanion, disableBackButton);
                },
                true
                );
        }
        #endregion

        #region Map Panel Joystick Input
        /// <summary>
        /// Both map wrappers are gated, so the map input is neither started nor stopped here in
        /// mouse mode.
        /// </summary>
        public void InitializeMapJoystickInput(MapManager mapManager)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(
                () =>
                {
                    mapJoystickInput.Initialize(mapManager);
                },
                true
                );
        }

        public void DisableMapJoystickInput()
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(
                () =>
                {
                    mapJoystickInput.DisableMapJoystickInput();
                },
                true
                );
        }
        #endregion

        #region Blessing Reward
        /// <summary>
        /// The remaining Initialize wrappers up to the runstats region are gated: in mouse mode
        /// they do nothing and the screen keeps mouse handling only.
        /// </summary>
        public void InitializeBlessingRewardJoystickInput(OmenRewardPanel omenRewardPanel)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(
                () =>
                {
                    blessingRewardJoystickInput.Initialize(omenRewardPanel);
                },
                true
                );
        }
        #endregion

        #region Dice Reward
        public void InitializeDiceRewardJoystickInput(DiceRewardPanel diceRewardPanel)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(
                () =>
                {
                    diceRewardJoystickInput.Initialize(diceRewardPanel);
                },
                true
                );
        }
        #endregion

        #region Companion Reward
        public void InitializeCompanionRewardJoystickInput(CompanionRewardPanel companionRewardPanel)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(
                () =>
                {
                    companionRewardJoystickInput.Initialize(companionRewardPanel);
                },
                true
                );
        }
        #endregion

        #region Forge Shop
        public void InitializeForgeShopJoystickInput(ForgeShopPanel forgeShopPanel)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(
                () =>
                {
                    forgeShopJoystickInput.Initialize(forgeShopPanel);
                },
                true
                );
        }

        /// <summary>
        /// Ungated, unlike EnableSentinelShopJoystickInput below, which only runs in joystick mode.
        /// </summary>
        public void EnableForgeShopJoystickInput()
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(
                () =>
                {
                    forgeShopJoystickInput.EnableShopJoystickInput();
                },
                false
                );
        }
        #endregion

        #region epic Shop
        public void InitializeEpicShopJoystickInput(EpicShopPanel epicShopPanel)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(
                () =>
                {
                    epicShopJoystickInput.Initialize(epicShopPanel);
                },
                true
                );
        }
        #endregion

        #region Sentinel Shop
        public void InitializeSentinelShopJoystickInput(SentinelShopPanel sentinelShopPanel)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(
                () =>
                {
                    sentinelShopJoystickInput.Initialize(sentinelShopPanel);
                },
                true
                );
        }

        public void EnableSentinelShopJoystickInput()
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(
                () =>
                {
                    sentinelShopJoystickInput.EnableShopJoystickInput();
                },
                true
                );
        }
        #endregion

        #region Shrine Prop
        public void InitializeShrineJoystickInput(ShrineProp shrineProp)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(
                () =>
                {
                    shrineJoystickInput.Initialize(shrineProp);
                },
                true
                );
        }
        #endregion

        #region Meissa Battle
        public void InitializeMeissaBattleHandlerJoystickInput(MeissaBattleHandler meissaBattleHandler)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(
                () =>
                {
                    meissaBattleHandlerJoystickInput.Initialize(meissaBattleHandler);
                },
                true
                );
        }
        #endregion

        #region Corrupted Chest Battle
        public void InitializeCorruptedChestBattleHandlerJoystickInput(CorruptedChestBattleHandler corruptedChestBattleHandler)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(
                () =>
                {
                    corruptedChestBattleHandlerJoystickInput.Initialize(corruptedChestBattleHandler);
                },
                true
                );
        }
        #endregion

        #region Battle Victory
        public void InitializeBattleVictory(BattleVictoryPanel battleVictoryPanel, bool hasReward = false)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(
                () =>
                {
                    battleVictoryJoystickInput.Initialize(battleVictoryPanel, hasReward);
                },
                true
                );
        }
        #endregion

        #region Astreas Gate
        public void InitializeAstreasGate(AstreasGate astreasGate)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(
                () =>
                {
                    astreasGateJoystickInput.Initialize(astreasGate);
                },
                true
                );
        }
        #endregion

        #region Loose Final Victory Canvas
        public void InitializeLoseFinalVictoryCanvas(PlayerLoseVictoryPanel playerLoseVictoryPanel, bool isVictory, bool isDemo = false, bool isCellariusUnlockedDemo = false)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(
                () =>
                {
                    loseFinalVictoryCanvasJoystickInput.Initialize(playerLoseVictoryPanel, isVictory, isDemo, isCellariusUnlockedDemo);
                },
                true
                );
        }
        #endregion

        #region Final Victory Demo Panel
        public void InitializeFinalVictoryDemoPanel(FinalVictoryDemoPanel finalVictoryDemoPanel, bool isCellariusUnlocked)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(
                () =>
                {
                    finalVictoryDemoCanvasJoystickInput.Initialize(finalVictoryDemoPanel, isCellariusUnlocked);
                },
                true
                );
        }
        #endregion

        #region Unlockables Panel
        public void InitializeUnlockablesPanel(UnlockablesPanel unlockablesPanel)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(
                () =>
                {
                    unlockablesPanelJoystickInput.Initialize(unlockablesPanel);
                },
                true
                );
        }
        #endregion

        #region Try Again Main Menu Buttons Holder
        public void InitializeTryAgainMainMenuButtonsHolderJoystickInput(TryAgainMainMenuButtonsHolder tryAgainMainMenuButtonsHolder)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(
                () =>
                {
                    tryAgainMainMenuButtonsHolderJoystickInput.Initialize(tryAgainMainMenuButtonsHolder);
                },
                true
                );
        }
        #endregion

        #region Victory Defeat Score Panel
        public void InitializeVictoryDefeatScorePanelJoystickInput(VictoryDefeatScorePanel victoryDefeatScorePanel)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(
                () =>
                {
                    victoryDefeatScorePanelJoystickInput.Initialize(victoryDefeatScorePanel);
                },
                true
                );
        }
        #endregion

        #region Heart Preview Panel
        public void InitializeHeartPreviewJoystickInput(List<RuneInstance> runeInstances)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(
                () =>
                {
                    heartPreviewPanelJoystickInput.Initialize(runeInstances);
                },
                true
                );
        }
        #endregion

        #region Event
        public void InitializeEventJoystickInput(EventsPanel eventsPanel)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(
                () =>
                {
                    eventJoystickInput.Initialize(eventsPanel);
                },
                true
                );
        }
        #endregion

        #region Bottled Aurora Panel
        public void InitializeBottleAuroraJoystickInput(BottledAuroraOmenCanvas bottledAuroraOmenCanvas)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(
                () =>
                {
                    bottledAuroraOmenJoystickInput.Initialize(bottledAuroraOmenCanvas);
                },
                true
                );
        }
        #endregion

        #region Runstats
        /// <summary>
        /// Runstats wrappers are ungated, so the runstats screen input starts and stops in both
        /// modes.
        /// </summary>
        public void InitializeRunstatsJoystickInput(CanvasRunStats canvasRunStats, Action onFinished)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(
                () =>
                {
                    runstatsJoystickInput.Initialize(canvasRunStats, onFinished);
                },
                false
                );
        }

        public void DisableRunstatsJoystickInput()
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(
                () =>
                {
                    runstatsJoystickInput.Disable();
                },
                false
                );
        }

        /// <summary>
        /// Gate chosen by the caller, off by default.
        /// </summary>
        public void InitializeRunstatsCompanionPreviewJoystickInput(RunStatsCompanionPreviewCanvas runStatsCompanionPreviewCanvas, bool check = false)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(
                () =>
                {
                    runstatsCompanionPreviewJoystickInput.Initialize(runStatsCompanionPreviewCanvas);
                },
                check
                );
        }
        
        public void DisableRunstatsCompanionPreviewJoystickInput()
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(
                () =>
                {
                    runstatsCompanionPreviewJoystickInput.Disable();
                },
                false
            );
        }

        /// <summary>
        /// Reports the component's enabled flag directly, without any mode gate.
        /// </summary>
        public bool IsEnabledRunstatsCompanionPreviewJoystickInput()
        {
            return runstatsCompanionPreviewJoystickInput.enabled;
        }

        public void InitializeRunstatsDicePreviewJoystickInput(RunStatsDicePreviewCanvas runStatsDicePreviewCanvas, bool check = false)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(
                () =>
                {
                    runstatsDicePreviewJoystickInput.Initialize(runStatsDicePreviewCanvas);
                },
                check
                );
        }

        public void DisableRunstatsDicePreviewJoystickInput()
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(
                () =>
                {
                    runstatsDicePreviewJoystickInput.Disable();
                },
                false
            );
        }

        public bool IsEnabledRunstatsDicePreviewJoystickInput()
        {
            return runstatsDicePreviewJoystickInput.enabled;
        }

        /// <summary>
        /// Forwards the selected line and element to the runstats input without a mode gate.
        /// </summary>
        public void SetSelectedElementIndex(int lineIndex, int elementIndex)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(
                () =>
                {
                    runstatsJoystickInput.SetSelectedElementIndex(lineIndex, elementIndex);
                },
                false
                );
        }
        #endregion

        #region Dropdown
        /// <summary>
        /// Ungated, so the dropdown input is set up in both modes.
        /// </summary>
        public void InitializeDropdownJoystickInput(TMP_Dropdown tmpDropdown)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(
                () =>
                {
                    dropdownJoystickInput.Initialize(tmpDropdown);
                },
                false
                );
        }
        #endregion

        #region Controller Mapper Manager

        /// <summary>
        /// Ungated; the leave-up and leave-down callbacks are passed through to the mapper input.
        /// </summary>
        public void InitializeControlMapperManagerJoystickInput(ControlMapperManager controlMapperManager, SettingsMenuPlatformSpecific settingsMenuPlatformSpecific, 
            Action OnLeaveUpAction, Action OnLeaveDownAction)
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(
                () =>
                {
                    controlMapperManagerJoystickInput.Initialize(controlMapperManager, settingsMenuPlatformSpecific, OnLeaveUpAction, OnLeaveDownAction);
                },
                false
                );
        }

        public void DisableControlMapperManagerJoystickInput()
        {
            CheckIsJoystickBeingUsedDynamicInputWithAction(
                () =>
                {
                    controlMapperManagerJoystickInput.Disable();
                },
                false
            );
        }

        public bool IsEnabledControlMapperManagerJoystickInput()
        {
            // Reads the component's enabled flag directly.
            return controlMapperManagerJoystickInput.enabled;
        }
        #endregion
        #endregion

        #region DicePreview

        /// <summary>
        /// The current grid element must be a DiceInstance, since the as cast result is used
        /// without a null check; hover is removed before the preview is shown.
        /// </summary>
        public void TurnOnDicePreview()
        {
            ZoomableInstance zoomableInstance = CurrentZoomableInstance;

            zoomableInstance.OnMouseExit();

            DiceInstance dice = zoomableInstance as DiceInstance;

            actionDescriptionActionOwnerReference.Set(dice.ActionOwner);
            OnShowDicePreview.Raise(dice.Dice);

            dicePreviewOn = true;
        }

        /// <summary>
        /// Hover returns to the current grid element unless the preview belonged to a tutorial.
        /// </summary>
        public void TurnOffDicePreview(bool tutorialDicePreview)
        {
            actionDescriptionActionOwnerReference.Set(null);
            dicePreviewOn = false;
            OnHideDicePreview.Raise();

            if (!tutorialDicePreview)
            {
                CurrentZoomableInstance.OnMouseOver();
            }
        }

        #endregion

        #region Highlight Cursor Canvas

        /// <summary>
        /// The implicit bool test also catches destroyed Unity objects; only accepted elements
        /// become LastZoomableInstance.
        /// </summary>
        public void MoveToNextZoomableInstance(ZoomableInstance zoomableInstance)
        {
            //If you are using the Mouse or the zoomableInstance is null, will return
            if (!IsJoystickBeingUsed || !zoomableInstance)
            {
                return;
            }

            LastZoomableInstance = zoomableInstance;

            highlightCursorCanvas.MoveToNextZoomableInstance(zoomableInstance);
        }

        /// <summary>
        /// Re-places the highlight on the last accepted element, e.g. after that element has moved.
        /// </summary>
        public void UpdateZoomableInstancePosition()
        {
            if (LastZoomableInstance != null)
            {
                highlightCursorCanvas.UpdateZoomableInstance(LastZoomableInstance);
            }
        }

        /// <summary>
        /// Passes the optional element straight to the highlight canvas.
        /// </summary>
        public void FadeHighlight(ZoomableInstance zoomableInstance = null)
        {
            highlightCursorCanvas.FadeHighlight(zoomableInstance);
        }

        #endregion

        #region Pause Game

        /// <summary>
        /// Focus handling runs first: in joystick mode the newest OnAfterOptionPressed handler is
        /// invoked alone, and with none registered hover leaves the current grid element. Pausing
        /// itself is deferred one frame, so the time scale saved is the one in effect at that
        /// moment.
        /// </summary>
        public void OptionsButtonPressed()
        {
            var onAfterOptionPressedList = OnAfterOptionPressed?.GetInvocationList();

            if (onAfterOptionPressedList != null && onAfterOptionPressedList.Length > 0)
            {
                if (IsJoystickBeingUsedDynamicInput())
                {
                    var lastDelegate = onAfterOptionPressedList[onAfterOptionPressedList.Length - 1];
                    // Invoking through Method and Target runs just this one handler instead of the
                    // whole multicast chain.
                    lastDelegate.Method.Invoke(lastDelegate.Target, null);
                }
            }
            else if (HasCurrentZoomableInstance)
            {
                CurrentZoomableInstance.OnMouseExit();
            }

            InvokeAlternatives.InvokeAfterFrame(this, () =>
            {
                SetPauseGame(true);
                previouslyTimeScale = Time.timeScale;
                Time.timeScale = 0;
                BackgroundMusic.instance.GamePause();
                isBattleInputEnabled = false;

                OnOptionsButtonPressedAlternative.Raise();

            }, false);
        }

        /// <summary>
        /// Everything is deferred one frame. Time scale follows the game state: the action queue,
        /// end of turn and battle start use the battle speed, choose-action states reset it, and
        /// any other state gets back the value saved at pause. Battle input is then re-enabled and
        /// focus restored.
        /// </summary>
        public void OnResumeButtonPressed()
        {
            InvokeAlternatives.InvokeAfterFrame(this, () =>
            {
                SetPauseGame(false);
                BackgroundMusic.instance.GameResume();

                GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;

                if (gameStateManager.CurrentState == gameStateManager.ActionsQueueState ||
                    gameStateManager.CurrentState == gameStateManager.EndPlayerTurnState ||
                    gameStateManager.CurrentState == gameStateManager.InitializeBattleState)
                {
                    ReferenceSingleton<GameplayHandler>.Instance.SetTimeScaleSpeedBasedOnBattleSpeed();
                }
                else if (gameStateManager.IsOnChooseActionState)
                {
                    ReferenceSingleton<GameplayHandler>.Instance.ResetTimeScale();
                }
                else
                {
                    Time.timeScale = previouslyTimeScale;
                }

                isBattleInputEnabled = true;

                var onAfterResumePressedList = OnAfterResumePressed?.GetInvocationList();

                if (onAfterResumePressedList != null && onAfterResumePressedList.Length > 0)
                {
                    // Mirrors the pause path: only the newest handler runs, and only in joystick
                    // mode; with none registered the current grid element is hovered again.
                    if (IsJoystickBeingUsedDynamicInput())
                    {
                        var lastDelegate = onAfterResumePressedList[onAfterResumePressedList.Length - 1];
                        lastDelegate.Method.Invoke(lastDelegate.Target, null);
                    }
                }
                else if (HasCurrentZoomableInstance)
                {
                    GoToFirstZoomableInstance();
                }
            }, false);


        }

        #endregion

        public void OnStartChooseActionState()
        {

        }

        public void OnChooseDiceState()
        {

        }

        public void OnChooseEnemyDiceState() { }
        public void OnChoosePlayerDiceState() { }

        /// <summary>
        /// Stops a pending delayed clear, so reopening the window within the 1.5 second grace
        /// period keeps the flag set.
        /// </summary>
        public void OnOpenWindowControlMapperManager()
        {
            if(coroutineOnCloseWindow != null)
            {
                StopCoroutine(coroutineOnCloseWindow);
                coroutineOnCloseWindow = null;
            }

            isOnWindowControlMapperManager = true;
        }

        /// <summary>
        /// Clears the flag only after 1.5 realtime seconds, so input right after closing is still
        /// treated as inside the window and neither raises escape nor switches mode.
        /// </summary>
        public void OnCloseWindowControlMapperManager()
        {
            coroutineOnCloseWindow = InvokeAlternatives.InvokeRealtime(ReferenceSingleton<CoroutineHandler>.instance, 1.5f, () =>
            {
                isOnWindowControlMapperManager = false;
            });
        }
    }
}
