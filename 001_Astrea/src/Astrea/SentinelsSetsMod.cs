/*
 * Loads sentinel set mods from JSON and merges them into each character's custom companions list.
 * Each deserialized file becomes an entry whose SetId is the mod id. LoadModInfoFromMod then files
 * those entries under a ModSentinelsSetsInfo keyed by published id, either for the one named
 * character or, when the name is "neutral", for every character with companions. InitializeAwake
 * empties those lists, and ModIsLoaded raises the event that enables the sets mods button.
 */
using System.Collections.Generic;
using System.Linq;
using GalreNia.Events;
using UnityEngine;

namespace Astrea
{
	[CreateAssetMenu(fileName = "SentinelsSetsMod", menuName = "Mods/SentinelsSetsMod")]
	public class SentinelsSetsMod : ModBaseJson<SentinelsSetsMod.SentinelsSetsModInfo, SentinelsSetsMod.SentinelsSetCustom>
	{
		/// <summary>
		/// Shape of one JSON set: a character name and the names of the sentinels it lists.
		/// </summary>
		public class SentinelsSetCustom
		{
			public string Character;

			public List<string> Sentinels;
		}

		public class SentinelsSetsModInfo
		{
			public string SetId;

			public SentinelsSetCustom SentinelsSetCustom;
		}

		[Header("Assets")]
		[SerializeField]
		private PlayerProgressionData playerProgressionData;

		[SerializeField]
		private CompanionsList allCompanionsList;

		[Header("Events")]
		[SerializeField]
		private VoidEvent OnEnableSetsModsButton;

		public override string GetPartModFolder()
		{
			return "\\SentinelsSets";
		}

		public override void InitializeAwake()
		{
			// Empties every character's custom companions list, which LoadModInfoFromMod only
			// appends to or updates.
			ClearCustomCompanionsList();
		}

		public void ClearCustomCompanionsList()
		{
			Character[] charactersList = playerProgressionData.CharactersList.charactersList;
			for (int i = 0; i < charactersList.Length; i++)
			{
				if (charactersList[i].CharacterCompanions != null)
				{
					charactersList[i].CharacterCompanions.CustomCompanionsList.Clear();
				}
			}
		}

		protected override List<SentinelsSetsModInfo> GetModInfoList(List<SentinelsSetsModInfo> modInfoList, SentinelsSetCustom deserializedObject, string modId)
		{
			SentinelsSetsModInfo sentinelsSetsModInfo = new SentinelsSetsModInfo();
			sentinelsSetsModInfo.SetId = modId;
			sentinelsSetsModInfo.SentinelsSetCustom = deserializedObject;
			// An entry is kept only when the file deserialized and has a Sentinels list. Otherwise
			// the list is returned unchanged.
			if (sentinelsSetsModInfo.SentinelsSetCustom != null && sentinelsSetsModInfo.SentinelsSetCustom.Sentinels != null)
			{
				modInfoList.Add(sentinelsSetsModInfo);
			}
			return modInfoList;
		}

