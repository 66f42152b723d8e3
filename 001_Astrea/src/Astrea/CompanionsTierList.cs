/*
 * A ScriptableObject that holds the companion data assets of one CompanionTier and looks them up
 * by asset name.
 */
using Astrea;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CompanionsTierList", menuName = "Data/Battle/Companions/CompanionsTier List")]
    public class CompanionsTierList : ScriptableObject
    {
        [Header("Tier")]
        [SerializeField] CompanionTier companionTier = default;
        public CompanionTier CompanionTier { get { return companionTier; } }

        [Header("Basic Dices")]
        [SerializeField] List<CompanionData> companions = new List<CompanionData>();
        public List<CompanionData> Companions { get { return companions; } }

        /// <summary>
        /// Case-insensitive match on the asset name. Returns the first hit, or null when none
        /// matches.
        /// </summary>
        public CompanionData GetCompanionData(string companionName, bool logError = true)
        {
            string lowerCasedCompanionName = companionName.ToLower();

            for (int i = 0; i < companions.Count; i++)
            {
                if (lowerCasedCompanionName == companions[i].name.ToLower())
                {
                    return companions[i];
                }
            }

            return null;
        }
    }
}
