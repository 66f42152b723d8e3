/*
 * Purify action whose counter is the run's ShuffledPoolAmount, passed through the inherited base
 * and multiplier formula into the wrapped purify.
 */
namespace Astrea.BattleActions
{
    using Astrea.GameElements;
    using UnityEngine;

    [CreateAssetMenu(fileName = "TranscendenceAction", menuName = "Data/Battle/Battle Actions/Orion/Transcendence Action")]
    public class TranscendenceAction : PurifyCounterBasedAction
    {
        public override int PurifyCounter(bool checkConditionToBeCastedOrPreview)
        {
            return playerRunData.ShuffledPoolAmount;
        }
    }
}
