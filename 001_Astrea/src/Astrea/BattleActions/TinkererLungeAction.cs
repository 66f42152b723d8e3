/*
 * Purify action whose counter adds the run's broken and repaired sentinel amounts; for example 2
 * broken and 3 repaired give 5.
 */
namespace Astrea.BattleActions
{
    using UnityEngine;

    [CreateAssetMenu(fileName = "TinkererAction", menuName = "Data/Battle/Battle Actions/Hevelius/Tinkerer Action")]
    public class TinkererLungeAction : PurifyCounterBasedAction
    {
        public override int PurifyCounter(bool checkConditionToBeCastedOrPreview)
        {
            return playerRunData.BrokenSentinelAmount + playerRunData.RepairedSentinelAmount;
        }
    }
}
