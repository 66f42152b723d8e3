/*
 * Checks how an event location picks an event. Location makes the given events the one common
 * rarity, and GetCustomEventSetup must skip events muted by an active run modifier and events
 * already in the repeated-events list, recording the one it picks. Once every event has been met,
 * one is still picked and recorded again.
 */
using System.Linq;
using Astrea;
using Astrea.RunModifiers;
using UnityEngine;
using Xunit;
using static Astrea.Tests.Run.RunWorld;

namespace Astrea.Tests.Run
{
    public class EventTests : EngineTest
    {
        static CustomEventSetup Event(string name) => A<CustomEventSetup>(name);

        /// <summary>An event location of one common rarity holding these events.</summary>
        static EventLocation Location(params CustomEventSetup[] events)
        {
            A<EventRarityDatas>("eventRarityDatas").EventRarityDataList = new[]
                { new EventRarityData { EventRarityEnum = EventRarityEnum.COMMON, AppearancePercentage = 100, CustomEventSetups = events } };
            return A<EventLocation>("eventLocation");
        }

        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        [InlineData(3)]
        public void A_rolled_event_is_never_a_muted_one_nor_one_already_met_while_another_is_left(int seed)
        {
            MainMenu();
            BattleScene();
            // Three events: one already met, one muted, one fresh.
            CustomEventSetup met = Event("Fountain"), muted = Event("Statue"), fresh = Event("Altar");
            RunModifier modifier = A<RunModifier>("Silence");
            modifier.EventsToMute.Add(muted);
            // The muting modifier is active for the run.
            A<RunModifiersHandler>("runModifiersHandler").ActiveRunModifiers.Add(modifier);
            RepeatedEventsList repeated = A<RepeatedEventsList>("repeatedEventsList");
            // Fountain is recorded as already met.
            repeated.data.value.Add(met.name);
            // Altar is the only eligible event, so each of the three seeds must give the same
            // pick.
            Random.InitState(seed);

            CustomEventSetup picked = Location(met, muted, fresh).GetCustomEventSetup();

            Assert.Equal(fresh, picked);
            // The pick is recorded after the event that was already there.
            Assert.Equal(new[] { "Fountain", "Altar" }, repeated.data.value);
        }

        [Fact]
        public void When_every_event_was_met_the_last_one_left_comes_again()
        {
            MainMenu();
            BattleScene();
            RepeatedEventsList repeated = A<RepeatedEventsList>("repeatedEventsList");
            // Both events of the location are recorded as met.
            repeated.data.value.AddRange(new[] { "Fountain", "Altar" });

            CustomEventSetup picked = Location(Event("Fountain"), Event("Altar")).GetCustomEventSetup();

            Assert.NotNull(picked);
            // The list grows from 2 to 3, so the repeated pick is recorded again.
            Assert.Equal(3, repeated.data.value.Count);
        }
    }
}
