/*
 * Turns the chosen dice into Light Shield for the player and, where it can, draws the same number
 * of new dice. Cast checks the draw pile and the discard and whether the player is immobilized,
 * then picks between a shield cast with a draw and a shield-only cast. In both cases it raises
 * OnDiscardUsedDicesWithoutExhaust with the chosen dice.
 */
using GalreNia;
using GalreNia.Events;
using NaughtyAttributes;
using System;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "CleromancyAction", menuName = "Data/Battle/Battle Actions/Orion/Cleromancy Action")]
    public class CleromancyAction : ChooseDiceAction
    {
        [Header("Event")]
        [SerializeField] private ListDiceInstanceEvent OnDiscardUsedDicesWithoutExhaust;

        [Header("Dice Pools")]
        [SerializeField] private PlayerDiceInventoryData dicePool;
        [SerializeField] private PlayerDiceInventoryData discard;

        [Header("Light Shield")]
        [SerializeField] private int amountOfLightShieldPerDice = 1;
        [SerializeField] private DefaultEffectAction lightShieldAction;

        public DefaultEffectAction LightShieldAction { get { return lightShieldAction; } }
        public int AmountOfLightShieldPerDice { get { return amountOfLightShieldPerDice; } }

        /// <summary>
        /// Cast from the hand, this needs at least two dice in hand; from anywhere else, one is
        /// enough.
        /// </summary>
        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            if (playerHand)
            {
                return ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceInHandAmount() > 1;
            }
            else
            {
                return ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceInHandAmount() > 0;
            }
        }

        public override void Cast(GameObject source)
        {
            // A draw is possible only while the draw pile or the discard still holds a die.
            bool drawActionCast = dicePool.GetDicesAmount() > 0 || discard.GetDicesAmount() > 0;

            if (drawActionCast)
            {
                if (ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>().IsPlayerImmobilized())
                {
                    drawActionCast = false;
                }
            }

            if (drawActionCast)
            {
                // The shield scales with the number of chosen dice: with
                // amountOfLightShieldPerDice 1 and 3 dice, the player gains 3.
                lightShieldAction.DefaultCast(ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject, amountOfLightShieldPerDice * diceList.Count, source, true, true);
                ReferenceSingleton<DiceDrawingHandler>.Instance.DrawActionCast(diceList.Count);
            }
            else
            {
                // With no draw, the same shield amount goes through CastTargetAmount instead of
                // DefaultCast.
                lightShieldAction.CastTargetAmount(ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject, amountOfLightShieldPerDice * diceList.Count, source);
            }

            // The chosen dice are discarded whether or not a draw happened.
            OnDiscardUsedDicesWithoutExhaust.Raise(diceList);
        }
    }
}
