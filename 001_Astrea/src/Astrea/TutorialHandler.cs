/*
 * Runs a scripted two-battle tutorial on top of HighlightHandler's highlight mask. Start hides
 * most of the battle UI, and then each dialogue-sequence method re-enables one piece and moves the
 * highlight to it. Public methods serve as entry points. They advance dialogue through
 * dialogueHandler, start turns through TurnManager and force dice draws through
 * DiceDrawingHandler. Shared state is a set of one-shot boolean flags read together with
 * BattleTurnCounter, and corruptedAntiquarianPurifiedFirstTime switches most handlers from
 * first-battle to second-battle behavior. When a joystick is in use, battle inputs are switched
 * off and back on around each scripted step, and the tutorial ends by saving that it was played
 * and starting a new game.
 */
using Astrea.BattleActions;
using Astrea.GameStates;
using DG.Tweening;
using FMODUnity;
using GalreNia.Events;
using GalreNia.Variables;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
namespace Astrea
{
    /// <summary>
    /// Every highlight call here goes through members inherited from HighlightHandler:
    /// highlightSpriteRenderer, mpb and HighLightAnimation, which takes a shader property name, a
    /// value and an optional callback.
    /// </summary>
    public class TutorialHandler : HighlightHandler
    {
        #region First Dialogue Sequence
        #region First Battle
        #region Corrupted Antiquarian Screaming Screen Shake
        /// <summary>
        /// shakePower and shakeDuration are raised together as the two floats of OnScreenShake.
        /// This happens when the antiquarian finishes its entrance and again after its corruption
        /// is raised following the first purification.
        /// </summary>
        [Header("Antiquarian Screaming Shake")]
        [SerializeField]
        private float shakePower;
        [SerializeField]
        private float shakeDuration;
        [SerializeField]
        private FloatFloatEvent OnScreenShake;
        #endregion

        #region Dice Preview Warning
        /// <summary>
        /// playerTurnTutorial is only touched to set skipPlayerStartTurn to true, on turn 2 before
        /// and after purification. chooseActionTutorialDicePreviewState is the state forced when
        /// the second skip's highlight finishes.
        /// </summary>
        [Header("Dice Preview Warning")]
        [SerializeField]
        private PlayerTurnTutorial playerTurnTutorial;
        [SerializeField]
        private GameState chooseActionTutorialDicePreviewState;
        /// <summary>
        /// These two buttons are reached only to toggle their Image raycastTarget. Clicks on them
        /// are off during the dice preview lesson and back on once the preview is first hidden.
        /// </summary>
        [SerializeField]
        private ZoomableInstanceReference diceBagButtonZoomableInstanceReference;
        [SerializeField]
        private ZoomableInstanceReference discardButtonZoomableInstanceReference;
        #endregion

        #region Battle Warning
        /// <summary>
        /// The Saiph event carries the localized "PurifyEnemyWarning" text. OnHideAllDialogueBoxes
        /// is raised first thing on every purification of the antiquarian.
        /// </summary>
        [Header("Battle Warning")]
        #region Subscribe Events
        [SerializeField]
        private StringEvent OnShowThenHideDialogueCustomizedSaiph;
        [SerializeField]
        private VoidEvent OnHideAllDialogueBoxes;
        #endregion
        #endregion

        #region Disable UI
        /// <summary>
        /// The runes panel is the anchor for the hierarchy lookups in Start. Its great-grandparent,
        /// its children 1 and 2, and child 0 of child 1 fill the GameObject fields below.
        /// </summary>
        [Header("Disable UI")]
        [SerializeField]
        private GameObjectReference runesPanelGameObjectReference;
        /// <summary>
        /// These are cached once in Start, hidden by DisableUIForTutorial, then switched back on
        /// one by one as later dialogue sequences end.
        /// </summary>
        private GameObject playerCorruptionMeterCanvasGameObject;
        private GameObject runesHolderGameObject;
        private GameObject noConditionRuneGameObject;
        private GameObject runesDisabledEnabledSpritesGameObject;
        private GameObject optionsFrameGameObject;
        private GameObject diceTrayCanvasGameObject;
        private GameObject endTurnButtonGameObject;
        #endregion

        #region Corrupted Animal Value Changes for Tutorial
        /// <summary>
        /// corruptedAntiquarianTransform is the first active corrupted animal at Start. The
        /// over-corruption object is child 1 of its child 1, hidden until
        /// HighlightOverCorruptionAndEnableIt.
        /// </summary>
        private Transform corruptedAntiquarianTransform;
        private GameObject corruptedAntiquarianOverCorruption;
        /// <summary>
        /// This is false through the first battle. The first purification sets it to true, and from
        /// then on the draw, choose-action, queue and roll handlers take their second-battle
        /// branches.
        /// </summary>
        private bool corruptedAntiquarianPurifiedFirstTime;
        #endregion
        #endregion
        #endregion

        #region Second Dialogue Sequence
        #region After First Dialogue Sequence
        #region Bell Keeper Animation and Turning On Dialogue
        /// <summary>
        /// The tween is played when the first dialogue sequence ends. The same UnitDialogue is
        /// later reinitialized with the lose-game dialogue.
        /// </summary>
        [Header("After First Dialogue Sequence")]
        [SerializeField]
        private DOTweenAnimation bellKeeperDoTweenGoToMooniePosition;
        [SerializeField]
        private UnitDialogue bellKeeperUnitDialogue;
        #endregion

        #region Purified Antiquarian Set Up
        [SerializeField]
        private CorruptedAnimalPositioningAnimation corruptedAnimalPositioningAnimation;
        [SerializeField]
        private CurrentCorruptedAnimals currentCorruptedAnimals;
        [SerializeField]
        private TransformReference singleEnemyTransformReference;
        /// <summary>
        /// This is read through the reference on every use, so it gives the referenced transform's
        /// current position.
        /// </summary>
        private Vector3 singleEnemyPosition => singleEnemyTransformReference.value.position;
        #endregion

        #region Player Lose Game on Tutorial
        /// <summary>
        /// Loaded into bellKeeperUnitDialogue only when the player loses all hearts during the
        /// tutorial.
        /// </summary>
        [Header("Player Lose Game on Tutorial")]
        [SerializeField]
        private DialogueData bellKeeperDialogueTutorialPlayerLoseGame;
        #endregion

        #region Player Game Object Reference
        [Header("Player Game Object Reference")]
        [SerializeField]
        private GameObjectReference playerGameObjectReference;
        #endregion

        #region Purified Antiquarian
        /// <summary>
        /// Hidden until the second purification, when it is placed at the antiquarian's position
        /// plus purifiedAntiquarianPositionAdjustment.
        /// </summary>
        [Header("Purified Antiquarian")]
        [SerializeField]
        private GameObject purifiedAntiquarianGameObject;
        [SerializeField]
        private Vector3 purifiedAntiquarianPositionAdjustment;
        #endregion

        #region Second Battle
        [Header("Second Battle")]
        [SerializeField]
        private float delayToModifyCorruptedAntiquarianCorruptionAndScreenshake = 2.5f;
        #endregion

