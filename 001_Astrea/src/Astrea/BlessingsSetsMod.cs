/*
 * Loads blessings-set mods from JSON and merges them into each character's custom omen lists.
 * GetModInfoList wraps each deserialized CharacterCustomBlessings, using the mod id as the set id.
 * LoadModInfoFromMod then resolves the character and blessing names and stores the sets under one
 * ModBlessingsSetInfo per published id. InitializeAwake empties those lists first, and ModIsLoaded
 * raises the event that enables the sets button.
 */
using GalreNia.Events;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "BlessingsSetsMod", menuName = "Mods/BlessingsSetsMod")]
    public class BlessingsSetsMod : ModBaseJson<BlessingsSetsMod.BlessingsSetModInfo, BlessingsSetsMod.CharacterCustomBlessings>
    {
        [Header("Assets")]
        [SerializeField] PlayerProgressionData playerProgressionData;
        [SerializeField] OmensList allBlessingsList;

        [Header("Events")]
        [SerializeField] VoidEvent OnEnableSetsModsButton;

        public override string GetPartModFolder()
        {
            return "\\BlessingsSets";
        }

        public override void InitializeAwake()
        {
            ClearCustomBlessingsList();
        }

        /// <summary>
        /// Empties CustomOmenList for every character that has CharacterOmens, so later loads
        /// rebuild the custom sets from nothing. Characters with null CharacterOmens are skipped.
        /// </summary>
        public void ClearCustomBlessingsList()
        {
            Character[] charactersList = playerProgressionData.CharactersList.charactersList;
            for (int i = 0; i < charactersList.Length; i++)
            {
                if (charactersList[i].CharacterOmens != null)
                {
                    charactersList[i].CharacterOmens.CustomOmenList.Clear();
                }
            }
        }

        /// <summary>
        /// Keeps the entry only when the deserialized object and its Blessings list are both
        /// non-null, which LoadModInfoFromMod relies on when it reads Blessings.Count. The same
        /// list instance comes back with at most one entry added.
        /// </summary>
        protected override List<BlessingsSetModInfo> GetModInfoList(List<BlessingsSetModInfo> modInfoList, CharacterCustomBlessings deserializedObject, string modId)
        {
            BlessingsSetModInfo blessingsSetModInfo = new BlessingsSetModInfo();
            blessingsSetModInfo.SetId = modId;
            blessingsSetModInfo.CharacterCustomBlessings = deserializedObject;

            if (blessingsSetModInfo.CharacterCustomBlessings != null &&
                blessingsSetModInfo.CharacterCustomBlessings.Blessings != null)
            {
                modInfoList.Add(blessingsSetModInfo);
            }

            return modInfoList;
        }

        /// <summary>
        /// Returns true once at least one entry matched a known character or neutral, even if none
        /// of its blessing names resolved. Entries that name an unknown character are skipped
        /// without any error.
        /// </summary>
        protected override bool LoadModInfoFromMod(List<BlessingsSetModInfo> modInfoList, string publishedId)
        {
            Dictionary<string, Character> characterDictionary = GetAllCharactersInDictionary();

            bool isModInfoListContentValid = false;
            for (int i = 0; i < modInfoList.Count; i++)
            {
                BlessingsSetModInfo blessingsSetModInfo = modInfoList[i];

                // Example: "Some Name" becomes "somename", so matching ignores spaces and letter
                // case.
                string characterName = blessingsSetModInfo.CharacterCustomBlessings.Character.Replace(" ", "");
                characterName = characterName.ToLower();

                // Dictionary keys are lower-cased with spaces removed, in the same form as
                // this name.
                if (!characterDictionary.ContainsKey(characterName) && !(characterName == "neutral"))
                    continue;

                List<CharacterOmens.ModBlessingsSetInfo> characterOmenListToUse =
                    new List<CharacterOmens.ModBlessingsSetInfo>();

                // A named character gets a single ModBlessingsSetInfo per publishedId, created on
                // first use, so every set from one published mod collects in the same holder.
                if (characterName != "neutral")
                {
                    CharacterOmens characterOmens = characterDictionary[characterName].CharacterOmens;
                    CharacterOmens.ModBlessingsSetInfo blessingsSetInfo =
                        characterOmens.CustomOmenList.Find((CharacterOmens.ModBlessingsSetInfo a) => { return a.PublishedId == publishedId; });
                    if (blessingsSetInfo == null)
                    {
                        blessingsSetInfo = new CharacterOmens.ModBlessingsSetInfo(publishedId);
                        characterOmens.CustomOmenList.Add(blessingsSetInfo);
                    }

                    characterOmenListToUse.Add(blessingsSetInfo);
                }
                else
                {
                    // For neutral, every character in the dictionary gets its holder for this
                    // publishedId found or created, and all of those holders receive the set.
                    for (int j = 0; j < characterDictionary.Count; j++)
                    {
                        var pair = characterDictionary.ElementAt(j);
                        List<CharacterOmens.ModBlessingsSetInfo> characterOmenList = pair.Value.CharacterOmens.CustomOmenList;
                        CharacterOmens.ModBlessingsSetInfo blessingsSetInfo = characterOmenList.Find((CharacterOmens.ModBlessingsSetInfo a) => { return a.PublishedId == publishedId; });
                        if (blessingsSetInfo == null)
                        {
                            blessingsSetInfo = new CharacterOmens.ModBlessingsSetInfo(publishedId);
                            characterOmenList.Add(blessingsSetInfo);
                        }

                        characterOmenListToUse.Add(blessingsSetInfo);
                    }
                }

                // Blessing entries that are null or the text "null" in any case are dropped.
                // Others have spaces removed and "OmenData" appended, so "Holy Light" is looked up
                // as "HolyLightOmenData". Names the list does not resolve are skipped, and the
                // kept omens stay in file order.
                List<OmenData> omenList = new List<OmenData>();
                int count = blessingsSetModInfo.CharacterCustomBlessings.Blessings.Count;
                for (int z = 0; z < count; z++)
                {
                    OmenData omenData = null;
                    if (blessingsSetModInfo.CharacterCustomBlessings.Blessings[z] != null 
                        && blessingsSetModInfo.CharacterCustomBlessings.Blessings[z].ToLower() != "null")
                    {
                        omenData = allBlessingsList.GetOmenData(blessingsSetModInfo
                            .CharacterCustomBlessings.Blessings[z]
                            .Replace(" ", "") + "OmenData");
                    }

                    // Relies on OmenData converting to bool, which is false for a null reference.
                    if (omenData)
                    {
                        omenList.Add(omenData);
                    }
                }

                CharacterOmens.BlessingsSetInfo newBlessingsSetInfo = new CharacterOmens.BlessingsSetInfo();
                newBlessingsSetInfo.SetId = blessingsSetModInfo.SetId;
                newBlessingsSetInfo.Omens = omenList;

                // One newBlessingsSetInfo object is shared by all target holders. When a holder
                // already has a set with this SetId, only its Omens are replaced, so loading the
                // same mod again updates the set instead of adding a duplicate.
                for (int j = 0; j < characterOmenListToUse.Count; j++)
                {
                    CharacterOmens.BlessingsSetInfo blessingsSetInfoTemp = characterOmenListToUse[j].BlessingsSetInfosList.Find((CharacterOmens.BlessingsSetInfo a) => { return a.SetId == newBlessingsSetInfo.SetId; });
                    if (blessingsSetInfoTemp != null)
                    {
                        blessingsSetInfoTemp.Omens = newBlessingsSetInfo.Omens;
                    }
                    else
                    {
                        characterOmenListToUse[j].BlessingsSetInfosList.Add(newBlessingsSetInfo);
                    }
                }

                isModInfoListContentValid = true;
            }

            return isModInfoListContentValid;
        }

        /// <summary>
        /// Keys are character names with spaces removed and lower-cased. Characters with null
        /// CharacterRunes are left out, so neither a named entry nor neutral can reach them.
        /// Dictionary.Add throws if two names normalize to the same key.
        /// </summary>
        Dictionary<string, Character> GetAllCharactersInDictionary()
        {
            Dictionary<string, Character> characterDictionary = new Dictionary<string, Character>();
            Character[] charactersList = playerProgressionData.CharactersList.charactersList;
            for (int i = 0; i < charactersList.Length; i++)
            {
                if (charactersList[i].CharacterRunes == null)
                    continue;
            
                characterDictionary.Add(charactersList[i].CharacterName.Replace(" ", "").ToLower(), charactersList[i]);
            }

            return characterDictionary;
        }

        /// <summary>
        /// Raises the serialized OnEnableSetsModsButton event.
        /// </summary>
        protected override void ModIsLoaded()
        {
            OnEnableSetsModsButton.Raise();
        }

        /// <summary>
        /// JSON shape of one mod file: the target character name, or "neutral", plus a list of
        /// blessing names.
        /// </summary>
        public class CharacterCustomBlessings
        {
            public string Character;
            public List<string> Blessings;
        }

        /// <summary>
        /// Pairs a deserialized file with the mod id that LoadModInfoFromMod stores as the set's
        /// SetId.
        /// </summary>
        public class BlessingsSetModInfo
        {
            public string SetId;
            public CharacterCustomBlessings CharacterCustomBlessings;
        }
    }
}
