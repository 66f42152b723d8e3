/*
 * Purify action whose counter is the run's ApianSkyFallAmount, which the inherited base and
 * multiplier settings turn into a purify amount.
 */
namespace Astrea.BattleActions
{
    using UnityEngine;

    [CreateAssetMenu(fileName = "ApianSkyfallAction", menuName = "Data/Battle/Battle Actions/Austra/ApianSkyfall Action")]
    public class ApianSkyfallAction : PurifyCounterBasedAction
    {
        public override int PurifyCounter(bool checkConditionToBeCastedOrPreview)
        {
            return playerRunData.ApianSkyFallAmount;
        }
    }
}