        #region Second Battle - Purify Action & Reduce Corruption
        #region Skip player start turn - Attempt to Reduce Corruption
        /// <summary>
        /// These two flags count calls to OnPlayerTurnTutorialStartedSkipPlayerStartTurn. The first
        /// call highlights the hand, the second runs the dice preview lesson, and every later call
        /// highlights the free virtue rune.
        /// </summary>
        private bool firstSkipPlayerStartTurnActivated;
        #endregion

        #region Skip player start turn - Attemp to Purify
        private bool secondSkipPlayerStartTurnActivated;
        #endregion
        #region Dice Preview
        /// <summary>
        /// dicePreviewSkipNextPlayerTurnActivated becomes true when the dice-preview state is
        /// forced. dicePreviewFirstTimeActivated becomes true when that preview is first hidden.
        /// The show and hide handlers act only between these two moments.
        /// </summary>
        private bool dicePreviewSkipNextPlayerTurnActivated;
        private bool dicePreviewFirstTimeActivated;
        #endregion
        #endregion

        #region Second Battle - Convert Action & Virtue Runes
        /// <summary>
        /// Guards the second-battle turn-2 skip so it is armed at most once.
        /// </summary>
        private bool freeVirtueSkipNextPlayerTurnActivated;
        #endregion

        #region Tutorial Setup
        [Header("Tutorial Setup")]
        [SerializeField]
        private TutorialSetup tutorialSetup;
        #endregion

        #region Game Controller and Save System
        [Header("Game Controller and Save System")]
        [SerializeField]
        private SaveSystem saveSystem;
        [SerializeField]
        private GameController gameController;
        #endregion

        #region Achievements
        [Header("Achievements")]
        #region Techniccolorful
        [SerializeField]
        private AchievementData meissasSaviorAchievementData;
        #endregion
        #endregion
        #endregion
        #endregion

        #region Other Battles
        #region Set Dice Bag
        /// <summary>
        /// dialogueInputCanvas is enabled by BlockPlayerInput and by the purification steps. It is
        /// disabled whenever a scripted step hands a turn back to the player.
        /// </summary>
        [Header("Components")]
        [SerializeField]
        private DialogueHandler dialogueHandler;
        [SerializeField]
        private Canvas dialogueInputCanvas;
        /// <summary>
        /// A one-shot guard for the single-die draw override on second-battle turn 1.
        /// </summary>
        private bool overrideDiceFirstDrawActionActivated;
        #endregion

        #region Runes Tutorial
        /// <summary>
        /// The purify and draw prompts are spawned under the runes holder, and the convert prompt
        /// under the drag canvas.
        /// </summary>
        [Header("Runes Tutorial")]
        #region Messages
        [SerializeField]
        private GameObject runeInstancePurifyEnemyTutorialPrefab;
        [SerializeField]
        private GameObject runeInstanceDrawTutorialPrefab;
        [SerializeField]
        private GameObject runeInstanceConvertTutorialPrefab;
        /// <summary>
        /// This is serialized, but OnStartDrawTurn clears it every turn, so at most one
        /// purify-enemy warning is raised per turn.
        /// </summary>
        [SerializeField]
        private bool purifyEnemyWarningPlayedThisTurn;

        [SerializeField]
        private ZoomableInstanceReference endTurnButtonZoomableInstanceReference;
        [SerializeField]
        private PlayerCurrentRunes playerCurrentRunes;

        /// <summary>
        /// The purify and draw flags are set in OnStartActionsQueueState when a matching rune
        /// action is queued, and cleared on every second-battle draw turn. The convert flag is set
        /// whenever no convert prompt is needed.
        /// </summary>
        [SerializeField]
        private bool runeInstancePurifyEnemyActionPlayed;
        [SerializeField]
        private bool runeInstanceDrawActionPlayed;
        [SerializeField]
        private bool runeInstanceConvertActionPlayed;
        /// <summary>
        /// Counts choose-action entries with rune index 0 active from turn 4 on. It is zeroed on
        /// every such draw turn, and reaching 5 clears runeInstanceConvertActionPlayed.
        /// </summary>
        [SerializeField]
        private int setRuneInstanceConvertActionPlayedCount;
        /// <summary>
        /// These hold the live prompt instances. A null value is the condition for spawning a new
        /// one, so each prompt exists at most once at a time.
        /// </summary>
        private GameObject runeInstancePurifyEnemyTutorial;
        private GameObject runeInstanceDrawTutorial;
        private GameObject runeInstanceConvertTutorial;

        #region Dice if Not Using Runes in Second Battle
        /// <summary>
        /// Guards the turn-2 hand reorder in OnRollDices so it runs once.
        /// </summary>
        [SerializeField]
        private bool areaCorruptTutorialDieForLastHandPositionSecondBattleActivated;
        #endregion
        #region In Battle Warning
        /// <summary>
        /// The drag canvas parents the convert prompt. The player event carries the localized
        /// "MoonieConvertWarning" text.
        /// </summary>
        [SerializeField]
        private CanvasReference onDragCanvasReference;
        [SerializeField]
        private StringEvent OnShowThenHideDialogueCustomizedPlayer;
        #endregion
        #endregion
        #endregion

        #region SFX
        [Header("SFX")]
        [SerializeField]
        private EventReference antiquarianScreamingSFX;
        #endregion
        #endregion

        #region Methods
        #region First Battle
        /// <summary>
        /// The fields cached here must be set before DisableUIForTutorial runs, because its
        /// deferred lambda reads them rather than looking them up again.
        /// </summary>
        private void Start()
        {
            // The highlight mask starts with _Threshold at 10 before any sequence changes it.
            RendererExtensions.SetRendererFloat(highlightSpriteRenderer, mpb, "_Threshold", 10f);
            playerCorruptionMeterCanvasGameObject = runesPanelGameObjectReference.value.transform.parent.parent.parent.gameObject;
            runesHolderGameObject = runesPanelGameObjectReference.value.transform.GetChild(1).gameObject;
            noConditionRuneGameObject = runesHolderGameObject.transform.GetChild(0).gameObject;
            runesDisabledEnabledSpritesGameObject = runesPanelGameObjectReference.value.transform.GetChild(2).gameObject;
            // These three objects are found by name in the active scene, so they must exist and be
            // active when Start runs, or GameObject.Find returns null.
            optionsFrameGameObject = GameObject.Find("OptionsFrame");
            diceTrayCanvasGameObject = GameObject.Find("DiceTrayCanvas");
            endTurnButtonGameObject = GameObject.Find("EndTurn");
            DisableUIForTutorial();
            dialogueInputCanvas.enabled = true;
            // The antiquarian's over-corruption and purified animation are switched off here. They
            // are switched back on in StartTutorialSecondBattle, except the over-corruption child,
            // which is turned on earlier by HighlightOverCorruptionAndEnableIt.
            corruptedAntiquarianTransform = currentCorruptedAnimals.activeCorruptedAnimals.First().transform;
            corruptedAntiquarianTransform.GetComponent<CorruptedAnimalCorruptionStats>().SetDisableOverCorruptionForTutorial(true);
            corruptedAntiquarianTransform.GetComponent<CorruptedAnimalSpriteControl>().SetDisablePurifiedAnimationForTutorial(true);
            corruptedAntiquarianOverCorruption = corruptedAntiquarianTransform.GetChild(1).GetChild(1).gameObject;
            corruptedAntiquarianOverCorruption.SetActive(false);
        }

