/*
 * Holds the event setup assets and finds one by name, returning the first match in list order, or
 * null when none matches.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CustomEventSetupsList", menuName = "Data/Map/CustomEventSetups List")]
    public class CustomEventSetupsList : ScriptableObject
    {
        [SerializeField] private List<CustomEventSetup> customEventSetups = new List<CustomEventSetup>();

        public List<CustomEventSetup> CustomEventSetups { get { return customEventSetups; } }

        public CustomEventSetup GetCustomEventSetups(string customEventSetupsName)
        {
            // Spaces are removed only from the query, and both sides are lowercased. So "Corrupted
            // Chest" matches an asset named CorruptedChest but not one named Corrupted Chest.
            string customEventSetupsNameWithoutSpacing = customEventSetupsName.Replace(" ", "").ToLower();
            for (int i = 0; i < customEventSetups.Count; i++)
                if (customEventSetupsNameWithoutSpacing == customEventSetups[i].name.ToLower())
                    return customEventSetups[i];
            return null;
        }

        public CustomEventSetup GetCustomEventSetupsUsingOnlyEventNameDebug(string customEventSetupsName)
        {
            string customEventSetupsNameWithoutSpacing = customEventSetupsName.Replace(" ", "").ToLower();
            for (int i = 0; i < customEventSetups.Count; i++)
                if (customEventSetups[i].MuteForDebug == false && customEventSetups[i].name.ToLower().Contains(customEventSetupsNameWithoutSpacing))
                    return customEventSetups[i];
            return null;
        }
    }
}
