/*
 * Stores a character's default starting dice as inventory items, plus mod-provided starter sets
 * grouped by published id and then by set id. StringInventoryItem is a separate plain serializable
 * pair of a dice name and an amount, filled directly by its constructor.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;


namespace Astrea {
    [CreateAssetMenu(fileName = "CharacterDice", menuName = "Data/Characters/Dice")]
    public class CharacterDice : ScriptableObject {
        [Header("Default Dice")]
        public List<InventoryItem> DefaultInventoryItems = new List<InventoryItem>();
        
        [Header("Custom Dice")]
        public List<ModStarterDiceSetsInfo> CustomInventoryItemsList = new List<ModStarterDiceSetsInfo>();
        
        [Serializable]
        public class StarterDiceSetInfo {
            public string SetId;
            public List<InventoryItem> inventoryItemList;
        }
        
        [Serializable]
        public class ModStarterDiceSetsInfo {
            public string PublishedId;
            public List<StarterDiceSetInfo> StarterDiceSetInfosList;

            /// <summary>
            /// Only the outer list is created here. A StarterDiceSetInfo made with new keeps a null
            /// inventoryItemList until one is assigned.
            /// </summary>
            public ModStarterDiceSetsInfo(string publishedId) {
                PublishedId = publishedId;
                StarterDiceSetInfosList = new List<StarterDiceSetInfo>();
            }
        }
    }
    
    [Serializable]
    public class StringInventoryItem {
        public string diceName;
        public int amount;
            
        public StringInventoryItem(string diceName, int amount)
        {
            this.diceName = diceName;
            this.amount = amount;
        }
    }
}
