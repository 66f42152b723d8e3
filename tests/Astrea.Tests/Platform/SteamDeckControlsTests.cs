/*
 * Checks the settings panel's controls dropdown when the game is not on a Steam Deck. Options
 * registers each key as an English entry in the "Settings" table whose text is the key itself, so
 * the dropdown's shown texts can be compared with the keys directly.
 */
using System.Collections.Generic;
using System.Linq;
using Astrea;
using Astrea.Tests.Shell;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using Xunit;

namespace Astrea.Tests.Platform
{
    public class SteamDeckControlsTests : ShellTest
    {
        static List<LocalizedString> Options(params string[] keys)
        {
            foreach (string key in keys) LocalizationSettings.AddEntry("Settings", "en", key, key);
            return keys.Select(k => new LocalizedString("Settings", k)).ToList();
        }

        // Off a Steam Deck (here Steam is not running, so the check says no) the controls list keeps the keyboard choice.
        [Fact]
        public void Off_a_steam_deck_the_controls_dropdown_offers_the_keyboard_scheme_too()
        {
            FirstLaunchToMainMenu();
            SettingsPanel panel = Object.FindObjectOfType<SettingsPanel>();
            CanvasControls controls = Field<CanvasControls>(panel, "canvasControls");
            // Two lists are set, one with the keyboard and one without. The dropdown is expected
            // to show the three-entry list.
            controls.Set("dropdownJoystickAndKeyboardAndMouse", Options("Joystick", "Keyboard", "Mouse"))
                .Set("dropdownJoystickAndMouse", Options("Joystick", "Mouse"));

            panel.Initialize();
            EngineLoop.Run(5);

            // The dropdown is reached through the panel's own fields and read after the panel's
            // Initialize and five frames.
            TMP_Dropdown dropdown = Field<DropdownLocalizer>(controls, "controlsDropdownHandler").GetComponent<TMP_Dropdown>();
            Assert.Equal(new[] { "Joystick", "Keyboard", "Mouse" }, dropdown.options.Select(o => o.text));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
