/*
 * A ScriptableObject that holds one character's companion data assets and looks them up by asset
 * name.
 */
using Astrea;
using NaughtyAttributes;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu (fileName = "CompanionsList", menuName = "Data/Battle/Companions/Companion List")]
    public class CompanionsList : ScriptableObject
    {
        /// <summary>
        /// NaughtyAttributes shows this field in the inspector only while enableCharacter is true.
        /// </summary>
        [SerializeField] [ShowIf("enableCharacter")] Character character = default;
        public Character Character { get { return character; } }

        [Header("Area")]
        [SerializeField] bool enableCharacter = true;

        [Header("Basic Dices")]
        [SerializeField] List<CompanionData> companions = new List<CompanionData>();
        public List<CompanionData> Companions { get { return companions; } }

        /// <summary>
        /// Lowercases both names before comparing, so "Ember" matches an asset named "ember".
        /// Returns the first match, or null when there is none.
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

        /// <summary>
        /// Runs RemoveNullObjects on this list's companions.
        /// </summary>
        public void ClearModdedCompanions()
        {
            companions.RemoveNullObjects();
        }
    }
}
