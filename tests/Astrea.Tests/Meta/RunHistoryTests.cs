/*
 * Tests of the main menu's run history canvas. OpenRunHistory records two finished runs through
 * the battle scene's stats recorder, stores the save and restarts. It then opens the history tab
 * with localized labels, filter lists, prefabs and first rows in place. Each test reads the
 * canvas's private text and dropdown fields by name, drives its handlers (next run, filter, pad
 * input) and checks the engine loop's exception list. The canvas field is set only by
 * OpenRunHistory, so every test calls it first.
 */
using System.Collections.Generic;
using GalreNia.Variables;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;
using Xunit;

namespace Astrea.Tests.Meta
{
    public class RunHistoryTests : MetaTest
    {
        /// <summary>
        /// Set by OpenRunHistory; Shown and Dropdown read through it.
        /// </summary>
        CanvasRunStats canvas;

        string Shown(string field) => ((TextMeshProUGUI)canvas.Get(field)).text;
        TMP_Dropdown Dropdown(string field) => (TMP_Dropdown)canvas.Get(field);

        /// <summary>
        /// Sets CharacterName to the asset's own name, so the name saved with a run and the one in
        /// the characters filter list are the same string.
        /// </summary>
        static Character Hero(string name)
        {
            Character hero = Asset<Character>(name);
            hero.CharacterName = name;
            return hero;
        }

        /// <summary>Kyr lost a run scoring 10, then Moonie won one scoring 30; the main menu's run history tab opens.</summary>
        void OpenRunHistory()
        {
            Boot();
            SceneContent battle = new SceneContent();
            SaveRunStatsComponent recorder = battle.Add<SaveRunStatsComponent>();
            battle.Load();
            NameStatistics(recorder);
            // Kyr's run is saved first and Moonie's second, so Moonie's is the newest and the one
            // the tab opens on.
            foreach ((string hero, bool victory, int score) in new[] { ("Kyr", false, 10), ("Moonie", true, 30) })
            {
                // The current character is set before each save, so each recorded run carries its
                // own hero.
                Asset<PlayerRunData>("playerRunData").SetCurrentCharacter(Hero(hero));
                recorder.SaveRunStats(victory, score, false, 0);
            }
            // The frames around StoreCachedFile give the save time to settle before the restart,
            // so the menu reads the runs back from what was stored.
            EngineLoop.Frame();
            Save.StoreCachedFile();
            EngineLoop.Frame();
            Restart();

            // The win/lose filter shows Victory and Defeat as Won and Lost. A run's result is
            // shown through GotPurified and GotCorrupted, so a won run reads "Purified".
            foreach ((string key, string text) in new[] { ("Kyr_N", "Kyr"), ("Moonie_N", "Moonie"), ("All", "All"), ("GotPurified", "Purified"), ("GotCorrupted", "Corrupted"), ("Colon", ":"), ("Victory", "Won"), ("Defeat", "Lost") })
                LocalizationSettings.AddEntry(BootstrapScene.BattleTableName, "en", key, text);
            Asset<CharactersList>("charactersData").charactersList = new[] { Hero("Kyr"), Hero("Moonie") };
            // Each filter list starts with "All". The win/lose dropdown then offers All, Won,
            // Lost, and the difficulty dropdown offers All alone.
            Asset<StringListReference>("winLoseData").Set("value", new List<string> { "All", "Victory", "Defeat" });
            Asset<StringListReference>("difficultyData").Set("value", new List<string> { "All" });
            SceneContent scene = MainMenu();
            scene.Add<PoolHandler>();
            canvas = scene.Add<CanvasRunStats>();
            foreach (string kind in new[] { "virtue", "modifier", "path", "blessing", "sentinel", "dice" })
            {
                canvas.Set(kind + "ItemPrefab", GameObject.Prefab(kind + "Item", typeof(RectTransform)));
                // Of the six kinds, only the sentinel's layout field takes a plural name, hence
                // the branch.
                canvas.Set(kind == "sentinel" ? "sentinelsLayoutPrefab" : kind + "LayoutPrefab", GameObject.Prefab(kind + "Layout", typeof(RectTransform), typeof(HorizontalLayoutGroup)));
            }
            foreach (string count in new[] { "blessing", "sentinels", "dice" })
                canvas.Set(count + "LocalizedStringReference", new LocalizedString(BootstrapScene.BattleTableName, count));
            // Wired before scene.Load, so the initialize event raised while the scene starts
            // reaches the canvas.
            BootstrapScene.Listen(scene, "OnInitializeGameStatsAndCompendium", canvas.OnInitializeGameStatsAndCompendium);
            scene.Load();
            // Each list's first row, and the dice grid beside the dice title, as the scene holds them.
            foreach (string parent in new[] { "virtuesParentTransform", "modifiersParentTransform", "pathParentTransform", "blessingParentTransform", "sentinelParentTransform", "diceParentTransform", "diceParentTransform" })
                new GameObject("Row", typeof(RectTransform), typeof(HorizontalLayoutGroup)).transform.SetParent((Transform)canvas.Get(parent), false);
            // Three frames let the canvas fill its fields from the loaded runs.
            EngineLoop.Run(3);
        }

