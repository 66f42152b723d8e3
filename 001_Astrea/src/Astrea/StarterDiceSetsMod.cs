/*
 * Loads modded starter dice sets from JSON into each character's
 * CharacterDice.CustomInventoryItemsList. InitializeAwake empties those lists. GetModInfoList
 * keeps each deserialized set that has a Dice list, using the mod id as its set id.
 * LoadModInfoFromMod turns the kept sets into inventory items and files them per character under
 * the mod's published id. Character names are matched after removing spaces and lowercasing, and
 * the name "neutral" sends a set to every character that has dice. ModIsLoaded raises the event
 * that enables the sets mods button.
 */
using System.Collections.Generic;
using GalreNia.Events;
using UnityEngine;
using System.Linq;

namespace Astrea
{
    [CreateAssetMenu(fileName = "StarterDiceSetsMod", menuName = "Mods/StarterDiceSetsMod")]
    public class StarterDiceSetsMod : ModBaseJson<StarterDiceSetsMod.StarterDiceSetsModInfo, StarterDiceSetsMod.StarterDiceSetsCustom>
    {
        #region Fields
        //Components
        [Header("Assets")]
        [SerializeField]
        private PlayerProgressionData playerProgressionData;

        [SerializeField]
        private AllPlayerDicesList allPlayerDicesList;
        //Events
        [Header("Events")]
        [SerializeField]
        private VoidEvent OnEnableSetsModsButton;
        #endregion

        #region Methods

        #region Mods init

        public override string GetPartModFolder()
        {
            return @"\StarterDiceSets";
        }

        public override void InitializeAwake()
        {
            // LoadModInfoFromMod only adds or updates entries and never removes them. Clearing
            // here stops sets from an earlier load from staying in the lists.
            ClearCustomInventoryItemsList();
        }

        public void ClearCustomInventoryItemsList()
        {
            Character[] charactersList = playerProgressionData.CharactersList.charactersList;

            for (int i = 0; i < charactersList.Length; i++)
            {
                // Characters without CharacterDice are skipped here and are also left out of the
                // lookup dictionary, so they never receive modded sets.
                if (charactersList[i].CharacterDice != null)
                {
                    charactersList[i].CharacterDice.CustomInventoryItemsList.Clear();
                }
            }
        }
        #endregion

        #region Mods load
        protected override List<StarterDiceSetsModInfo> GetModInfoList(List<StarterDiceSetsModInfo> modInfoList, StarterDiceSetsCustom deserializedObject, string modId)
        {
            StarterDiceSetsModInfo starterDiceSetsModInfo = new StarterDiceSetsModInfo();
            starterDiceSetsModInfo.SetId = modId;
            starterDiceSetsModInfo.StarterDiceSetsCustom = deserializedObject;

            // Sets with no deserialized object or no Dice list are dropped here, so
            // LoadModInfoFromMod can read Dice without a null check. The same list is returned,
            // with at most one entry added.
            if (starterDiceSetsModInfo.StarterDiceSetsCustom != null && starterDiceSetsModInfo.StarterDiceSetsCustom.Dice != null)
            {
                modInfoList.Add(starterDiceSetsModInfo);
            }

            return modInfoList;
        }

