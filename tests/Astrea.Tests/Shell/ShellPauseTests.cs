/*
 * Checks pausing and resuming in a battle: the time scale, the pause music snapshot, and leaving
 * for the main menu. EnterBattleScene is the shared way into a battle for the shell tests. It
 * registers how the battle scene is built, then drives the real fade transition to it.
 * PauseSnapshot reads whether the pause snapshot is playing.
 */
using System;
using System.IO;
using Astrea.Tests.Battle;
using FMOD.Studio;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Astrea.Tests.Shell
{
    public class ShellPauseTests : ShellTest
    {
        /// <summary>Loads the battle scene, holding its input manager, its SFX handler and what fill adds, as the transition to it does.</summary>
        public static void EnterBattleScene(Action<SceneContent> fill)
        {
            // The builder runs when the battle scene's name is loaded, so fill adds its objects
            // before that scene loads.
            SceneManager.SetSceneContent(GameScenesUtils.BATTLE_SCENE_NAME, () =>
            {
                SceneContent scene = new SceneContent();
                scene.Add<GalreNia.CoroutineHandler>();
                BootstrapScene.AddInput(scene);
                scene.Add<SFXHandler>();
                SceneContent.Asset<GalreNia.Variables.GameObjectReference>("runesPanelReference").Set(scene.Add<Astrea.BattleActions.RunesPanelInitializer>().gameObject);
                fill(scene);
                scene.Load();
            });
            // The fade transition loads the scene. Once the battle scene is reached, 60 more
            // frames run.
            TransitionCanvas.Instance.FadeTransitionLoadSceneAsync(GameScenesUtils.BATTLE_SCENE);
            Assert.True(EngineLoop.RunUntil(GameScenesUtils.IsBattleScene, 600));
            EngineLoop.Run(60);
        }

        static InputManager Input => ReferenceSingleton<InputManager>.Instance;

        /// <summary>
        /// Reads the music's private snapshot event instance and asks FMOD for its playback state.
        /// </summary>
        static PLAYBACK_STATE PauseSnapshot()
        {
            ((EventInstance)BackgroundMusic.instance.Get("snapshotMenuPauseEventInstance")).getPlaybackState(out PLAYBACK_STATE state);
            return state;
        }

        [Theory]
        [InlineData(nameof(GameStateManager.MapState), 0.5f)]
        [InlineData(nameof(GameStateManager.ChooseActionState), 1f)]
        [InlineData(nameof(GameStateManager.ActionsQueueState), 2f)]
        public void Pausing_stops_time_and_music_and_resuming_sets_the_time_scale_the_battle_state_calls_for(string state, float resumedTimeScale)
        {
            SceneContent.Asset<GalreNia.Variables.BoolReference>("isPaused").Set("externalSet", true);
            BattleScene battle = new BattleScene();
            battle.Scene.Add<BackgroundMusic>();
            battle.Load();
            // Forces the state manager's current state to the property named by the test case.
            battle.States.Set("currentState", typeof(GameStateManager).GetProperty(state).GetValue(battle.States));
            EngineLoop.Run(2);
            ReferenceSingleton<GameplayHandler>.Instance.OnBattleSpeedChanged(1);
            // The time scale is set to 0.5 before pausing. On resume it becomes 0.5 in the map
            // state, 1 while an action is chosen, and 2 while the action queue runs.
            Time.timeScale = 0.5f;

            Input.OptionsButtonPressed();
            EngineLoop.Run(2);
            Assert.True(Input.IsPaused);
            Assert.Equal(0f, Time.timeScale);
            // Pausing sets the time scale to 0 and plays the pause snapshot.
            Assert.Equal(PLAYBACK_STATE.PLAYING, PauseSnapshot());

            Input.OnResumeButtonPressed();
            EngineLoop.Run(2);
            Assert.False(Input.IsPaused);
            Assert.Equal(resumedTimeScale, Time.timeScale);
            Assert.Equal(PLAYBACK_STATE.STOPPED, PauseSnapshot());
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void Leaving_a_battle_for_the_main_menu_backs_the_save_up_unpaused_with_the_music_on()
        {
            FirstLaunchToMainMenu();
            MainMenuPanel panel = null;
            EnterBattleScene(scene => panel = scene.Add<MainMenuPanel>().Set("zoomableInstances", new ZoomableInstance[0]));
            Input.OptionsButtonPressed();
            EngineLoop.Run(2);

            panel.OnMainMenuButtonYes();

            Assert.True(EngineLoop.RunUntil(GameScenesUtils.IsMainMenu, 600));
            // Leaving writes at least one .bac file somewhere under the data folder.
            Assert.NotEmpty(Directory.GetFiles(DataFolder, "*.bac", SearchOption.AllDirectories));
            Assert.False(Input.IsPaused);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(PLAYBACK_STATE.STOPPED, PauseSnapshot());
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
