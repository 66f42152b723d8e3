/*
 * Registers itself with the shared manager and provides a chest clearing reward plus one event
 * location per map area.
 */
using UnityEngine;

namespace Astrea.RunModifiers
{
    [CreateAssetMenu(fileName = "MysteriousAdventureRunModifier", menuName = "Data/RunModifiers/MysteriousAdventureRunModifier", order = 0)]
    public class MysteriousAdventureRunModifier : RunModifier
    {
        [Header("Specifics")]
        [SerializeField] private EventLocation[] eventLocations;
        [SerializeField] private ClearingReward chestClearingReward;
        public ClearingReward ChestClearingReward => chestClearingReward;

        public override void Initialize()
        {
            ReferenceSingleton<RunModifiersManager>.Instance.MysteriousAdventureRunModifier = this;
        }
        /// <summary>
        /// Picks the entry for the current area index, so eventLocations needs one entry for each
        /// area the map reaches.
        /// </summary>
        public Location GetCurrentEventLocation()
        {
            return eventLocations[ReferenceSingleton<AssetsReference>.Instance.MapHandler.CurrentAreaIndex];
        }
    }
}
