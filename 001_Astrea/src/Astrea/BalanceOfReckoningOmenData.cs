/*
 * At the end of the player's turn, picks one of two effects by the parity of the soul heat
 * counter. An even counter applies the affliction action and then a boost action taken from a
 * serialized omen-logic and action-face pair. An odd counter applies the relief action.
 * Registration comes from EndOfTurnOmenData, which asks GetOmenAction for a fresh delegate each
 * turn.
 */
using System;
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenuAttribute(menuName = "Data/Battle/Omens System/Omen Data/Sothis/BalanceOfReckoningOmenData", fileName = "BalanceOfReckoningOmenData")]
    public class BalanceOfReckoningOmenData : EndOfTurnOmenData
    {
        [HeaderAttribute("Balance Of Reckoning Omen Data")]
        [SerializeField]
        private SoulHeat soulHeat; 

        [SerializeField]
        private OmenLogic omenLogic;

        /// <summary>
        /// Despite the header, the code applies relief on an odd counter; see GetOmenAction.
        /// </summary>
        [HeaderAttribute("Even Action")]
        [SerializeField]
        private ReliefDefaultEffectAction reliefAction;
        [SerializeField]
        private int reliefAmount;

        /// <summary>
        /// Despite the header, the code applies affliction on an even counter, together with the
        /// boost action.
        /// </summary>
        [HeaderAttribute("Odd Action")]
        [SerializeField]
        private AfflictionDefaultEffectAction afflictionAction;
        [SerializeField]
        private int afflictionAmount;

        [SerializeField] 
        private OmenLogicActionFace boostOmenLogicActionFace;

        public override Action GetOmenAction(OmenInstance omenInstance)
        {
            return () =>
            {
                omenInstance.ActivateOmenFeedback();

                // The parity is read when the action runs. For example, a counter of 4 gives
                // affliction plus boost and 3 gives relief. A negative odd value such as -3 gives
                // -1 under C# %, so it also takes the relief branch.
                if (soulHeat.SoulHeatCounter % 2 == 0)
                {
                    omenLogic.ActivateOmen(afflictionAction, afflictionAmount);
                    // The boost runs through its own OmenLogic, not this omen's omenLogic field.
                    boostOmenLogicActionFace.OmenLogic.ActivateOmen(boostOmenLogicActionFace.ActionFace.BattleAction, boostOmenLogicActionFace.ActionFace.ActionValue);
                }
                else
                {
                    omenLogic.ActivateOmen(reliefAction, reliefAmount);
                }
            };
        }

        public override string OmenConvertedDescription()
        {
            // The even-case text joins the affliction and boost descriptions with a localized
            // space, matching the two actions fired together in the even branch.
            var evenActionDescription = afflictionAction.GetActionDescription(afflictionAmount) + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace()
                + boostOmenLogicActionFace.ActionFace.BattleAction.GetActionDescription(boostOmenLogicActionFace.ActionFace.ActionValue);
            
            var oddActionDescription = reliefAction.GetActionDescription(reliefAmount);

            return GetEndOfPlayerTurnLocalizedDescription()
                   + "\n" + Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedEvenOddSoulHeat(), evenActionDescription, oddActionDescription);
        }
    }
}