        protected override bool LoadModInfoFromMod(List<StarterDiceSetsModInfo> modInfoList, string publishedId)
        {
            // The dictionary keys only characters that have CharacterDice, where dice are stored.
            Dictionary<string, Character> allCharacters = GetAllCharactersInDictionary();
            bool isModLoaded = false;

            for (int i = 0; i < modInfoList.Count; i++)
            {
                StarterDiceSetsModInfo starterDiceSetsModInfo = modInfoList[i];

                // Normalized the same way as the dictionary keys, so "Old Knight" becomes
                // "oldknight". A name that matches no character and is not "neutral" is skipped
                // without notice.
                string character = starterDiceSetsModInfo.StarterDiceSetsCustom.Character.Replace(" ", "");
                character = character.ToLower();

                if (allCharacters.ContainsKey(character) || character == "neutral")
                {
                    List<CharacterDice.ModStarterDiceSetsInfo> modStarterDiceSetsInfosList = new List<CharacterDice.ModStarterDiceSetsInfo>();

                    if (character != "neutral")
                    {
                        List<CharacterDice.ModStarterDiceSetsInfo> customInventoryItemsList = allCharacters[character].CharacterDice.CustomInventoryItemsList;
                        // Each character holds at most one entry per published id. An existing
                        // entry is reused; otherwise a new one is created and added.
                        CharacterDice.ModStarterDiceSetsInfo modStarterDiceSetsInfo = customInventoryItemsList.Find(a => a.PublishedId == publishedId);

                        if (modStarterDiceSetsInfo == null)
                        {
                            modStarterDiceSetsInfo = new CharacterDice.ModStarterDiceSetsInfo(publishedId);
                            customInventoryItemsList.Add(modStarterDiceSetsInfo);
                        }

                        modStarterDiceSetsInfosList.Add(modStarterDiceSetsInfo);
                    }
                    else
                    {
                        // A neutral set is filed under every character in the dictionary, so
                        // modStarterDiceSetsInfosList gets one entry per character that has dice.
                        for (int j = 0; j < allCharacters.Count; j++)
                        {
                            KeyValuePair<string, Character> characterEntry = allCharacters.ElementAt(j);
                            List<CharacterDice.ModStarterDiceSetsInfo> customInventoryItemsList = characterEntry.Value.CharacterDice.CustomInventoryItemsList;

                            CharacterDice.ModStarterDiceSetsInfo modStarterDiceSetsInfo = customInventoryItemsList.Find(a => a.PublishedId == publishedId);

                            if (modStarterDiceSetsInfo == null)
                            {
                                modStarterDiceSetsInfo = new CharacterDice.ModStarterDiceSetsInfo(publishedId);
                                customInventoryItemsList.Add(modStarterDiceSetsInfo);
                            }

                            modStarterDiceSetsInfosList.Add(modStarterDiceSetsInfo);
                        }
                    }

                    List<DiceInfo> diceInfoList = starterDiceSetsModInfo.StarterDiceSetsCustom.Dice;
                    List<InventoryItem> inventoryItemList = new List<InventoryItem>();

                    for (int j = 0; j < diceInfoList.Count; j++)
                    {
                        // The lookup name is DieName with "die" appended, so "fire" becomes
                        // "firedie". Dice that are not found are skipped, so a set can end up
                        // shorter than its JSON list, or empty.
                        Dice dice = allPlayerDicesList.GetDice(diceInfoList[j].DieName + "die");

                        if (dice == null)
                            continue;

                        // Spaces are stripped before parsing, so " 3 " gives 3. Text that fails to
                        // parse leaves dieAmount at 0, and the item is still added.
                        int.TryParse(diceInfoList[j].DieAmount.Replace(" ", ""), out int dieAmount);

                        InventoryItem inventoryItem = new InventoryItem(dice, dieAmount);
                        inventoryItemList.Add(inventoryItem);
                    }

                    CharacterDice.StarterDiceSetInfo starterDiceSetInfo = new CharacterDice.StarterDiceSetInfo();
                    starterDiceSetInfo.SetId = starterDiceSetsModInfo.SetId;
                    starterDiceSetInfo.inventoryItemList = inventoryItemList;

                    // If a character already has this set id, that entry is kept but takes the new
                    // inventory list. Otherwise the single new StarterDiceSetInfo is added, so for
                    // a neutral set every character's list points to the same object.
                    for (int j = 0; j < modStarterDiceSetsInfosList.Count; j++)
                    {
                        CharacterDice.StarterDiceSetInfo setInfo = modStarterDiceSetsInfosList[j].StarterDiceSetInfosList.Find(a => a.SetId == starterDiceSetInfo.SetId);

                        if (setInfo != null)
                        {
                            setInfo.inventoryItemList = starterDiceSetInfo.inventoryItemList;
                        }
                        else
                        {
                            modStarterDiceSetsInfosList[j].StarterDiceSetInfosList.Add(starterDiceSetInfo);
                        }
                    }

                    // True once any set in modInfoList matched a character or "neutral", even if
                    // none of its dice were found.
                    isModLoaded = true;
                }
            }

            return isModLoaded;
        }

        protected override void ModIsLoaded()
        {
            OnEnableSetsModsButton.Raise();
        }
        #endregion
        /// <summary>
        /// Keys are lowercased names with spaces removed, matching the mod side. Two names that are
        /// equal after this throw on Add.
        /// </summary>
        private Dictionary<string, Character> GetAllCharactersInDictionary()
        {
            Dictionary<string, Character> allCharacters = new Dictionary<string, Character>();
            Character[] characterList = playerProgressionData.CharactersList.charactersList;

            for (int i = 0; i < characterList.Length; i++)
            {
                if (characterList[i].CharacterDice != null)
                {
                    allCharacters.Add(characterList[i].CharacterName.Replace(" ", "").ToLower(), characterList[i]);
                }
            }

            return allCharacters;
        }
        #endregion


        #region Subclasses
        public class StarterDiceSetsCustom
        {
            public string Character;
            public List<DiceInfo> Dice;
        }

        public class DiceInfo
        {
            public string DieName;
            public string DieAmount;
        }

        public class StarterDiceSetsModInfo
        {
            public string SetId;
            public StarterDiceSetsCustom StarterDiceSetsCustom;
        }
        #endregion
    }
}