        [Fact]
        public void The_run_history_shows_the_newest_saved_run_first_and_steps_back_to_the_older_one()
        {
            OpenRunHistory();
            // Read before NextRunButton, since the same fields then show the older run.
            List<string> first = new List<string> { Shown("characterTMP"), Shown("winLoseTMP"), Shown("xpScoreTMP") };
            canvas.NextRunButton();

            // The date dropdown holds one option per saved run.
            Assert.Equal(2, Dropdown("dateDropdown").options.Count);
            Assert.Equal(new[] { "Moonie:", "Purified", "30" }, first);
            Assert.Equal(new[] { "Kyr:", "Corrupted", "10" }, new[] { Shown("characterTMP"), Shown("winLoseTMP"), Shown("xpScoreTMP") });
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Theory]
        [InlineData("charactersDropdown", "Kyr", "10")]
        [InlineData("winLoseDropdown", "Won", "30")]
        public void A_filter_keeps_only_the_runs_that_match_it(string filter, string option, string score)
        {
            OpenRunHistory();
            TMP_Dropdown dropdown = Dropdown(filter);
            // The value is set without notify and the handler is called by hand, so the filter
            // runs once with the chosen index. Kyr leaves only the 10 run; Won leaves only
            // Moonie's 30 run.
            dropdown.SetValueWithoutNotify(dropdown.options.FindIndex(o => o.text == option));
            canvas.OnFilterAndLoadFirstRunData(dropdown.value);

            // One date option remains once the filter keeps a single run.
            Assert.Single(Dropdown("dateDropdown").options);
            Assert.Equal(score, Shown("xpScoreTMP"));
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void With_no_virtues_and_no_modifiers_pressing_up_on_the_first_path_line_closes_the_run_stats_once()
        {
            OpenRunHistory();
            // Both runs passed a battle and a shop node; their path items show those node views.
            GameObject pathItem = (GameObject)canvas.Get("pathItemPrefab");
            pathItem.AddComponent<PathInstance>().Set("pathImage", pathItem.AddComponent<Image>());
            Filled(pathItem);
            ((NodeViewFactory)canvas.Get("nodeViewFactory")).Set("allNodeViews", new[] { Asset<NodeViewData>("Battle"), Asset<NodeViewData>("Shop") });
            // Both saved runs get the same two-node path before the history is reloaded.
            foreach (RunStatsData.RunData run in ((RunStatsData)canvas.Get("runStatsData")).datas)
                run.path = new List<string> { "Battle", "Shop" };
            canvas.OnFilterAndLoadFirstRunData(0);
            EngineLoop.Run(3);
            int finished = 0;
            // finished counts the close callback, so the test can tell how often the run stats
            // were closed.
            ReferenceSingleton<InputManager>.Instance.InitializeRunstatsJoystickInput(canvas, () => finished++);
            EngineLoop.Run(3); // the focus goes down to the first path item
            Rewired.Player pad = Rewired.ReInput.players.GetPlayer(0);
            // Up is held for one frame and then released, so the input sees a single press.
            pad.SetAxis(RewiredConsts.Action.MoveVertical, 1f);
            EngineLoop.Frame();
            pad.SetAxis(RewiredConsts.Action.MoveVertical, 0f);
            EngineLoop.Run(3);

            Assert.Empty(canvas.VirtuesZoomables);
            Assert.Empty(canvas.ModifiersZoomables);
            Assert.Single(canvas.PathsZoomables);
            // The close callback ran exactly once for the single press.
            Assert.Equal(1, finished);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
