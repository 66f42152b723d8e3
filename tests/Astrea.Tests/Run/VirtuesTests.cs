/*
 * Tests the main menu's virtues panel, where each of seven rune slots can be given a virtue that
 * is saved for the character "Moonie" when the panel closes. Panel builds the pooled rune prefab,
 * the runes panel initializer, the corruption meter's slots, the hearts and the panel's
 * three-column grid. Saved writes a prior customization, and Slot reads the rune instance at an
 * index. The tests open the panel, click a slot and then a grid entry, close the panel, and check
 * what was saved or loaded.
 */
using System.Collections.Generic;
using System.Linq;
using Astrea;
using Astrea.BattleActions;
using Astrea.RunModifiers.VirtuesPanel;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Astrea.Tests.Run.RunWorld;

namespace Astrea.Tests.Run
{
    public class VirtuesTests : EngineTest
    {
        /// <summary>The main menu's virtues customization: the panel, the corruption meter's runes panel and hearts, the rune prefab.</summary>
        static VirtuesPanel Panel()
        {
            MainMenu();
            SceneContent prefab = new SceneContent();
            // The virtue rune prefab is loaded in its own content and deactivated before the pool
            // handler takes it.
            RuneInstanceVirtuesPanel rune = prefab.Add<RuneInstanceVirtuesPanel>("VirtueRune");
            prefab.Load();
            rune.gameObject.SetActive(false);
            SceneContent scene = new SceneContent();
            scene.Add<PoolHandler>().Set("prefabsToPool", new List<GameObject> { rune.gameObject });
            RunesPanelInitializer runes = scene.Add<RunesPanelInitializer>().Set("runeInstancePrefab", rune.gameObject);
            // Seven positions under the initializer, one for each rune slot from 0 to 6.
            runes.Set("runePositions", Enumerable.Range(0, 7).Select(i => scene.AddChild<RectTransform>(runes, "Position" + i).transform).ToArray());
            RunesPanel meter = scene.Add<RunesPanel>();
            // The corruption meter gets six slots, numbered 1 to 6.
            meter.Set("runeSlots", Enumerable.Range(1, 6).Select(i => scene.AddChild<RuneSlot>(meter, "Slot" + i)).ToArray());
            scene.Add<PlayerHearts>().Set("hearts", new Image[0]);
            VirtuesPanel panel = scene.Add<VirtuesPanel>().Set("runeInstanceVirtuesPanelPrefab", rune.gameObject);
            // The grid is limited to three columns by its constraint count.
            panel.Set("actionContentGridLayout", scene.AddChild<GridLayoutGroup>(panel, "Grid").Set("m_ConstraintCount", 3));
            scene.Load();
            // One frame lets the scene's start-up code run before exceptions are checked.
            EngineLoop.Frame();
            Assert.Empty(EngineLoop.Exceptions);
            return panel;
        }

        /// <summary>
        /// RuneInstances holds the base rune type, so the cast gives back the virtues-panel rune.
        /// </summary>
        static RuneInstanceVirtuesPanel Slot(int index) => (RuneInstanceVirtuesPanel)Object.FindObjectOfType<RunesPanelInitializer>().RuneInstances[index];

        [Fact]
        public void A_virtue_picked_for_a_slot_is_saved_for_the_character_when_the_panel_closes()
        {
            VirtuesPanel panel = Panel();
            panel.OnShowVirtuesPanel();
            EngineLoop.Run(5);

            // Clicking slot 2 selects it, and the grid entry clicked next is what fills it.
            Slot(2).OnClick();
            EngineLoop.Run(5);
            Transform grid = (Transform)panel.Get("contentTransform");
            grid.GetChild(1).GetComponent<RuneInstanceVirtuesPanel>().OnClick();
            panel.OnHideVirtuesPanel();
            EngineLoop.Run(5);

            Assert.Empty(EngineLoop.Exceptions);
            List<RuneActionFaceSave> saved = Save.LoadVirtuesRunCustomization("Moonie").RuneActionFaceSaves;
            // Only slot 2 holds Reroll2, from grid entry 1; the empty slots are saved with a null
            // action name.
            Assert.Equal(new[] { null, null, "Reroll2", null, null, null, null }, saved.Select(s => s.BattleActionName));
        }

        /// <summary>A customization saved before: slot 2 holds a virtue the actions list knows, slot 4 one it doesn't.</summary>
        static void Saved()
        {
            BattleAction reroll = A<RerollAction>("Reroll2");
            // Reroll2 is added to the actions list so the panel can resolve it; "Gone" is never
            // added.
            A<BattleActionsList>("battleActionsList").battleActions.Add(reroll);
            RuneSaves saves = new RuneSaves();
            // There are seven saves: index 2 names Reroll2, index 4 names "Gone", and the rest
            // have no action.
            for (int i = 0; i < 7; i++) saves.RuneActionFaceSaves.Add(new RuneActionFaceSave("", i == 2 ? "Reroll2" : i == 4 ? "Gone" : null, 1));
            Save.SaveVirtuesRunCustomization(saves, "Moonie");
        }

        [Fact]
        public void Opening_the_panel_puts_the_saved_virtues_in_their_slots_and_unknown_ones_empty()
        {
            VirtuesPanel panel = Panel();
            Saved();

            panel.OnShowVirtuesPanel();
            EngineLoop.Run(5);

            Assert.Empty(EngineLoop.Exceptions);
            BattleAction empty = A<BattleAction>("emptyVirtueSlotAction");
            // "Gone" at slot 4 can't be resolved, so it loads as the empty-slot action, like the
            // slots that were saved empty.
            Assert.Equal(new[] { empty, empty, A<RerollAction>("Reroll2"), empty, empty, empty, empty }, Enumerable.Range(0, 7).Select(i => Slot(i).Rune.BattleAction));
        }

        [Fact]
        public void Emptying_the_last_virtue_deletes_the_saved_customization_when_the_panel_closes()
        {
            VirtuesPanel panel = Panel();
            Saved();
            panel.OnShowVirtuesPanel();
            EngineLoop.Run(5);

            Slot(2).OnClick();
            EngineLoop.Run(5);
            ((Transform)panel.Get("contentTransform")).GetChild(0).GetComponent<RuneInstanceVirtuesPanel>().OnClick();
            panel.OnHideVirtuesPanel();

            Assert.Empty(EngineLoop.Exceptions);
            // With no virtue left, closing the panel removes the saved key instead of writing an
            // empty customization.
            Assert.False(Save.HasVirtuesRunCustomizationSaveKey("Moonie"));
        }
    }
}
