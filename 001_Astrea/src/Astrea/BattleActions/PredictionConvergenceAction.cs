/*
 * Discards every other die in hand and gains Astrium for each of them. It then draws the same
 * number of dice when any remain in the draw pile or the discard, and always casts the move orbs
 * action. The star requirement from the base class is checked first. When no draw happens, the
 * game moves straight to the actions queue state.
 */
using GalreNia;
using GalreNia.Events;
using NaughtyAttributes;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "PredictionConvergence", menuName = "Data/Battle/Battle Actions/Orion/PredictionConvergence Action")]
    public class PredictionConvergenceAction : StarRequirementAction
    {
        [Header("Event")]
        [SerializeField] private ListDiceInstanceEvent OnDiscardUsedDicesWithoutExhaust;

        [Header("Dice Pools")]
        [SerializeField] private PlayerDiceInventoryData dicePool;
        [SerializeField] private PlayerDiceInventoryData discard;

        [Header("Astrium")]
        [SerializeField] private DefaultEffectAction gainAstriumAction;

        [Header("Move Orbs")]
        [SerializeField] private int moveOrbAmount = 1;
        [SerializeField] private BattleAction moveOrbsAction;

        public DefaultEffectAction GainAstriumAction { get { return gainAstriumAction; } }
        public int MoveOrbAmount { get { return moveOrbAmount; } }
        public BattleAction MoveOrbsAction { get { return moveOrbsAction; } }

        /// <summary>
        /// The base star requirement must pass before the hand size is checked. Cast from the hand,
        /// this needs two dice there, one of them the casting die.
        /// </summary>
        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            if (!base.CheckConditionToBeCasted(playerHand, diceOwnerEnum))
            {
                return false;
            }

            if (playerHand)
            {
                return ReferenceSingleton<PlayerDiceHandHolder>.Instance.handDices.Count > 1;
            }
            else
            {
                return ReferenceSingleton<PlayerDiceHandHolder>.Instance.handDices.Count > 0;
            }
        }

        public override void CastAmount(int amount, GameObject source)
        {
            List<DiceInstance> diceToDiscard = new List<DiceInstance>();
            // The whole hand is copied so that the casting die can be dropped from the copy
            // without changing the hand.
            diceToDiscard.AddRange(ReferenceSingleton<PlayerDiceHandHolder>.Instance.handDices);

            DiceInstance diceInstance = ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance as DiceInstance;
            diceToDiscard.Remove(diceInstance); //Remove the dice we are using

            ReferenceSingleton<GameStateManager>.Instance.SetNoInteractionState();

            // Astrium is the number of other dice times the amount: 4 dice in hand, 3 others and
            // amount 2 give 6.
            gainAstriumAction.DefaultCast(ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject, diceToDiscard.Count * amount, source, true, true);

            bool drawActionCast = dicePool.GetDicesAmount() > 0 || discard.GetDicesAmount() > 0;
            if (drawActionCast)
            {
                ReferenceSingleton<DiceDrawingHandler>.Instance.DrawActionCast(diceToDiscard.Count);
            }

            OnDiscardUsedDicesWithoutExhaust.Raise(diceToDiscard);

            // Orbs move a fixed moveOrbAmount times, whatever the number of discarded dice.
            moveOrbsAction.CastAmount(moveOrbAmount, source);

            // With no draw, nothing else moves the game on from the no interaction state set
            // above, so the actions queue state is entered here.
            if (!drawActionCast)
            {
                ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
            }
        }
    }
}
