/*
 * Collects dice into a pending roll list, rolls them, and waits for every die to report back
 * before letting the game move on. Dice are queued by RollDice and RollDieWithDieSetup, or by the
 * enemy and companion spawn methods, which only queue. The roll itself, plus a delayed change of
 * Physics.gravity, happens in RollDiceDefault. OnRollingDiceEnded counts finished dice; once all
 * have reported, the batch moves to diceToPosition, and the hand and non-player positioning
 * animations call back into AfterDicePositioned. When those callbacks reach the batch size, the
 * Bottled Aurora omen may be offered; otherwise the start-of-turn reset runs and the rolling flag
 * is cleared.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;
using UnityEngine.Events;
using GalreNia.Events;
using GalreNia.Variables;

namespace Astrea
{
    public class DiceRollingHandler : ReferenceSingleton<DiceRollingHandler>
    {
        [Header("Rolling Variables")]
        [SerializeField] private FloatReference zGravityFloatReference = default;
        [SerializeField] private FloatReference timeToIncreaseGravityFloatReference = default;
        [Header("Events")]
        [SerializeField] private VoidEvent OnRollDices = default;
        /// <summary>
        /// NaughtyAttributes shows this in the inspector. It is set true when a roll starts and
        /// cleared only when no queued die is in the Rolling state.
        /// </summary>
        [ShowNonSerializedField] private bool isDiceRolling;
        /// <summary>
        /// Number of OnRollingDiceEnded calls for the current batch; it is reset to 0 when it
        /// reaches the batch size.
        /// </summary>
        [ShowNonSerializedField] private int dicesRolledCounter;
        /// <summary>
        /// Number of AfterDicePositioned callbacks, compared against diceToPosition.Count.
        /// </summary>
        [ShowNonSerializedField] private int dicesPositionedCounter;
    
        /// <summary>
        /// Dice of the finished batch that are waiting for positioning callbacks; filled from
        /// diceToRollList and cleared when positioning completes.
        /// </summary>
        [ShowNonSerializedField] private List<DiceInstance> diceToPosition = new List<DiceInstance>();
        /// <summary>
        /// Dice queued for, or in, the current roll. Every queueing method appends to it, and it is
        /// emptied when the batch ends.
        /// </summary>
        private List<DiceInstance> diceToRollList = new List<DiceInstance>();
        
        #region IsDiceRolling

        public bool IsDiceRolling => isDiceRolling;

        public void SetIsDiceRolling(bool value)
        {
            Debug.Log("ROLL DICE HANDLER: SetIsDiceRolling: "+value);
            isDiceRolling = value;
        }

        public void TrySettingIsDiceRollingToFalse()
        {
            // Guard so that a finished positioning step can't clear the flag while dice queued
            // later are still rolling.
            if (!IsAnyDiceRolling())
            {
                SetIsDiceRolling(false);
            }
        }

        /// <summary>
        /// Only dice still in diceToRollList are checked, so an empty list, including the one left
        /// after a batch ends, counts as not rolling.
        /// </summary>
        public bool IsAnyDiceRolling()
        {
            if (diceToRollList.Count > 0)
            {
                for (int i = 0; i < diceToRollList.Count; i++)
                {
                    if (diceToRollList[i].DiceState == DiceState.Rolling)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion
        
        #region RollDices
        

        /// <summary>
        /// Prepares each die first, optionally killing its trail, before queueing. The dice are
        /// appended to any already queued rather than replacing them.
        /// </summary>
        public void RollDieWithDieSetup(List<DiceInstance> _diceToRollList, bool killTrail = true)
        {
            for (int i = 0; i < _diceToRollList.Count; i++)
            {
                if (killTrail)
                    _diceToRollList[i].KillTrail();
                
                _diceToRollList[i].SetupDiceToRoll();
            }
            diceToRollList.AddRange(_diceToRollList);
            RollDiceDefault();
        }
        
        public void RollDice(List<DiceInstance> _diceToRollList, bool startOfTurnHandDiceRolling = false)
        {
            // Appends the dice without preparing them. startOfTurnHandDiceRolling is passed on to
            // each die's roll and to the finishing step.
            diceToRollList.AddRange(_diceToRollList);
            RollDiceDefault(startOfTurnHandDiceRolling);
        }

        private void RollDiceDefault(bool startOfTurnHandDiceRolling = false)
        {
            SetIsDiceRolling(true);
            // The game state switches to the actions queue before any die moves, and
            // AfterDicePositioned later checks for this state.
            GameStateManager.Instance.SetActionsQueueState();

            Debug.LogFormat("ROLL DICE HANDLER: Start dicesRolledCounter {0}", dicesRolledCounter);

            if (diceToRollList.Count > 0)
            {
                for (int i = 0; i < diceToRollList.Count; i++)
                {
                    // Dice already Rolling or FinishedRolling are skipped, so queueing more dice
                    // mid-roll doesn't restart the earlier ones.
                    if (diceToRollList[i].DiceState != DiceState.Rolling && diceToRollList[i].DiceState != DiceState.FinishedRolling)
                    {
                        diceToRollList[i].DiceRolling.RollDice(startOfTurnHandDiceRolling);
                    }
                }

                OnRollDices.Raise();
                
                // Gravity changes only after the configured delay; OnRollingDiceEnded later sets
                // it back.
                InvokeAlternatives.Invoke(this, timeToIncreaseGravityFloatReference.Value,
                    () => { Physics.gravity = new Vector3(0f, 0f, zGravityFloatReference.Value); });
                Debug.Log("ROLL DICE HANDLER: Started rolling all dices");
            }
            else
            {
                Debug.Log("ROLL DICE HANDLER: No dice to roll going direct to next step");
                // With nothing queued, no event fires and gravity is left alone. Control goes
                // straight to the finishing step, which clears the flag because nothing is
                // rolling.
                AfterDiceFinalPositionedOrAfterBottledAuroraCanceled(startOfTurnHandDiceRolling);
            }
        }
        #endregion
        #region OnRollDice
        /// <summary>
        /// Spawns and queues dice but doesn't roll them; they roll on the next RollDice or
        /// RollDieWithDieSetup call. Enemies with no dice are skipped.
        /// </summary>
        public void SpawnAndRollEnemyDice()
        {
            int previousDicesToBeRolledAmount = diceToRollList.Count;
            int corruptedAnimalsAmount =
                AssetsReference.instance.CurrentCorruptedAnimals.activeCorruptedAnimals.Count;

            for (int i = 0; i < corruptedAnimalsAmount; i++)
            {                
                CorruptedAnimalActivation enemyActivation =
                    AssetsReference.instance.CurrentCorruptedAnimals.activeCorruptedAnimals[i].GetComponent<CorruptedAnimalActivation>();

                if (enemyActivation.GetDiceAmount() > 0)
                {
                    
                    enemyActivation.Spawn3DDice();
                    
                    List<DiceInstance> diceInstanceListToRoll = enemyActivation.GetDiceInstancesToRoll();
                    diceToRollList.AddRange(diceInstanceListToRoll);
                }
            }

            // Reused to hold how many dice were added; for example, 2 queued before and 5 after
            // gives 3.
            previousDicesToBeRolledAmount = diceToRollList.Count - previousDicesToBeRolledAmount;
            Debug.LogFormat("ROLL DICE HANDLER: Enemy dicesToBeRolledAmount {0}", previousDicesToBeRolledAmount);
        }

        public void SpawnAndRollCompanionDice()
        {
            int previousDicesToBeRolledAmount = diceToRollList.Count;
            int companionActiveAmount = AssetsReference.Instance.CurrentCompanions.ActiveCompanions.Count;
            for (int i = 0; i < companionActiveAmount; i++)
            {
                CompanionAbility companion = AssetsReference.Instance.CurrentCompanions.ActiveCompanions[i].GetComponent<CompanionAbility>();
                // Every active companion spawns dice, with no dice-count check like the one for
                // enemies.
                companion.Spawn3DDice();    
                List<DiceInstance> companionDiceList = companion.GetDiceInstancesToRoll();
                diceToRollList.AddRange(companionDiceList);
            }
            
            previousDicesToBeRolledAmount = diceToRollList.Count - previousDicesToBeRolledAmount;
            
            Debug.LogFormat("ROLL DICE HANDLER: Companion dicesToBeRolledAmount {0}", previousDicesToBeRolledAmount);
        }

        #endregion

        #region OnDiceStateChange
        
        /// <summary>
        /// Each call counts one finished die, and the batch ends when the count reaches
        /// diceToRollList.Count, for example on the fourth call with four dice queued. Dice queued
        /// before then raise the threshold.
        /// </summary>
        public void OnRollingDiceEnded(bool startOfTurnHandDiceRolling)
        {
            dicesRolledCounter++;
            Debug.LogFormat("ROLL DICE HANDLER: dicesRolledCounter = {0}/ dicesToBeRolledAmount = {1}", dicesRolledCounter, diceToRollList.Count);

            if (dicesRolledCounter >= diceToRollList.Count)
            {
                dicesRolledCounter = 0;
                Debug.LogFormat("ROLL DICE HANDLER: dicesRolledCounter {0}", dicesRolledCounter);

                // The hand reposition callback and each non-player die's animation callback all
                // feed AfterDicePositioned.
                PlayerDiceHandPositioningAnimationManager.Instance.UpdateDiceInHandPosition(()=>
                    AfterDicePositioned(startOfTurnHandDiceRolling));

                // Must run before diceToRollList.Clear, because it walks that list to find the
                // non-player dice.
                FinishedRollingDiceEnemiesAndCompanions(startOfTurnHandDiceRolling);

                // Sets gravity to (0, 0, 9.81) whatever value was set during the roll.
                Physics.gravity = new Vector3(0f, 0f, 9.81f);
                // The batch is moved here so AfterDicePositioned knows how many callbacks to wait
                // for. Clearing diceToRollList also makes IsAnyDiceRolling false for this batch.
                diceToPosition.AddRange(diceToRollList);
                diceToRollList.Clear();
                Debug.Log("ROLL DICE HANDLER: Ended rolling all dices");
            }
        }

        private void FinishedRollingDiceEnemiesAndCompanions(bool startOfTurnHandDiceRolling)
        {
            for (int i = 0; i < diceToRollList.Count; i++)
            {
                DiceInstance diceInstance = diceToRollList[i];
                // Player dice are positioned by the hand manager call above instead.
                if (diceInstance.DiceOwnerEnum != DiceOwnerEnum.PLAYER)
                {
                    diceInstance.PlayAnimationAfterDiceDrawCompanionsAndEnemies(()=>AfterDicePositioned(startOfTurnHandDiceRolling));
                }
            }
        }

        private void AfterDicePositioned(bool startOfTurnHandDiceRolling)
        {
            dicesPositionedCounter++;
            
            Debug.LogFormat("ROLL DICE HANDLER: dicesPositionedCounter = {0}/ diceToPosition.Count = {1}", dicesPositionedCounter, diceToPosition.Count);
            
            // IsRolling changed for all Dices, check if the last dice called state changing
            if (dicesPositionedCounter >= diceToPosition.Count && IsAnyDiceRolling() == false )
            {
                // Counters are reset before the omen checks, so the early return below still
                // leaves the handler ready for the next batch.
                diceToPosition.Clear();
                dicesPositionedCounter = 0;
                Debug.LogFormat("ROLL DICE HANDLER: diceToPosition.Count {0}", diceToPosition.Count);
                Debug.LogFormat("ROLL DICE HANDLER: dicesPositionedCounter {0}", dicesPositionedCounter);
                // The omen path applies only to start-of-turn rolls, and only when Bottled Aurora
                // omen data is present.
                if (startOfTurnHandDiceRolling && MiscOmensHandler.Instance.BottledAuroraOmenData)
                {
                    if (MiscOmensHandler.Instance.BottledAuroraOmenData.AlreadyUsed == false)
                    {
                        Debug.LogFormat("ROLL DICE HANDLER: BottledAurora active and not used yet");
                        Debug.LogFormat("ROLL DICE HANDLER: PlayerDiceHandHolder.Instance.handDices.Count: " + PlayerDiceHandHolder.Instance.handDices.Count);
                        // Offered only when the hand holds dice and an enemy is active; otherwise
                        // control falls through to the normal finish.
                        if (PlayerDiceHandHolder.Instance.handDices.Count > 0 && AssetsReference.Instance.CurrentCorruptedAnimals.IsAnyEnemyActive())
                        {
                            Debug.LogFormat("ROLL DICE HANDLER: BottledAurora PlayerDiceHandHolder.Instance.handDices.Count && AssetsReference.Instance.CurrentCorruptedAnimals.IsAnyEnemyActive()");
                            // While the actions queue state is current, activation waits behind
                            // the queued actions plus one frame, then checks again that an enemy
                            // is still active.
                            if (GameStateManager.Instance.CurrentState == GameStateManager.Instance.ActionsQueueState)
                            {
                                GameStateManager.Instance.ActionsQueueState.EnqueueAfterAction(StartWaitOneFrame());

                                IEnumerator StartWaitOneFrame()
                                {
                                    yield return InvokeAlternatives.WaitOneFrame();

                                    if (AssetsReference.Instance.CurrentCorruptedAnimals.IsAnyEnemyActive())
                                    {
                                        MiscOmensHandler.Instance.ActivateBottledAuroraOmen();
                                        Debug.LogFormat("ROLL DICE HANDLER: ActivateBottledAuroraOmen()");
                                    }
                                    
                                }
                            }
                            else
                            {
                                MiscOmensHandler.Instance.ActivateBottledAuroraOmen();
                                Debug.LogFormat("ROLL DICE HANDLER: ActivateBottledAuroraOmen()");
                            }
                            
                            // Returns without the finishing step; BottledAuroraCanceled runs that
                            // step with startOfTurnHandDiceRolling set to true.
                            return;
                        }
                    }
                    else
                    {
                        // An omen marked as used is set back to unused here, and this roll then
                        // finishes normally.
                        MiscOmensHandler.Instance.BottledAuroraOmenData.AlreadyUsed = false;
                        
                    }
                }
                
                AfterDiceFinalPositionedOrAfterBottledAuroraCanceled(startOfTurnHandDiceRolling);
            }
        }

        /// <summary>
        /// Ends an offered Bottled Aurora: marks the omen as unused and runs the start-of-turn
        /// finish.
        /// </summary>
        public void BottledAuroraCanceled()
        {
            if (MiscOmensHandler.Instance.BottledAuroraOmenData)
            {
                MiscOmensHandler.Instance.BottledAuroraOmenData.AlreadyUsed = false;
            }
            
            AfterDiceFinalPositionedOrAfterBottledAuroraCanceled(true);
        }

        private void AfterDiceFinalPositionedOrAfterBottledAuroraCanceled(bool startOfTurnHandDiceRolling)
        {
            // Start-of-turn rolls also remove an active player boost and reset the draw dice
            // amount before the flag is cleared.
            if (startOfTurnHandDiceRolling)
            {
                BattleHandler.Instance.PlayerGameObject.GetComponent<PlayerEffects>().IsPlayerBoostActiveRemoveIt();
                // setting current draw dices amount to default
                PlayerDiceHandHolder.Instance.SetDefaultDrawDicesAmount();
                PlayerDiceHandHolder.Instance.GetDrawDiceAmountWithOmensModifiers();
            }

            Debug.LogFormat("ROLL DICE HANDLER: AfterDicePositionedOrAfterBottledAuroraCanceled");
            // Clears isDiceRolling only if nothing in diceToRollList is still rolling.
            TrySettingIsDiceRollingToFalse();
        }
        #endregion
    }
}
