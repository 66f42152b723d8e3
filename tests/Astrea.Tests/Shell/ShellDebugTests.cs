/*
 * Tests the main menu's debug keys and tools. Ctrl+Shift+F4 and F3 set and clear the
 * tutorial-played flag, and F6 opens the SFX mixing panel, whose buttons each play one event of a
 * bank. Another test checks that the run modifiers debug canvas can randomize the daily run. The
 * last test checks which build flags let the keys work. Chord presses each combination across
 * frames, and every test starts from the main menu.
 */
using System.Collections.Generic;
using Astrea.BattleActions;
using FMOD.Studio;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Astrea.Tests.Shell
{
    public class ShellDebugTests : ShellTest
    {
        /// <summary>
        /// The save system asset, read to check the tutorial-played flag.
        /// </summary>
        static SaveSystem Save => SceneContent.Asset<SaveSystem>("saveSystem");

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

        [Fact]
        public void In_a_debug_build_ctrl_shift_keys_set_and_clear_the_tutorial_and_open_the_sfx_mixing_panel()
        {
            FirstLaunchToMainMenu();
            // The mixing panel's object is read before any key is pressed.
            GameObject mixing = Field<GameObject>(Object.FindObjectOfType<MainMenuDebugHandler>(), "sfxMixingDebugGameObject");

            Chord(KeyCode.F4);
            Assert.True(Save.PlayerAlreadyPlayedTutorial());
            Chord(KeyCode.F3);
            Assert.False(Save.PlayerAlreadyPlayedTutorial());
            Chord(KeyCode.F6);
            Assert.True(mixing.activeSelf);
            // Stopping all SFX from the open panel must raise no exception.
            mixing.GetComponent<SFXMixingDebug>().StopAllSFXButtonPressed();
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void The_run_modifiers_debug_randomize_shows_the_daily_run_of_a_new_seed()
        {
            Run.RunWorld.MainMenu();
            DailyRunCanvas screen = Run.DailyRunMenuTests.Screen();
            SceneContent debug = new SceneContent();
            RunModifiers.RunModifiersDebugCanvas canvas = debug.Add<RunModifiers.RunModifiersDebugCanvas>();
            // The debug canvas's populate event is routed to the daily run screen, so the
            // randomize button reaches it.
            BootstrapScene.Listen(debug, "OnPopulateDailyRunDebug", screen.OnPopulateDailyRunDebug);
            debug.Load();
            screen.OnShowDailyRunCanvas();
            EngineLoop.Run(3);
            // The seed and rune count are recorded after the screen is shown and before the
            // randomize.
            int seed = Run.RunWorld.RunStats.GetSeed();
            List<RuneInstance> runes = ((RunesPanel)screen.Get("runesPanel")).runeInstances;
            int slots = runes.Count;

            canvas.RandomizeDailyRunButtonPressed();
            EngineLoop.Run(3);

            // The randomize must change the seed, keep the same number of rune slots and show one
            // grid child for each daily run modifier.
            Assert.NotEqual(seed, Run.RunWorld.RunStats.GetSeed());
            Assert.Equal(slots, runes.Count);
            Assert.Equal(ReferenceSingleton<AssetsReference>.Instance.DailyRunHandler.DailyRunRunModifiers.Count, ((UnityEngine.UI.GridLayoutGroup)screen.Get("modifiersGridLayoutGroup")).transform.childCount);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void The_sfx_mixing_panel_has_a_button_per_event_of_a_bank_and_a_button_plays_its_event()
        {
            // The bank is registered before launch, so the panel finds its two events when it
            // builds its buttons.
            Bank.Register("bank:/SFX", "event:/SFX/Hit", "event:/SFX/Heal");
            FirstLaunchToMainMenu();
            Chord(KeyCode.F6);
            Transform holder = Field<Transform>(Object.FindObjectOfType<SFXMixingDebug>(), "buttonsHolder");
            Button[] buttons = holder.GetComponentsInChildren<Button>();
            // The buttons come out as Heal then Hit, the reverse of the order in which the events
            // were registered.
            Assert.Equal(new[] { "event:/SFX/Heal", "event:/SFX/Hit" }, System.Array.ConvertAll(buttons, b => b.GetComponentInChildren<TextMeshProUGUI>().text));

            // Button 1 is Hit.
            buttons[1].onClick.Invoke();

            FMODUnity.RuntimeManager.StudioSystem.getBank("bank:/SFX", out Bank bank);
            bank.getEventList(out EventDescription[] events);
            // Event 0 of the bank is Hit, so after the click it has one playing instance and Heal
            // has none.
            Assert.Single(Instances(events[0])).getPlaybackState(out PLAYBACK_STATE state);
            Assert.Equal(PLAYBACK_STATE.PLAYING, state);
            Assert.Empty(Instances(events[1]));
            Assert.Empty(EngineLoop.Exceptions);
        }

        /// <summary>
        /// Reads the event's internal list of instances through its state object.
        /// </summary>
        static List<EventInstance> Instances(EventDescription description) => Field<List<EventInstance>>(description.Get("state"), "instances");

        [Theory]
        [InlineData(true, false, false, false, false)]
        [InlineData(true, true, false, false, false)]
        [InlineData(true, true, true, false, true)]
        [InlineData(true, false, false, true, true)]
        public void Demo_builds_refuse_the_debug_keys_but_an_event_demo_with_debug_or_a_release_build_with_debug(
            bool demo, bool eventDemo, bool eventDemoWithDebug, bool releaseWithDebug, bool answers)
        {
            FirstLaunchToMainMenu();
            GameController game = SceneContent.Asset<GameController>("gameController");
            game.Set("isDemo", demo).Set("isEventDemo", eventDemo).Set("isEventDemoWithDebug", eventDemoWithDebug).Set("isReleaseBuildWithDebug", releaseWithDebug);
            bool reloaded = false;
            SceneManager.sceneLoaded += (scene, mode) => reloaded = true;
            // The main menu is loaded again after the flags are set. The test waits up to 600
            // frames for the load and 30 more before pressing keys.
            game.GoToMainMenu();
            Assert.True(EngineLoop.RunUntil(() => reloaded, 600));
            EngineLoop.Run(30);

            Chord(KeyCode.F4);

            // F4 marks the tutorial as played only when the debug keys answer.
            Assert.Equal(answers, Save.PlayerAlreadyPlayedTutorial());
        }
    }
}
