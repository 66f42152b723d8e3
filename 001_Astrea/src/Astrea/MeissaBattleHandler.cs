/*
 * Runs a scripted encounter in which two corrupted animals are brought in, the player chooses
 * between helping in a battle and leaving, and the run then returns to the map with or without a
 * clearing reward. Start spawns and hides both enemies and caches their transforms, which every
 * later handler reuses, so Start must have run first. The other public methods are callbacks fired
 * in turn by dialogue and battle events: the first and second dialogue endings, a button press,
 * purification and battle-end notices, a third-sequence ending, and finally OnEnteredMap, which
 * destroys this object. playerPurifiedMeissa is written by OnMeissaPurifiedByPlayer and read by
 * OnMeissaBattleEnded, so that call has to come first.
 */
using System;
using Febucci.UI;
using FMODUnity;
using GalreNia;
using GalreNia.Events;
using GalreNia.Variables;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;

namespace Astrea
{
    public class MeissaBattleHandler : MonoBehaviour
    {
        //Const
        #region Const
        //Player Dialogue Box with Options
        [Header("Player Dialogue Box with Options")]
        [SerializeField] private DialogueBox dialogueBox;
        /// <summary>
        /// Choice buttons shown beside the dialogue box; EventButtonPressed turns every one of them
        /// off as soon as either choice is taken.
        /// </summary>
        [SerializeField] private EventButton[] eventButtons;

        [Header("Antiquarian Screaming Shake")]
        [SerializeField] private float shakePower = 0.2f;
        [SerializeField] private float shakeDuration = 1.3f;
        [SerializeField] private FloatFloatEvent OnScreenShake;
        //Enemies
        [Header("Enemies")]
        [SerializeField] private BattleCorruptedAnimals currentBattle;
        /// <summary>
        /// Template whose CorruptedAnimals are handed through Duplicate() to currentBattle in
        /// Start, before the enemies are populated.
        /// </summary>
        [SerializeField] private BattleCorruptedAnimals meissaBattleBattleCorruptedAnimals;
        [SerializeField] private VoidEvent OnPopulateEnemies;
        [SerializeField] private CorruptedAnimalPositioningAnimation corruptedAnimalPositioningAnimation;
        /// <summary>
        /// Start expects its active list to hold at least two entries after OnPopulateEnemies: the
        /// first becomes saiph and index 1 the corrupted antiquarian.
        /// </summary>
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;
        [SerializeField] private TransformReference firstEnemyTransformReference;
        [SerializeField] private TransformReference secondEnemyTransformReference;
        [SerializeField] private VoidEvent OnPlayBattleBGM;

        //Purified Antiquarian
        [Header("Purified Antiquarian")]
        [SerializeField] private GameObject purifiedAntiquarianGameObject;
        /// <summary>
        /// Offset added to the corrupted antiquarian's position when the purified object is placed;
        /// for example (0, -0.5, 0) puts it half a unit lower.
        /// </summary>
        [SerializeField] private Vector3 purifiedAntiquarianPositionAdjustment;
        
        //After Battle
        [Header("After Battle")]
        [SerializeField] private Dialogue[] playerPurifiedMeissaVictoryDialogue;
        [SerializeField] private Dialogue[] meissaOrSaiphPurifiedMeissaVictoryDialogue;
        [SerializeField] private Dialogue[] playerLeaveDialogue;
        /// <summary>
        /// Seconds waited in the leave path before the map handler is given a null reward.
        /// </summary>
        [SerializeField] private float delayToGoToMapLeaveButton = 0.35f;
        [SerializeField] private ClearingReward meissaBattlePlayerPurifiedMeissaClearingReward;
        [SerializeField] private MapHandler mapHandler;
        [SerializeField] private VoidEvent OnPlayerVictory;
        [SerializeField] private VoidEvent OnPlayMapBGM;

        //Components
        [Header("Components")]
        [SerializeField] private DialogueHandler dialogueHandler;
        [SerializeField] private Canvas dialogueInputCanvas;
        
        //SFX
        [Header("SFX")]
        [SerializeField] private EventReference antiquarianScreamingSFX;
        #endregion

        //Runtime

        #region Runtime

        private MaterialPropertyBlock mpb;
        /// <summary>
        /// Both transforms are null until Start assigns them; the purification, help and leave
        /// handlers all depend on them.
        /// </summary>
        private Transform saiphTransform;
        private Transform corruptedAntiquarianTransform;
        private bool playerPurifiedMeissa;

        public EventButton[] EventButtons => eventButtons;
        
        #endregion
        
