/*
 * Sets the purify counter to the number of whole starShardsAmount multiples in the player's
 * current gold: 25 gold with 10 per shard gives 2.
 */
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "StarBeamAction", menuName = "Data/Battle/Battle Actions/Event/StarBeam Action")]
    public class StarBeamAction : PurifyCorruptWithMultiplierActions
    {
        [SerializeField] private int starShardsAmount;

        public int StarShardsAmount => starShardsAmount;

        /// <summary>
        /// The parameter is ignored; the count depends only on gold.
        /// </summary>
        public override int PurifyCounter(bool checkConditionToBeCastedOrPreview)
        {
            return Mathf.FloorToInt((float)ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentGold / starShardsAmount);
        }
    }
}