		protected override bool LoadModInfoFromMod(List<SentinelsSetsModInfo> modInfoList, string publishedId)
		{
			// The result is true once at least one entry has been applied. Entries naming an
			// unknown character other than "neutral" are skipped.
			bool result = false;
			Dictionary<string, Character> allCharactersInDictionary = GetAllCharactersInDictionary();
			for (int i = 0; i < modInfoList.Count; i++)
			{
				SentinelsSetsModInfo sentinelsSetsModInfo = modInfoList[i];
				// Names are matched after spaces are removed and the text is lowercased, so "Blue
				// Knight" in a file looks up the key "blueknight".
				string characterName = sentinelsSetsModInfo.SentinelsSetCustom.Character.Replace(" ", "");
				characterName = characterName.ToLower();
				if (!allCharactersInDictionary.ContainsKey(characterName) && characterName != "neutral")
				{
					continue;
				}
				List<CharacterCompanions.ModSentinelsSetsInfo> modSetsInfosToUse = new List<CharacterCompanions.ModSentinelsSetsInfo>();
				// A named character gets one ModSentinelsSetsInfo per published id, created on
				// first use. For "neutral", one is found or created for each character in the
				// dictionary.
				if (characterName != "neutral")
				{
					List<CharacterCompanions.ModSentinelsSetsInfo> customCompanionsList = allCharactersInDictionary[characterName].CharacterCompanions.CustomCompanionsList;
					CharacterCompanions.ModSentinelsSetsInfo modSetsInfo = customCompanionsList.Find((CharacterCompanions.ModSentinelsSetsInfo a) => a.PublishedId == publishedId);
					if (modSetsInfo == null)
					{
						modSetsInfo = new CharacterCompanions.ModSentinelsSetsInfo(publishedId);
						customCompanionsList.Add(modSetsInfo);
					}
					modSetsInfosToUse.Add(modSetsInfo);
				}
				else
				{
					for (int j = 0; j < allCharactersInDictionary.Count; j++)
					{
						KeyValuePair<string, Character> characterEntry = allCharactersInDictionary.ElementAt(j);
						List<CharacterCompanions.ModSentinelsSetsInfo> customCompanionsList = characterEntry.Value.CharacterCompanions.CustomCompanionsList;
						CharacterCompanions.ModSentinelsSetsInfo modSetsInfo = customCompanionsList.Find((CharacterCompanions.ModSentinelsSetsInfo a) => a.PublishedId == publishedId);
						if (modSetsInfo == null)
						{
							modSetsInfo = new CharacterCompanions.ModSentinelsSetsInfo(publishedId);
							customCompanionsList.Add(modSetsInfo);
						}
						modSetsInfosToUse.Add(modSetsInfo);
					}
				}
				List<string> sentinels = sentinelsSetsModInfo.SentinelsSetCustom.Sentinels;
				List<CompanionData> companions = new List<CompanionData>();
				for (int k = 0; k < sentinels.Count; k++)
				{
					// Names with no companion data are skipped, and at most two companions are
					// kept. Once two have been added, any later names are ignored.
					CompanionData companionData = allCompanionsList.GetCompanionData(sentinels[k], true);
					if (!(companionData == null) && companions.Count != 2)
					{
						companions.Add(companionData);
					}
				}
				CharacterCompanions.SentinelSetInfo setInfo = new CharacterCompanions.SentinelSetInfo();
				setInfo.SetId = sentinelsSetsModInfo.SetId;
				setInfo.Sentinels = companions;
				// If a set with the same SetId already sits under that published id, its sentinels
				// are replaced; otherwise the new set is added. For "neutral", every character's
				// list receives the same SentinelSetInfo instance.
				for (int l = 0; l < modSetsInfosToUse.Count; l++)
				{
					CharacterCompanions.SentinelSetInfo existingSetInfo = modSetsInfosToUse[l].SentinelSetInfosList.Find((CharacterCompanions.SentinelSetInfo a) => a.SetId == setInfo.SetId);
					if (existingSetInfo != null)
					{
						existingSetInfo.Sentinels = setInfo.Sentinels;
					}
					else
					{
						modSetsInfosToUse[l].SentinelSetInfosList.Add(setInfo);
					}
				}
				result = true;
			}
			return result;
		}

		protected override void ModIsLoaded()
		{
			OnEnableSetsModsButton.Raise();
		}

		/// <summary>
		/// Keys are lowercased names with spaces removed, and characters without companions are left out. Add throws if
		/// two names differ only by case or spaces.
		/// </summary>
		private Dictionary<string, Character> GetAllCharactersInDictionary()
		{
			Dictionary<string, Character> charactersByName = new Dictionary<string, Character>();
			Character[] charactersList = playerProgressionData.CharactersList.charactersList;
			for (int i = 0; i < charactersList.Length; i++)
			{
				if (!(charactersList[i].CharacterCompanions == null))
				{
					charactersByName.Add(charactersList[i].CharacterName.Replace(" ", "").ToLower(), charactersList[i]);
				}
			}
			return charactersByName;
		}
	}
}
