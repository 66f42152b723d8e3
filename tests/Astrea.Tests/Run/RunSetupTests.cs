/*
 * Tests run setup: the seeded map, the daily run, and the random draws of modifiers and virtues.
 * MapOf sets the seed, rebuilds the map and flattens every node into its kind, battle package and
 * reward so that maps can be compared as strings. The daily-run tests call SetupDailyRun twice, or
 * with virtue pools cut to one entry. The last test seeds Unity's Random and checks the counts the
 * modifier handler draws.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Astrea.BattleActions;
using Astrea.DailyRun;
using Astrea.RunModifiers;
using UnityEngine;
using Xunit;
using static Astrea.Tests.Run.RunWorld;

namespace Astrea.Tests.Run
{
    public class RunSetupTests : EngineTest
    {
        static string MapOf(int seed)
        {
            RunStats.RunSeedIntReference.SetValue(seed);
            Maps.PopulateMap();
            return string.Join(",", Maps.Map.MapLevels.SelectMany(l => l.NodeDatas).Select(n => n.NodeEnum + ":" + n.BattlePackage + n.Reward));
        }

        [Fact]
        public void The_map_is_built_from_the_seed_and_the_area_the_same_seed_giving_the_same_map()
        {
            MainMenu();
            BattleScene();

            string first = MapOf(1234);

            Assert.Equal(first, MapOf(1234));
            Assert.NotEqual(first, MapOf(98765));
            // The first node of each of the four levels is a normal battle, a normal battle, a
            // shop and the boss, whose package is Boss1.
            Assert.Equal(new[] { "BATTLENORMAL", "BATTLENORMAL", "SHOP", "BATTLEBOSS" },
                Maps.Map.MapLevels.Select(l => l.NodeDatas[0].NodeEnum.ToString()));
            Assert.Equal("Boss1", Maps.Map.MapLevels[3].NodeDatas[0].BattlePackage);
        }

        [Fact]
        public void A_daily_run_set_up_twice_on_one_day_gives_the_same_seed_character_and_modifiers()
        {
            MainMenu();
            DailyRunHandler daily = A<DailyRunHandler>("dailyRunHandler");

            daily.SetupDailyRun(false);
            var first = (RunStats.GetSeed(), RunData.CurrentCharacter, daily.DailyRunRunModifiers.ToArray());
            // Unity's Random is reseeded between the two setups, so matching results show the
            // daily setup does not follow the earlier random state.
            Random.InitState(777);
            daily.SetupDailyRun(false);

            Assert.True(Controller.IsDailyRun);
            Assert.Equal(first, (RunStats.GetSeed(), RunData.CurrentCharacter, daily.DailyRunRunModifiers.ToArray()), new DailyComparer());
            Assert.Equal(daily.DailyRunRunModifiers, A<RunModifiersHandler>("runModifiersHandler").ActiveRunModifiers);
        }

        [Fact]
        public void A_daily_run_whose_virtue_pools_offer_one_unrepeatable_virtue_gives_it_once_and_leaves_the_other_slots_empty()
        {
            MainMenu();
            RerollAction only = A<RerollAction>("OnlyVirtue");
            List<DailyRunVirtuesPoolSlotIndex> slots = A<RandomVirtuesPool>("randomVirtuesPool").RandomVirtuesPoolCharacter[0].DailyRunVirtuesPoolSlotIndexes;
            // Every slot's pool is cut to one entry of the same Only rune, and each slot also gets
            // a Free rune of its own, used below to release the setup.
            foreach (DailyRunVirtuesPoolSlotIndex slot in slots)
                slot.RandomVirtuesRunes = new List<RandomVirtuesRune> { new RandomVirtuesRune(new Rune("Only", 1, only, slot.SlotIndex), true) };
            Rune[] free = slots.Select(s => new Rune("Free", 1, A<RerollAction>("Free" + s.SlotIndex), s.SlotIndex)).ToArray();

            // On a thread of its own, so a setup that never ends fails the test instead of holding it.
            Thread setup = new Thread(() => A<DailyRunHandler>("dailyRunHandler").SetupDailyRun(false)) { IsBackground = true };
            setup.Start();
            // The setup gets ten seconds; a setup still running after that leaves ended false,
            // which fails the test.
            bool ended = setup.Join(10000);
            // A setup caught in the pools is let out (each slot then offers a virtue of its own), so it leaves the next tests alone.
            for (int i = 0; i < slots.Count; i++) slots[i].RandomVirtuesRunes[0].Rune = free[i];
            setup.Join();

            Assert.True(ended, "the daily run's virtues were never picked");
            // Only the rune at index 0 may carry Only's action: the virtue is given once, and no
            // other slot holds it.
            Assert.Equal(new[] { 0 }, A<PlayerCurrentRunes>("playerCurrentRunes").Runes.Select((r, i) => (r, i)).Where(p => p.r.BattleAction == only).Select(p => p.i));
        }

        class DailyComparer : System.Collections.Generic.IEqualityComparer<(int, Character, RunModifier[])>
        {
            /// <summary>
            /// Equals compares the seed, the character by reference and the modifiers in order,
            /// while GetHashCode uses the seed alone, which equal tuples always share.
            /// </summary>
            public bool Equals((int, Character, RunModifier[]) a, (int, Character, RunModifier[]) b)
                => a.Item1 == b.Item1 && a.Item2 == b.Item2 && a.Item3.SequenceEqual(b.Item3);
            public int GetHashCode((int, Character, RunModifier[]) a) => a.Item1;
        }

        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        [InlineData(3)]
        public void Random_modifiers_count_within_the_range_with_one_or_two_good_and_no_run_only_ones(int seed)
        {
            MainMenu();
            RunModifiersHandler handler = A<RunModifiersHandler>("runModifiersHandler");
            // Commission is made a good modifier flagged run-only and added to the full list, and
            // the draw must never include it.
            A<RunModifier>("Commission").Set("runModifierType", RunModifierType.GOOD).Set("runModifierOnly", true);
            handler.AllRunModifiersList.Add(A<RunModifier>("Commission"));
            Random.InitState(seed);

            var picked = handler.GetRandomizedRunModifiers(false);

            // For each seed the draw must hold three or four modifiers, one or two of them good,
            // with none repeated.
            Assert.InRange(picked.Count, 3, 4);
            Assert.InRange(picked.Count(m => m.RunModifierType == RunModifierType.GOOD), 1, 2);
            Assert.Equal(picked.Count, picked.Distinct().Count());
            Assert.DoesNotContain(A<RunModifier>("Commission"), picked);
        }
    }
}