        private void Start()
        {
            // Map music plays during the opening dialogue; battle music only starts if the player
            // picks the help option.
            OnPlayMapBGM.Raise();
            
            mpb = new MaterialPropertyBlock();
            
            BlockPlayerInput();
            
            currentBattle.CorruptedAnimals = meissaBattleBattleCorruptedAnimals.CorruptedAnimals.Duplicate();

            // The index lookups below assume the active list has been filled once this event is
            // raised, so this must follow the CorruptedAnimals assignment.
            OnPopulateEnemies.Raise();
            
            corruptedAntiquarianTransform = currentCorruptedAnimals.activeCorruptedAnimals[1].transform;
            
            // Each enemy is placed at its slot and then 10 units to its right, so a slot at x = 4
            // starts the enemy at x = 14 and the positioning animation can move it in.
            corruptedAntiquarianTransform.position = secondEnemyTransformReference.value.position;
            corruptedAntiquarianTransform.position += Vector3.right * 10;

            // The skeleton has its own transform, so it is moved to match the root; otherwise it
            // would stay at the old position.
            corruptedAntiquarianTransform.GetComponent<SpriteControl>().SkeletonTransform.position =
                corruptedAntiquarianTransform.position;
            
            saiphTransform = currentCorruptedAnimals.activeCorruptedAnimals.First().transform;
            
            saiphTransform.position = firstEnemyTransformReference.value.position;
            saiphTransform.position += Vector3.right * 10;

            //Set Light to blue color
            CorruptedAnimalSpriteControl saiphSpriteControl = saiphTransform.GetComponent<CorruptedAnimalSpriteControl>();
            
            saiphSpriteControl.SetLightToBlue();

            saiphSpriteControl.SkeletonTransform.position = saiphTransform.position;

            // Both enemies are hidden in a deferred callback, then saiph is animated to the first
            // slot, and only when that finishes is the next dialogue unlocked.
            InvokeAlternatives.InvokeAfterMultipleFrames(this, 10,
                () =>
                {
                    corruptedAntiquarianTransform.gameObject.SetActive(false);
                    saiphTransform.gameObject.SetActive(false);
                    corruptedAnimalPositioningAnimation.PositioningAnimation(saiphTransform, firstEnemyTransformReference.value.position, () => { dialogueHandler.UnlockAndPlayNextDialogue(); });
                }
            );
        }
        
        private void BlockPlayerInput()
        {
            // SecondDialogueSequenceEnded and the third-sequence handlers disable this canvas
            // again when the player is meant to act.
            dialogueInputCanvas.enabled = true;
        }

        
        /// <summary>
        /// Called when the antiquarian is purified: saiph is defeated at once, the active list is
        /// emptied, and the purified object appears at the antiquarian's position plus the offset.
        /// </summary>
        public void OnCorruptedAntiquarianPurified()
        {
            saiphTransform.GetComponent<CorruptedAnimalCorruptionStats>().InstantlyDefeatEnemy(true);

            currentCorruptedAnimals.ClearActiveCorruptedAnimals();
            
            purifiedAntiquarianGameObject.transform.position = corruptedAntiquarianTransform.position + purifiedAntiquarianPositionAdjustment;
            purifiedAntiquarianGameObject.SetActive(true);
            
            SkeletonAnimation skeletonAnimation = purifiedAntiquarianGameObject.GetComponent<SkeletonAnimation>();
            // Loops Idle on track 0; the mix duration is set on the entry just created, so the
            // idle blends in over 2.4 seconds.
            skeletonAnimation.state.SetAnimation(0, "Idle", true);
            skeletonAnimation.state.GetCurrent(0).MixDuration = 2.4f;

            BlockPlayerInput();
        }

        public void OnMeissaBattleEnded()
        {
            // Victory is raised only when the player did the purifying; otherwise map music
            // resumes.
            if (playerPurifiedMeissa)
            {
                OnPlayerVictory.Raise();
            }
            else
            {
                OnPlayMapBGM.Raise();
            }

            dialogueHandler.UnlockAndPlayNextDialogue();
        }

        /// <summary>
        /// Stores who purified and loads the matching victory dialogue with indexes reset, ready
        /// for the UnlockAndPlayNextDialogue call in OnMeissaBattleEnded.
        /// </summary>
        public void OnMeissaPurifiedByPlayer(bool value)
        {
            playerPurifiedMeissa = value;

            if (value)
            {
                dialogueHandler.SetDialoguesAndResetIndexes(playerPurifiedMeissaVictoryDialogue);
            }
            else
            {
                dialogueHandler.SetDialoguesAndResetIndexes(meissaOrSaiphPurifiedMeissaVictoryDialogue);
            }
        }
        public void OnEnteredMap()
        {
            Destroy(gameObject);
        }

        //Battle Preparations

        public void FirstDialogueSequenceEnded()
        {
            CorruptedAntiquarianEnterSceneAnimation();
        }

        private void CorruptedAntiquarianEnterSceneAnimation()
        {
            // The dialogue, the scream SFX and the shake all fire in the completion callback, once
            // the antiquarian reaches the second slot.
            corruptedAnimalPositioningAnimation.PositioningAnimation(corruptedAntiquarianTransform, secondEnemyTransformReference.value.position, () =>
            {
                dialogueHandler.UnlockAndPlayNextDialogue();
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(antiquarianScreamingSFX);
                OnScreenShake.Raise(shakePower, shakeDuration);
            });
        }

