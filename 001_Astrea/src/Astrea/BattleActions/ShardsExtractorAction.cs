/*
 * A discard-with-action variant that leaves out hex-tier dice: only dice whose tier differs from
 * the shared hex tier can be chosen. From the hand, casting needs more than one die and at least
 * two non-hex dice; otherwise it needs one die and a playable non-hex action.
 */
using GalreNia;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "ShardsExtractorAction", menuName = "Data/Battle/Battle Actions/Tactical Actions/ShardsExtractorAction")]
    public class ShardsExtractorAction : DiscardWithActionAction
    {
        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            if (playerHand)
                return ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceInHandAmount() > 1 && ReferenceSingleton<PlayerDiceHandHolder>.Instance.IsAtLeastTwoNonHexDice();

            return ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceInHandAmount() > 0 && ReferenceSingleton<PlayerDiceHandHolder>.Instance.IsAnyPlayableNonHexActions();
        }

        public override bool CheckCondition(DiceInstance diceInstance)
        {
            return diceInstance.Dice.DiceTier != ReferenceSingleton<AssetsReference>.Instance.HexDieTier;
        }
    }
}
