/*
 * Tests of the first-launch intro cutscene and the credits. ToIntro registers a localized text for
 * each intro page, starts the program, agrees to analytics and waits for the intro scene. Tests
 * then click through pages, click too early or while paused, hold the pad's cancel to skip, or
 * change the language after leaving. They check scene changes, the shown page text and the
 * language event's handlers. The credits test starts from a full first launch through the shared
 * helper instead.
 */
using GalreNia.Events;
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Settings;
using Xunit;
using Action = RewiredConsts.Action;

namespace Astrea.Tests.Shell
{
    public class ShellIntroTests : ShellTest
    {
        static IntroCutsceneHandler ToIntro()
        {
            // Pages run from 1 to IntroPages, each keyed by IntroTextID followed by its number,
            // with the text "Page n".
            for (int page = 1; page <= BootstrapScene.IntroPages; page++)
                LocalizationSettings.AddEntry(BootstrapScene.BattleTableName, "en", BootstrapScene.IntroTextID + page, "Page " + page);
            AnalyticsAgreementPanel agreement = null;
            // The condition stores the panel it finds, so the agreement button can be pressed once
            // the panel is active.
            Launch(() => (agreement = Object.FindObjectOfType<AnalyticsAgreementPanel>()) && agreement.gameObject.activeInHierarchy);
            agreement.OnAgreementButtonYes();
            Assert.True(EngineLoop.RunUntil(GameScenesUtils.IsIntroCutscene, 600));
            return Object.FindObjectOfType<IntroCutsceneHandler>();
        }

        static string Page(IntroCutsceneHandler handler) => Field<TextMeshProUGUI>(handler, "cutsceneText").text;

        [Fact]
        public void The_intro_pages_through_its_texts_on_clicks_then_opens_the_main_menu_and_is_not_played_again()
        {
            IntroCutsceneHandler handler = ToIntro();
            for (int page = 1; page <= BootstrapScene.IntroPages; page++)
            {
                // Each page is waited for by its text, given 120 frames to finish showing, then
                // clicked.
                Assert.True(EngineLoop.RunUntil(() => Page(handler) == "Page " + page, 300));
                EngineLoop.Run(120);
                handler.OnPointerClick();
            }

            Assert.True(EngineLoop.RunUntil(GameScenesUtils.IsMainMenu, 600));
            Assert.Empty(EngineLoop.Exceptions);
            // After a restart, Launch throws a TimeoutException unless the main menu comes up, so
            // this checks the intro is not played a second time.
            Restart();
            Launch(GameScenesUtils.IsMainMenu);
        }

        [Fact]
        public void A_click_while_a_page_is_still_showing_or_while_paused_does_not_turn_it()
        {
            IntroCutsceneHandler handler = ToIntro();
            Assert.True(EngineLoop.RunUntil(() => Page(handler) == "Page 1", 300));
            // A click as soon as the page appears, then one while paused; neither may turn the
            // page.
            handler.OnPointerClick();
            EngineLoop.Run(120);
            ReferenceSingleton<InputManager>.Instance.SetPauseGame(true);
            handler.OnPointerClick();
            EngineLoop.Run(120);
            Assert.Equal("Page 1", Page(handler));
        }

        [Fact]
        public void Letting_go_of_skip_before_the_ring_fills_stays_in_the_intro()
        {
            ToIntro();
            Rewired.ReInput.ConnectJoystick(Pad);
            Tap(Action.Select);
            // Cancel is held for 40 frames, released, then held for 40 frames again; neither hold
            // is long enough to skip.
            Player.SetButton(Action.Cancel, true, Pad);
            EngineLoop.Run(40);
            Player.SetButton(Action.Cancel, false, Pad);
            EngineLoop.Run(120);
            Player.SetButton(Action.Cancel, true, Pad);
            EngineLoop.Run(40);

            Assert.True(GameScenesUtils.IsIntroCutscene());
        }

        [Fact]
        public void A_language_change_after_the_intro_is_left_no_longer_reaches_its_destroyed_skip_button()
        {
            IntroCutsceneHandler handler = ToIntro();
            SceneContent intro = new SceneContent();
            // The skip button is added under the intro handler, so it is destroyed with the intro
            // scene.
            SkipCutsceneButton button = intro.AddChild<SkipCutsceneButton>(handler);
            intro.Load();
            EngineLoop.Run(2);
            Rewired.ReInput.ConnectJoystick(Pad);
            Tap(Action.Select);
            Player.SetButton(Action.Cancel, true, Pad);
            Assert.True(EngineLoop.RunUntil(GameScenesUtils.IsMainMenu, 600));
            Player.SetButton(Action.Cancel, false, Pad);
            EngineLoop.Run(30);
            // Unity's bool conversion is false for a destroyed object, so this checks the button
            // is gone.
            Assert.False(button);

            // The player picks French in the settings' language option.
            CanvasAccessibility accessibility = Field<CanvasAccessibility>(Object.FindObjectOfType<SettingsPanel>(), "canvasAccessibility");
            Field<LanguagesDropdown>(accessibility, "languageDropdown").SetSelectedLanguage(4);
            accessibility.OnValueChanged(0);
            EngineLoop.Run(5);

            System.Action handlers = ReferenceSingleton<LocalizationManager>.Instance.OnLanguageChanged;
            // A null invocation list counts as empty; no handler may target the destroyed button.
            Assert.DoesNotContain(handlers?.GetInvocationList() ?? new System.Delegate[0], d => ReferenceEquals(d.Target, button));
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void The_credits_scroll_past_their_height_then_close_and_tell_they_ended()
        {
            FirstLaunchToMainMenu();
            CreditsCanvas credits = Object.FindObjectOfType<CreditsCanvas>();
            credits.Set("speed", 1000f);
            RectTransform holder = Field<RectTransform>(credits, "creditsHolder");
            // A 2000-high holder scrolled at 1000 per second.
            holder.sizeDelta = new Vector2(100f, 2000f);
            float endedAt = -1f;
            SceneContent.Asset<VoidEvent>("OnCreditsScrollingEnded").EventListeners += _ => endedAt = holder.localPosition.y;

            credits.OnInitializeCredits();

            Assert.True(EngineLoop.RunUntil(() => endedAt >= 0f, 600));
            // The upper bound allows one frame's step at speed 1000 over a 1/60 s frame.
            Assert.InRange(endedAt, 2800f, 2800f + 1000f / 60f);
            EngineLoop.Run(120);
            // After 120 more frames the credits canvas has faded to alpha 0, i.e. closed.
            Assert.Equal(0f, Field<FadeCanvasGroup>(credits, "creditsCanvasfadeCanvasGroup").CanvasGroupAlpha);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
