/*
 * Checks that the main menu's statistics tab shows values from runs actually recorded and saved.
 * LoseRuns records lost runs through the battle scene's recorder and restarts. The test then
 * builds a statistics canvas with one panel per CharacterStatistics asset, pools the panel and row
 * prefabs, and reads each row's value text.
 */
using System.Collections.Generic;
using System.Linq;
using GalreNia;
using UnityEngine;
using Xunit;

namespace Astrea.Tests.Meta
{
    public class StatisticsDisplayTests : MetaTest
    {
        static Character Hero(string name)
        {
            Character hero = Asset<Character>(name);
            // The name is set to the asset name so that runs recorded for this character and the
            // panel showing it use the same name.
            hero.CharacterName = name;
            return hero;
        }

        /// <summary>Lost runs recorded at their end, as the battle scene's recorder saves them.</summary>
        static void LoseRuns(params string[] characters)
        {
            Boot();
            SceneContent scene = new SceneContent();
            SaveRunStatsComponent recorder = scene.Add<SaveRunStatsComponent>();
            scene.Load();
            NameStatistics(recorder);
            foreach (string character in characters)
            {
                // The character is made current before each record, so every run counts against
                // that character.
                Asset<PlayerRunData>("playerRunData").SetCurrentCharacter(Hero(character));
                recorder.SaveRunStats(false, 0, false, 0);
            }
            // A frame, then storing the cached file, then another frame gets the statistics to
            // disk before the restart.
            EngineLoop.Frame();
            Save.StoreCachedFile();
            EngineLoop.Frame();
            Restart();
        }

        [Fact]
        public void The_stats_tab_shows_each_characters_saved_statistics_and_the_overall_ones()
        {
            LoseRuns("Kyr", "Kyr", "Moonie");
            SceneContent scene = MainMenu();
            StatisticsData deaths = Asset<CountStatistics>("totalDeaths");
            StatisticsData[] shown = { deaths, Asset<CountStatistics>("highestWinStreak") };
            // The character panel and the overall panel show the same two statistics, in the same
            // order.
            CharacterStatistics kyr = Asset<CharacterStatistics>("KyrStatistics").Set("hasCharacter", true).Set("character", Hero("Kyr")).Set("allStatistics", shown);
            CharacterStatistics overall = Asset<CharacterStatistics>("OverallStatistics").Set("allStatistics", shown);
            GameObject info = Filled(GameObject.Prefab("StatisticsInfo", typeof(RectTransform), typeof(StatisticsInfo)));
            GameObject panel = GameObject.Prefab("PanelStatistics", typeof(RectTransform), typeof(PanelStatistics));
            Filled(panel.GetComponent<PanelStatistics>().Set("statisticsInfoPrefab", info.GetComponent<StatisticsInfo>()).gameObject);
            // Both prefabs are registered with the pool, since the canvas builds panels and each
            // panel builds rows from them.
            scene.Add<PoolHandler>().Set("prefabsToPool", new List<GameObject> { panel, info });
            CanvasStatistics canvas = scene.Add<CanvasStatistics>();
            canvas.Set("characterStatistics", new[] { kyr, overall }).Set("panelPrefab", panel.GetComponent<PanelStatistics>());
            BootstrapScene.Listen(scene, "OnInitializeGameStatsAndCompendium", canvas.OnInitializeGameStatsAndCompendium);
            scene.Load();
            EngineLoop.Run(3);

            string[][] values = canvas.GetComponentsInChildren<PanelStatistics>().Select(p =>
                p.GetComponentsInChildren<StatisticsInfo>().Select(i => ((TMPro.TextMeshProUGUI)i.Get("valueTMP")).text).ToArray()).ToArray();
            // Kyr lost two of the three runs and all three count overall, giving 2 and 3 deaths.
            // With no victory, the highest win streak reads 0 in each panel.
            Assert.Equal(new[] { new[] { "2", "0" }, new[] { "3", "0" } }, values);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