        /// <summary>
        /// The debug skip only works when IsReleaseBuildWithDebug is true. It triggers on Q held,
        /// or on left shoulder held together with a press of the inspect button.
        /// </summary>
        private void Update()
        {
            if (gameController.IsReleaseBuildWithDebug)
            {
                if (Input.GetKey(KeyCode.Q) || (ReferenceSingleton<InputManager>.Instance.GetLeftShoulderButtonHeld() && ReferenceSingleton<InputManager>.Instance.GetInspectButtonDown()))
                {
                    EndTutorialAndGoToStartOfRun();
                }
            }
        }
        #region WITHOUT Achievements
        /// <summary>
        /// The work is handed to InvokeAfterMultipleFrames with a count of 6 instead of running at
        /// once. TurnAndPlaceTextsHolder is found by name only inside that lambda. The two
        /// RunesPanel switches stay on until HighlightFreeVirtueAndEnableIt and
        /// StartTutorialSecondBattle clear them.
        /// </summary>
        private void DisableUIForTutorial()
        {
            InvokeAlternatives.InvokeAfterMultipleFrames(this, 6, () =>
            {
                runesPanelGameObjectReference.value.transform.parent.parent.parent.gameObject.SetActive(false);
                runesPanelGameObjectReference.value.GetComponent<RunesPanel>().SetDisableUpdateRunes(true);
                runesPanelGameObjectReference.value.GetComponent<RunesPanel>().SetDisableUpdateNoConditionRune(true);
                runesHolderGameObject.SetActive(false);
                noConditionRuneGameObject.SetActive(false);
                runesDisabledEnabledSpritesGameObject.SetActive(false);
                GameObject.Find("TurnAndPlaceTextsHolder").SetActive(false);
                optionsFrameGameObject.SetActive(false);
                diceTrayCanvasGameObject.SetActive(false);
                endTurnButtonGameObject.SetActive(false);
            }, false);
        }
        #endregion

        /// <summary>
        /// This is called only from OnStartDrawTurn on second-battle turn 1. Assigning a fresh
        /// ButtonClickedEvent drops every listener on the old one, persistent ones included, so the
        /// listener below becomes the button's only click action. Nothing in this class restores
        /// the old event.
        /// </summary>
        private void SetEndTurnButtonPressedSecondBattleFirstTurn()
        {
            EndTurnButton endTurnButton = endTurnButtonZoomableInstanceReference.Value.GetComponent<EndTurnButton>();
            endTurnButton.Button.onClick = new Button.ButtonClickedEvent();
            // Example: runes 3 and 5 are both active and neither action is played. Both branches
            // hide the button and spawn both prompts, and the end-turn does not run. After a draw
            // rune is queued, only the purify branch still hides the button. Because
            // OnStartDrawTurn clears both played flags every turn, this gate applies again on each
            // later turn.
            endTurnButton.Button.onClick.AddListener(() =>
            {
                // drawRuneDone and purifyEnemyRuneDone mean "this rune is inactive or its tutorial
                // action is already played". The real end-turn runs only when both are true.
                // Otherwise the button is hidden and a prompt is spawned, at most once per rune
                // while its instance exists.
                bool drawRuneDone = false;
                if (playerCurrentRunes.activeRuneIndexes.Contains(5) && !runeInstanceDrawActionPlayed)
                {
                    EndTurnButtonPressedSecondBattleFirstTurn();
                    if (runeInstanceDrawTutorial == null)
                    {
                        runeInstanceDrawTutorial = Instantiate(runeInstanceDrawTutorialPrefab, runesHolderGameObject.transform);
                    }
                }
                else
                {
                    drawRuneDone = true;
                }

                bool purifyEnemyRuneDone = false;
                if (playerCurrentRunes.activeRuneIndexes.Contains(3) && !runeInstancePurifyEnemyActionPlayed)
                {
                    EndTurnButtonPressedSecondBattleFirstTurn();
                    if (runeInstancePurifyEnemyTutorial == null)
                    {
                        runeInstancePurifyEnemyTutorial = Instantiate(runeInstancePurifyEnemyTutorialPrefab, runesHolderGameObject.transform);
                    }
                }
                else
                {
                    purifyEnemyRuneDone = true;
                }

                if (drawRuneDone && purifyEnemyRuneDone)
                {
                    endTurnButton.OnEndTurnButtonPressed();
                }
            });
        }

        /// <summary>
        /// The button's first child is reset to scale one as the button is hidden. The rest only
        /// runs when a joystick is in use.
        /// </summary>
        private void EndTurnButtonPressedSecondBattleFirstTurn()
        {
            endTurnButtonGameObject.SetActive(false);
            endTurnButtonGameObject.transform.GetFirstChild().localScale = Vector3.one;
            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
            {
                ReferenceSingleton<InputManager>.Instance.SetIsOnBattleTutorialTwoRuneTutorial(true);
                ReferenceSingleton<InputManager>.Instance.CurrentZoomableInstance.OnMouseExit();
                // The end-turn button is removed from vertical lists 0 and 1 before any index is
                // set. The current zoomable instance gets OnMouseExit first.
                ReferenceSingleton<InputManager>.Instance.verticalZoomableInstanceList.First().Remove(endTurnButtonZoomableInstanceReference.Value);
                ReferenceSingleton<InputManager>.Instance.verticalZoomableInstanceList[1].Remove(endTurnButtonZoomableInstanceReference.Value);
                // The horizontal index is 1 when rune index 5 is active and 2 otherwise. The
                // vertical index is 1 while dice are in hand and 0 when the hand is empty.
                // GoToFirstZoomableInstance runs only after both indexes are set.
                if (playerCurrentRunes.activeRuneIndexes.Contains(5))
                {
                    ReferenceSingleton<InputManager>.Instance.SetHorizontalIndex(1);
                }
                else
                {
                    ReferenceSingleton<InputManager>.Instance.SetHorizontalIndex(2);
                }

                if (ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceInHandAmount() > 0)
                {
                    ReferenceSingleton<InputManager>.Instance.SetVerticalIndex(1);
                }
                else
                {
                    ReferenceSingleton<InputManager>.Instance.SetVerticalIndex(0);
                }

                ReferenceSingleton<InputManager>.Instance.GoToFirstZoomableInstance();
            }
        }

