/*
 * Drives a battle's pause menu with a pad. EnterBattleWithPauseMenu builds the menu with one click
 * counter per option. Pad taps on the shared Pad open, confirm, cancel and resume. Keyboard W and
 * S presses move the cursor. Each test compares the click counts against the expected option after
 * a sequence of presses.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Astrea.Tests.Shell
{
    public class ShellPauseMenuPadTests : ShellTest
    {
        static InputManager Input => ReferenceSingleton<InputManager>.Instance;

        /// <summary>
        /// The pause menu as the battle scene wires it: the HUD's settings button opens it; its options (resume, then two
        /// more) are buttons that count their clicks, resume also resuming the game. The battle's state manager and main
        /// camera are there.
        /// </summary>
        static PauseMenuPlatformSpecific EnterBattleWithPauseMenu(int[] clicks)
        {
            PauseMenuPlatformSpecific menu = null;
            ShellPauseTests.EnterBattleScene(scene =>
            {
                scene.Add<GameStateManager>().Set("alwaysActiveActions", new Astrea.GameStates.Action[0])
                    .Set("alwaysActiveDuringBattleSceneButOnPauseMenuActions", new Astrea.GameStates.Action[0]);
                SceneContent.Asset<GalreNia.Variables.CameraReference>("mainCameraReference").value = scene.Add<Camera>("Main Camera");
                MouseOverButtons settings = scene.Add<MouseOverButtons>("SettingsButton").Set("disableButtonDescriptionData", true);
                scene.Track(settings.gameObject.AddComponent<Button>()).onClick.AddListener(() => Input.OptionsButtonPressed());
                GalreNia.Variables.ZoomableInstanceReference reference = SceneContent.Asset<GalreNia.Variables.ZoomableInstanceReference>("SettingsButtonZoomableInstanceReference").Set("value", settings);
                menu = scene.Add<PauseMenuPlatformSpecific>();
                List<ZoomableInstance> options = new List<ZoomableInstance>();
                for (int i = 0; i < clicks.Length; i++)
                {
                    // The index is copied so each listener counts its own option. If the listeners
                    // captured i, they would all read clicks.Length, which is past the end of the
                    // array.
                    int option = i;
                    ZoomableInstance zoomable = scene.AddChild<ZoomableInstance>(menu, "Option" + i);
                    Button button = scene.Track(zoomable.gameObject.AddComponent<Button>());
                    button.onClick.AddListener(() => clicks[option]++);
                    // Only the first option also resumes the game.
                    if (i == 0) button.onClick.AddListener(() => Input.OnResumeButtonPressed());
                    scene.Track(zoomable.gameObject.AddComponent<PauseMenuButton>());
                    options.Add(zoomable);
                }
                // The tests' W and S presses step through the options in this list's order.
                menu.Set("options", options).Set("SettingsButtonZoomableInstanceReference", reference);
            });
            return menu;
        }

        static void Press(KeyCode key)
        {
            // Holds the key through Unity's Input for one frame, then releases it and runs three
            // frames.
            UnityEngine.Input.SetKey(key, true);
            EngineLoop.Frame();
            UnityEngine.Input.SetKey(key, false);
            EngineLoop.Run(3);
        }

        [Fact]
        public void With_a_pad_start_opens_the_pause_menu_the_cursor_picks_an_option_and_start_resumes()
        {
            FirstLaunchToMainMenu();
            int[] clicks = new int[3];
            PauseMenuPlatformSpecific menu = EnterBattleWithPauseMenu(clicks);
            Input.SetIsJoysickBeingUsed(true);

            // Start pauses the game. The cursor starts on resume, S moves it to the second option,
            // and Select clicks only that one.
            Tap(RewiredConsts.Action.Start);
            Assert.True(Input.IsPaused);
            menu.OnOptionsButtonPressed();
            EngineLoop.Run(2);
            Press(KeyCode.S);
            Tap(RewiredConsts.Action.Select);
            Assert.Equal(new[] { 0, 1, 0 }, clicks);

            // Start while paused clicks the resume option, which counts it and unpauses the game.
            Tap(RewiredConsts.Action.Start);
            Assert.Equal(new[] { 1, 1, 0 }, clicks);
            Assert.False(Input.IsPaused);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void The_cursor_stops_at_the_ends_cancel_returns_it_to_resume_and_an_open_sub_panel_holds_it()
        {
            FirstLaunchToMainMenu();
            int[] clicks = new int[3];
            PauseMenuPlatformSpecific menu = EnterBattleWithPauseMenu(clicks);
            Input.SetIsJoysickBeingUsed(true);
            Input.OptionsButtonPressed();
            menu.OnOptionsButtonPressed();
            EngineLoop.Run(2);

            // W at the top stays on option 0. The S presses move to 1, then 2, and the last one
            // stays at 2.
            foreach (KeyCode key in new[] { KeyCode.W, KeyCode.S, KeyCode.S, KeyCode.S }) Press(key);
            menu.OnEnterSettingsButtonPressed();
            // While the settings sub-panel is open, W and Select click nothing. After it closes,
            // Select still clicks option 2, so the cursor did not move.
            Press(KeyCode.W);
            Tap(RewiredConsts.Action.Select);
            Assert.Equal(new[] { 0, 0, 0 }, clicks);
            menu.OnExitSettingsButtonPressed();
            EngineLoop.Run(30);
            Tap(RewiredConsts.Action.Select);
            Assert.Equal(new[] { 0, 0, 1 }, clicks);

            // Cancel sends the cursor back to resume, so the next Select clicks option 0.
            Tap(RewiredConsts.Action.Cancel);
            Tap(RewiredConsts.Action.Select);
            Assert.Equal(new[] { 1, 0, 1 }, clicks);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
