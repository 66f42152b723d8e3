/*
 * Loads modded virtue sets from JSON into each character's CharacterRunes.CustomRunesList,
 * following the same pattern as the starter dice sets loader. InitializeAwake empties those lists.
 * GetModInfoList keeps deserialized objects that have an Actions list, using the mod id as the set
 * id. LoadModInfoFromMod builds a seven-slot rune array for each set and files it per character
 * under the mod's published id. Character names match after removing spaces and lowercasing, and
 * "neutral" targets every character that has runes.
 */
using System.Collections.Generic;
using GalreNia.Events;
using UnityEngine;
using System.Linq;

namespace Astrea
{
    [CreateAssetMenu(fileName = "VirtuesSetsMod", menuName = "Mods/VirtuesSetsMod")]
    public class VirtuesSetsMod : ModBaseJson<VirtuesSetsMod.VirtuesSetModInfo, VirtuesSetsMod.CharacterCustomVirtues>
    {
        #region Fields
        //Components
        [Header("Assets")]
        [SerializeField]
        private PlayerProgressionData playerProgressionData;

        [SerializeField]
        private BattleActions.BattleActionsList battleActionsList;
        //Events
        [Header("Events")]
        [SerializeField]
        private VoidEvent OnEnableSetsModsButton;
        #endregion

        #region Methods

        #region Mods init
        public override string GetPartModFolder()
        {
            return @"\VirtuesSets";
        }

        public override void InitializeAwake()
        {
            // Loading only adds or updates ModVirtueInfo entries and never removes them, so
            // clearing here drops anything left from an earlier load.
            ClearCustomRunesList();
        }

        public void ClearCustomRunesList()
        {
            Character[] charactersList = playerProgressionData.CharactersList.charactersList;

            for (int i = 0; i < charactersList.Length; i++)
            {
                if (charactersList[i].CharacterRunes != null)
                {
                    charactersList[i].CharacterRunes.CustomRunesList.Clear();
                }
            }
        }
        #endregion

        #region Mods load
        protected override List<VirtuesSetModInfo> GetModInfoList(List<VirtuesSetModInfo> modInfoList, CharacterCustomVirtues deserializedObject, string modId)
        {
            VirtuesSetModInfo virtuesSetModInfo = new VirtuesSetModInfo();
            virtuesSetModInfo.SetId = modId;
            virtuesSetModInfo.CharacterCustomVirtues = deserializedObject;

            // Objects without Actions are dropped here, so the load step can read Actions.Count
            // directly.
            if (virtuesSetModInfo.CharacterCustomVirtues != null && virtuesSetModInfo.CharacterCustomVirtues.Actions != null)
            {
                modInfoList.Add(virtuesSetModInfo);                
            }

            return modInfoList;
        }