        /// <summary>
        /// The first call, with the flag still false, takes the else branch and ends the first
        /// battle. Any later call takes the first branch and shows the purified animal.
        /// </summary>
        public void OnCorruptedAntiquarianPurified()
        {
            OnHideAllDialogueBoxes.Raise();
            if (corruptedAntiquarianPurifiedFirstTime)
            {
                // On this second purification, the purified sprite is placed at the antiquarian's
                // position plus the adjustment. It is then set to loop "Idle" with a 2.4 mix
                // duration, the achievement is unlocked, and dialogue input is turned back on.
                purifiedAntiquarianGameObject.transform.position = corruptedAntiquarianTransform.position + purifiedAntiquarianPositionAdjustment;
                purifiedAntiquarianGameObject.SetActive(true);
                SkeletonAnimation skeletonAnimation = purifiedAntiquarianGameObject.GetComponent<SkeletonAnimation>();
                skeletonAnimation.state.SetAnimation(0, "Idle", true);
                skeletonAnimation.state.GetCurrent(0).MixDuration = 2.4f;
                meissasSaviorAchievementData.Unlock(true);
                dialogueInputCanvas.enabled = true;
            }
            else
            {
                // The player's end-of-battle reset and the flag change happen at once. The
                // corruption raise, scream and shake wait for
                // delayToModifyCorruptedAntiquarianCorruptionAndScreenshake seconds.
                playerGameObjectReference.value.GetComponent<PlayerCorruptionStats>().EndOfBattleInitialize();
                corruptedAntiquarianPurifiedFirstTime = true;
                BlockPlayerInput();
                InvokeAlternatives.Invoke(this, delayToModifyCorruptedAntiquarianCorruptionAndScreenshake, () =>
                {
                    CorruptedAnimalCorruptionStats corruptedAnimalCorruptionStats = corruptedAntiquarianTransform.GetComponent<CorruptedAnimalCorruptionStats>();
                    // The minValue of the first starting-corruption entry of
                    // StrongerCorruptedAntiquarian is passed as both int arguments, together with
                    // 3 and false.
                    int incrementedCorruption = tutorialSetup.StrongerCorruptedAntiquarian.StartingCorruptionList.First().minValue;
                    corruptedAnimalCorruptionStats.ModifyMaxCorruption(incrementedCorruption, incrementedCorruption, 3f, false);
                    ReferenceSingleton<SFXHandler>.Instance.PlaySFX(antiquarianScreamingSFX);
                    OnScreenShake.Raise(shakePower, shakeDuration);
                });
            }
        }

        /// <summary>
        /// This only enables the dialogue canvas and hides the end-turn button. Joystick battle
        /// inputs are switched separately by each caller.
        /// </summary>
        private void BlockPlayerInput()
        {
            dialogueInputCanvas.enabled = true;
            endTurnButtonGameObject.SetActive(false);
        }

        public void OnTutorialBattleEnded()
        {
            dialogueHandler.UnlockAndPlayNextDialogue();
        }

        /// <summary>
        /// The bell keeper is given the lose-game dialogue, and then a dialogue-type box is
        /// requested with both flags true.
        /// </summary>
        public void OnPlayerLoseAllHeartsOnTutorial()
        {
            bellKeeperUnitDialogue.Initialize(bellKeeperDialogueTutorialPlayerLoseGame);
            bellKeeperUnitDialogue.HasDialogueTypeShowDialogueBoxRandomDialogue(DialogueTypeEnum.DIALOGUE, true, true);
        }

        /// <summary>
        /// The time scale is reset on every call, before the flags pick which of the three stages
        /// runs.
        /// </summary>
        public void OnPlayerTurnTutorialStartedSkipPlayerStartTurn()
        {
            ReferenceSingleton<GameplayHandler>.Instance.ResetTimeScale();
            if (!firstSkipPlayerStartTurnActivated)
            {
                firstSkipPlayerStartTurnActivated = true;
                // This waits 0.5 seconds before highlighting the hand.
                InvokeAlternatives.Invoke(this, 0.5f, () =>
                {
                    HighlightPlayerHand();
                });
            }
            else
            {
                if (!secondSkipPlayerStartTurnActivated)
                {
                    secondSkipPlayerStartTurnActivated = true;
                    BlockPlayerInput();
                    // Passing true as the last argument stops HighLightAnimationDefault from
                    // advancing dialogue. The _Threshold callback below advances it instead, only
                    // after the dice-preview state is forced. The order here is: set the flag,
                    // force the state, close dialogue input, then play the next dialogue.
                    ToggleDrawPoolAndDiscard(false);
                    if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
                    {
                        ReferenceSingleton<InputManager>.Instance.DisableBattleInputs();
                    }
                    HighLightAnimationDefault(0.421f, 0.13f, 0.2f, 0.4f, true);
                    HighLightAnimation("_Threshold", 0.05f, () =>
                    {
                        dicePreviewSkipNextPlayerTurnActivated = true;
                        ReferenceSingleton<GameStateManager>.Instance.SetState(chooseActionTutorialDicePreviewState, false, false);
                        dialogueInputCanvas.enabled = false;
                        dialogueHandler.UnlockAndPlayNextDialogue();
                        // With a joystick, the next dialogue is locked and battle inputs come
                        // back, so the player can open the preview. OnShowDicePreview later
                        // unlocks the dialogue.
                        if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
                        {
                            dialogueHandler.SetLockNextDialogue(true);
                            ReferenceSingleton<InputManager>.Instance.EnableBattleInputs();
                        }
                    });
                }
                else
                {
                    HighlightFreeVirtueAndEnableIt();
                }
            }
        }

        /// <summary>
        /// Setting raycastTarget on the buttons' Images turns pointer hits on or off. Nothing else
        /// on the buttons changes.
        /// </summary>
        private void ToggleDrawPoolAndDiscard(bool value)
        {
            diceBagButtonZoomableInstanceReference.Value.GetComponent<Image>().raycastTarget = value;
            discardButtonZoomableInstanceReference.Value.GetComponent<Image>().raycastTarget = value;
        }

        /// <summary>
        /// The no-condition rune's update switch is cleared and its object is shown before the
        /// highlight moves to it. The default callback then plays the next dialogue.
        /// </summary>
        private void HighlightFreeVirtueAndEnableIt()
        {
            runesPanelGameObjectReference.value.GetComponent<RunesPanel>().SetDisableUpdateNoConditionRune(false);
            noConditionRuneGameObject.SetActive(true);
            HighLightAnimationDefault(0.666f, 0.229f, 0.14f, 0.28f);
            HighLightAnimation("_Threshold", 0.1f, null);
        }

