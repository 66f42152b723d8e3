using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Class for controlling the event location.
    /// </summary>
    [CreateAssetMenu(fileName = "EventLocation", menuName = "Data/Map/Event Location")]
    public class EventLocation : Location
    {
        #region Inspector fields
        [Header("Repeated Events")]
        [SerializeField] private RepeatedEventsList repeatedEventsList;

        [Header("Events")]
        [SerializeField] private EventRarityDatas eventRarityDatas;
        #endregion

        #region Properties
        public EventRarityDatas EventRarityDatas => eventRarityDatas;
        #endregion

        #region Methods
        /// <summary>
        /// Gets the node data of the event location
        /// </summary>
        /// <returns>NodeData</returns>
        public override NodeData GetNodeData()
        {
            // Rolling here also records the chosen event as spawned. It throws if no event is
            // found.
            return new NodeData()
            {
                NodeEnum = NodeEnum.EVENT,
                Event = GetCustomEventSetup(false).name,
            };
        }

        /// <summary>
        /// With ignoreAmbush, when the first entry is NONE or HARDBATTLE, the roll starts just past
        /// its share. For example, a first share of 20 gives a roll of 21..100, so that entry can
        /// never be chosen.
        /// </summary>
        public CustomEventSetup GetCustomEventSetup(bool ignoreAmbush = false)
        {
            int fromIndex = 1;

            // Awful, but shuffling and garanteeing X event rarity for the first event is awful.
            if(ignoreAmbush)
                if(eventRarityDatas.EventRarityDataList.First().EventRarityEnum == EventRarityEnum.BATTLE || eventRarityDatas.EventRarityDataList.First().EventRarityEnum == EventRarityEnum.HARDBATTLE)
                    fromIndex = (int)eventRarityDatas.EventRarityDataList.First().AppearancePercentage + 1;

            // Integer Random.Range excludes the max, so the roll is 1..100.
            int randomPercentage = Random.Range(fromIndex, 101);
            float totalCheckPercentage = 0;

            for(int i = 0; i < eventRarityDatas.EventRarityDataList.Length; i++)
            {
                totalCheckPercentage += eventRarityDatas.EventRarityDataList[i].AppearancePercentage;

                if(randomPercentage <= totalCheckPercentage)
                {
                    List<CustomEventSetup> customEventSetups = eventRarityDatas.EventRarityDataList[i].CustomEventSetups.ToList();
                    
                    // Events muted by any active run modifier are removed from the candidates.
                    for(int activeRunModifierIndex = 0; activeRunModifierIndex < ReferenceSingleton<RunModifiers.RunModifiersManager>.Instance.RunModifiersHandler.ActiveRunModifiers.Count; activeRunModifierIndex++)
                    {
                        RunModifiers.RunModifier activeRunModifier = ReferenceSingleton<RunModifiers.RunModifiersManager>.Instance.RunModifiersHandler.ActiveRunModifiers[activeRunModifierIndex];
                        customEventSetups.RemoveAll(customEventSetup => activeRunModifier.EventsToMute.Contains(customEventSetup));
                    }

                    // If every candidate was muted, Count is 0 and the later indexing throws.
                    int pickedIndex = Random.Range(0, customEventSetups.Count);

                    // Events already spawned are dropped and the roll is redone. The last
                    // remaining candidate is kept even if it is a repeat.
                    for(; AlreadySpawned(customEventSetups, pickedIndex) && customEventSetups.Count > 1;)
                    {
                        customEventSetups.RemoveAt(pickedIndex);
                        pickedIndex = Random.Range(0, customEventSetups.Count);
                    }
                    
                    // Records the pick, so later calls avoid it.
                    repeatedEventsList.data.value.Add(customEventSetups[pickedIndex].name);

                    return customEventSetups[pickedIndex];
                }
            }

            // Reached only when the rolled value is above the summed percentages.
            return null;
        }

        private bool AlreadySpawned(List<CustomEventSetup> customEventSetups, int pickedIndex)
        {
            return repeatedEventsList.data.value.Select(a => a).FirstOrDefault(a => a == customEventSetups[pickedIndex].name) != null;
        }
        #endregion
    }
}
