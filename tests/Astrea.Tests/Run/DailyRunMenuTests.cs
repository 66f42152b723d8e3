/*
 * Tests the main menu's daily run screen. Screen builds it from a pooled rune prefab and modifier
 * row, the runes meter, hearts, a fade, the saved-run confirmation panel and two three-column
 * grids, then loads it and runs one frame. StartDailyRun shows the screen and presses start,
 * confirms on the new-game panel only when that panel opens, waits for the battle scene and
 * returns Run's summary of the run. The tests compare two starts on the same day and check which
 * die takes the highlight.
 */
using System.Collections.Generic;
using System.Linq;
using Astrea;
using Astrea.BattleActions;
using Astrea.RunModifiers;
using GalreNia.Events;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Astrea.Tests.Run.RunWorld;

namespace Astrea.Tests.Run
{
    public class DailyRunMenuTests : EngineTest
    {
        /// <summary>The main menu's daily run screen: its corruption meter (runes panel, hearts), the dice and modifier grids and their pooled items.</summary>
        internal static DailyRunCanvas Screen()
        {
            SceneContent prefab = new SceneContent();
            // The rune is loaded in its own content and then deactivated, so it serves as the
            // prefab for both the pool and the runes initializer.
            RuneInstance rune = prefab.Add<RuneInstance>("Rune");
            prefab.Load();
            rune.gameObject.SetActive(false);
            GameObject row = ModifierRowPrefab();
            SceneContent scene = new SceneContent();
            scene.Add<PoolHandler>().Set("prefabsToPool", new List<GameObject> { rune.gameObject, row });
            RunesPanelInitializer runes = scene.Add<RunesPanelInitializer>().Set("runeInstancePrefab", rune.gameObject);
            // Seven rune positions under the initializer.
            runes.Set("runePositions", Enumerable.Range(0, 7).Select(i => scene.AddChild<RectTransform>(runes, "Position" + i).transform).ToArray());
            RunesPanel meter = scene.Add<RunesPanel>();
            // Six slots, named Slot1 to Slot6.
            meter.Set("runeSlots", Enumerable.Range(1, 6).Select(i => scene.AddChild<RuneSlot>(meter, "Slot" + i)).ToArray());
            scene.Add<PlayerHearts>().Set("hearts", new Image[0]);
            DailyRunCanvas screen = scene.Add<DailyRunCanvas>().Set("modifierPrefab", row)
                .Set("diceLocalizedStringReference", new UnityEngine.Localization.LocalizedString("Menu", "DiceNumber"));
            FadeCanvasGroup fade = scene.AddChild<FadeCanvasGroup>(screen, "Fade");
            // The fade's CanvasGroup is tracked so it loads along with the scene.
            scene.Track(fade.gameObject.GetComponent<CanvasGroup>());
            screen.Set("fadeCanvasGroup", fade);
            // The confirmation shown over a saved run, its end-of-run score panel hidden.
            DailyRunNewGamePanel confirm = scene.Add<DailyRunNewGamePanel>().Set("zoomableInstances", new ZoomableInstance[0]);
            scene.AddChild<VictoryDefeatScorePanel>(confirm, "ScorePanel").gameObject.SetActive(false);
            foreach (string grid in new[] { "diceItemsGridLayoutGroup", "modifiersGridLayoutGroup" })
                screen.Set(grid, scene.AddChild<GridLayoutGroup>(screen, grid).Set("m_ConstraintCount", 3));
            scene.Load();
            UiRects(screen.gameObject);
            // One frame with no exceptions, so a failure in the screen's startup shows up here
            // rather than inside a test.
            EngineLoop.Frame();
            Assert.Empty(EngineLoop.Exceptions);
            return screen;
        }

        /// <summary>
        /// Today's UTC date as yyyyMMdd, which the start test expects as the run seed.
        /// </summary>
        static string Today => System.DateTime.UtcNow.ToString("yyyyMMdd");

        /// <summary>
        /// The run as it stands in battle: seed, character, active modifiers and map. Not the virtues: RandomVirtuesPool
        /// picks their slots with PickRandom(amount, true), which reseeds from the clock.
        /// </summary>
        static string Run() => string.Join("|", RunStats.GetSeed(), RunData.CurrentCharacter.name,
            string.Join(",", A<RunModifiersHandler>("runModifiersHandler").ActiveRunModifiers.Select(m => m.name)),
            string.Join(",", Maps.Map.MapLevels.SelectMany(l => l.NodeDatas).Select(n => n.BattlePackage)));

        /// <summary>The daily run screen's start button; over a saved run the player confirms on the panel it opens.</summary>
        static string StartDailyRun(bool overSavedRun)
        {
            MainMenu();
            DailyRunCanvas screen = Screen();
            screen.OnShowDailyRunCanvas();
            EngineLoop.Run(3);
            bool asked = false;
            A<VoidEvent>("onEnterDailyRunNewGamePanel").EventListeners += _ => asked = true;
            screen.OnClickStartDailyRunButton();
            EngineLoop.Run(30);
            // Over a saved run the panel asks and the battle has not started yet; without one,
            // nothing asks and the battle scene is already reached within those 30 frames.
            Assert.Equal((overSavedRun, overSavedRun), (asked, !GameScenesUtils.IsBattleScene()));
            // Confirms only when the panel asked, which starts the run over the saved one.
            if (asked) Object.FindObjectOfType<DailyRunNewGamePanel>().OnDailyRunNewGameButtonYes();
            // Waits up to 600 frames for the battle scene.
            Assert.True(EngineLoop.RunUntil(GameScenesUtils.IsBattleScene, 600));
            EngineLoop.Run(5);
            Assert.Empty(EngineLoop.Exceptions);
            return Run();
        }

        [Fact]
        public void A_die_picked_with_the_mouse_right_after_the_screen_opens_takes_the_highlight()
        {
            MainMenu();
            DailyRunCanvas screen = Screen();
            screen.OnShowDailyRunCanvas();
            EngineLoop.Run(3);
            // The day's first die, in the grid's first row.
            DiceItem die = Object.Instantiate(SceneContent.Prefab("DailyRunDiceItem", typeof(DailyRunDiceItem)), screen.transform).GetComponent<DiceItem>();
            die.gameObject.SetActive(true);
            screen.DiceZoomableInstanceList[0].Add(die);

            screen.SetNewDiceZoomable(die);

            // The screen's current zoomable field is read directly and must be that very die.
            Assert.Same(die, screen.Get("currentZoomableInstance"));
        }

        [Fact]
        public void The_daily_run_screen_starts_the_days_run_and_a_second_start_that_day_over_the_saved_one_gives_the_same_run()
        {
            string first = StartDailyRun(false);

            Assert.True(Controller.IsDailyRun);
            // The seed is the date.
            Assert.Equal(Today, RunStats.GetSeed().ToString());
            // The daily run activates three or four modifiers.
            Assert.InRange(A<RunModifiersHandler>("runModifiersHandler").ActiveRunModifiers.Count, 3, 4);
            // After the restart, Unity's random state is reseeded to a fixed value, so an equal
            // result shows the day's run is rebuilt from its seed and not from whatever random
            // state the first run left.
            Restart();
            Random.InitState(4321);
            Assert.Equal(first, StartDailyRun(true));
        }
    }
}
