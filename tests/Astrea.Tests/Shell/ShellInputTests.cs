/*
 * Checks how the input manager switches between mouse mode and pad mode from the device last used.
 * It also checks what follows from a switch: the saved controls value, the pad's Start binding,
 * the glyph refresh event, the control mapper and key rebinding. Every test starts from
 * FirstLaunchToMainMenu, whose taps come from the shared Pad, so each test begins in pad mode.
 * ShellSettingsTests also uses Click to enter mouse mode.
 */
using System.Linq;
using GalreNia.Events;
using Rewired;
using UnityEngine;
using Xunit;
using Action = RewiredConsts.Action;

namespace Astrea.Tests.Shell
{
    public class ShellInputTests : ShellTest
    {
        static InputManager Input => ReferenceSingleton<InputManager>.Instance;
        /// <summary>
        /// Start's button map in the pad's joystick map for category 0, layout 0. The first test
        /// expects its enabled flag to be false in mouse mode and true in pad mode.
        /// </summary>
        static ActionElementMap PadStart => Player.controllers.maps.GetMap(ControllerType.Joystick, Pad.id, 0, 0).ButtonMaps.First(m => m.actionId == Action.Start);

        internal static void Click()
        {
            // The raw left mouse button and the Select action, given to the mouse controller, are
            // held for three frames and released for three. Code that reads either source sees a
            // whole click.
            Player.controllers.Mouse.SetButton(0, true);
            Player.SetButton(Action.Select, true, Player.controllers.Mouse);
            EngineLoop.Run(3);
            Player.controllers.Mouse.SetButton(0, false);
            Player.SetButton(Action.Select, false, Player.controllers.Mouse);
            EngineLoop.Run(3);
        }

        static void PressKey(int action)
        {
            // No controller is passed, unlike Tap, which goes through the pad. In the first test,
            // one press and release of Select this way brings back pad mode.
            Player.SetButton(action, true);
            EngineLoop.Run(2);
            Player.SetButton(action, false);
            EngineLoop.Run(3);
        }

