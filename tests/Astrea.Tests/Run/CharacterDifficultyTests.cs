/*
 * Checks the character selection panel's anomaly level: stepping it within the unlocked range, the
 * buttons and text shown, and saving the choice. It also checks how DifficultyLevels sums tiers
 * into a corruption increase in the menu, in battle and at Astrea's heart, and which level a new
 * run starts at. Helpers from the statically imported RunWorld bring up the menu and the selection
 * screen.
 */
using Astrea;
using GalreNia;
using UnityEngine;
using Xunit;
using static Astrea.Tests.Run.RunWorld;

namespace Astrea.Tests.Run
{
    public class CharacterDifficultyTests : EngineTest
    {
        /// <summary>
        /// An expression-bodied property, so the progression is read anew after a Restart.
        /// </summary>
        static CharacterProgression Sothis => A<Character>("Sothis").CharacterProgression;

        [Fact]
        public void Choosing_a_character_and_stepping_its_anomaly_level_saves_the_choice_for_the_next_start()
        {
            MainMenu();
            var (screen, panel) = CharacterSelection();
            // Unlocked up to 2 and starting at 0, so the two next presses below reach 2.
            Sothis.UnlockedAnomalyLevel = 2;
            Sothis.CurrentAnomalyLevel = 0;

            screen.ChooseCharacterButtonPressed(A<Character>("Sothis"));
            panel.Initialize();
            panel.NextDifficultyLevelButtonPressed();
            panel.NextDifficultyLevelButtonPressed();
            EngineLoop.Run(3);

            Assert.Empty(EngineLoop.Exceptions);
            Assert.Same(A<Character>("Sothis"), RunData.CurrentCharacter);
            // With Sothis at level 2, the menu query must give 0.10, checked to three decimals.
            Assert.Equal(0.10f, A<DifficultyLevels>("difficultyLevels").GetCurrentDifficultyLevelIncreaseMaxCorruptionPercentage(), 3);
            Restart();
            MainMenu();
            // The progression is loaded explicitly after the restart to read back the saved level.
            Save.LoadPlayerProgression();
            Assert.Equal(2, Sothis.CurrentAnomalyLevel);
        }

        [Fact]
        public void The_panel_walks_only_between_zero_and_the_unlocked_level_showing_the_last_hidden_one_as_a_question_mark()
        {
            MainMenu();
            var (_, panel) = CharacterSelection();
            // From 3 with 4 unlocked, one next press reaches 4. That hides the next button and
            // shows "?". Four previous presses then walk 4 down to 0 and hide the previous button.
            Sothis.UnlockedAnomalyLevel = 4;
            Sothis.CurrentAnomalyLevel = 3;
            RunData.SetCurrentCharacter(A<Character>("Sothis"));
            GameObject previous = (GameObject)panel.Get("previousDifficultyLevelButton"), next = (GameObject)panel.Get("nextDifficultyLevelButton");

            panel.Initialize();
            Assert.True(previous.activeSelf && next.activeSelf);
            panel.NextDifficultyLevelButtonPressed();
            Assert.False(next.activeSelf);
            Assert.Equal("?", ((TMPro.TextMeshProUGUI)panel.Get("difficultyLevelLevelText")).text);
            for (int i = 0; i < 4; i++) panel.PreviousDifficultyLevelButtonPressed();

            Assert.Equal(0, Sothis.CurrentAnomalyLevel);
            Assert.False(previous.activeSelf);
            Assert.True(next.activeSelf);
            Assert.Equal("0", ((TMPro.TextMeshProUGUI)panel.Get("difficultyLevelLevelText")).text);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void A_locked_track_shows_only_the_lock()
        {
            MainMenu();
            var (_, panel) = CharacterSelection();
            // An unlocked level of -1 means no level is open. The lock image must show and the
            // level text must be empty, with null counted as empty.
            RunData.CurrentCharacter.CharacterProgression.UnlockedAnomalyLevel = -1;

            panel.Initialize();

            Assert.True(((GameObject)panel.Get("lockedImage")).activeSelf);
            Assert.Equal("", ((TMPro.TextMeshProUGUI)panel.Get("difficultyLevelLevelText")).text ?? "");
        }

        [Fact]
        public void Queries_add_up_the_tiers_to_the_menus_choice_or_in_battle_the_runs_level_and_astreas_heart_reads_its_own_track()
        {
            MainMenu();
            CharacterSelection();
            DifficultyLevels levels = A<DifficultyLevels>("difficultyLevels");
            // The character's chosen level is 3 and both run levels are 1. In the menu the query
            // reads the character's level and gives 0.25, and in battle it reads the run's level
            // and gives 0.10.
            RunData.CurrentCharacter.CharacterProgression.CurrentAnomalyLevel = 3;
            RunData.CurrentRunAnomalyLevel = 1;
            RunData.CurrentRunAstreaLevel = 1;

            float menu = levels.GetCurrentDifficultyLevelIncreaseMaxCorruptionPercentage();
            // An empty battle scene is registered and loaded so the query sees the battle scene
            // without a real battle being built.
            UnityEngine.SceneManagement.SceneManager.SetSceneContent(GameScenesUtils.BATTLE_SCENE_NAME, () => { });
            UnityEngine.SceneManagement.SceneManager.LoadScene(GameScenesUtils.BATTLE_SCENE_NAME);
            float battle = levels.GetCurrentDifficultyLevelIncreaseMaxCorruptionPercentage();
            // Area index 3 makes the query read the Astrea track, which is expected to give 0.50.
            Maps.MapPlayerTracker.CurrentAreaIndex = 3;
            float heart = levels.GetCurrentDifficultyLevelIncreaseMaxCorruptionPercentage();

            Assert.Equal((0.25f, 0.10f, 0.50f), (menu, battle, heart));
        }

        /// <summary>
        /// A normal run takes the chosen level 2, and a daily run starts at 0.
        /// </summary>
        [Theory]
        [InlineData(false, 2)]
        [InlineData(true, 0)]
        public void A_new_run_takes_the_characters_chosen_level_but_a_daily_run_starts_at_zero(bool daily, int runLevel)
        {
            MainMenu();
            CharacterSelection();
            Save.SavePlayedTutorial(true);
            RunData.CurrentCharacter.CharacterProgression.CurrentAnomalyLevel = 2;
            Controller.SetIsDailyRun(daily);

            Controller.NewGame();
            // Up to 600 frames are allowed to reach the battle scene, then five more before the
            // run's level is read.
            Assert.True(EngineLoop.RunUntil(GameScenesUtils.IsBattleScene, 600));
            EngineLoop.Run(5);

            Assert.Equal(runLevel, RunData.CurrentRunAnomalyLevel);
        }
    }
}
