/*
 * An asset that lists event rarities, each pairing an EventRarityEnum with an appearance
 * percentage and the custom event setups for that rarity.
 */
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Class for controlling the datas of event rarities.
    /// </summary>
    [CreateAssetMenu(fileName = "EventRarityDatas", menuName = "Data/Map/EventRarityDatas", order = 0)]
    public class EventRarityDatas : ScriptableObject
    {
        /// <summary>
        /// Starts as an empty array rather than null, so it can be iterated before anything is
        /// assigned in the inspector.
        /// </summary>
        public EventRarityData[] EventRarityDataList = new EventRarityData[0];
    }

    [System.Serializable]
    public class EventRarityData
    {
        public EventRarityEnum EventRarityEnum;

        public float AppearancePercentage;

        public CustomEventSetup[] CustomEventSetups;
    }
}
