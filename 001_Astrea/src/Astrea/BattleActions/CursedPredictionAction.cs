/*
 * Casts a hex on the target and then a precision action on the first chosen die. The precision
 * cast runs as the hex action's callback, so it follows the hex.
 */
using GalreNia;
using System;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "CursedPredictionAction", menuName = "Data/Battle/Battle Actions/Moonie/CursedPrediction Action")]
    public class CursedPredictionAction : ChooseDiceAction
    {
        [Header("Action Specifics")]
        [SerializeField] private PrecisionAction precisionAction;
        [SerializeField] private HexAction hexAction;

        public PrecisionAction PrecisionAction { get { return precisionAction; } }
        public HexAction HexAction { get { return hexAction; } }

        /// <summary>
        /// Clears the precision action's state each time this action is picked.
        /// </summary>
        public override void ActionSelected(int amount)
        {
            base.ActionSelected(amount);
            precisionAction.ResetVariables();
        }

        public override void CastAmount(int amount, GameObject source)
        {
            precisionAction.SetPrecisionActionPlayed();
            // Reads only the first chosen die, so the list must not be empty here.
            precisionAction.DiceSelected(diceList[0]);

            hexAction.CastAmountAction(amount, source, delegate { precisionAction.Cast(source); });
        }
    }
}
