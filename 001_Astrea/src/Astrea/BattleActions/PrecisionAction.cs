/*
 * Lets the player choose which face a die shows. Cast locks interaction, marks the Sands of Time
 * effect as played, and after the corruption-update frames plus one queues
 * PrecisionActionCoroutine on the actions queue. The coroutine either opens the face panel for
 * diceList[0] or, when no enemy is active or the die's non-player owner is defeated, skips and
 * clears state. The panel then calls DiceFaceChosen, which rotates the die, waits out the
 * rotation, sends it back and picks the next state. Only diceList[0] is used.
 */
using System;
using System.Collections;
using DG.Tweening;
using GalreNia;
using GalreNia.Variables;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "PrecisionAction", menuName = "Data/Battle/Battle Actions/Tactical Actions/Precision Action")]
    public class PrecisionAction : ChooseDiceAction
    {
        #region Variables
        
        [Header("Action Specifics")]
        [SerializeField] private GameObject precisionPanelPrefab;
        [SerializeField] private CameraReference dicePreviewCameraReference;
        
        [Header("Dice Rotation Animation")]
        [SerializeField] private float diceRotationAnimationDuration = 0.0f;
        [SerializeField] private AnimationCurve diceRotationAnimationCurve;
        
        [Header("Debug")]
        [SerializeField] private bool precisionDiceDebug = false;
        [Header("Precision Action Workaround")]
        [SerializeField] private PlayerEffectsList playerEffectsList;
        /// <summary>
        /// Taken from the first pooled panel object and reused afterwards. Being NonSerialized, it
        /// is not stored in the asset.
        /// </summary>
        [NonSerialized] private DicePreviewPrecisionActionCanvas precisionPanel;
        
        #endregion
        
        /// <summary>
        /// When set, this is invoked in place of picking the next state after a precision played
        /// under a triggered Sands of Time.
        /// </summary>
        public Action SandsOfTimePrecisionAction;
        
        private GameStateManager gameStateManager
        {
            get
            {
                return ReferenceSingleton<GameStateManager>.Instance;
            }
        }

        public void SetPrecisionActionPlayed()
        {
            // The flag is cleared again when the coroutine skips, or after the chosen face is
            // applied.
            playerEffectsList.SandsOfTimeEffect.PrecisionActionPlayed = true;
        }

        public override void Cast(GameObject source)
        {
            //Debug version to immediately use the dice
            if(precisionDiceDebug == true)
            {
                ((DiceInstance)ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance).DestroyDiceDisposeAction();
            }
            
            gameStateManager.TryEnterNoInteractionState();
            SetPrecisionActionPlayed();
            
            // The action is queued only after FramesToWaitToUpdateCorruption + 1 frames, and the
            // queue state is entered in the same callback.
            InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<CoroutineHandler>.Instance,
                ReferenceSingleton<BattleHandler>.Instance.FramesToWaitToUpdateCorruption + 1, () =>
                {
                    gameStateManager.ActionsQueueState.EnqueueAction(PrecisionActionCoroutine(), false);
                    ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
                }, false);
        }
        
        /// <summary>
        /// When the action is skipped, no panel opens and this coroutine changes no game state.
        /// </summary>
        private IEnumerator PrecisionActionCoroutine()
        {
            bool skipPrecision = false;
            if (ReferenceSingleton<BattleHandler>.Instance.CurrentCorruptedAnimals.IsAnyEnemyActive() == false)
            {
                skipPrecision = true;
            }

            //dice owner defeat fail-safe
            if (diceList[0].DiceOwnerEnum != DiceOwnerEnum.PLAYER)
            {
                if (diceList[0].ActionOwner.GetComponent<CorruptionStats>().IsDefeated() == true)
                {
                    skipPrecision = true;
                }
            }
            
            if (skipPrecision == false)
            {
                gameStateManager.SetState(gameStateManager.PrecisionActionState, false);
                //delay to avoid reusing button down during next state
                yield return InvokeAlternatives.WaitOneFrame();
                
                //change dice render layer
                diceList[0].DiceVisuals.SetNoOutlineLayer();

                // If the pool yields nothing, the prefab's pool is added and the object is fetched
                // again. The canvas camera is assigned only on this path.
                GameObject precisionPanelObj = ReferenceSingleton<PoolHandler>.Instance.GetObject(precisionPanelPrefab.name);
                //failsafe
                if (precisionPanelObj == null)
                {
                    ReferenceSingleton<PoolHandler>.Instance.AddPool(precisionPanelPrefab);
                    precisionPanelObj = ReferenceSingleton<PoolHandler>.Instance.GetObject(precisionPanelPrefab.name);
                    precisionPanelObj.GetComponent<Canvas>().worldCamera = dicePreviewCameraReference.value;
                }

                // Cached once, so later casts keep using the first panel's component.
                if (precisionPanel == null)
                {
                    precisionPanel = precisionPanelObj.GetComponent<DicePreviewPrecisionActionCanvas>();
                }
                precisionPanel.ShowDiceFaceChoosePanel(diceList[0], this);
            }
            else
            {
                ResetVariables();
                playerEffectsList.SandsOfTimeEffect.PrecisionActionPlayed = false;
            }
        }

        /// <summary>
        /// Called from the panel. The rotation starts here and the coroutine waits the same
        /// duration before sending the die back.
        /// </summary>
        public void DiceFaceChosen(DiceFace diceFace)
        {
            diceList[0].RotateToDiceFace(diceFace, diceRotationAnimationDuration, diceRotationAnimationCurve);
            ReferenceSingleton<CoroutineHandler>.Instance.Run(DiceFaceChosenCoroutine());
        }

        private IEnumerator DiceFaceChosenCoroutine()
        {
            precisionPanel.HideDiceFaceChoosePanel();
            
            // Matches the rotation length, so the die finishes turning before its return animation
            // starts.
            yield return new WaitForSeconds(diceRotationAnimationDuration);

            diceList[0].GoBackToOriginalPositionAnimation(false, () =>{
                // The face is refreshed and variables reset only once the die is back in place,
                // which keeps diceList[0] valid until then.
                diceList[0].UpdateDiceFace(true);
                ResetVariables();

                //if we still need to play the action in question
                if (playerEffectsList.SandsOfTimeEffect.SandsOfTimeTriggered == true)
                {
                    //we signal to the actions to start running again when they finish
                    if(SandsOfTimePrecisionAction != null)
                    {
                        SandsOfTimePrecisionAction();
                    }
                    else
                    {
                        // If nothing is queued or executing, choose-action state follows;
                        // otherwise the actions queue resumes. The non-Sands branch below makes
                        // the same choice.
                        if(ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.IsAnyActionOnQueuesOrAnyActionsExecuting() == false)
                        {
                            gameStateManager.SetChooseActionState();
                        }
                        else
                        {
                            gameStateManager.SetActionsQueueState();
                        }
                    }
                }
                else
                {
                    if(ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.IsAnyActionOnQueuesOrAnyActionsExecuting() == false)
                    {
                        gameStateManager.SetChooseActionState();
                    }
                    else
                    {
                        gameStateManager.SetActionsQueueState();
                    }
                }
      
                // Cleared last, after the next state has been chosen.
                playerEffectsList.SandsOfTimeEffect.PrecisionActionPlayed = false;
            });
            
            // Runs right away, not in the return callback, so the hand relayout starts while the
            // die is still travelling back.
            ReferenceSingleton<PlayerDiceHandPositioningAnimationManager>.Instance.UpdateDiceInHandPosition(null);
        }
    }
}
