/*
 * Checks that the control scheme and screen mode applied in the settings return on the next
 * launch. A click first puts the game in mouse mode, and that mode must survive one restart. Then
 * the dropdown choices are applied and the program restarts again.
 */
using TMPro;
using UnityEngine;
using Xunit;

namespace Astrea.Tests.Shell
{
    public class ShellSettingsTests : ShellTest
    {
        [Fact]
        public void The_pad_scheme_and_windowed_mode_picked_in_the_settings_come_back_applied_after_a_restart()
        {
            FirstLaunchToMainMenu();
            ShellInputTests.Click();
            Restart();
            Launch(GameScenesUtils.IsMainMenu);
            EngineLoop.Run(5);
            Assert.False(ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed);

            SettingsPanel panel = Object.FindObjectOfType<SettingsPanel>();
            // Scheme 1 brings pad mode back after the restart, and screen option 2 gives windowed
            // mode.
            Field<TMP_Dropdown>(Field<CanvasControls>(panel, "canvasControls"), "dropDownLocalizer").value = 1;
            Field<TMP_Dropdown>(Field<GraphicsSettings>(panel, "graphicsSettings"), "screenDropdown").value = 2;
            panel.ApplyButtonPressed();
            EngineLoop.Run(60);

            Restart();
            // A new process starts in the player's default mode until the game applies its own.
            Screen.fullScreenMode = FullScreenMode.FullScreenWindow;
            Launch(GameScenesUtils.IsMainMenu);
            EngineLoop.Run(5);

            Assert.True(ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed);
            Assert.Equal(FullScreenMode.Windowed, Screen.fullScreenMode);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
