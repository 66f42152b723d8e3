/*
 * Builds one group of achievement rows under a title: either the general group or one character's
 * group. Populate takes a row from the pool for each achievement, initializes it and counts the
 * unlocked ones. Refresh re-applies the title and re-localizes every row; it relies on Initialize
 * having filled achievementInstanceArray first. Rows are parented under content, in list order.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Astrea
{
    public class AchievementsPanelInfo : MonoBehaviour
    {
        [SerializeField] private AchievementInstance achievementInstancePrefab;
        [SerializeField] private TextMeshProUGUI titleTMP;

        [SerializeField] private Transform content;

        [SerializeField] private Character hiddenCharacter;

        /// <summary>
        /// Holds the rows in the same order as the list passed to Initialize, so Refresh can reach
        /// each one again.
        /// </summary>
        AchievementInstance[] achievementInstanceArray;

        /// <summary>
        /// Reset and recounted on every Populate. For a list of four with one unlocked, this ends
        /// at unlockedCount 1 and totalAchievements 4.
        /// </summary>
        int unlockedCount;
        int totalAchievements;

        bool isCharacter;
        Character character;

        public void Initialize(Character character, List<AchievementData> achievementDataList)
        {
            this.character = character;

            SetTitle(character);
            Populate(achievementDataList);
        }

        void Populate(List<AchievementData> achievementDataList)
        {
            unlockedCount = 0;
            totalAchievements = 0;

            achievementInstanceArray = new AchievementInstance[achievementDataList.Count];

            for (int i = 0; i < achievementDataList.Count; i++)
            {
                // Rows come from the pool keyed by the prefab's name and are parented under
                // content, not instantiated directly.
                GameObject achievementInstanceGameObject = ReferenceSingleton<PoolHandler>.Instance.GetObject(achievementInstancePrefab.name, content);
                achievementInstanceArray[i] = achievementInstanceGameObject.GetComponent<AchievementInstance>();
                achievementInstanceArray[i].Initialize(achievementDataList[i]);

                if (achievementDataList[i].IsUnlocked())
                    unlockedCount++;

                totalAchievements++;
            }
        }

        void SetTitle(Character character)
        {
            // A null character means the general group, titled with the localized neutral label.
            if (character)
            {
                isCharacter = true;

                // The ?? "" fallback keeps the title from being set to null when no localized name
                // comes back.
                titleTMP.text = character.LocalizedCharacterName ?? "";

                // The hidden character's name stays masked as six question marks until that
                // character is unlocked.
                if (hiddenCharacter == character && !character.CharacterProgression.CharacterUnlocked)
                    titleTMP.text = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedQuestionMarkSixTimes() ?? "";
            }
            else
            {
                isCharacter = false;

                titleTMP.text = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedNeutral() ?? "";
            }
        }

        /// <summary>
        /// Called on language change. Titles are rebuilt from the stored character, and rows keep
        /// their icons and hidden state.
        /// </summary>
        public void Refresh()
        {
            SetTitle(character);

            for (int i = 0; i < achievementInstanceArray.Length; i++)
                achievementInstanceArray[i].InitializeNameAndDescriptionWithHiddenCheck();
        }
    }
}
