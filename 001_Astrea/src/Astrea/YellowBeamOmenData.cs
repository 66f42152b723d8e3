/*
 * Enhance omen whose ActivateYellowBeam activates its BattleAction with ActionValue times the
 * number of refined dice, for example 3 × 2 = 6.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "YellowBeamOmenData", menuName = "Data/Battle/Omens System/Omen Data/Moonie/YellowBeamOmenData")]
    public class YellowBeamOmenData : OnEnhanceOmenData
    {
        public void ActivateYellowBeam(int diceRefinedAmount)
        {
            OmenLogic.ActivateOmen(BattleAction, ActionValue * diceRefinedAmount);
        }
    }
}