        /// <summary>
        /// The per-turn warning flag is cleared on every draw turn. Until the dice-preview state
        /// has been forced, only turn 2 is scripted: input is blocked and the next player start
        /// turn is skipped.
        /// </summary>
        public void OnStartDrawTurn()
        {
            purifyEnemyWarningPlayedThisTurn = false;
            if (!dicePreviewSkipNextPlayerTurnActivated)
            {
                if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats.CurrentBattle.BattleTurnCounter == 2)
                {
                    BlockPlayerInput();
                    playerTurnTutorial.skipPlayerStartTurn = true;
                }
            }
            else
            {
                if (corruptedAntiquarianPurifiedFirstTime)
                {
                    // In the second battle, both rune played flags are cleared every turn, so the
                    // end-turn gate and prompts apply again each turn.
                    runeInstancePurifyEnemyActionPlayed = false;
                    runeInstanceDrawActionPlayed = false;

                    // From turn 4 on, the convert counter restarts at 0 every turn.
                    if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats.CurrentBattle.BattleTurnCounter >= 4)
                    {
                        setRuneInstanceConvertActionPlayedCount = 0;
                    }

                    if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats.CurrentBattle.BattleTurnCounter == 1)
                    {
                        SetEndTurnButtonPressedSecondBattleFirstTurn();
                    }
                    else if (!freeVirtueSkipNextPlayerTurnActivated)
                    {
                        if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats.CurrentBattle.BattleTurnCounter == 2)
                        {
                            freeVirtueSkipNextPlayerTurnActivated = true;
                            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
                            {
                                ReferenceSingleton<InputManager>.Instance.DisableBattleInputs();
                            }
                            playerTurnTutorial.skipPlayerStartTurn = true;
                            BlockPlayerInput();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Show and hide act only after the dice-preview state was forced and before the first hide
        /// completes. Show processes the next dialogue, sets _Threshold to 15 and blocks input.
        /// </summary>
        public void OnShowDicePreview()
        {
            if (!dicePreviewFirstTimeActivated)
            {
                if (dicePreviewSkipNextPlayerTurnActivated)
                {
                    dialogueHandler.UnlockAndProcessNextDialogue();
                    HighLightAnimation("_Threshold", 15f);
                    BlockPlayerInput();
                }
            }
        }

        /// <summary>
        /// After the first hide, the flag closes both handlers for good. The dice bag and discard
        /// get clicks back, and the next dialogue plays after 0.3 seconds.
        /// </summary>
        public void OnHideDicePreview()
        {
            if (!dicePreviewFirstTimeActivated)
            {
                if (dicePreviewSkipNextPlayerTurnActivated)
                {
                    dicePreviewFirstTimeActivated = true;
                    if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
                    {
                        ReferenceSingleton<InputManager>.Instance.DisableBattleInputs();
                    }
                    InvokeAlternatives.Invoke(this, 0.3f, () => {

                        ToggleDrawPoolAndDiscard(true);
                        dialogueHandler.UnlockAndPlayNextDialogue();
                    });
                }
            }
        }

        /// <summary>
        /// At the end of second-battle turn 1, an empty list is passed as the draw override.
        /// </summary>
        public void OnStartEndPlayerTurnState()
        {
            if (corruptedAntiquarianPurifiedFirstTime)
            {
                if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats.CurrentBattle.BattleTurnCounter == 1)
                {
                    ReferenceSingleton<DiceDrawingHandler>.Instance.OverrideDiceDraw(new List<Dice>());
                }
            }
        }

        /// <summary>
        /// Before purification, the warning plays from turn 4 on. After purification, it plays from
        /// turn 6 on, and only once the convert flag is set. Either way it plays at most once per
        /// turn, because the flag is cleared only on draw turns.
        /// </summary>
        public void OnStartChooseActionState()
        {
            if (!purifyEnemyWarningPlayedThisTurn)
            {
                if (corruptedAntiquarianPurifiedFirstTime)
                {
                    if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats.CurrentBattle.BattleTurnCounter >= 6)
                    {
                        if (runeInstanceConvertActionPlayed)
                        {
                            purifyEnemyWarningPlayedThisTurn = true;
                            OnShowThenHideDialogueCustomizedSaiph.Raise(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("PurifyEnemyWarning"));
                        }
                    }
                }
                else
                {
                    if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats.CurrentBattle.BattleTurnCounter >= 4)
                    {
                        purifyEnemyWarningPlayedThisTurn = true;
                        OnShowThenHideDialogueCustomizedSaiph.Raise(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("PurifyEnemyWarning"));
                    }
                }
            }

            if (corruptedAntiquarianPurifiedFirstTime)
            {
                if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats.CurrentBattle.BattleTurnCounter == 1)
                {
                    // On second-battle turn 1, the first entry forces the draw to the single
                    // non-corrupt tutorial die. The guard makes later entries on that turn skip
                    // it.
                    if (!overrideDiceFirstDrawActionActivated)
                    {
                        overrideDiceFirstDrawActionActivated = true;
                        List<Dice> overrideDice = new List<Dice>();
                        overrideDice.Add(tutorialSetup.NonCorruptTutorialDieForDrawFirstTurnSecondBattle);
                        ReferenceSingleton<DiceDrawingHandler>.Instance.OverrideDiceDraw(overrideDice);
                    }
                }

                // Clears the joystick two-rune mode and shows the end-turn button again.
                void RuneInstancesPlayed()
                {
                    ReferenceSingleton<InputManager>.Instance.SetIsOnBattleTutorialTwoRuneTutorial(false);
                    endTurnButtonGameObject.SetActive(true);
                }

                // The button is hidden by the end-turn click listener while rune prompts are
                // pending. Example: rune 3 active, rune 5 inactive, purify played. The first block
                // sees no index 5 and shows the button. If both runes are active, the button
                // returns only when both flags are set.
                if (!endTurnButtonGameObject.activeInHierarchy)
                {
                    if (runeInstancePurifyEnemyActionPlayed)
                    {
                        if (playerCurrentRunes.activeRuneIndexes.Contains(5))
                        {
                            if (runeInstanceDrawActionPlayed)
                            {
                                RuneInstancesPlayed();
                            }
                        }
                        else
                        {
                            RuneInstancesPlayed();
                        }
                    }

                    if (runeInstanceDrawActionPlayed)
                    {
                        if (playerCurrentRunes.activeRuneIndexes.Contains(3))
                        {
                            if (runeInstancePurifyEnemyActionPlayed)
                            {
                                RuneInstancesPlayed();
                            }
                        }
                        else
                        {
                            RuneInstancesPlayed();
                        }
                    }
                }

