/*
 * Asset that groups a character's rune arrays: default runes, runes from published mods grouped
 * into named sets, and an editor-side build list. The nested types are Serializable so the
 * inspector can edit them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;
using Astrea.BattleActions;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CharacterRunes", menuName = "Data/Characters/Runes")]
    public class CharacterRunes : ScriptableObject
    {
        [Header("Default Runes")] public Rune[] DefaultRunes = new Rune[0];
        [Header("Custom Runes")] public List<ModVirtueInfo> CustomRunesList = new List<ModVirtueInfo>();
        [Header("Editor: Build Runes")] [HorizontalLine(height: 2, color: EColor.Black)]
        public Rune[] BuildRunes = new Rune[0];

        [Serializable]
        public class VirtueSetInfo
        {
            public string SetId;
            public Rune[] Runes;
        }

        [Serializable]
        public class ModVirtueInfo
        {
            /// <summary>
            /// The constructor creates an empty set list, so an entry built in code never starts
            /// with a null list.
            /// </summary>
            public ModVirtueInfo(string publishedId)
            {
                PublishedId = publishedId;
                VirtuesSetInfosList = new List<VirtueSetInfo>();
            }

            public string PublishedId;
            public List<VirtueSetInfo> VirtuesSetInfosList;
        }
    }
}
