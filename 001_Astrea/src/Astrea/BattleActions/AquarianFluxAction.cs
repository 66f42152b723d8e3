/*
 * Purify action whose counter is the run's OrbsMovedAmount, fed into the inherited PurifyAmount
 * formula of base, counter and multiplier.
 */
namespace Astrea.BattleActions
{
    using UnityEngine;

    [CreateAssetMenuAttribute(fileName = "AquarianFluxAction", menuName = "Data/Battle/Battle Actions/Orion/AquarianFlux Action")]
    public class AquarianFluxAction : PurifyCounterBasedAction
    {
        public override int PurifyCounter(bool checkConditionToBeCastedOrPreview)
        {
            return playerRunData.OrbsMovedAmount;
        }
    }
}