                // Example: from turn 4, the counter starts each turn at 0. The fifth choose-action
                // entry in one turn with rune index 0 active clears the convert flag, so the
                // prompt check below can fire again.
                if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats.CurrentBattle.BattleTurnCounter >= 4)
                {
                    if (playerCurrentRunes.activeRuneIndexes.Contains(0))
                    {
                        setRuneInstanceConvertActionPlayedCount++;
                        if (setRuneInstanceConvertActionPlayedCount == 5)
                        {
                            runeInstanceConvertActionPlayed = false;
                        }
                    }
                }

                // From turn 2 on, while rune index 0 is inactive, the convert flag is set, so no
                // convert prompt spawns that turn.
                if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats.CurrentBattle.BattleTurnCounter >= 2 && !runeInstanceConvertActionPlayed && !playerCurrentRunes.activeRuneIndexes.Contains(0))
                {
                    runeInstanceConvertActionPlayed = true;
                }

                // The convert prompt needs turn 3 or later, an unset convert flag, rune index 0
                // active and no live prompt.
                if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats.CurrentBattle.BattleTurnCounter >= 3 && !runeInstanceConvertActionPlayed && playerCurrentRunes.activeRuneIndexes.Contains(0) && runeInstanceConvertTutorial == null)
                {
                    int dieIndex = -1;
                    PlayerDiceHandHolder playerDiceHandHolder = ReferenceSingleton<PlayerDiceHandHolder>.Instance;
                    // The loop keeps the last hand die whose first face has a CorruptAction. The
                    // prompt spawns only if such a die exists.
                    for (int i = 0; i < playerDiceHandHolder.handDices.Count; i++)
                    {
                        if (playerDiceHandHolder.handDices[i].Dice.GetDiceFaces(false).First().BattleAction is CorruptAction)
                        {
                            dieIndex = i;
                        }
                    }
                    if (dieIndex >= 0)
                    {
                        runeInstanceConvertTutorial = Instantiate(runeInstanceConvertTutorialPrefab, onDragCanvasReference.Value.transform);
                        UnitDialogue unitDialogue = ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<UnitDialogue>();
                        // The player's dialogue hide time is set to 5 around the Raise call, then
                        // put back to its earlier value. The prompt is then aimed at the found
                        // die's position.
                        float overrideTimeToHideDialogueBox = unitDialogue.OverrideTimeToHideDialogueBox;
                        unitDialogue.SetOverrideTimeToHideDialogueBox(5f);
                        OnShowThenHideDialogueCustomizedPlayer.Raise(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("MoonieConvertWarning"));
                        unitDialogue.SetOverrideTimeToHideDialogueBox(overrideTimeToHideDialogueBox);
                        runeInstanceConvertTutorial.GetComponent<RuneInstanceTutorial>().SetDynamicFinalPosition(playerDiceHandHolder.handDices[dieIndex].transform.position);
                    }
                }
            }
        }

        /// <summary>
        /// This runs only in the second battle. It checks the late current action once for each
        /// pending flag. A queued rune action with a PurifyAction or DrawAction sets that flag and
        /// destroys the matching prompt if one exists.
        /// </summary>
        public void OnStartActionsQueueState()
        {
            if (corruptedAntiquarianPurifiedFirstTime)
            {
                if (!runeInstancePurifyEnemyActionPlayed)
                {
                    if (ReferenceSingleton<BattleHandler>.Instance.LateCurrentActionInstance != null)
                    {
                        if (ReferenceSingleton<BattleHandler>.Instance.LateCurrentActionInstance is RuneInstance runeInstance)
                        {
                            if (runeInstance.ActionFace.BattleAction is PurifyAction)
                            {
                                runeInstancePurifyEnemyActionPlayed = true;
                                if (runeInstancePurifyEnemyTutorial != null)
                                {
                                    Destroy(runeInstancePurifyEnemyTutorial);
                                }
                            }
                        }
                    }
                }

                if (!runeInstanceDrawActionPlayed)
                {
                    if (ReferenceSingleton<BattleHandler>.Instance.LateCurrentActionInstance != null)
                    {
                        if (ReferenceSingleton<BattleHandler>.Instance.LateCurrentActionInstance is RuneInstance runeInstance)
                        {
                            if (runeInstance.ActionFace.BattleAction is DrawAction)
                            {
                                runeInstanceDrawActionPlayed = true;
                                if (runeInstanceDrawTutorial != null)
                                {
                                    Destroy(runeInstanceDrawTutorial);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// On second-battle turn 2, once only, the last hand die whose DiceName matches the
        /// tutorial area-corrupt die is swapped into the last hand slot.
        /// </summary>
        public void OnRollDices()
        {
            if (corruptedAntiquarianPurifiedFirstTime)
            {
                if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats.CurrentBattle.BattleTurnCounter == 2)
                {
                    if (!areaCorruptTutorialDieForLastHandPositionSecondBattleActivated)
                    {
                        areaCorruptTutorialDieForLastHandPositionSecondBattleActivated = true;
                        int dieIndex = -1;
                        PlayerDiceHandHolder playerDiceHandHolder = ReferenceSingleton<PlayerDiceHandHolder>.Instance;
                        for (int i = 0; i < playerDiceHandHolder.handDices.Count; i++)
                        {
                            if (playerDiceHandHolder.handDices[i].Dice.DiceName == tutorialSetup.AreaCorruptTutorialDieForLastHandPositionSecondBattle.DiceName)
                            {
                                dieIndex = i;
                            }
                        }

                        playerDiceHandHolder.handDices.SwitchPlaces(dieIndex, playerDiceHandHolder.handDices.Count - 1);
                    }
                }
            }
        }

        /// <summary>
        /// Each choose-action state ends by destroying any live convert prompt. This lets
        /// OnStartChooseActionState spawn a fresh one, aimed at the current hand.
        /// </summary>
        public void OnEndChooseActionState()
        {
            if (runeInstanceConvertTutorial != null)
            {
                Destroy(runeInstanceConvertTutorial);
            }
        }
        #endregion

        #region Second Dialogue Sequence
        #region After First Dialogue Sequence
        #region Bell Keeper Animation and Turning On Dialogue
        /// <summary>
        /// With a joystick, battle inputs are disabled while the bell keeper's tween plays. Its
        /// dialogue box is inverted from here on.
        /// </summary>
        public void FirstDialogueSequenceEnded()
        {
            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
            {
                ReferenceSingleton<InputManager>.Instance.DisableBattleInputs();
            }
            bellKeeperDoTweenGoToMooniePosition.DOPlay();
            bellKeeperUnitDialogue.SetInvertedDialogueBox(true);
        }
        #endregion

        #region Purified Antiquarian Set Up
        /// <summary>
        /// The antiquarian is moved to the single-enemy position. Only after that animation's
        /// callback do the next dialogue, scream and shake run.
        /// </summary>
        public void CorruptedAntiquarianEnterSceneAnimation()
        {
            corruptedAnimalPositioningAnimation.PositioningAnimation(corruptedAntiquarianTransform, singleEnemyPosition, () =>
            {
                dialogueHandler.UnlockAndPlayNextDialogue();
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(antiquarianScreamingSFX);
                OnScreenShake.Raise(shakePower, shakeDuration);
            });
        }
        #endregion

        #region Second Battle - Dices and Rune Values Configuration
        /// <summary>
        /// The dice tray is shown and the turn, hand, run data and game state systems are
        /// initialized before the first draw is overridden.
        /// </summary>
        public void SecondDialogueSequenceEnded()
        {
            diceTrayCanvasGameObject.SetActive(true);
            ReferenceSingleton<TurnManager>.Instance.InitializeBattle(false);
            ReferenceSingleton<PlayerDiceHandHolder>.Instance.InitializeBattle();
            ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.InitializeBattle();
            ReferenceSingleton<GameStateManager>.Instance.InitializeBattle();

            // Each inventory item adds its die amount times, in list order. For example, A with
            // amount 2 then B with amount 1 gives A, A, B.
            List<Dice> dices = new List<Dice>();
            List<InventoryItem> inventoryItems = tutorialSetup.TutorialDiceToDrawOnFirstTurnInventoryItems;
            for (int i = 0; i < inventoryItems.Count; i++)
            {
                for (int j = 0; j < inventoryItems[i].amount; j++)
                {
                    dices.Add(inventoryItems[i].dice);
                }
            }

            ReferenceSingleton<DiceDrawingHandler>.Instance.OverrideDiceDraw(dices);
        }
        #endregion
        #endregion

        #region Third Dialogue Sequence
        /// <summary>
        /// Unlike HighLightAnimationDefault, this writes the centre and size straight to the
        /// renderer, and only _Threshold goes through HighLightAnimation. Its callback plays the
        /// next dialogue.
        /// </summary>
        private void HighlightPlayerHand()
        {
            RendererExtensions.SetRendererFloat(highlightSpriteRenderer, mpb, "_CenterX", 0.5f);
            RendererExtensions.SetRendererFloat(highlightSpriteRenderer, mpb, "_CenterY", 0.13f);
            RendererExtensions.SetRendererFloat(highlightSpriteRenderer, mpb, "_CircleSizeX", 0.75f);
            RendererExtensions.SetRendererFloat(highlightSpriteRenderer, mpb, "_CircleSizeY", 0.297f);

            HighLightAnimation("_Threshold", 0.1f, () =>
            {
                dialogueHandler.UnlockAndPlayNextDialogue();
            });
        }
        #endregion

        #region Fourth Dialogue Sequence
        public void ThirdDialogueSequenceEnded()
        {
            HighlightEnemyDie();
        }

        /// <summary>
        /// The default callback plays the next dialogue after _CircleSizeY. The _Threshold call
        /// carries no callback.
        /// </summary>
        private void HighlightEnemyDie()
        {
            HighLightAnimationDefault(0.705f, 0.752f, 0.25f, 0.5f);
            HighLightAnimation("_Threshold", 0.05f);
        }
        #endregion

        #region Fifth Dialogue Sequence
        public void FourthDialogueSequenceEnded()
        {
            HighlightPlayerDice();
        }

        private void HighlightPlayerDice()
        {
            HighLightAnimationDefault(0.5f, 0.13f, 0.576f, 0.385f);
            HighLightAnimation("_Threshold", 0.1f);
        }
        #endregion

        #region Sixth Dialogue Sequence
        public void FifthDialogueSequenceEnded()
        {
            HighlightPlayerPurifyDice();
        }

        /// <summary>
        /// Same pattern as the other highlight steps. The next dialogue follows the _CircleSizeY
        /// step, and _Threshold is then set to 0.05.
        /// </summary>
        private void HighlightPlayerPurifyDice()
        {
            HighLightAnimationDefault(0.452f, 0.139f, 0.3f, 0.4f);
            HighLightAnimation("_Threshold", 0.05f);
        }
        #endregion

        #region Seventh Dialogue Sequence
        public void SixthDialogueSequenceEnded()
        {
            HighlightPlayerCorruptDice();
        }

        /// <summary>
        /// Only _CenterX moves, to 0.556, and the next dialogue waits for it.
        /// </summary>
        private void HighlightPlayerCorruptDice()
        {
            HighLightAnimation("_CenterX", 0.556f, () =>
            {
                dialogueHandler.UnlockAndPlayNextDialogue();
            });
        }
        #endregion

        #region Eighth Dialogue Sequence
        public void SeventhDialogueSequenceEnded()
        {
            HighlightEnemyCorruptionMeterAndEnableIt();
        }

        /// <summary>
        /// The antiquarian object is activated before its corruption meter is highlighted.
        /// </summary>
        private void HighlightEnemyCorruptionMeterAndEnableIt()
        {
            corruptedAntiquarianTransform.gameObject.SetActive(true);
            HighLightAnimationDefault(0.707f, 0.41f, 0.181f, 0.107f);
        }
        #endregion

        #region Ninth Dialogue Sequence
        public void EighthDialogueSequenceEnded()
        {
            HighlightPlayerCorruptionMeterAndEnableIt();
        }

        /// <summary>
        /// The meter canvas is shown, and the RunesPanel refreshes the player's corruption before
        /// the highlight moves to it.
        /// </summary>
        private void HighlightPlayerCorruptionMeterAndEnableIt()
        {
            playerCorruptionMeterCanvasGameObject.SetActive(true);
            runesPanelGameObjectReference.value.GetComponent<RunesPanel>().OnUpdatePlayerCorruption();
            HighLightAnimationDefault(0.5f, 0.239f, 0.722f, 0.247f);
            HighLightAnimation("_Threshold", 0.1f);
        }
        #endregion

        #region Tenth Dialogue Sequence
        public void NinthDialogueSequenceEnded()
        {
            HighlightHearts();
        }

        /// <summary>
        /// Only moves the highlight. The default callback plays the next dialogue.
        /// </summary>
        private void HighlightHearts()
        {
            HighLightAnimationDefault(0.33f, 0.232f, 0.17f, 0.34f);
        }
        #endregion

        #region Eleventh Dialogue Sequence
        public void TenthDialogueSequenceEnded()
        {
            StartTutorialBattle();
        }
        /// <summary>
        /// The turn starts only after the _Threshold animation to 15 finishes. The joystick
        /// tutorial-one flag and battle inputs are set at once, without waiting for it.
        /// </summary>
        private void StartTutorialBattle()
        {
            void AfterHighlightAnimation()
            {
                dialogueInputCanvas.enabled = false;
                endTurnButtonGameObject.SetActive(true);
                ReferenceSingleton<TurnManager>.Instance.CurrentTurn.OnStartTurn();
            }

            HighLightAnimation("_Threshold", 15f, AfterHighlightAnimation);

            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
            {
                ReferenceSingleton<InputManager>.Instance.SetOnBattleTutorialOne(true);
                ReferenceSingleton<InputManager>.Instance.EnableBattleInputs();
            }
        }
        #endregion
        #endregion

        #region Third Dialogue Sequence
        /// <summary>
        /// Unlike StartTutorialBattle, this starts the current turn at once, without a highlight
        /// animation.
        /// </summary>
        public void TwelfthDialogueSequenceEnded()
        {
            ReferenceSingleton<TurnManager>.Instance.CurrentTurn.OnStartTurn();
            dialogueInputCanvas.enabled = false;
            endTurnButtonGameObject.SetActive(true);
            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
            {
                ReferenceSingleton<InputManager>.Instance.EnableBattleInputs();
            }
        }

        /// <summary>
        /// The over-corruption child is shown and highlighted. With a joystick, battle inputs are
        /// disabled for the dialogue that follows.
        /// </summary>
        public void ThirteenthDialogueSequenceEnded()
        {
            HighlightOverCorruptionAndEnableIt();
            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
            {
                ReferenceSingleton<InputManager>.Instance.DisableBattleInputs();
            }
        }

        private void HighlightOverCorruptionAndEnableIt()
        {
            corruptedAntiquarianOverCorruption.SetActive(true);
            HighLightAnimationDefault(0.693f, 0.388f, 0.15f, 0.08f);
            HighLightAnimation("_Threshold", 0.1f);
        }
        #endregion

        #region Fourth Dialogue Sequence
        public void FourteenthDialogueSequenceEnded()
        {
            HighlightOverCorruptionAction();
        }

        private void HighlightOverCorruptionAction()
        {
            HighLightAnimationDefault(0.6565f, 0.404f, 0.1f, 0.2f);
        }
        #endregion

        #region Fifth Dialogue Sequence
        public void FifteenthDialogueSequenceEnded()
        {
            HighlightVirtuesAndEnableIt();
        }

        /// <summary>
        /// The runes holder and the enabled/disabled sprites are shown again. The no-condition rune
        /// stays hidden until HighlightFreeVirtueAndEnableIt.
        /// </summary>
        private void HighlightVirtuesAndEnableIt()
        {
            runesHolderGameObject.SetActive(true);
            runesDisabledEnabledSpritesGameObject.SetActive(true);
            HighLightAnimationDefault(0.52f, 0.278f, 0.433f, 0.239f);
            HighLightAnimation("_Threshold", 0.1f);
        }
        #endregion

        #region Sixth Dialogue Sequence
        /// <summary>
        /// _Threshold goes to 20, and the next dialogue waits for it.
        /// </summary>
        public void SixteenthDialogueSequenceEnded()
        {
            HighLightAnimation("_Threshold", 20f, () =>
            {
                dialogueHandler.UnlockAndPlayNextDialogue();
            });
        }
        #endregion

        #region Seventh Dialogue Sequence
        public void SeventeenthDialogueSequenceEnded()
        {
            StartCoroutine(StartTutorialSecondBattle());
        }

        /// <summary>
        /// The antiquarian is put back in activeCorruptedAnimals and initialized with the first
        /// dice of StrongerCorruptedAntiquarian. The tutorial switches turned off in Start are
        /// cleared here.
        /// </summary>
        private IEnumerator StartTutorialSecondBattle()
        {
            currentCorruptedAnimals.activeCorruptedAnimals.Add(corruptedAntiquarianTransform.gameObject);
            corruptedAntiquarianTransform.GetComponent<CorruptedAnimalCorruptionStats>().SetDisableOverCorruptionForTutorial(false);
            corruptedAntiquarianTransform.GetComponent<CorruptedAnimalActivation>().Initialize(tutorialSetup.StrongerCorruptedAntiquarian.DiceList.First());
            corruptedAntiquarianTransform.GetComponent<CorruptedAnimalSpriteControl>().SetDisablePurifiedAnimationForTutorial(false);
            runesPanelGameObjectReference.value.GetComponent<RunesPanel>().SetDisableUpdateRunes(false);

            // The coroutine waits for the dice bag reset to finish before the battle systems are
            // initialized and the draw is overridden.
            yield return StartCoroutine(ReferenceSingleton<GameStateManager>.Instance.EndOfBattleState.ResetPlayerDiceBag(false));

            dialogueInputCanvas.enabled = false;
            endTurnButtonGameObject.SetActive(true);
            ReferenceSingleton<TurnManager>.Instance.InitializeBattle(false);
            ReferenceSingleton<PlayerDiceHandHolder>.Instance.InitializeBattle();
            ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.InitializeBattle();
            ReferenceSingleton<GameStateManager>.Instance.InitializeBattle();
            ReferenceSingleton<GameStateManager>.Instance.ResetGameStateSOs();

            // The second-battle dice are set up first, and then the first-turn draw is built by
            // the same amount expansion as in SecondDialogueSequenceEnded.
            tutorialSetup.SetupPlayerTutorialDiceSecondBattle();
            List<Dice> dicesSecondBattle = new List<Dice>();
            List<InventoryItem> inventoryItemsSecondBattle = tutorialSetup.TutorialDiceToDrawOnFirstTurnSecondBattleInventoryItems;
            for (int i = 0; i < inventoryItemsSecondBattle.Count; i++)
            {
                for (int j = 0; j < inventoryItemsSecondBattle[i].amount; j++)
                {
                    dicesSecondBattle.Add(inventoryItemsSecondBattle[i].dice);
                }
            }
            ReferenceSingleton<DiceDrawingHandler>.Instance.OverrideDiceDraw(dicesSecondBattle);

            // Joystick input moves from the first tutorial battle's mode to the second's before
            // battle inputs come back.
            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
            {
                ReferenceSingleton<InputManager>.Instance.SetOnBattleTutorialOne(false);
                ReferenceSingleton<InputManager>.Instance.SetOnBattleTutorialTwo(true);
                ReferenceSingleton<InputManager>.Instance.EnableBattleInputs();
            }
        }
        #endregion

        #region Eighth Dialogue Sequence
        /// <summary>
        /// The no-condition rune is refreshed, _Threshold goes to 20 without a callback, and the
        /// current turn is started.
        /// </summary>
        public void EighteenthDialogueSequenceEnded()
        {
            runesPanelGameObjectReference.value.GetComponent<RunesPanel>().UpdateNoConditionRune();
            HighLightAnimation("_Threshold", 20f);
            dialogueInputCanvas.enabled = false;
            endTurnButtonGameObject.SetActive(true);
            ReferenceSingleton<TurnManager>.Instance.CurrentTurn.OnStartTurn();
            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
            {
                ReferenceSingleton<InputManager>.Instance.EnableBattleInputs();
            }
        }
        #endregion

        #region Ninth Dialogue Sequence
        public void NineteenthDialogueSequenceEnded()
        {
            EndTutorialAndGoToStartOfRun();
        }

        #region WITHOUT Achievements
        /// <summary>
        /// After a 1-second delay, the tutorial is saved as played, the joystick tutorial-two flag
        /// is cleared, and a new game starts. Both NineteenthDialogueSequenceEnded and the debug
        /// skip in Update reach this.
        /// </summary>
        private void EndTutorialAndGoToStartOfRun()
        {
            InvokeAlternatives.Invoke(this, 1f, () =>
            {
                saveSystem.SavePlayedTutorial(true);
                ReferenceSingleton<InputManager>.Instance.SetOnBattleTutorialTwo(false);
                gameController.NewGame();
            });
        }
        #endregion
        #endregion

        #region Highlight Animation
        /// <summary>
        /// Four HighLightAnimation calls are made, and only the last one, _CircleSizeY, carries a
        /// callback. By default that callback plays the next dialogue. Passing true leaves dialogue
        /// to the caller, as the second skip stage does.
        /// </summary>
        private void HighLightAnimationDefault(float centerX, float centerY, float circleSizeX, float circleSizeY, bool ignoreUnlockAndPlayNextDialogueAfterHighlightAction = false)
        {
            HighLightAnimation("_CenterX", centerX);
            HighLightAnimation("_CenterY", centerY);
            HighLightAnimation("_CircleSizeX", circleSizeX);
            HighLightAnimation("_CircleSizeY", circleSizeY, () =>
            {
                if (!ignoreUnlockAndPlayNextDialogueAfterHighlightAction)
                {
                    dialogueHandler.UnlockAndPlayNextDialogue();
                }
            });
        }
        #endregion
        #endregion
    }
}
