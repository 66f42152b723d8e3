/*
 * Purify action whose counter is the run's EnhancedDiceAmount, turned into a purify amount by the
 * inherited base and multiplier settings.
 */
namespace Astrea.BattleActions
{
    using UnityEngine;

    [CreateAssetMenu(fileName = "ScholarChargeAction", menuName = "Data/Battle/Battle Actions/Moonie/ScholarCharge Action")]
    public class ScholarChargeAction : PurifyCounterBasedAction
    {
        public override int PurifyCounter(bool checkConditionToBeCastedOrPreview)
        {
            return playerRunData.EnhancedDiceAmount;
        }
    }
}
