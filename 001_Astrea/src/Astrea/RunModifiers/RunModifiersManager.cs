/*
 * Scene singleton linking the active modifier assets to the rest of the game. Modifiers store
 * themselves, flags or callbacks in its public fields while they initialize. Other systems then
 * read those fields or call helpers that apply a callback, or pass input through when none is set.
 * Initialization runs in phases over the handler's ActiveRunModifiers. Two coroutines play the
 * registered start-of-battle and start-of-turn actions with pauses between them.
 */
using GalreNia;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Doozy.Runtime.Common.Utils;

namespace Astrea.RunModifiers
{
    public class RunModifiersManager : ReferenceSingleton<RunModifiersManager>
    {
        [Header("Assets")]
        [SerializeField] private RunModifiersHandler runModifiersHandler;

        /// <summary>
        /// These hidden fields are filled by the modifiers themselves, as the shown modifiers do in
        /// their initialize methods. The helper methods below treat a null reference or delegate as
        /// the modifier being inactive.
        /// </summary>
        [HideInInspector] public bool DiceHoarderRunModifierActive;
        [HideInInspector] public float MonstrousVitalityRunModifierAmount;
        /// <summary>
        /// StartOfBattleRunModifier.Initialize appends to this list, and the list's order is the
        /// play order.
        /// </summary>
        [HideInInspector] public List<Action> StartOfBattleRunModifierActions = new List<Action>();
        /// <summary>
        /// GrimExchangeRunModifier adds its Voidsmith action here and removes it at the end of
        /// battle.
        /// </summary>
        [HideInInspector] public List<Action> StartOfTurnRunModifierActions = new List<Action>();
        [HideInInspector] public GrimExchangeRunModifier GrimExchangeRunModifier;
        [HideInInspector] public OnlySpecificChestRunModifier OnlySpecificChestRunModifier;
        [HideInInspector] public List< StartingEffect> SentinelStartingEffectsRunModifiers = new List< StartingEffect>();
        [HideInInspector] public bool GoddessTrickeryRunModifierActive;
        [HideInInspector] public List<Action> OnShuffleDicePoolRunModifierActions = new List<Action>();
        [HideInInspector] public bool TimeDistortionRunModifier;
        [HideInInspector] public bool StarShowerRunModifier;
        [HideInInspector] public DiceRewardForgeModifier FatalJinxDiceRewardForgeModifier;
        [HideInInspector] public DiceRewardForgeModifier DicesmithFeverDiceRewardForgeModifier;
        [HideInInspector] public List<Action<Dice>> OnDicePlayedRunModifierActions = new List<Action<Dice>>();
        [HideInInspector] public List<Action> OnVirtuePlayedRunModifierActions = new List<Action>();
        [HideInInspector] public StellarParadoxRunModifier StellarParadoxRunModifier;
        [HideInInspector] public StellarHeritageRunModifier StellarHeritageRunModifier;
        [HideInInspector] public Func<OmenData, bool>
            DicelessAnomalyRunModifierAction;
        [HideInInspector] public Action<List<Dice>> CursedForgingRunModifierAction;
        [HideInInspector] public ClearingReward BrokenForgeRunModifierClearingReward;
        [HideInInspector] public Func<int, int> ForgeShopShopsAreMoreExpensiveRunModifierAction;
        [HideInInspector] public Func<int, int> SentinelShopShopsAreMoreExpensiveRunModifierAction;
        [HideInInspector] public Func<int, int> EpicShopShopsAreMoreExpensiveRunModifierAction;
        [HideInInspector] public HeartModificationRunModifier HeartModificationRunModifier;
        [HideInInspector] public RestlessJourneyRunModifier RestlessJourneyRunModifier;
        [HideInInspector] public BlessedPathRunModifier BlessedPathRunModifier;
        [HideInInspector] public OmenTier ReplaceBlessingsRunModifierOmenTier;
        [HideInInspector] public DraftDiceRunModifier DraftDiceRunModifier;
        [HideInInspector] public MysteriousAdventureRunModifier MysteriousAdventureRunModifier;
        [HideInInspector] public bool MalfunctioningSentinelsRunModifierActive;
        [HideInInspector] public ReliableEightRunModifier ReliableEightRunModifier;
        [HideInInspector] public bool AstreasHeartActive;
        [HideInInspector] public VirtuelessRunModifier VirtuelessRunModifier;
        [HideInInspector] public DiceShortageRunModifier DiceShortageRunModifier;
        [HideInInspector] public ScorchedBattlefieldRunModifier ScorchedBattlefieldRunModifier;
        [HideInInspector] public ForgottenKnowledgeRunModifier ForgottenKnowledgeRunModifier;
        [HideInInspector] public HarshEconomyRunModifier HarshEconomyRunModifier;

        public RunModifiersHandler RunModifiersHandler => runModifiersHandler;

        #region Custom

        public void InitializeRunModifiers()
        {
            // StartOfBattleRunModifier instances register their battle actions during this pass.
            runModifiersHandler.ActiveRunModifiers.InteractThroughItems((item) => item.Initialize());
        }

        /// <summary>
        /// Separate pass for hooks that must run before assets are reset. VirtuelessRunModifier
        /// registers itself here.
        /// </summary>
        public void InitializeRunModifiersNewRunBeforeResetAssetsToDefaultState()
        {
            runModifiersHandler.ActiveRunModifiers.InteractThroughItems(
                (item) => item.InitializeNewRunBeforeResetAssetsToDefaultState());
        }

