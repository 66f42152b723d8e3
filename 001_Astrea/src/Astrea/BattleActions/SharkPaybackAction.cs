/*
 * Purify action whose counter is the run's CorruptedTimesAmount, which the inherited formula
 * combines with the base and multiplier settings.
 */
namespace Astrea.BattleActions
{
    using UnityEngine;

    [CreateAssetMenu(fileName = "SharkPaybackAction", menuName = "Data/Battle/Battle Actions/Cellarius/SharkPayback Action")]
    public class SharkPaybackAction : PurifyCounterBasedAction
    {
        public override int PurifyCounter(bool checkConditionToBeCastedOrPreview)
        {
            return playerRunData.CorruptedTimesAmount;
        }
    }
}
