/*
 * Checks how the map tracker and the tutorial flag steer a new run. ToBattle saves the tutorial
 * flag, starts a new game and waits for the battle scene. SavedTracker reads the tracker back from
 * the save file through ES3, as JSON. The tests press nodes and compare the live and saved
 * tracker, and they follow the tutorial's end into a fresh run.
 */
using Astrea;
using UnityEngine;
using Xunit;
using static Astrea.Tests.Run.RunWorld;

namespace Astrea.Tests.Run
{
    public class MapTutorialTests : EngineTest
    {
        static void ToBattle(bool tutorialPlayed)
        {
            MainMenu();
            // The flag is saved before NewGame, which reads it to choose between the tutorial and
            // a normal run.
            Save.SavePlayedTutorial(tutorialPlayed);
            Controller.NewGame();
            Assert.True(EngineLoop.RunUntil(GameScenesUtils.IsBattleScene, 600));
            EngineLoop.Run(5);
        }

        static (int, int) SavedTracker()
        {
            // The tracker is stored as a JSON string under its key and deserialized with
            // JsonUtility.
            MapPlayerTracker saved = JsonUtility.FromJson<MapPlayerTracker>(ES3.Load<string>("MapPlayerTrackerSave", new ES3Settings(ES3.Location.File) { path = Save.SaveFileName }));
            return (saved.CurrentAreaLevelIndex, saved.CurrentNodeIndex);
        }

        [Fact]
        public void Pressing_a_node_of_the_next_level_moves_on_picks_its_scene_setup_and_saves_the_tracker_and_the_battle()
        {
            ToBattle(true);

            // Pressing (1, 0) ends up saved as level 0, node 1.
            Maps.NodePressed(1, 0);
            EngineLoop.Run(10);

            Assert.True(Maps.IsBattleSetup);
            Assert.True(Save.IsOnBattle());
            Assert.Equal((0, 1), SavedTracker());
        }

        [Fact]
        public void Another_node_on_the_same_level_changes_the_node_but_saves_no_tracker()
        {
            ToBattle(true);
            Maps.NodePressed(0, 0);
            EngineLoop.Run(10);

            // A second press on the same level, with no frames run, changes only the live node.
            Maps.NodePressed(1, 0);

            Assert.Equal(1, Maps.CurrentNodeIndex);
            // The saved tracker still holds the first press's (0, 0).
            Assert.Equal((0, 0), SavedTracker());
        }

        [Fact]
        public void A_new_game_before_the_tutorial_was_played_starts_the_tutorial_battle_at_the_first_node()
        {
            ToBattle(false);

            Assert.True(Maps.IsTutorialSetup);
            Assert.Equal((0, 0), (Maps.CurrentAreaLevelIndex, Maps.CurrentNodeIndex));
            Assert.True(Save.IsOnBattle());
        }

        [Fact]
        public void The_tutorials_last_dialogue_saves_it_as_played_and_starts_a_new_run_out_of_the_tutorial()
        {
            ToBattle(false);
            SceneContent scene = new SceneContent();
            TutorialHandler handler = scene.Add<TutorialHandler>();
            scene.Load();
            // Its Start finds the battle HUD by hierarchy, which this scene doesn't build: it stays off, its timers run.
            handler.enabled = false;

            handler.NineteenthDialogueSequenceEnded();
            // Unity's null check on a destroyed object makes !handler true once the tutorial
            // handler is gone.
            Assert.True(EngineLoop.RunUntil(() => !handler, 600));
            Assert.True(EngineLoop.RunUntil(GameScenesUtils.IsBattleScene, 600));
            EngineLoop.Run(5);

            Assert.True(Save.PlayerAlreadyPlayedTutorial());
            // A level index of -1 means the new run has not entered a level yet.
            Assert.Equal(-1, Maps.CurrentAreaLevelIndex);
            // Out of the tutorial, the run is not saved as being in a battle.
            Assert.False(Save.IsOnBattle());
        }
    }
}