        public void SecondDialogueSequenceEnded()
        {
            // The choice box is placed at the player unit's dialogue anchor, so the prompt appears
            // over the player.
            var unitDialogue = ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<UnitDialogue>();
            Vector3 dialogueBoxPosition = unitDialogue.DialogueBoxPosition.position;

            dialogueBox.transform.position = dialogueBoxPosition;
            dialogueBox.gameObject.SetActive(true);

            dialogueBox.PopulateShowDialogueBox(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("MeissaBattle_D"));
            unitDialogue.PlayDialogueSFX();

            // Input is released here so the choice buttons can be pressed.
            dialogueInputCanvas.enabled = false;

            // Joystick input for the choice is initialised 0.4 seconds later, scheduled on the
            // CoroutineHandler singleton.
            InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, 0.4f, new UnityAction(() => { ReferenceSingleton<InputManager>.Instance.InitializeMeissaBattleHandlerJoystickInput(this); }));
        }

        private void EventButtonPressed()
        {
            // All buttons are switched off first, and the box is deactivated only in the hide
            // callback, once hiding has finished.
            for (int i = 0; i < eventButtons.Length; i++)
            {
                eventButtons[i].ToggleButton(false);
            }

            dialogueBox.HideDialogueBox(() => dialogueBox.gameObject.SetActive(false)
                );
        }

        public void HelpMeissaButtonPressed()
        {
            OnPlayBattleBGM.Raise();

            EventButtonPressed();
            
            ReferenceSingleton<BattleHandler>.Instance.InitializeBattle(false, true, true);
            // Both enemies have been inactive since Start; they are re-enabled after the battle is
            // initialised.
            corruptedAntiquarianTransform.gameObject.SetActive(true);
            saiphTransform.gameObject.SetActive(true);
        }

        public void LeaveButtonPressed()
        {
            // Each active enemy is re-enabled, stripped of effects without their callbacks, and
            // returned to the pool before the list is cleared, so no enemy is left in the scene.
            for (int i = 0; i < currentCorruptedAnimals.activeCorruptedAnimals.Count; i++)
            {
                currentCorruptedAnimals.activeCorruptedAnimals[i]
                    .SetActive(true);
                
                var corruptedAnimalEffects =
                    currentCorruptedAnimals.activeCorruptedAnimals[i].GetComponent<CorruptedAnimalEffects>();
                
                corruptedAnimalEffects.GetComponent<CorruptedAnimalEffects>().RemoveAllEffectWithoutCallbacks();
                corruptedAnimalEffects.GetComponent<CorruptedAnimalEffects>().ClearFeedbacksActionList();

                ReferenceSingleton<PoolHandler>.Instance.StoreObject(
                    currentCorruptedAnimals.activeCorruptedAnimals[i]);
            }

            currentCorruptedAnimals.ClearActiveCorruptedAnimals();

            // The leave dialogue replaces the current set and starts at once, while input is
            // blocked again.
            dialogueHandler.SetDialoguesAndResetIndexes(playerLeaveDialogue);
            dialogueHandler.UnlockAndPlayNextDialogue();
            
            EventButtonPressed();
            
            BlockPlayerInput();
        }


    #region ThirdDialogueSequenceMeissaPurification

    /// <summary>
    /// Purified by the player: the reward's counter is reset before it is handed to the map
    /// handler, and the battle is marked as an event victory.
    /// </summary>
    public void ThirdDialogueSequenceEndedPlayerPurifiedMeissa()
    {
        dialogueInputCanvas.enabled = false;
        ReferenceSingleton<GameStateManager>.Instance.EndOfBattleState.EventBattleVictory = true;
        meissaBattlePlayerPurifiedMeissaClearingReward.ResetRewardsCounter();
        mapHandler.SetClearingReward(meissaBattlePlayerPurifiedMeissaClearingReward, true);
    }

    /// <summary>
    /// Not purified by the player: no reward is set here, and the game state manager's
    /// end-of-battle flow is used instead.
    /// </summary>
    public void ThirdDialogueSequenceEndedPlayerNonPurifiedMeissa()
    {
        dialogueInputCanvas.enabled = false;
        ReferenceSingleton<GameStateManager>.Instance.EndOfBattleState.EventBattleVictory = true;
        ReferenceSingleton<GameStateManager>.Instance.SetEndOfBattleStateWithQueueLockFalse();
    }

    #endregion

    #region ThirdDialogueSequenceLeaveButton

    public void ThirdDialogueSequenceEndedLeaveButton()
    {
        // Leave path: the map transition is flagged to skip its delays, and after
        // delayToGoToMapLeaveButton seconds the map handler gets a null reward.
        ReferenceSingleton<GameStateManager>.Instance.EndOfBattleState.GoToMapCoroutineWithoutDelays = true;
        InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, delayToGoToMapLeaveButton, new UnityAction(()=>
                                      {
                                          mapHandler.SetClearingReward(null, true);
                                      }));
    }

    #endregion
}
}
