/*
 * Tests the battle scene's debug tools. Ctrl+Shift+F1 shows and hides a debug canvas, the build
 * flags decide whether the keys work, and the joystick toggle panel switches input mode. Chord
 * presses and releases the key combination across frames. EnterBattleWithDebug adds the debug
 * handler, the hidden canvas with its five panels and a listener that relays OnToggleDebug to the
 * canvas. Each test enters the battle through it, presses the chord and checks the canvas or the
 * panel's effect.
 */
using Astrea.Tests.Battle;
using GalreNia.Events;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Astrea.Tests.Shell
{
    public class ShellBattleDebugTests : ShellTest
    {
        /// <summary>
        /// The three keys are held for two frames and then released for two, so the next chord
        /// starts with all keys up.
        /// </summary>
        static void Chord(KeyCode key)
        {
            foreach (KeyCode held in new[] { KeyCode.LeftControl, KeyCode.LeftShift, key }) Input.SetKey(held, true);
            EngineLoop.Run(2);
            foreach (KeyCode held in new[] { KeyCode.LeftControl, KeyCode.LeftShift, key }) Input.SetKey(held, false);
            EngineLoop.Run(2);
        }

        /// <summary>
        /// The battle scene's debug tools: the handler on its own object (removed on demos) and the debug canvas, saved
        /// closed, that a listener of OnToggleDebug shows and hides; it holds the battle debug panels. The dice picker has
        /// no confirm canvas and no skip button.
        /// </summary>
        static GameObject EnterBattleWithDebug()
        {
            GameObject canvas = null;
            ShellPauseTests.EnterBattleScene(scene =>
            {
                DebugHandler debug = scene.Add<DebugHandler>();
                // The handler's object to destroy on demos is its own object.
                debug.Set("gameObjectToDestroyOnDemo", debug.gameObject);
                Canvas panels = scene.AddChild<Canvas>(scene.Add<RectTransform>("Debug"), "DebugCanvas");
                canvas = panels.gameObject;
                // The canvas starts inactive, so a shown canvas proves the toggle event reached
                // it.
                canvas.SetActive(false);
                foreach (System.Type panel in new[] { typeof(GainDiceDebugPanel), typeof(GainChantDebugPanel), typeof(ChangeBattleDebugPanel),
                    typeof(EventsPanelDebug), typeof(JoystickToggleDebug) })
                    scene.Track(scene.AddChild<RectTransform>(panels, panel.Name).gameObject.AddComponent(panel));
                // The listener passes OnToggleDebug's bool straight to the canvas's SetActive.
                UnityBoolEvent response = new UnityBoolEvent();
                response.AddListener(canvas.SetActive);
                scene.Add<BoolListener>("OnToggleDebugListener").Set("_GameEvent", SceneContent.Asset<BoolEvent>("OnToggleDebug")).Set("_UnityEventResponse", response);
            });
            // Passing true lets GetComponentInChildren find the panel while the canvas is still
            // inactive.
            GainDiceDebugPanel dice = canvas.GetComponentInChildren<GainDiceDebugPanel>(true);
            Object.DestroyImmediate(dice.SkipRewardButton.gameObject);
            dice.Set("confirmCanvasPrefab", null);
            return canvas;
        }

        [Fact]
        public void Ctrl_shift_f1_opens_the_battle_debug_panels_where_a_chosen_die_joins_the_pool()
        {
            FirstLaunchToMainMenu();
            GameObject panels = EnterBattleWithDebug();
            // The pool's size before the pick, to compare against after one die is chosen.
            int dice = BattleScene.DicePool.GetDicesAmount();

            Chord(KeyCode.F1);
            Assert.True(panels.activeSelf);
            panels.GetComponentInChildren<GainDiceDebugPanel>(true).OnDiceChosen(BattleScene.PlayerDie("DebugDie", 1, 2, 3, 4, 5, 6));
            // Choosing a die adds exactly one to the pool, and a second chord hides the canvas
            // again.
            Assert.Equal(dice + 1, BattleScene.DicePool.GetDicesAmount());
            Chord(KeyCode.F1);
            Assert.False(panels.activeSelf);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Theory]
        [InlineData(false, false, false, false, true)]
        [InlineData(true, false, false, false, false)]
        [InlineData(true, true, false, false, false)]
        [InlineData(true, true, true, false, true)]
        [InlineData(true, false, false, true, true)]
        public void Battle_debug_keys_answer_in_debug_builds_event_demos_with_debug_and_release_builds_with_debug_only(
            bool demo, bool eventDemo, bool eventDemoWithDebug, bool releaseWithDebug, bool answers)
        {
            FirstLaunchToMainMenu();
            // The flags are set before the battle is entered, so the debug handler starts under
            // them.
            SceneContent.Asset<GameController>("gameController").Set("isDemo", demo).Set("isEventDemo", eventDemo)
                .Set("isEventDemoWithDebug", eventDemoWithDebug).Set("isReleaseBuildWithDebug", releaseWithDebug);
            GameObject panels = EnterBattleWithDebug();

            Chord(KeyCode.F1);

            Assert.Equal(answers, panels.activeSelf);
        }

        [Fact]
        public void The_joystick_toggle_switches_the_input_mode_saves_the_character_and_reloads_the_scene_only_on_a_change()
        {
            FirstLaunchToMainMenu();
            Character moonie = SceneContent.Asset<Character>("Moonie"), cellarius = SceneContent.Asset<Character>("Cellarius");
            // Two characters are listed, and Moonie is the current character when the run is
            // saved.
            SceneContent.Asset<CharactersList>("charactersList").charactersList = new[] { cellarius, moonie };
            BattleScene.RunData.SetCurrentCharacter(moonie);
            // A run's seven rune slots, empty.
            SceneContent.Asset<Astrea.BattleActions.PlayerCurrentRunes>("playerCurrentRunes")
                .SetRunes(System.Array.ConvertAll(new int[7], i => new Astrea.BattleActions.Rune("", 0, null, i)));
            BattleScene.Save.SaveRunData();
            BattleScene.Save.SaveMapPlayerTrackerRepeatedEvents();
            // The character changed since the run was saved.
            BattleScene.RunData.SetCurrentCharacter(cellarius);
            GameObject panels = EnterBattleWithDebug();
            Chord(KeyCode.F1);
            JoystickToggleDebug toggle = panels.GetComponentInChildren<JoystickToggleDebug>();
            // The counter is subscribed only after the battle is entered, so it counts just the
            // loads that the toggle causes.
            int loads = 0;
            SceneManager.sceneLoaded += (scene, mode) => loads++;

            bool pad = ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed;
            // The panel's toggle starts out showing the input manager's current mode.
            Assert.Equal(pad, Field<UnityEngine.UI.Toggle>(toggle, "toggle").isOn);

            // Setting the mode it already has causes no reload.
            toggle.ToggleIsJoystickBeingUsedBoolReference(pad);
            EngineLoop.Run(5);
            Assert.Equal(0, loads);

            // Flipping the mode reloads the battle scene once, and the character is still
            // Cellarius, not the Moonie from the saved run.
            toggle.ToggleIsJoystickBeingUsedBoolReference(!pad);
            EngineLoop.Run(5);
            Assert.Equal(!pad, ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed);
            Assert.Equal(1, loads);
            Assert.True(GameScenesUtils.IsBattleScene());
            Assert.Same(cellarius, BattleScene.RunData.CurrentCharacter);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
