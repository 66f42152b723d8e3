/*
 * Stores a character's blessings as OmenData lists: the defaults, mod sets grouped by published id
 * and then by set id, and an editor build list. The headers and nested types call them blessings,
 * but every list holds OmenData.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Serialization;

namespace Astrea {
    [CreateAssetMenu(fileName = "CharacterOmens", menuName = "Data/Characters/Omens")]
    public class CharacterOmens : ScriptableObject {
        [Header("Default Blessings")]
        public List<OmenData> DefaultOmens = new List<OmenData>();

        [Header("Custom Blessings")]
        public List<ModBlessingsSetInfo> CustomOmenList = new List<ModBlessingsSetInfo>();

        [Header("Editor: Build Blessings")]
        [HorizontalLine(2f)]
        public List<OmenData> BuildOmens = new List<OmenData>();
        
        [System.Serializable]
        public class BlessingsSetInfo {
            public string SetId;
            public List<OmenData> Omens;
        }
        
        [System.Serializable]
        public class ModBlessingsSetInfo {
            public string PublishedId;
            public List<BlessingsSetInfo> BlessingsSetInfosList;

            /// <summary>
            /// Creates an empty set list. A BlessingsSetInfo made with new has a null Omens list
            /// until one is assigned.
            /// </summary>
            public ModBlessingsSetInfo(string publishedId) {
                PublishedId = publishedId;
                BlessingsSetInfosList = new List<BlessingsSetInfo>();
            }
        }
    }
}
