/*
 * Tests how the menu controller starts, retries and continues a run. ToBattle runs the loop until
 * the battle scene loads, runs five more frames and then requires no exceptions. Packages lists
 * every node's battle package across the map's levels so that two maps can be compared. Before
 * starting, the tests plant stale seed and area values to show that the battle scene replaces
 * them. They also check the save keys, the backup file and whether the continue button's event
 * fires.
 */
using System.IO;
using System.Linq;
using Astrea;
using GalreNia.Events;
using UnityEngine;
using Xunit;
using static Astrea.Tests.Run.RunWorld;

namespace Astrea.Tests.Run
{
    public class NewRunTests : EngineTest
    {
        static void ToBattle()
        {
            Assert.True(EngineLoop.RunUntil(GameScenesUtils.IsBattleScene, 600));
            EngineLoop.Run(5);
            Assert.Empty(EngineLoop.Exceptions);
        }

        static string[] Packages() => Maps.Map.MapLevels.SelectMany(l => l.NodeDatas).Select(n => n.BattlePackage).ToArray();

        [Fact]
        public void New_game_loads_the_battle_scene_which_resets_and_saves_a_fresh_run_with_a_backup()
        {
            MainMenu();
            Save.SavePlayedTutorial(true);
            EngineLoop.Frame();
            // Stale values are planted first: the seed of -5 and area index 2 must both be
            // replaced by the fresh run.
            RunStats.RunSeedIntReference.SetValue(-5);
            Maps.MapPlayerTracker.CurrentAreaIndex = 2;

            Controller.NewGame();
            ToBattle();

            Assert.NotEqual(-5, RunStats.GetSeed());
            Assert.Equal(0, Maps.CurrentAreaIndex);
            Assert.Equal(4, Maps.Map.MapLevels.Count);
            Assert.Equal(3, RunData.CurrentPlayerHearts);
            Assert.True(Save.HasRunSeedKey());
            // Saving the fresh run also writes a backup beside the save file in the data folder,
            // with a .bac suffix.
            Assert.True(File.Exists(Path.Combine(DataFolder, "SaveFile.sav.bac")));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void A_retry_rolls_a_new_seed_but_a_daily_run_keeps_the_days_seed(bool daily)
        {
            MainMenu();
            RunStats.RunSeedIntReference.SetValue(-5);
            Controller.SetIsDailyRun(daily);
            // For a daily run the handler's day seed is also set to -5, so a kept seed can read as
            // -5.
            if (daily) A<Astrea.DailyRun.DailyRunHandler>("dailyRunHandler").Set("dailySeed", -5);

            Controller.TryAgain();
            ToBattle();

            // The seed counts as kept if it is -5 or the number formed as UTC year times 10000
            // plus month times 100 plus day; a daily retry must give one of these, and an ordinary
            // retry neither.
            Assert.Equal(daily, RunStats.GetSeed() == -5 || RunStats.GetSeed() == System.DateTime.UtcNow.Year * 10000 + System.DateTime.UtcNow.Month * 100 + System.DateTime.UtcNow.Day);
        }

        [Fact]
        public void Continue_after_a_restart_restores_the_saved_seed_map_position_and_character()
        {
            MainMenu();
            Controller.NewGame();
            ToBattle();
            Save.SavePlayedTutorial(true);
            // The tracker is moved to level 0, node 1 and saved, and the seed and node packages
            // are recorded to compare after the restart.
            Maps.MapPlayerTracker.CurrentAreaLevelIndex = 0;
            Maps.MapPlayerTracker.CurrentNodeIndex = 1;
            Save.SaveMapPlayerTracker(false, true);
            int seed = RunStats.GetSeed();
            string[] packages = Packages();
            EngineLoop.Frame();

            Restart();
            MainMenu();
            // Sothis is picked in the menu, yet continuing must restore Moonie, the saved run's
            // character.
            RunData.SetCurrentCharacter(A<Character>("Sothis"));
            bool continueOn = false;
            // The listener records whether SetupContinueButton raises the event that turns the
            // continue button on.
            A<VoidEvent>("OnTurnContinueGameButtonOn").EventListeners += _ => continueOn = true;
            Controller.SetupContinueButton();
            Assert.True(continueOn);

            Controller.ContinueGame();
            ToBattle();

            Assert.Equal(seed, RunStats.GetSeed());
            Assert.Equal((0, 1), (Maps.CurrentAreaLevelIndex, Maps.CurrentNodeIndex));
            Assert.Equal("Moonie", RunData.CurrentCharacter.name);
            Assert.Equal(packages, Packages());
        }

        [Theory]
        [InlineData(true, false)]
        [InlineData(false, true)]
        public void The_continue_button_needs_a_saved_run_and_the_tutorial_played(bool savedRun, bool tutorialPlayed)
        {
            MainMenu();
            if (savedRun) Save.SaveRunData();
            Save.SavePlayedTutorial(tutorialPlayed);
            bool continueOn = false;
            A<VoidEvent>("OnTurnContinueGameButtonOn").EventListeners += _ => continueOn = true;

            Controller.SetupContinueButton();

            Assert.False(continueOn);
        }
    }
}
