/*
 * Tests run modifiers chosen in the main menu's modifiers tab and how they carry into a run.
 * OpenTab flags the table loaded, lets two frames pass and shows the panel. StartRun marks the
 * tutorial played, flags the table unloaded and starts a new game up to the battle scene. The
 * tests pick modifiers through the panel and then check the handler's active list, the
 * per-character saves under the plain and battle keys, muting, the random draw, and how the
 * virtues customization carries through a run start and a restart.
 */
using System.Collections.Generic;
using System.Linq;
using Astrea.BattleActions;
using Astrea.RunModifiers;
using UnityEngine;
using Xunit;
using static Astrea.Tests.Run.RunWorld;

namespace Astrea.Tests.Run
{
    public class ModifiersTests : EngineTest
    {
        /// <summary>
        /// Both helpers look up the scene's handler asset by name; Mod takes the first modifier in
        /// its full list whose asset name matches and throws if none does.
        /// </summary>
        static RunModifiersHandler Handler => A<RunModifiersHandler>("runModifiersHandler");
        static RunModifier Mod(string name) => Handler.AllRunModifiersList.First(m => m.name == name);

        static ModifiersPanel OpenTab()
        {
            ModifiersPanel panel = ModifiersTab();
            TableLoaded(true);
            EngineLoop.Run(2);
            panel.OnShowModifiersPanel();
            return panel;
        }

        static void StartRun()
        {
            Save.SavePlayedTutorial(true);
            TableLoaded(false);
            Controller.NewGame();
            Assert.True(EngineLoop.RunUntil(GameScenesUtils.IsBattleScene, 600));
            EngineLoop.Run(5);
        }

        [Fact]
        public void Chosen_modifiers_are_saved_copied_to_the_battle_key_at_run_start_and_their_hooks_run()
        {
            MainMenu();
            ModifiersPanel panel = OpenTab();
            panel.AddModifier(Mod("HeartModification"));
            panel.AddModifier(Mod("StellarHeritage"));
            // Hiding the panel stores Moonie's selection, and the run start copies it under the
            // battle key checked below.
            panel.OnHideModifiersPanel();

            StartRun();

            Assert.Empty(EngineLoop.Exceptions);
            Assert.Equal(new[] { "HeartModification", "StellarHeritage" }, Handler.ActiveRunModifiers.Select(m => m.name));
            Assert.Equal(new List<string> { "HeartModification", "StellarHeritage" }, Save.LoadModifiersRunCustomizationBattle("Moonie"));
            // The two chosen modifiers' run-start hooks show up as 300 gold and a maximum of one
            // heart.
            Assert.Equal((300, 1), (RunData.CurrentGold, RunData.CurrentPlayerMaxHearts));
        }

        [Fact]
        public void The_battle_view_opens_with_a_gamepad_while_no_modifier_is_active()
        {
            MainMenu();
            // The battle variant of the tab is shown with no modifier active and the joystick flag
            // forced on, so showing it on a gamepad must raise no exception.
            ModifiersPanel panel = ModifiersTab(battle: true);
            EngineLoop.Run(2);
            A<GalreNia.Variables.BoolReference>("isJoystickBeingUsedBoolReference").Set("value", true);

            panel.OnShowModifiersPanel();
            EngineLoop.Run(2);

            Assert.Empty(Handler.ActiveRunModifiers);
            Assert.Empty(EngineLoop.Exceptions);
        }

        static string[] Selected(ModifiersPanel panel) => panel.GetRunCustomizationActiveRunModifiers().Select(m => m.name).ToArray();

        [Fact]
        public void A_modifier_mutes_the_ones_it_names_taking_them_out_of_the_selection()
        {
            MainMenu();
            // StarShower is made to mute StellarHeritage before the tab opens, so adding
            // StarShower after StellarHeritage drops the muted one from the selection.
            Mod("StarShower").RunModifiersToMute.Add(Mod("StellarHeritage"));
            ModifiersPanel panel = OpenTab();

            panel.AddModifier(Mod("StellarHeritage"));
            panel.AddModifier(Mod("StarShower"));

            Assert.Equal(new[] { "StarShower" }, Selected(panel));
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void A_random_selection_replaces_the_current_one_with_the_handlers_draw()
        {
            MainMenu();
            ModifiersPanel panel = OpenTab();
            // Seeding Unity's Random with 9 before both draws makes the panel's draw repeat the
            // handler's own, so the TimeDistortion pick added in between must be replaced by
            // exactly the drawn list.
            Random.InitState(9);
            string[] drawn = Handler.GetRandomizedRunModifiers(false).Select(m => m.name).ToArray();
            panel.AddModifier(Mod("TimeDistortion"));

            Random.InitState(9);
            panel.OnRandomSelectionButtonPressed();

            Assert.Equal(drawn, Selected(panel));
        }

        [Fact]
        public void The_saved_selection_comes_back_after_a_restart_for_its_character_only()
        {
            MainMenu();
            // DiceHoarder is chosen as Moonie and the panel hidden so the pick is saved, and one
            // frame passes before the restart.
            OpenTab().AddModifier(Mod("DiceHoarder"));
            ModifiersPanel.Instance.OnHideModifiersPanel();
            EngineLoop.Frame();

            Restart();
            MainMenu();
            ModifiersPanel panel = OpenTab();
            string[] moonie = Selected(panel);
            // Moonie's restored selection is read first; after switching to Sothis and showing the
            // panel again it must be empty, because nothing was saved for Sothis.
            RunData.SetCurrentCharacter(A<Character>("Sothis"));
            panel.OnShowModifiersPanel();

            Assert.Equal(new[] { "DiceHoarder" }, moonie);
            Assert.Empty(Selected(panel));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void A_run_start_copies_the_virtues_customization_to_the_battle_key_or_clears_it(bool customized)
        {
            // The battle key is first written with an empty customization, so whether it exists
            // afterwards depends only on the run start: it is copied over with its one Reroll face
            // when customized and cleared when not, while the modifiers' battle key stays empty
            // since none were chosen.
            MainMenu();
            RuneSaves virtues = new RuneSaves();
            virtues.RuneActionFaceSaves.Add(new RuneActionFaceSave("Reroll", "Reroll0", 1));
            Save.SaveVirtuesRunCustomizationBattle(new RuneSaves(), "Moonie");
            if (customized) Save.SaveVirtuesRunCustomization(virtues, "Moonie");

            StartRun();

            Assert.Equal(customized, Save.HasVirtuesRunCustomizationBattleSaveKey("Moonie"));
            if (customized) Assert.Equal("Reroll0", Save.LoadVirtuesRunCustomizationBattle("Moonie").RuneActionFaceSaves[0].BattleActionName);
            Assert.Empty(Save.LoadModifiersRunCustomizationBattle("Moonie"));
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void A_run_started_with_a_virtues_customization_of_fewer_slots_continues_after_a_restart()
        {
            // A customization holding one face starts a run with fewer rune slots than usual, and
            // continuing after a restart must load that run with its single rune and no exception.
            MainMenu();
            RuneSaves virtues = new RuneSaves();
            virtues.RuneActionFaceSaves.Add(new RuneActionFaceSave("Reroll", "Reroll0", 1));
            Save.SaveVirtuesRunCustomization(virtues, "Moonie");
            StartRun();

            Restart();
            MainMenu();
            Controller.ContinueGame();
            Assert.True(EngineLoop.RunUntil(GameScenesUtils.IsBattleScene, 600));
            EngineLoop.Run(5);

            Assert.Single(A<PlayerCurrentRunes>("playerCurrentRunes").Runes);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