        protected override bool LoadModInfoFromMod(List<VirtuesSetModInfo> modInfoList, string publishedId)
        {
            Dictionary<string, Character> allCharacters = GetAllCharactersInDictionary();
            bool isModLoaded = false;

            for (int i = 0; i < modInfoList.Count; i++)
            {
                VirtuesSetModInfo virtuesSetModInfo = modInfoList[i];

                // Normalized to match the dictionary keys. A name that matches no character and is
                // not "neutral" is skipped.
                string character = virtuesSetModInfo.CharacterCustomVirtues.Character.Replace(" ", "");
                character = character.ToLower();

                if (allCharacters.ContainsKey(character) || character == "neutral")
                {
                    List<CharacterRunes.ModVirtueInfo> modVirtueInfoList = new List<CharacterRunes.ModVirtueInfo>();

                    if (character != "neutral")
                    {
                        CharacterRunes characterRunes = allCharacters[character].CharacterRunes;
                        // Reuses the character's entry for this published id if one exists;
                        // otherwise it creates and adds one, keeping one entry per mod per
                        // character.
                        CharacterRunes.ModVirtueInfo modVirtueInfo = characterRunes.CustomRunesList.Find(a => a.PublishedId == publishedId);

                        if (modVirtueInfo == null)
                        {
                            modVirtueInfo = new CharacterRunes.ModVirtueInfo(publishedId);
                            characterRunes.CustomRunesList.Add(modVirtueInfo);
                        }

                        modVirtueInfoList.Add(modVirtueInfo);
                    }
                    else
                    {
                        // Neutral sets go to every character that has CharacterRunes. ElementAt
                        // walks the dictionary in its enumeration order.
                        for (int j = 0; j < allCharacters.Count; j++)
                        {
                            KeyValuePair<string, Character> characterEntry = allCharacters.ElementAt(j);
                            List<CharacterRunes.ModVirtueInfo> customRunesList = characterEntry.Value.CharacterRunes.CustomRunesList;

                            CharacterRunes.ModVirtueInfo modVirtueInfo = customRunesList.Find(a => a.PublishedId == publishedId);

                            if (modVirtueInfo == null)
                            {
                                modVirtueInfo = new CharacterRunes.ModVirtueInfo(publishedId);
                                customRunesList.Add(modVirtueInfo);
                            }

                            modVirtueInfoList.Add(modVirtueInfo);
                        }
                    }

                    // There are always seven slots. With 9 actions only the first 7 are read; with
                    // 3 actions, slots 3 to 6 stay null.
                    BattleActions.Rune[] runesList = new BattleActions.Rune[7];

                    int runeNumbers = Mathf.Min(runesList.Length, virtuesSetModInfo.CharacterCustomVirtues.Actions.Count);

                    for (int j = 0; j < runeNumbers; j++)
                    {
                        BattleActions.BattleAction battleAction = null;

                        try
                        {
                            // A null name, or the text "null" in any letter case, leaves
                            // battleAction null. Other names have their spaces removed before the
                            // lookup.
                            if (virtuesSetModInfo.CharacterCustomVirtues.Actions[j].ActionName != null && virtuesSetModInfo.CharacterCustomVirtues.Actions[j].ActionName.ToLower() != "null")
                            {
                                battleAction = battleActionsList.GetBattleAction(virtuesSetModInfo.CharacterCustomVirtues.Actions[j].ActionName.Replace(" ", ""));
                            }
                        }
                        catch
                        {
                            // Any exception from the lookup is only logged, and the rune below is
                            // still built with a null battle action.
                            Debug.Log("Sentinels Sets BattleAction not found: " + virtuesSetModInfo.CharacterCustomVirtues.Actions[j].ActionName);
                        }

                        // The rune keeps the raw ActionName, spaces included, along with its slot
                        // index j.
                        BattleActions.Rune rune = new BattleActions.Rune(virtuesSetModInfo.CharacterCustomVirtues.Actions[j].ActionName,
                            GetActionValueParsed(virtuesSetModInfo.CharacterCustomVirtues.Actions[j].ActionNumber), battleAction, j);

                        runesList[j] = rune;
                    }

                    CharacterRunes.VirtueSetInfo virtueSetInfo = new CharacterRunes.VirtueSetInfo();
                    virtueSetInfo.SetId = virtuesSetModInfo.SetId;
                    virtueSetInfo.Runes = runesList;

                    // If a character already has this set id, its entry takes the new rune array.
                    // Otherwise the single VirtueSetInfo is added, so a neutral set puts the same
                    // object into every character's list.
                    for (int j = 0; j < modVirtueInfoList.Count; j++)
                    {
                        CharacterRunes.VirtueSetInfo setInfo = modVirtueInfoList[j].VirtuesSetInfosList.Find(a => a.SetId == virtueSetInfo.SetId);

                        if (setInfo != null)
                        {
                            setInfo.Runes = virtueSetInfo.Runes;
                        }
                        else
                        {
                            modVirtueInfoList[j].VirtuesSetInfosList.Add(virtueSetInfo);
                        }
                    }

                    isModLoaded = true;
                }
            }

            return isModLoaded;
        }
        #endregion

        private Dictionary<string, Character> GetAllCharactersInDictionary()
        {
            // Uses the same key rule as the dice loader: spaces removed and lowercased. Two names
            // that are equal after that make Add throw.
            Dictionary<string, Character> allCharacters = new Dictionary<string, Character>();
            Character[] characterList = playerProgressionData.CharactersList.charactersList;

            for (int i = 0; i < characterList.Length; i++)
            {
                if (characterList[i].CharacterRunes == null)
                    continue;

                allCharacters.Add(characterList[i].CharacterName.Replace(" ", "").ToLower(), characterList[i]);
            }

            return allCharacters;
        }

        protected override void ModIsLoaded()
        {
            OnEnableSetsModsButton.Raise();
        }
        #endregion

        #region Subclasses
        public class CharacterCustomVirtues
        {
            public string Character;
            public List<ActionCustom> Actions;
        }

        public struct ActionCustom
        {
            public string ActionName;
            public string ActionNumber;
        }

        public class VirtuesSetModInfo
        {
            public string SetId;
            public CharacterCustomVirtues CharacterCustomVirtues;
        }
        #endregion
    }
}
