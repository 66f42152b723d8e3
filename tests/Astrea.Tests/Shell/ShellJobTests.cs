/*
 * Checks the start-up jobs. A second launch goes straight to the menu, and an applied volume lasts
 * across a restart. The consent answer controls analytics, and a pad can navigate the consent
 * panel. Each test launches, acts through settings panels or singletons, restarts, and launches
 * again to see what was saved. The language test class in the same namespace follows the same
 * pattern: it adds localization entries before each launch.
 */
using System.Collections.Generic;
using FMODUnity;
using Unity.Services.Analytics;
using Unity.Services.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Astrea.Tests.Shell
{
    public class ShellJobTests : ShellTest
    {
        [Fact]
        public void Second_launch_with_consent_and_intro_saved_goes_straight_to_the_main_menu()
        {
            FirstLaunchToMainMenu();
            Restart();
            List<string> loaded = new List<string>();
            // The expected list holds only the main menu, so neither consent nor the intro is
            // shown again.
            SceneManager.sceneLoaded += (scene, mode) => loaded.Add(scene.name);

            SceneContent bootstrap = Launch(GameScenesUtils.IsMainMenu);

            Assert.Equal(new[] { GameScenesUtils.MAIN_MENU_NAME }, loaded);
            // The consent panel is in the bootstrap scene but stays inactive.
            Assert.False(bootstrap.Find<AnalyticsAgreementPanel>().gameObject.activeSelf);
            Assert.NotNull(Object.FindObjectOfType<MainMenuInitializer>());
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void An_applied_volume_survives_a_restart_and_revert_restores_the_saved_one()
        {
            FirstLaunchToMainMenu();
            SettingsPanel panel = Object.FindObjectOfType<SettingsPanel>();
            panel.Initialize();
            Slider master = Field<Slider>(Field<AudioSettings>(panel, "audioSettings"), "masterSlider");
            master.value = 0.4f;
            panel.ApplyButtonPressed();
            // Moving the slider changes the VCA volume at once, before any apply.
            master.value = 0.9f;
            Assert.Equal(0.9f, Volume("master_fader"));
            // Revert goes back to the applied 0.4.
            panel.RevertButtonPressed();
            Assert.Equal(0.4f, Volume("master_fader"));

            Restart();
            Launch(GameScenesUtils.IsMainMenu);

            Assert.Equal(0.4f, Volume("master_fader"));
            Assert.Empty(EngineLoop.Exceptions);
        }

        /// <summary>
        /// Reads the private volume field of the state object behind the FMOD VCA at "vca:/" plus
        /// the given name.
        /// </summary>
        static float Volume(string vca) => Field<float>(RuntimeManager.GetVCA("vca:/" + vca).Get("state"), "volume");

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void The_consent_answer_is_saved_and_only_yes_lets_analytics_collect(bool yes)
        {
            FirstLaunchToMainMenu(yes);
            Assert.Equal(yes, AnalyticsService.Instance.IsCollecting);
            // A battle run and its character are set up so the two analytics calls below have a
            // battle to report.
            Battle.BattleScene.Package("Package", NodeEnum.BATTLENORMAL);
            Battle.BattleScene.RunData.SetCurrentCharacter(SceneContent.Asset<Character>("Moonie"));
            AnalyticsManager analytics = ReferenceSingleton<AnalyticsManager>.Instance;
            analytics.BattleEndedAnalytics(true);
            analytics.PlayerLostHeartOnBattleAnalytics();
            string[] recorded = AnalyticsService.Instance.RecordedEvents.ConvertAll(e => e.Name).ToArray();
            // With consent, both events are recorded in this order. Without it, none are recorded.
            Assert.Equal(yes ? new[] { "BattleEnded", "PlayerLostHeartBattle" } : new string[0], recorded);

            Restart();
            // Collection is stopped before the relaunch, so the check below shows what the launch
            // turns back on from the saved answer.
            AnalyticsService.Instance.StopDataCollection();
            Launch(GameScenesUtils.IsMainMenu);

            Assert.Equal(yes, AnalyticsService.Instance.IsCollecting);
            Assert.Equal("production", UnityServices.Options.Values["com.unity.services.core.environment-name"]);
        }

        [Fact]
        public void With_a_pad_the_consent_panel_moves_between_its_buttons_and_presses_one()
        {
            AnalyticsAgreementPanel agreement = null;
            // The launch stops at the active consent panel instead of using the first-launch
            // helper.
            Launch(() => (agreement = Object.FindObjectOfType<AnalyticsAgreementPanel>()) && agreement.gameObject.activeInHierarchy);
            Rewired.ReInput.ConnectJoystick(Pad);
            // The first tilt only switches to pad mode; then right, left and right again rest on the second button, no.
            foreach (float tilt in new[] { 1f, 1f, -1f, 1f })
            {
                Player.SetAxis(RewiredConsts.Action.MoveHorizontal, tilt, Pad);
                EngineLoop.Run(2);
                Player.SetAxis(RewiredConsts.Action.MoveHorizontal, 0f, Pad);
                EngineLoop.Run(3);
            }
            // Select on the no button leads to the intro and saves the refusal.
            Tap(RewiredConsts.Action.Select);

            Assert.True(EngineLoop.RunUntil(GameScenesUtils.IsIntroCutscene, 600));
            Assert.False(SceneContent.Asset<SaveSystem>("saveSystem").LoadAgreement());
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
namespace Astrea.Tests.Shell
{
    /// <summary>
    /// Checks that a language picked in the accessibility settings changes lookups at once and is
    /// restored after a restart.
    /// </summary>
    public class ShellLanguageAndInputTests : ShellTest
    {
        [Fact]
        public void Choosing_another_language_changes_the_text_of_the_next_lookup_and_is_kept_on_apply()
        {
            AddTexts();
            FirstLaunchToMainMenu();
            SettingsPanel panel = UnityEngine.Object.FindObjectOfType<SettingsPanel>();
            panel.Initialize();
            CanvasAccessibility accessibility = Field<CanvasAccessibility>(panel, "canvasAccessibility");
            LocalizationManager localization = ReferenceSingleton<LocalizationManager>.Instance;
            Assert.Equal("Play", localization.GetLocalizedString("Play"));

            Field<LanguagesDropdown>(accessibility, "languageDropdown").SetSelectedLanguage(LanguagesIndexes.FRENCH_INDEX);
            // The dropdown's language is set directly, then the accessibility change handler runs,
            // as it would for a user's pick.
            accessibility.OnValueChanged(0);
            EngineLoop.Run(5);

            Assert.Equal("Jouer", localization.GetLocalizedString("Play"));
            panel.ApplyButtonPressed();
            EngineLoop.Run(60);
            Restart();
            // The entries are added again after the restart, before the new launch looks them up.
            AddTexts();
            Launch(GameScenesUtils.IsMainMenu);
            Assert.Equal("Jouer", ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("Play"));
        }

        static void AddTexts()
        {
            UnityEngine.Localization.Settings.LocalizationSettings.AddEntry(BootstrapScene.BattleTableName, "en", "Play", "Play");
            UnityEngine.Localization.Settings.LocalizationSettings.AddEntry(BootstrapScene.BattleTableName, "fr", "Play", "Jouer");
        }
    }
}
