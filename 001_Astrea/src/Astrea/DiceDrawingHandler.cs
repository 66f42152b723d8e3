/*
 * Draws player dice, spawns a pooled 3D object for each one, changes its faces according to the
 * player's active effects, adds it to the hand and passes the batch to DiceRollingHandler to roll.
 * Pool draws go from DrawActionCast or DrawingDiceCoroutine into
 * DrawDiceNormalActionOrStartOfTurn. That method picks the dice from the override list, from the
 * risky tier or at random, and removes them from the draw pool. It reshuffles the discard pile
 * when the pool runs short, then calls SpawnPlayerDice. The DrawSpecificDice methods skip picking
 * and go straight to SpawnPlayerDice. Two fields are shared between runs: overrideDiceDrawList has
 * to be filled before a draw starts, and shufflingDice holds any pool draw back while a reshuffle
 * is running.
 */
using Astrea.BattleActions;
using DG.Tweening;
using FMODUnity;
using GalreNia.Variables;
using NaughtyAttributes;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Astrea
{
    public class DiceDrawingHandler : ReferenceSingleton<DiceDrawingHandler>
    {
        /// <summary>
        /// diceMovingCurve maps tween progress to the lerp factor between the spawn point and the
        /// hand slot. It is only used for start-of-turn draws.
        /// </summary>
        [HeaderAttribute("Spawn Animation")]

        [SerializeField]
        AnimationCurve diceMovingCurve;

        /// <summary>
        /// Sets the length of the move tween. It is also the first part of the delay before
        /// start-of-turn dice are rolled.
        /// </summary>
        [SerializeField]
        float diceMovingDuration;

        /// <summary>
        /// Base spacing between dice in the hand. SpawnPlayerDice scales it by
        /// DefaultDrawDicesAmount divided by the number of dice drawn.
        /// </summary>
        [SerializeField]
        float dice3DOrderPositionAdjustment;

        /// <summary>
        /// Evaluated at raw progress t and multiplied by diceCurveHeight, then added as an upward
        /// offset so the dice travel in an arc.
        /// </summary>
        [SerializeField]
        AnimationCurve diceCurveAnimationCurve;

        [SerializeField]
        float diceCurveHeight;

        /// <summary>
        /// Added along Vector3.forward to each hand slot target.
        /// </summary>
        [SerializeField]
        FloatReference diceRollingZPosition;

        /// <summary>
        /// Added after diceMovingDuration before start-of-turn dice are rolled, so they land first.
        /// </summary>
        [SerializeField]
        float delayBeforeRolling;


        [HeaderAttribute("Player Assets")]

        [SerializeField]
        ReshuffleDiscardedDicesHandler reshuffleDiscardedDicesHandler;

        /// <summary>
        /// Passed to every spawned DiceInstance during Initialize.
        /// </summary>
        [SerializeField]
        ActionInstanceData actionInstanceData;


        [HeaderAttribute("Components")]

        [SerializeField]
        TransformReference dice3DSpawnPosition;
        [SerializeField]
        TransformReference dice3DOrderPosition;
        [SerializeField]
        TransformReference dice3DDiscardSpawnPosition;

        /// <summary>
        /// Only the prefab's name is used, as the key for PoolHandler.GetObject.
        /// </summary>
        [SerializeField]
        GameObject diceInstance3DPrefab;


        [HeaderAttribute("Effects")]

        [SerializeField]
        PlayerEffectsList playerEffectsList;
        [SerializeField]
        EffectsList effectsList;

        [SerializeField]
        CorruptedAnimalEffectsList corruptedAnimalEffectsList;


        [HeaderAttribute("SFX")]

        [SerializeField]
        EventReference uiDiceDrawingToHandSFX;


        [HeaderAttribute("Debug")]

        [SerializeField]
        bool verbose;

        /// <summary>
        /// When this list is non-empty, the next pool draw uses these dice instead of random picks.
        /// EndedDrawingResetVariables clears it, and so does the extra-draw branch right after it
        /// starts a draw.
        /// </summary>
        [SerializeField]
        List<Dice> overrideDiceDrawList = new List<Dice>();

        /// <summary>
        /// True while a draw awaits a reshuffle. Every pool draw waits at its shuffle check until
        /// the flag is false.
        /// </summary>
        [ShowNonSerializedField]
        bool shufflingDice;
        /// <summary>
        /// The public setter lets other code raise the flag. Any pool draw then stalls until
        /// something sets it back to false.
        /// </summary>
        public bool ShufflingDice { get { return shufflingDice; } set { shufflingDice = value; } }

        /// <summary>
        /// Keeps the caller's list object itself rather than a copy, so the later Clear calls empty
        /// the caller's list too.
        /// </summary>
        public void OverrideDiceDraw(List<Dice> dicesToDraw)
        {
            overrideDiceDrawList = dicesToDraw;
        }

        /// <summary>
        /// Spawns the given dice directly and does not touch the draw pool. drawFromDiscardList
        /// needs at least as many entries as the dice list, because SpawnPlayerDice indexes it by
        /// each dice's index.
        /// </summary>
        public void DrawSpecificDiceFromMoreThanOnePool(List<Dice> drawSpecificDiceList, List<bool> drawFromDiscardList)
        {
            ReferenceSingleton<GameStateManager>.Instance.TryEnterNoInteractionState();

            DrawingDiceSetup();

            Debug.Log("DRAW DICE HANDLER: DrawSpecificDiceFromMoreThanOnePool");
            StartCoroutine(SpawnPlayerDice(drawSpecificDiceList, drawFromDiscardList));
        }

        /// <summary>
        /// Builds a flag list the same length as the dice list, so every dice spawns from the same
        /// point.
        /// </summary>
        public void DrawSpecificDiceFromSinglePool(List<Dice> drawSpecificDiceList, bool drawFromDiscard = false)
        {
            ReferenceSingleton<GameStateManager>.Instance.TryEnterNoInteractionState();

            DrawingDiceSetup();

            Debug.Log("DRAW DICE HANDLER: DrawSpecificDiceFromSinglePool");

            List<bool> drawFromDiscardList = new List<bool>();
            for (int i = 0; i < drawSpecificDiceList.Count; i++)
            {
                drawFromDiscardList.Add(drawFromDiscard);
            }

            StartCoroutine(SpawnPlayerDice(drawSpecificDiceList, drawFromDiscardList));
        }

        /// <summary>
        /// Any non-zero amount makes DrawingDiceCoroutine treat this as an extra draw, not a draw
        /// phase.
        /// </summary>
        public void DrawActionCast(int amount)
        {
            ReferenceSingleton<GameStateManager>.Instance.TryEnterNoInteractionState();

            Debug.Log("DRAW DICE HANDLER: OnDrawActionCast");
            StartCoroutine(DrawingDiceCoroutine(amount));
        }

        public IEnumerator DrawingDiceCoroutine(int drawDiceActionAmount = 0)
        {
            DrawingDiceSetup();

            Debug.Log("DRAW DICE HANDLER: DrawingDiceCoroutine called");

            // A draw phase happens only when no amount is given and the turn is the draw turn or
            // the tutorial player turn. For example, an amount of 0 on any other turn goes to the
            // else branch and reaches DrawDiceNormalActionOrStartOfTurn with 0, which spawns
            // nothing.
            bool isDrawPhase = (drawDiceActionAmount == 0 && (ReferenceSingleton<TurnManager>.Instance.CurrentTurn == ReferenceSingleton<TurnManager>.Instance.DrawTurn || ReferenceSingleton<TurnManager>.Instance.CurrentTurn == ReferenceSingleton<TurnManager>.Instance.PlayerTurnTutorial));

            // Normal drawing action or at the start of the turn
            if (isDrawPhase)
            {
                // The draw-phase amount comes from the hand holder after omen modifiers, not from
                // the argument.
                int playerDrawPhaseDrawDiceAmount = ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDrawDiceAmountWithOmensModifiers();

                Debug.Log("DRAW DICE HANDLER: playerDrawPhaseDrawDiceAmount = " + playerDrawPhaseDrawDiceAmount);

                // A zero draw here ends any active boost and restores the default draw amount. The
                // call below with 0 and isDrawPhase then spawns only the enemy and companion dice.
                if (playerDrawPhaseDrawDiceAmount == 0)
                {
                    // Só desligar o boost se não puxou uma outra mão de dados por conta própria de alguma fonte diferente
                    ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>().IsPlayerBoostActiveRemoveIt();

                    ReferenceSingleton<PlayerDiceHandHolder>.Instance.SetDefaultDrawDicesAmount();
                }

                // Awaited, so the override list and shuffle flag are reset only after the dice
                // have been spawned and handed to the roller.
                yield return StartCoroutine(DrawDiceNormalActionOrStartOfTurn(playerDrawPhaseDrawDiceAmount, isDrawPhase));
            }
            else // Special actions that grant additional drawing
            {
                // This is not awaited, so overrideDiceDrawList is cleared at once while the
                // started coroutine may still be waiting on shufflingDice. An override list set
                // just before an extra draw is therefore only used if the drawing coroutine
                // reaches its override check in the same frame.
                StartCoroutine(DrawDiceNormalActionOrStartOfTurn(drawDiceActionAmount));

                // shufflingDice is left to the started draw, which clears it once its reshuffle ends.
                overrideDiceDrawList.Clear();
                yield break;
            }

            // Reached only by the draw-phase branch. The extra-draw branch exits earlier through
            // yield break.
            EndedDrawingResetVariables();
        }

        /// <summary>
        /// Every entry point runs this before drawing: it marks dice as rolling and applies the
        /// battle-speed time scale.
        /// </summary>
        void DrawingDiceSetup()
        {
            ReferenceSingleton<DiceRollingHandler>.Instance.SetIsDiceRolling(true);

            ReferenceSingleton<GameplayHandler>.Instance.SetTimeScaleSpeedBasedOnBattleSpeed();
        }

        /// <summary>
        /// Resets the shared state so the next draw picks randomly again and is not held back by
        /// the shuffle wait.
        /// </summary>
        void EndedDrawingResetVariables()
        {
            overrideDiceDrawList.Clear();

            shufflingDice = false;
        }

        /// <summary>
        /// Picks drawAmount dice, removes them from the draw pool, spawns and rolls them. For
        /// start-of-turn draws it then spawns the enemy and companion dice.
        /// </summary>
        IEnumerator DrawDiceNormalActionOrStartOfTurn(int drawAmount, bool startOfTurnHandDiceDrawing = false)
        {
            Debug.Log("DRAW DICE HANDLER: DrawDiceNormalActionOrStartOfTurn called");

            if (drawAmount == 0)
            {
                // If "Draw 0 Dice" skill is equipped, the enemy and companion dices won't be spawned/rolled automatically on start of turn, and instead will be spawned/rolled on play hand button pressed. 
                // The enemy and companion dices also can be instantiated by other sources than skills, so we gotta keep this startOfTurnHandDiceDrawing check
                if (startOfTurnHandDiceDrawing)
                {
                    ReferenceSingleton<DiceRollingHandler>.Instance.SpawnAndRollEnemyDice();

                    ReferenceSingleton<DiceRollingHandler>.Instance.SpawnAndRollCompanionDice();
                }

                // A zero draw spawns no player dice. Enemy and companion dice are spawned only
                // when this is the start-of-turn draw.
                yield return null;
            }
            else
            {


                //General Dices (Always)
                List<Dice> duplicatedGeneralDices = ReferenceSingleton<AssetsReference>.Instance.DrawPool.GetAllDices().Duplicate();

                //New list for drawing the dices
                List<Dice> diceDrawList = new List<Dice>();


                // Waits one frame at a time while another draw's reshuffle is still running.
                while (shufflingDice)
                {
                    yield return null;
                }

                // Draws to Draw Pool from blessings
                if (overrideDiceDrawList.Count > 0)
                {
                    // Override dice are drawn exactly as listed, with no random pick and no
                    // shortage reshuffle.
                    Debug.Log("DRAW DICE HANDLER: overrideDiceDrawList called.");

                    // Override the actual final list for custom drawn dice from blessings, purification dices for example
                    diceDrawList = overrideDiceDrawList.Duplicate();

                    #region Remove dice from Draw from the Draw pool

                    // Removes one copy of each override dice from the draw pool. The list is not
                    // checked against what the pool holds.
                    for (int i = 0; i < diceDrawList.Count; i++)
                    {
                        ReferenceSingleton<AssetsReference>.Instance.DrawPool.DecreaseDiceAmount(diceDrawList[i], 1, true);
                    }

                    #endregion

                }
                // Draws to Draw Pool from natural hand draws
                else
                {
                    // Draw from Risky-Dice Pool only, if the respective omen is equipped. Do not shuffle this easily, i got a really bad headache with this.
                    if (ReferenceSingleton<MiscOmensHandler>.Instance.IsSingularitySextantActiveActivateAction())
                    {
                        // Gets copies of every draw-pool dice in the risky tier. The comparisons
                        // below decide how many of them are taken.
                        List<Dice> riskyTierDice = ReferenceSingleton<AssetsReference>.Instance.DrawPool.GetAllDiceFromSpecificTier(ReferenceSingleton<AssetsReference>.Instance.RiskyDieTier, true).Duplicate();

                        int riskyTierDicesAmount = riskyTierDice.Count;

                        // Example: with 2 risky dice and a draw of 5, both risky dice are taken
                        // plus 3 random others. With 5 risky dice all are taken. With 6, 5 of them
                        // are picked at random.
                        if (riskyTierDicesAmount - drawAmount < 0)
                        {
                            // Pick from all available dice at the draw pool BUT FIRST pick dice from the risky die tier (likely the threat die tier)
                            diceDrawList.AddRange(riskyTierDice);

                            // Removes from the general copy every entry that matches a risky dice,
                            // so the random fill cannot pick a risky dice a second time.
                            duplicatedGeneralDices.RemoveAll(riskyTierDice.Contains);

                            diceDrawList.AddRange(duplicatedGeneralDices.PickRandom(drawAmount - riskyTierDicesAmount));
                        }
                        else if (riskyTierDicesAmount - drawAmount == 0)
                        {
                            diceDrawList.AddRange(riskyTierDice);
                        }
                        else
                        {
                            // With more risky dice than the draw needs, only risky dice are
                            // picked.
                            diceDrawList = riskyTierDice.PickRandom(drawAmount).Duplicate();
                        }
                    }
                    // Pick from all available dice at the draw pool
                    else
                    {
                        // Without the omen, the whole draw is a random pick from the copy of the
                        // pool.
                        diceDrawList.AddRange(duplicatedGeneralDices.PickRandom(drawAmount).Duplicate());
                    }

                    #region Remove dice from Draw Pool and reshuffle discarded dices if needed

                    // The discard count leaves out dice played just before, so those are not
                    // reshuffled into this draw.
                    var drawPoolDicesAmount = ReferenceSingleton<AssetsReference>.Instance.DrawPool.GetDicesAmount();
                    var discardPoolDicesAmountWithoutDiceJustPlayed = ReferenceSingleton<AssetsReference>.Instance.Discard.GetDicesAmountWithoutDiceJustPlayed();

                    // A reshuffle happens only when the pool is short and the discard pile has
                    // something to add. With an empty discard pile the else branch runs and the
                    // hand may get fewer dice than drawAmount.
                    if (drawPoolDicesAmount < drawAmount && discardPoolDicesAmountWithoutDiceJustPlayed > 0)
                    {
                        Debug.Log("DRAW DICE HANDLER: Not enough dices on dice pool. Drawing dice pool leftovers and reshuffling discarded dices");

                        // Clear draw pool whatever dice left in the draw pool
                        ReferenceSingleton<AssetsReference>.Instance.DrawPool.ClearAllDices(false);

                        // Raised before the await so that any other pool draw started meanwhile
                        // waits for the refilled pool.
                        shufflingDice = true;

                        // The reshuffled pool is only read after this coroutine has finished.
                        yield return reshuffleDiscardedDicesHandler.ReshuffleDices(true);

                        shufflingDice = false;

                        // Example: with 2 dice left in the pool and a draw of 5, the 2 leftovers
                        // stay in diceDrawList and 3 more are picked from the reshuffled pool.
                        // This counts the dice already picked, risky dice included.
                        int leftoverDicesAmount = diceDrawList.Count;

                        // Reconstruct the draw pool as we cleared it before
                        duplicatedGeneralDices = ReferenceSingleton<AssetsReference>.Instance.DrawPool.GetAllDices();

                        // Redraw dice
                        List<Dice> redrawDices = duplicatedGeneralDices.PickRandom(drawAmount - leftoverDicesAmount);

                        // Remove dices from redraw from the Draw Pool
                        for (int i = 0; i < redrawDices.Count; i++)
                        {
                            // Only the redrawn dice are removed here. The leftovers were already
                            // taken out when the pool was cleared.
                            ReferenceSingleton<AssetsReference>.Instance.DrawPool.DecreaseDiceAmount(redrawDices[i], 1, true);
                        }

                        // The leftovers come first in the list, followed by the redrawn dice.
                        diceDrawList.AddRange(redrawDices);
                    }
                    else
                    {
                        Debug.Log("DRAW DICE HANDLER: Theres enough dices on dice pool. Drawing from dice pool.");

                        // Removes one copy of each picked dice from the pool.
                        for (int i = 0; i < diceDrawList.Count; i++)
                        {
                            ReferenceSingleton<AssetsReference>.Instance.DrawPool.DecreaseDiceAmount(diceDrawList[i], 1, true);
                        }
                    }

                    #endregion

                }



                #region Start rolling dice routine

                // An extra draw that picked nothing ends the rolling state and stops. A
                // start-of-turn draw continues even with an empty list, so enemy and companion
                // dice are still spawned.
                if (!startOfTurnHandDiceDrawing && diceDrawList.Count == 0)
                {
                    ReferenceSingleton<DiceRollingHandler>.Instance.TrySettingIsDiceRollingToFalse();

                    yield break;
                }

                // Pool draws always spawn at the normal spawn point, never at the discard point.
                List<bool> drawFromDiscardList = new List<bool>();
                for (int i = 0; i < diceDrawList.Count; i++)
                {
                    drawFromDiscardList.Add(false);
                }

                // Awaited so the player dice are in the hand before the enemy and companion dice
                // spawn.
                yield return StartCoroutine(SpawnPlayerDice(diceDrawList, drawFromDiscardList, startOfTurnHandDiceDrawing));

                if (startOfTurnHandDiceDrawing)
                {
                    ReferenceSingleton<DiceRollingHandler>.Instance.SpawnAndRollEnemyDice();

                    ReferenceSingleton<DiceRollingHandler>.Instance.SpawnAndRollCompanionDice();
                }

                #endregion
            }




        }

        /// <summary>
        /// Turns each listed dice into a spawned, converted DiceInstance in the player's hand, then
        /// rolls the batch. Effect stacks are read once at the start and reduced once at the end.
        /// </summary>
        IEnumerator SpawnPlayerDice(List<Dice> diceDrawList, List<bool> drawFromDiscardList, bool startOfTurnHandDiceDrawing = false)
        {
            // Waits for the end of the frame before any dice is spawned.
            yield return new WaitForEndOfFrame();

            Debug.LogFormat("DRAW DICE HANDLER: Player diceDrawList.Count {0}", diceDrawList.Count);

            var playerEffects = ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>();

            // The counts below are budgets: each effect converts dice in list order until its
            // budget is spent. For example, Dazed at 2 with 4 eligible dice converts the first two
            // and reduces Dazed by 2 at the end.
            int playerDazedCount = playerEffects.IsPlayerDazedGetAmount();
            int playerDazedDiceChangedCount = 0;

            bool playerIsDisorientedBool = playerEffects.IsDisoriented();

            int playerSuperpositionedCount = playerEffects.IsPlayerSuperpositionedEffectGetAmount();
            int playerSuperpositionedCountDiceChangedCount = 0;

            int playerCorruptedConvertCount = playerEffects.IsPlayerCorruptedConvertGetAmount();
            int playerCorruptedConvertCountDiceChangedCount = 0;

            // Dusky conversion has a budget too, but no stack is reduced afterwards.
            int playerDuskyConversionCount = ReferenceSingleton<AssetsReference>.Instance.CurrentCorruptedAnimals.IsAnyWithEnemyDuskyConversionGetAmount();


            int playerCorruptedKnowledgeCount = playerEffects.IsPlayerCorruptedKnowledgeGetAmount();
            int playerCorruptedKnowledgeCountDiceChangedCount = 0;

            // Omens see the dice as drawn, before any face conversion.
            ReferenceSingleton<MiscOmensHandler>.Instance.ActivateOnStatusDiceDrawnOmens(diceDrawList);

            List<DiceInstance> diceToRollList = new List<DiceInstance>();


            for (int i = 0; i < diceDrawList.Count; i++)
            {
                // Clears the just-played mark on the listed dice itself, not on the copy below.
                if (diceDrawList[i] is PlayerDice playerDice)
                {
                    playerDice.DiceJustPlayed = false;
                }

                #region Player Dice Instantiation

                // The conversions below reassign drawnDice. diceDrawList[i] stays in use for the
                // original dice and for the dice pool swap.
                Dice drawnDice = diceDrawList[i].InstantiateScriptableObjectTryingToCopyDiceFacesModded();

                var go = ReferenceSingleton<PoolHandler>.Instance.GetObject(diceInstance3DPrefab.name, dice3DSpawnPosition.value.position);

                if (drawFromDiscardList[i])
                {
                    go.transform.position = dice3DDiscardSpawnPosition.value.position;
                }



                //If it has chaotic action, specifically turn the chaotic action into a dice
                int chaoticIndex = -1;

                // Finds the first face whose action is a ChaoticAction but not an InvokeAction.
                for (int j = 0; j < drawnDice.GetDiceFaces().Length; j++)
                {
                    DiceFace diceFace = drawnDice.GetDiceFaces()[j];

                    if (diceFace.BattleAction is ChaoticAction && diceFace.BattleAction is not InvokeAction)
                    {
                        chaoticIndex = j;

                        break;
                    }
                }

                if (chaoticIndex > -1)
                {
                    // Copies the faces of a random dice. At each index, the drawn dice's own face
                    // is put back unless it is a chaotic non-invoke face. Example: faces Attack,
                    // Chaotic, Invoke keep Attack and Invoke and take only index 1 from the random
                    // dice. The drawn dice needs at least as many faces as the random one.
                    DiceFace[] chaoticDiceFaces = (drawnDice.GetDiceFaces()[chaoticIndex].BattleAction as ChaoticAction).GetRandomDice().CopyDiceFacesAsNewInstances();

                    for (int j = 0; j < chaoticDiceFaces.Length; j++)
                    {
                        DiceFace diceFace = drawnDice.GetDiceFaces()[j];

                        if (diceFace.BattleAction is not ChaoticAction)
                        {
                            chaoticDiceFaces[j] = diceFace;
                        }
                        else if (diceFace.BattleAction is InvokeAction)
                        {
                            chaoticDiceFaces[j] = diceFace;
                        }
                    }

                    drawnDice.SetDiceFaces(chaoticDiceFaces);
                }



                // Runs before currentDiceIsCorrupted is computed, so a dice converted here is
                // tested after its conversion.
                if (playerCorruptedConvertCount > 0 && DiceHavePurifyAction(drawnDice))
                {
                    drawnDice = playerEffectsList.CorruptedConvertEffect.ConvertCorruptPurifyIntoOppositeAction(drawnDice);

                    playerCorruptedConvertCount--;
                    playerCorruptedConvertCountDiceChangedCount++;
                }

                // Computed once at this point. The Superpositioned check uses this value even if
                // Dazed or Corrupted Knowledge change the dice afterwards.
                bool currentDiceIsCorrupted = DiceHavePurifyCorruptAction(drawnDice);

                // Dusky conversion applies only during the draw turn. The single & evaluates both
                // operands, which gives the same result here.
                if (ReferenceSingleton<TurnManager>.Instance.CurrentTurn == ReferenceSingleton<TurnManager>.Instance.DrawTurn && playerDuskyConversionCount > 0 & currentDiceIsCorrupted)
                {
                    playerDuskyConversionCount--;
                    drawnDice = corruptedAnimalEffectsList.DuskyConversion.ConvertCorruptPurifyIntoOppositeAction(drawnDice);
                }

                if (playerDazedCount > 0 && playerEffectsList.DazedEffect.DiceHavePurifyCorruptNotRandomAction(drawnDice))
                {
                    drawnDice = playerEffectsList.DazedEffect.TransformIntoRandomPurifyCorruptAction(drawnDice);

                    playerDazedCount--;
                    playerDazedDiceChangedCount++;
                }

                if (playerCorruptedKnowledgeCount > 0 && playerEffectsList.CorruptedKnowledgeEffect.DiceHaveCorruptNotAreaCorruptAction(drawnDice))
                {
                    drawnDice = playerEffectsList.CorruptedKnowledgeEffect.TransformIntoAreaCorruptAction(drawnDice);

                    playerCorruptedKnowledgeCount--;
                    playerCorruptedKnowledgeCountDiceChangedCount++;
                }

                // Disoriented has no budget: every dice drawn while it is active has its value
                // randomized.
                if (playerIsDisorientedBool)
                {
                    drawnDice = effectsList.DisorientedEffect.RandomizeValue(drawnDice);
                }

                if (playerSuperpositionedCount > 0 && currentDiceIsCorrupted)
                {
                    drawnDice = playerEffectsList.SuperpositionedEffect.ConvertCorruptPurifyIntoConfuseAction(drawnDice);

                    playerSuperpositionedCount--;
                    playerSuperpositionedCountDiceChangedCount++;
                }

                // The hand's action value modifiers are applied after all conversions.
                drawnDice.ToggleActionValueModifier(ReferenceSingleton<PlayerDiceHandHolder>.Instance.ActionValueModifiers);

                #endregion

                #region Dice spawning

                // Example: with DefaultDrawDicesAmount 5, drawing 5 gives zero centering and a
                // step of one adjustment per index. Drawing 3 shifts the row 0.4 to the right and
                // widens each step to 5/3 of the adjustment.
                if (startOfTurnHandDiceDrawing)
                {
                    Vector3 startPosition = go.transform.position;
                    Vector3 diceSpacing = (Vector3.left * ((float)diceDrawList.Count / ReferenceSingleton<PlayerDiceHandHolder>.Instance.DefaultDrawDicesAmount - 1)); //offsets dice to center it
                    Vector3 diceOffset = ((float)ReferenceSingleton<PlayerDiceHandHolder>.Instance.DefaultDrawDicesAmount / diceDrawList.Count * dice3DOrderPositionAdjustment) * Vector3.right * i;
                    Vector3 targetPosition = dice3DOrderPosition.value.position + diceSpacing + diceOffset + (Vector3.forward * diceRollingZPosition.Value);

                    // Lerps along diceMovingCurve with v and lifts the dice by the arc curve
                    // evaluated at t.
                    StartCoroutine(CoroutineUtility.CurveRoutine(diceMovingDuration, diceMovingCurve, (t, v) =>
                    {
                        go.transform.position = Vector3.Lerp(startPosition, targetPosition, v) + (Vector3.up * diceCurveHeight * diceCurveAnimationCurve.Evaluate(t));
                    }));
                }



                DiceInstance diceInstance = go.GetComponentInChildren<DiceInstance>();

                // The hand receives the converted dice, not the original.
                ReferenceSingleton<PlayerDiceHandHolder>.Instance.AddDiceInstanceToHand(diceInstance, drawnDice);

                diceToRollList.Add(diceInstance);

                Debug.LogFormat("DRAW DICE HANDLER: Player dicesToBeRolledAmount {0}", diceToRollList.Count);


                // The original dice comes from a fresh copy of the listed dice, without any
                // conversions.
                diceInstance.SetOriginalDice(diceDrawList[i].InstantiateScriptableObjectTryingToCopyDiceFacesModded());

                // When the dice pool holds the listed dice, one count of it is replaced by the
                // instance's original dice.
                if (ReferenceSingleton<AssetsReference>.Instance.DicePool.HasDice(diceDrawList[i]))
                {
                    ReferenceSingleton<AssetsReference>.Instance.DicePool.DecreaseDiceAmount(diceDrawList[i]);
                    ReferenceSingleton<AssetsReference>.Instance.DicePool.IncreaseDiceAmount(diceInstance.OriginalDice);
                }


                // Initialized with the converted dice and the player as owner.
                diceInstance.Initialize(drawnDice, actionInstanceData, ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject, DiceOwnerEnum.PLAYER, false);

                diceInstance.SetupDiceToRoll();

                Debug.Log("DRAW DICE HANDLER: Spawning " + go.name);

                #endregion
            }

            // Each effect stack is reduced by the number of dice it actually changed, not by its
            // full budget.
            if (playerDazedDiceChangedCount > 0)
            {
                playerEffects.IsPlayerDazedDecreaseEffect(playerDazedDiceChangedCount);
            }

            if (playerSuperpositionedCountDiceChangedCount > 0)
            {
                playerEffects.IsPlayerSuperpositionedEffectDecreaseEffect(playerSuperpositionedCountDiceChangedCount);
            }

            if (playerCorruptedConvertCountDiceChangedCount > 0)
            {
                playerEffects.IsPlayerCorruptedConvertDecreaseEffect(playerCorruptedConvertCountDiceChangedCount);
            }

            if (playerCorruptedKnowledgeCountDiceChangedCount > 0)
            {
                playerEffects.IsPlayerCorruptedKnowledgeDecreaseEffect(playerCorruptedKnowledgeCountDiceChangedCount);
            }


            // Start-of-turn dice roll after the move tween plus the extra delay. Other draws roll
            // at once.
            if (startOfTurnHandDiceDrawing)
            {
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(uiDiceDrawingToHandSFX);

                InvokeAlternatives.Invoke(this, diceMovingDuration + delayBeforeRolling, () => ReferenceSingleton<DiceRollingHandler>.Instance.RollDice(diceToRollList, startOfTurnHandDiceDrawing));
            }
            else
            {
                ReferenceSingleton<DiceRollingHandler>.Instance.RollDice(diceToRollList);
            }

        }

        /// <summary>
        /// Returns true if any face's primary action, or its second action when that is enabled, is
        /// a Purify or Corrupt action. A disabled second action is ignored.
        /// </summary>
        bool DiceHavePurifyCorruptAction(Dice dice)
        {
            for (int i = 0; i < dice.GetDiceFaces().Length; i++)
            {
                var currentBattleAction = dice.GetDiceFaces()[i].BattleAction;

                if (currentBattleAction is PurifyAction || currentBattleAction is CorruptAction)
                {
                    return true;
                }

                if (dice.GetDiceFaces()[i].EnableSecondAction)
                {
                    var currentBattleActionSecondAction = dice.GetDiceFaces()[i].SecondBattleAction;

                    if (currentBattleActionSecondAction is PurifyAction || currentBattleActionSecondAction is CorruptAction)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Same scan as above, but it looks only for PurifyAction.
        /// </summary>
        bool DiceHavePurifyAction(Dice dice)
        {
            for (int i = 0; i < dice.GetDiceFaces().Length; i++)
            {
                if (dice.GetDiceFaces()[i].BattleAction is PurifyAction)
                {
                    return true;
                }

                if (dice.GetDiceFaces()[i].EnableSecondAction && dice.GetDiceFaces()[i].SecondBattleAction is PurifyAction)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