        [Fact]
        public void The_last_device_used_sets_the_input_mode_saves_it_and_refreshes_the_glyphs()
        {
            FirstLaunchToMainMenu();
            SaveSystem save = SceneContent.Asset<SaveSystem>("saveSystem");
            int glyphRefreshes = 0;
            SceneContent.Asset<VoidEvent>("OnUpdateGlyphs").EventListeners += _ => glyphRefreshes++;
            Assert.True(Input.IsJoystickBeingUsed);

            Click();
            Assert.False(Input.IsJoystickBeingUsed);
            // LoadControls gives the saved mode: 0 after the click, 1 after the later key press.
            Assert.Equal(0, save.LoadControls());
            Assert.False(PadStart.enabled);
            // Switching to mouse mode raises no glyph refresh. Only the switch back to pad mode
            // counts one.
            Assert.Equal(0, glyphRefreshes);

            PressKey(Action.Select);
            Assert.True(Input.IsJoystickBeingUsed);
            Assert.Equal(1, save.LoadControls());
            Assert.True(PadStart.enabled);
            Assert.Equal(1, glyphRefreshes);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void Start_and_settings_back_keys_and_presses_begun_with_the_mouse_leave_mouse_mode()
        {
            FirstLaunchToMainMenu();
            Click();
            // None of these presses, including a Select that is held and not released, is expected
            // to leave mouse mode.
            foreach (int action in new[] { Action.Start, Action.SettingsBack }) PressKey(action);
            Player.SetButton(Action.Select, true);
            EngineLoop.Run(3);
            Assert.False(Input.IsJoystickBeingUsed);
        }

        [Fact]
        public void Glyphs_refresh_only_when_input_comes_from_another_kind_of_pad()
        {
            FirstLaunchToMainMenu();
            int glyphRefreshes = 0;
            SceneContent.Asset<VoidEvent>("OnUpdateGlyphs").EventListeners += _ => glyphRefreshes++;
            // samePad shares Pad's hardware type and otherPad gets a new one, so only otherPad is
            // another kind of pad.
            Joystick samePad = new Joystick(1, "Gamepad 2", Pad.hardwareTypeGuid), otherPad = new Joystick(2, "Other", System.Guid.NewGuid());
            foreach (Joystick pad in new[] { samePad, otherPad }) ReInput.ConnectJoystick(pad);

            Player.SetButton(Action.Select, true, samePad);
            EngineLoop.Run(2);
            Assert.Equal(0, glyphRefreshes);
            // A release on the other pad is enough to raise a refresh and make that pad the
            // current controller.
            Player.SetButton(Action.Select, false, otherPad);
            EngineLoop.Run(2);
            Assert.NotEqual(0, glyphRefreshes);
            Assert.Same(otherPad, Input.CurrentController);
        }

        [Fact]
        public void The_mode_holds_while_the_control_mapper_window_is_open_and_for_a_moment_after_it_closes()
        {
            FirstLaunchToMainMenu();
            Input.OnOpenWindowControlMapperManager();
            Click();
            Assert.True(Input.IsJoystickBeingUsed);

            Input.OnCloseWindowControlMapperManager();
            Click();
            Assert.True(Input.IsJoystickBeingUsed);
            // After closing, the six frames of a click still fall inside the hold. Ninety more
            // frames, 96 in all, pass its end, so the hold lasts more than 6 and at most 96
            // frames.
            EngineLoop.Run(90);
            Click();
            Assert.False(Input.IsJoystickBeingUsed);
        }

        [Fact]
        public void The_mode_never_switches_in_a_battle_scene()
        {
            FirstLaunchToMainMenu();
            ShellPauseTests.EnterBattleScene(scene => { });
            Click();
            Assert.True(Input.IsJoystickBeingUsed);
        }

        static ActionElementMap SelectKey => Player.controllers.maps.GetMap(ControllerType.Keyboard, 0, 0, 0).GetElementMaps().First(m => m.actionId == Action.Select);
        static ActionElementMap PadSelect => Player.controllers.maps.GetMap(ControllerType.Joystick, Pad.id, 0, 0).ButtonMaps.First(m => m.actionId == Action.Select);

        [Fact]
        public void A_remapped_key_is_saved_on_apply_put_back_on_revert_and_kept_with_a_remapped_pad_button_after_a_restart()
        {
            FirstLaunchToMainMenu();
            SettingsPanel panel = Object.FindObjectOfType<SettingsPanel>();
            panel.Initialize();
            CanvasControls controls = Field<CanvasControls>(panel, "canvasControls");
            controls.ControlsTabPressed();
            EngineLoop.Run(5);

            // The rebinding the control mapper makes when a field is given another key.
            SelectKey.keyboardKeyCode = KeyboardKeyCode.Return;
            PadSelect.elementIdentifierId = 2;
            // Apply saves Return for Select on the keyboard and element 2 for Select on the pad.
            panel.ApplyButtonPressed();
            SelectKey.keyboardKeyCode = KeyboardKeyCode.E;
            // Revert drops the unapplied E and puts back the applied Return.
            panel.RevertButtonPressed();
            EngineLoop.Run(5);
            Assert.Equal(KeyboardKeyCode.Return, SelectKey.keyboardKeyCode);
            Assert.True(controls.ControlMapperManager.HasAnyKeyAssignedOnSelectAction);
            Assert.Empty(EngineLoop.Exceptions);

            Restart();
            Launch(GameScenesUtils.IsMainMenu);
            Assert.Equal(KeyboardKeyCode.Return, SelectKey.keyboardKeyCode);
            // The pad's Select binding is checked once the pad is connected again after the
            // restart.
            ReInput.ConnectJoystick(Pad);
            Assert.Equal(2, PadSelect.elementIdentifierId);
        }

        [Fact]
        public void With_a_pad_the_controls_tab_is_entered_and_left_and_the_mapper_lets_the_pad_go()
        {
            FirstLaunchToMainMenu();
            SettingsPanel panel = Object.FindObjectOfType<SettingsPanel>();
            panel.Initialize();
            CanvasControls controls = Field<CanvasControls>(panel, "canvasControls");
            controls.ControlsTabPressed();
            EngineLoop.Run(5);

            controls.OtherTabPressed();
            EngineLoop.Run(5);

            Assert.True(Input.IsJoystickBeingUsed);
            // After the controls tab is left, the game stays in pad mode but the mapper takes no
            // pad input.
            Assert.False(Input.IsEnabledControlMapperManagerJoystickInput());
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Theory]
        [InlineData(0, false)]
        [InlineData(1, true)]
        public void Default_move_keys_stand_in_only_where_the_chosen_scheme_binds_none(int scheme, bool moveKeysBound)
        {
            FirstLaunchToMainMenu();
            SettingsPanel panel = Object.FindObjectOfType<SettingsPanel>();
            panel.Initialize();
            CanvasControls controls = Field<CanvasControls>(panel, "canvasControls");
            EngineLoop.Run(5);

            // With scheme 0, Up and Select end with no key after the mapper closes. With scheme 1,
            // both have one.
            controls.OnValueChanged(scheme);
            EngineLoop.Run(5);
            controls.ControlMapperManager.OnCloseWindowControlMapperManager();
            EngineLoop.Run(5);

            Assert.Equal(moveKeysBound, controls.ControlMapperManager.HasAnyKeyAssignedOnUpAction);
            Assert.Equal(moveKeysBound, controls.ControlMapperManager.HasAnyKeyAssignedOnSelectAction);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
