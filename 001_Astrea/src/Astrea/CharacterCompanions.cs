/*
 * Stores a character's companion lists: the default companions, mod-provided sets grouped first by
 * published id and then by set id, and a separate build list under an editor header. The nested
 * classes are marked serializable so Unity can save these groups inside the asset.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Serialization;

namespace Astrea {
    [CreateAssetMenu(fileName = "CharacterCompanions", menuName = "Data/Characters/Companions")]
    public class CharacterCompanions : ScriptableObject {
        [Header("Default Companions")]
        public List<CompanionData> DefaultCompanions = new List<CompanionData>();
        
        [Header("Custom Dice")]
        public List<ModSentinelsSetsInfo> CustomCompanionsList = new List<ModSentinelsSetsInfo>();
        
        [Header("Editor: Build State")]
        [HorizontalLine(2f)]
        public List<CompanionData> BuildCompanions = new List<CompanionData>();
        
        [System.Serializable]
        public class SentinelSetInfo {
            public string SetId;
            public List<CompanionData> Sentinels;
        }
        
        [System.Serializable]
        public class ModSentinelsSetsInfo {
            public string PublishedId;
            public List<SentinelSetInfo> SentinelSetInfosList;

            /// <summary>
            /// Starts with an empty set list so sets can be added right away. SentinelSetInfo has
            /// no constructor, so a SentinelSetInfo made with new has a null Sentinels list until
            /// one is assigned.
            /// </summary>
            public ModSentinelsSetsInfo(string publishedId) {
                PublishedId = publishedId;
                SentinelSetInfosList = new List<SentinelSetInfo>();
            }
        }
    }
}