        public void InitializeRunModifiersNewRun()
        {
            // A ReliableEightRunModifier is held back and initialized after all the others. For
            // example, [A, ReliableEight, B] runs A, then B, then ReliableEight.
            int reliableEightRunModifierIndex = -1;
            
            for (int i = 0; i < runModifiersHandler.ActiveRunModifiers.Count; i++)
            {
                if (!(runModifiersHandler.ActiveRunModifiers[i] is ReliableEightRunModifier))
                {
                    runModifiersHandler.ActiveRunModifiers[i].InitializeNewRun();
                }
                else
                {
                    reliableEightRunModifierIndex = i;
                }
            }

            if (reliableEightRunModifierIndex > -1)
            {
                runModifiersHandler.ActiveRunModifiers[reliableEightRunModifierIndex].InitializeNewRun();
            }
        }

        public IEnumerator ActivateStartOfBattleRunModifierActions()
        {
            // After each action the coroutine waits TimeBetweenOmenFeedback, which spaces out the
            // effects each action schedules 0.6 seconds later.
            for (int i = 0; i < StartOfBattleRunModifierActions.Count; i++)
            {
                StartOfBattleRunModifierActions[i].Invoke();

                yield return new WaitForSeconds(ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance
                    .TimeBetweenOmenFeedback);
            }
        }

        public IEnumerator ActivateStartOfTurnRunModifierActions()
        {
            // The half-length lead-in happens only when there is something to run, so an empty
            // list adds no pause. With a 1 second gap and two actions, the total is 0.5 + 1 + 1 =
            // 2.5 seconds.
            if (StartOfTurnRunModifierActions.Count > 0)
            {
                yield return new WaitForSeconds(ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance
                    .TimeBetweenOmenFeedback / 2f);
            }
            
            for (int i = 0; i < StartOfTurnRunModifierActions.Count; i++)
            {
                StartOfTurnRunModifierActions[i].Invoke();

                yield return new WaitForSeconds(ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance
                    .TimeBetweenOmenFeedback);
            }
        }

        /// <summary>
        /// Calls each active modifier's end-of-battle hook. GrimExchangeRunModifier uses it to
        /// clear its pairs and its per-turn action.
        /// </summary>
        public void EndOfBattleInitialize()
        {
            for (int i = 0; i < runModifiersHandler.ActiveRunModifiers.Count; i++)
            {
                runModifiersHandler.ActiveRunModifiers[i].EndOfBattleInitialize();
            }
        }

	    #region Dice Modifiers

	    /// <summary>
	    /// Replaces the entries of the given list in place and returns the same list. FatalJinx is
	    /// applied first and DicesmithFever is then applied to its result, so both modifiers can
	    /// stack on one die.
	    /// </summary>
	    public List<Dice> GetModifiedDiceRunModifier(List<Dice> diceList)
	    {
		    for (int i = 0; i < diceList.Count; i++)
		    {
			    if (FatalJinxDiceRewardForgeModifier != null)
			    {
				    diceList[i] = FatalJinxDiceRewardForgeModifier.GetModifiedDice(diceList[i]);
			    }
			    
			    if (DicesmithFeverDiceRewardForgeModifier != null)
			    {
				    diceList[i] = DicesmithFeverDiceRewardForgeModifier.GetModifiedDice(diceList[i]);
			    }
		    }
		    
		    return diceList;
	    }
	    
	    /// <summary>
	    /// Does nothing unless a StellarParadoxRunModifier has registered itself.
	    /// </summary>
	    public void CheckStellarParadoxRunModifierGainAdditionalDiceOnDiceRewardInstance(Vector3 spawnPosition, Dice dice, PlayerDiceInventoryData allDicePool)
	    {
		    if (StellarParadoxRunModifier != null)
		    {
			    StellarParadoxRunModifier.GainAdditionalDiceOnDiceRewardInstance(spawnPosition, dice, allDicePool);
		    }
	    }
	    
	    #endregion

        /// <summary>
        /// Returns the cost unchanged when no delegate is set. For example, 100 stays 100.
        /// </summary>
        public int GetForgeShopShopsAreMoreExpensiveRunModifierModifiedCost(int cost)
        {
            if (ForgeShopShopsAreMoreExpensiveRunModifierAction != null)
            {
                return ForgeShopShopsAreMoreExpensiveRunModifierAction(cost);
            }

            return cost;
        }

        /// <summary>
        /// Same pass-through rule as the forge shop, using the sentinel shop delegate.
        /// </summary>
        public int GetSentinelShopShopsAreMoreExpensiveRunModifierModifiedCost(int cost)
        {
            if (SentinelShopShopsAreMoreExpensiveRunModifierAction != null)
            {
                return SentinelShopShopsAreMoreExpensiveRunModifierAction(cost);
            }

            return cost;
        }

        /// <summary>
        /// Same pass-through rule, using the epic shop delegate.
        /// </summary>
        public int GetEpicShopShopsAreMoreExpensiveRunModifierModifiedCost(int cost)
        {
            if (EpicShopShopsAreMoreExpensiveRunModifierAction != null)
            {
                return EpicShopShopsAreMoreExpensiveRunModifierAction(cost);
            }

            return cost;
        }

        /// <summary>
        /// Passes the same dice to every registered callback, in registration order.
        /// </summary>
        public void ActivateOnDicePlayedRunModifiers(Dice dice)
        {
            for (int i = 0; i < OnDicePlayedRunModifierActions.Count; i++)
            {
                OnDicePlayedRunModifierActions[i](dice);
            }
        }

        /// <summary>
        /// Runs every registered virtue callback in order. An empty list does nothing.
        /// </summary>
        public void ActivateOnVirtuePlayedRunModifier()
        {
            for (int i = 0; i < OnVirtuePlayedRunModifierActions.Count; i++)
            {
                OnVirtuePlayedRunModifierActions[i]();
            }
        }

        #endregion
    }
}
