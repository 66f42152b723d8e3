/*
 * Lists companion assets in a dropdown and, when one is picked, builds a RuntimeCompanion at the
 * level chosen in a second dropdown and raises the reward event with it. Companions for any
 * character are listed before those for the current character, and option text is the asset name
 * used to look the companion up again.
 */
using System.Collections.Generic;
using GalreNia.Events;
using UnityEngine;
using TMPro;

namespace Astrea
{
    public class GainSentinelDebug : MonoBehaviour
    {
        [Header("Assets")]
        [SerializeField] private CompanionsListsList companionsListsList;
        [SerializeField] private RuntimeCompanionEvent OnRuntimeCompanionRewardChosen;

        [Header("Components")]
        [SerializeField] private TMP_Dropdown companionDropdown;

        /// <summary>
        /// Index into the companion's level list; stays 0 until SentinelLevelDropdownValueChanged
        /// runs, so the level must be picked before the companion.
        /// </summary>
        private int companionLevel;

        private void Start()
        {
            List<TMP_Dropdown.OptionData> dropdownOptions = new List<TMP_Dropdown.OptionData>();
            dropdownOptions.Add(new TMP_Dropdown.OptionData("Sentinels"));

            List<CompanionData> companionDatas = new List<CompanionData>();
            companionDatas.AddRange(companionsListsList.GetCompanionsList(ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.AnyCharacter).Companions);
            companionDatas.AddRange(companionsListsList.GetCompanionsList(ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter).Companions);

            for (int i = 0; i < companionDatas.Count; i++)
            {
                TMP_Dropdown.OptionData optionData = new TMP_Dropdown.OptionData(companionDatas[i].name);
                dropdownOptions.Add(optionData);
            }

            companionDropdown.AddOptions(dropdownOptions);
        }

        public void SentinelDropdownValueChanged(int value)
        {
            // Index 0 is the "Sentinels" placeholder.
            if (value == 0) return;
            CompanionData companionData = companionsListsList.GetCompanionData(companionDropdown.options[value].text);

            // With level dropdown value 2, the third entry of GetCompanionLevels supplies the
            // starting effects; a level past the end of that list throws.
            List<StartingEffect> startingEffects = companionData.GetCompanionLevels()[companionLevel].StartingEffects.DuplicateAsList();
            RuntimeCompanion runtimeCompanion = new RuntimeCompanion(companionData, companionLevel, startingEffects, new List<StartingEffect>());
            OnRuntimeCompanionRewardChosen.Raise(runtimeCompanion);
        }

        public void SentinelLevelDropdownValueChanged(int value)
        {
            // The dropdown index is stored directly as the level index.
            companionLevel = value;
        }
    }
}
