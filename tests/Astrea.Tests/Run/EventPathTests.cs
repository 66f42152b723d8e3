/*
 * Drives an event node from roll to reward. Prefabs builds the events panel with its button holder
 * and an event sprites prefab. Entered makes one button-driven event the only common event, puts
 * the event location's node data at the first node, moves the tracker there and sets up the battle
 * scene. It returns the shown buttons ordered by index. The tests press a button and check gold
 * and the return to the map, check the amphitheater's button list, and check that a heart choice
 * is interactable only below maximum hearts.
 */
using System.Linq;
using Astrea;
using UnityEngine;
using Xunit;
using static Astrea.Tests.Run.RunWorld;
using static Astrea.Tests.Run.NodeWorld;

namespace Astrea.Tests.Run
{
    public class EventPathTests : EngineTest
    {
        /// <summary>The events panel prefab (its button prefab beside it) and an event's sprites prefab, as their files hold them.</summary>
        static (GameObject panel, GameObject sprites) Prefabs()
        {
            GameObject button = UiPrefab("EventButton", typeof(RectTransform), typeof(EventButton));
            GameObject panel = GameObject.Prefab("EventsPanel", typeof(Canvas), typeof(EventsPanel));
            panel.GetComponent<EventsPanel>().Set("eventButtonPrefab", button);
            SceneContent content = new SceneContent();
            content.Track(panel.GetComponent<EventsPanel>());
            // The Buttons child is tracked in the content and then found by name to become the
            // buttons holder.
            content.Track(content.AddChild<RectTransform>(panel.GetComponent<EventsPanel>(), "Buttons"));
            panel.GetComponent<EventsPanel>().Set("eventButtonsHolder", panel.transform.Find("Buttons"));
            content.Load();
            UiRects(panel);
            return (panel, UiPrefab("EventSprites", typeof(EventSpritesGlow)));
        }

        /// <summary>An event node of this one event, rolled by the area's event location, entered and shown: its buttons in order.</summary>
        static EventButton[] Entered(System.Action atNode, params EventAction[] actions)
        {
            Node();
            // atNode runs after Node and before the event is shown, so state such as hearts is in
            // place when the buttons decide whether they can be pressed.
            atNode?.Invoke();
            var (panel, sprites) = Prefabs();
            A<EventSetup>("eventSetup").Set("eventsPanel", panel);
            // One button per action, in the order the actions are given.
            ButtonCustomEventSetup chest = A<ButtonCustomEventSetup>("Chest").Set("eventID", "Chest").Set("eventSpritesPrefab", sprites)
                .Set("eventButtonDatas", actions.Select(a => new EventButtonData { eventAction = a }).ToArray());
            A<CustomEventSetupsList>("customEventSetupsList").CustomEventSetups.Add(chest);
            // The only event at 100 percent, so the roll always picks it.
            A<EventRarityDatas>("eventRarityDatas").EventRarityDataList = new[]
                { new EventRarityData { EventRarityEnum = EventRarityEnum.COMMON, AppearancePercentage = 100, CustomEventSetups = new CustomEventSetup[] { chest } } };
            // A level's asset file holds an empty list of locations where it has none.
            foreach (AreaLevel level in Maps.CurrentArea.AreaLevels) level.Locations = level.Locations ?? new Location[0];
            // The first level's first node is replaced with the event location's node.
            Maps.Map.MapLevels[0].NodeDatas[0] = A<EventLocation>("eventLocation").GetNodeData();
            Maps.MapPlayerTracker.CurrentAreaLevelIndex = 0;
            Maps.MapPlayerTracker.CurrentNodeIndex = 0;

            Maps.SetBattleScene();
            Maps.CurrentBattleSceneSetup.SetupScene();
            EngineLoop.Run(10);
            // Sorted by ButtonIndex because FindObjectsOfType returns objects in no guaranteed
            // order.
            return Object.FindObjectsOfType<EventButton>().OrderBy(b => b.ButtonIndex).ToArray();
        }

        /// <summary>
        /// The button's private Button field.
        /// </summary>
        static UnityEngine.UI.Button Button(EventButton b) => (UnityEngine.UI.Button)b.Get("button");

        [Fact]
        public void An_event_node_rolls_its_event_shows_its_choices_and_the_pressed_one_hands_out_its_reward()
        {
            // A single gold reward of 25.
            RewardEventAction take = A<RewardEventAction>("TakeShards").Set("clearingReward",
                A<ClearingReward>("shardsReward").Set("rewards", new Reward[] { A<GoldReward>("goldReward").Set("goldAmount", 25) }));
            EventButton[] buttons = Entered(null, A<SkipEventAction>("Leave"), take);
            int gold = RunData.CurrentGold;
            // The buttons keep the order of the actions: Leave first, the reward second.
            Assert.Equal(new EventAction[] { A<SkipEventAction>("Leave"), take }, buttons.Select(b => b.EventButtonData.eventAction));

            // Presses the reward button, the second one.
            Button(buttons[1]).onClick.Invoke();
            EngineLoop.Run(200);

            Assert.Empty(EngineLoop.Exceptions);
            Assert.Equal(gold + 25, RunData.CurrentGold);
            Assert.Equal(States.MapState, States.CurrentState);
        }

        [Fact]
        public void An_amphitheater_event_offers_its_blessing_picks_and_then_its_fixed_buttons()
        {
            Node();
            // The pick pool holds only one blessing although three picks are asked for, so exactly
            // one blessing can appear.
            EventButtonData blessing = new EventButtonData { eventAction = A<DustyAmphitheaterOmenDataEventAction>("Lyre").Set("omenData", Omen<OnStartOfTurnOmenData>("Lyre")) };
            EventButtonData leave = new EventButtonData { eventAction = A<SkipEventAction>("Leave") };
            RandomizedButtonCustomEventSetup amphitheater = A<RandomizedButtonCustomEventSetup>("Amphitheater").Set("dustyAmphitheater", true)
                .Set("randomButtonAmountToPick", 3).Set("eventButtonDatas", new[] { blessing }).Set("fixedEventButtonDatas", new[] { leave });

            // Random picks come first and the fixed buttons follow them.
            Assert.Equal(new[] { blessing, leave }, amphitheater.GetEventButtonDatas());
        }

        [Theory]
        [InlineData(3, false)]   // hearts full: a heal would be wasted
        [InlineData(2, true)]
        public void A_heart_choice_is_offered_only_below_the_maximum_hearts(int hearts, bool offered)
        {
            // Hearts are set before the event is shown, and the heal's reward is empty.
            EventButton[] buttons = Entered(() => RunData.CurrentPlayerHearts = hearts, A<GainHeartEventAction>("Heal").Set("clearingReward", A<ClearingReward>("healReward").Set("rewards", new Reward[0])));

            // The heart choice is the only button, buttons[0].
            Assert.Equal(offered, Button(buttons[0]).interactable);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
