/*
 * Registers itself with the shared manager so that other code can read its per-sentinel cost table
 * and the extra destroy cost added per level.
 */
using Astrea.Sentinels;
using UnityEngine;

namespace Astrea.RunModifiers
{
    [CreateAssetMenu(fileName = "HarshEconomyRunModifier", menuName = "Data/RunModifiers/HarshEconomyRunModifier", order = 0)]
    public class HarshEconomyRunModifier : RunModifier
    {
        /// <summary>
        /// Serialized per asset; read through SentinelCosts and DestroyCostIncreasePerLevel.
        /// </summary>
        [SerializeField] int[] sentinelCosts;
        [SerializeField] int destroyCostIncreasePerLevel;

        public int[] SentinelCosts => sentinelCosts;
        public int DestroyCostIncreasePerLevel => destroyCostIncreasePerLevel;

        public override void Initialize()
        {
            ReferenceSingleton<RunModifiersManager>.Instance.HarshEconomyRunModifier = this;
        }
    }
}
