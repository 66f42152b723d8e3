/*
 * Purify action whose counter is the number of dice in the discard pile, read from AssetsReference
 * each time it is asked.
 */
namespace Astrea.BattleActions
{
    using UnityEngine;

    [CreateAssetMenu(fileName = "WhiteBeamAction", menuName = "Data/Battle/Battle Actions/Sentinel/WhiteBeam Action")]
    public class WhiteBeamAction : PurifyCounterBasedAction
    {
        public override int PurifyCounter(bool checkConditionToBeCastedOrPreview)
        {
            return ReferenceSingleton<AssetsReference>.Instance.Discard.GetDicesAmount();
        }
    }
}
