/*
 * Tests the main menu's new-game confirmation when a run is already saved. Panel builds the
 * confirmation panel in a scene of its own. SavedRun plays into a battle as Moonie, restarts and
 * then picks Sothis. The tests call the panel's enter and yes handlers and run the engine loop
 * until the battle scene loads. They check the abandoned run counted as Moonie's death, the chosen
 * character, the daily-run flag cleared and the map back at its first area, and the cases where
 * the panel starts a game without asking.
 */
using Astrea;
using GalreNia;
using UnityEngine;
using Xunit;
using static Astrea.Tests.Run.RunWorld;

namespace Astrea.Tests.Run
{
    public class MenuNewGameTests : EngineTest
    {
        /// <summary>The main menu's new-game confirmation: the panel, its fader, the end-of-run recorder and score panel.</summary>
        static NewGamePanel Panel()
        {
            SceneContent scene = new SceneContent();
            // The panel gets an empty zoomable array, and its fader sits on a child object named
            // Fade whose CanvasGroup the scene also tracks.
            NewGamePanel panel = scene.Add<NewGamePanel>().Set("zoomableInstances", new ZoomableInstance[0]);
            FadeCanvasGroup fade = scene.AddChild<FadeCanvasGroup>(panel, "Fade");
            scene.Track(fade.gameObject.GetComponent<CanvasGroup>());
            panel.Set("fadeCanvasGroup", fade);
            // The end-of-run score panel the menu holds hidden: the confirmation only sends its analytics.
            scene.AddChild<VictoryDefeatScorePanel>(panel, "ScorePanel").gameObject.SetActive(false);
            scene.Load();
            // After loading, each non-public instance field of the scene's SaveRunStatsComponent
            // that holds StatisticsData with no ID takes its field name as its ID; for example, a
            // field named totalDeaths with an empty ID gets the ID "totalDeaths".
            foreach (System.Reflection.FieldInfo f in typeof(SaveRunStatsComponent).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic))
                if (f.GetValue(Object.FindObjectOfType<SaveRunStatsComponent>()) is StatisticsData data && string.IsNullOrEmpty(data.GetID())) data.Set("ID", f.Name);
            return panel;
        }

        /// <summary>A run of Moonie played before a restart; back in the main menu the player has picked Sothis.</summary>
        static void SavedRun()
        {
            MainMenu();
            Save.SavePlayedTutorial(true);
            // Reaching the battle scene as Moonie leaves a saved run behind, which Restart and
            // MainMenu carry back to the menu.
            Controller.NewGame();
            Assert.True(EngineLoop.RunUntil(GameScenesUtils.IsBattleScene, 600));
            EngineLoop.Run(5);
            Restart();
            MainMenu();
            // The character is picked after the return to the menu, so the new run must follow the
            // menu's choice rather than the saved run's character.
            RunData.SetCurrentCharacter(A<Character>("Sothis"));
        }

        [Fact]
        public void Confirming_a_new_game_over_a_saved_run_records_it_as_lost_and_starts_a_run_of_the_chosen_character()
        {
            SavedRun();
            NewGamePanel panel = Panel();
            // The flag is raised before confirming so the test can show that a confirmed new game
            // clears it.
            Controller.SetIsDailyRun(true);

            // With a saved run and the tutorial played, entering the panel must wait for the
            // player, so three frames later no battle has loaded.
            panel.OnEnterNewGamePanel();
            EngineLoop.Run(3);
            Assert.False(GameScenesUtils.IsBattleScene());
            panel.OnNewGameButtonYes();
            Assert.True(EngineLoop.RunUntil(GameScenesUtils.IsBattleScene, 600));
            EngineLoop.Run(5);

            Assert.Empty(EngineLoop.Exceptions);
            Assert.Equal("Sothis", RunData.CurrentCharacter.name);
            Assert.False(Controller.IsDailyRun);
            // The abandoned run counts as one death for Moonie, its character, and none for
            // Sothis, whose run has just begun.
            Assert.Equal(1, A<CountStatistics>("totalDeaths").GetCurrentValue("Moonie"));
            Assert.Equal(0, A<CountStatistics>("totalDeaths").GetCurrentValue("Sothis"));
            Assert.Equal(0, Maps.CurrentAreaIndex);
        }

        /// <summary>
        /// Each row lacks one condition, first the saved run and then the played tutorial; either
        /// gap makes entering the panel start the game with no confirmation.
        /// </summary>
        [Theory]
        [InlineData(false, true)]
        [InlineData(true, false)]
        public void Without_a_saved_run_or_the_tutorial_played_new_game_starts_at_once(bool savedRun, bool tutorialPlayed)
        {
            MainMenu();
            if (savedRun) Save.SaveRunData();
            Save.SavePlayedTutorial(tutorialPlayed);

            Panel().OnEnterNewGamePanel();

            Assert.True(EngineLoop.RunUntil(GameScenesUtils.IsBattleScene, 600));
        }
    }
}
