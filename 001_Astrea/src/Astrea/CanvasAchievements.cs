/*
 * Drives the achievements tab of the game stats screen. When the screen opens, Populate builds a
 * general panel and then one panel per character from the achievements list, and fills the
 * unlocked/total counter. After that the screen is activated and the scroll position reset a frame
 * later. On a language change, every panel is refreshed and the counter's layout spacing is
 * reapplied. Spacing is set to zero for languages flagged to ignore spacing on some UI, and to the
 * value saved in Awake otherwise. The tab buttons only toggle this canvas's rendering, so panels
 * stay built while another tab is shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Localization;
using GalreNia;

namespace Astrea
{
    public class CanvasAchievements : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private TextMeshProUGUI unlockedTMP;

        [SerializeField] private AchievementsPanelInfo achievementsPanelInfoPrefab;

        [SerializeField] private AchievementsList achievementsList;

        [SerializeField] Transform contentTransform;

        [SerializeField] private Scrollbar scrollbar;

        [SerializeField] private GameObject rootGameStatsPanel;

        [SerializeField] private Canvas achievementsCanvas;

        [SerializeField] private HorizontalLayoutGroup unlockedAchievementPanelHorizontalLayoutGroup;

        /// <summary>
        /// Spacing from the scene, captured in Awake before any language rule can change it, so it
        /// can be put back later.
        /// </summary>
        float spacingDefault;

        List<AchievementsPanelInfo> achievementsPanels = new List<AchievementsPanelInfo>();

        /// <summary>
        /// Builds the panels before activating the root and this object. The scrollbar is reset one
        /// frame later, after layout has run, with value 1 placing the view at the top.
        /// </summary>
        public void OnInitializeGameStatsAndCompendium()
        {
            Populate();

            rootGameStatsPanel.SetActive(true);
            
            gameObject.SetActive(true);

            InvokeAlternatives.InvokeAfterFrame(this,
                () =>
                {
                    scrollbar.size = 0;
                    scrollbar.value = 1;
                }, false);
        }

        public void OnLanguageChanged()
        {
            InitializeAchievementInstanceNameAndDescription();

            UpdateUnlockedAchievementPanelHorizontalLayoutGroupSpacing();
        }

        private void Awake()
        {
            spacingDefault = unlockedAchievementPanelHorizontalLayoutGroup.spacing;
        }

        void Populate()
        {
            #region Achievements

            // A fresh list, so Refresh only reaches panels built by this call.
            achievementsPanels = new List<AchievementsPanelInfo>();

            GameObject achievementsPanelInfoGO = ReferenceSingleton<PoolHandler>.Instance.GetObject(achievementsPanelInfoPrefab.name, contentTransform);
            achievementsPanels.Add(achievementsPanelInfoGO.GetComponent<AchievementsPanelInfo>());

            // Panel 0 is always the general group: a null character gives it the neutral title.
            achievementsPanels[0].Initialize(null, achievementsList.GetPlatformAchievementDatas());

            List<AchievementsList.CharacterAchievementDataList> characterAchievementDataLists = achievementsList.characterAchievementDataList;

            for (int i = 0; i < characterAchievementDataLists.Count; i++)
            {
                AchievementsList.CharacterAchievementDataList characterAchievementDataList = characterAchievementDataLists[i];

                achievementsPanelInfoGO = ReferenceSingleton<PoolHandler>.Instance.GetObject(achievementsPanelInfoPrefab.name, contentTransform);
                achievementsPanels.Add(achievementsPanelInfoGO.GetComponent<AchievementsPanelInfo>());

                // The panel just added is the last in the list, so it receives this character and
                // its achievements.
                achievementsPanels[achievementsPanels.Count - 1].Initialize(characterAchievementDataList.character, characterAchievementDataList.GetPlatformAchievementDatas());
            }

            // The passed false is the same for both amounts, so the counter compares like with
            // like, for example "12/40".
            unlockedTMP.text = $"{achievementsList.GetAchievementsUnlockedAmount(false)}/{achievementsList.GetTotalAchievementsAmount(false)}";

            UpdateUnlockedAchievementPanelHorizontalLayoutGroupSpacing();
            #endregion
        }

        void UpdateUnlockedAchievementPanelHorizontalLayoutGroupSpacing() => unlockedAchievementPanelHorizontalLayoutGroup.spacing = LanguagesIndexes.IsIgnoreSpacingOnSomeUI() ? 0 : spacingDefault;

        void InitializeAchievementInstanceNameAndDescription()
        {
            for(int i = 0; i < achievementsPanels.Count; i++)
                achievementsPanels[i].Refresh();
        }

        /// <summary>
        /// Only the Canvas component is toggled, so panels and their state survive while another
        /// tab is shown.
        /// </summary>
        public void AchievementsTabPressed() => achievementsCanvas.enabled = true;

        public void OtherTabPressed() => achievementsCanvas.enabled = false;
    }
}
