/*
 * Tests the rewards a map node hands out after its battle, each test building its node with
 * NodeWorld.Node. A test fills the dice or blessing pools, adds the reward's panel or card to the
 * node scene and wires the reward events to it. It then hands the reward over through Collect and
 * presses the card and its confirm button. The checks cover what was offered, captured from the
 * generated-rewards event, and where the pick lands: the dice pool, the gold or the current omens.
 */
using System.Collections.Generic;
using System.Linq;
using Astrea;
using GalreNia.Events;
using UnityEngine;
using Xunit;
using static Astrea.Tests.Run.RunWorld;
using static Astrea.Tests.Run.NodeWorld;

namespace Astrea.Tests.Run
{
    public class RewardTests : EngineTest
    {
        [Fact]
        public void A_dice_reward_offers_dice_of_the_pools_and_the_confirmed_pick_joins_the_dice_pool()
        {
            // Moonie's own pool holds two dice and the any-character pool three, and the reward
            // must offer two distinct dice drawn from these five.
            PlayerDice[] own = { Die("Spark"), Die("Glow") }, any = { Die("Stone"), Die("Leaf"), Die("Wind") };
            DieRewardButton card = null;
            DiceRewardPanel panel = Node(() => DicePools(own, any), scene =>
            {
                // A single card sits under the DiceRewardPanel, whose two-, three- and epic-offer
                // instance arrays are left empty.
                card = scene.AddChild<DieRewardButton>(scene.Add<DiceRewardPanel>());
                scene.Track(card.GetComponent<DiceRewardInstance>());
                card.transform.parent.GetComponent<DiceRewardPanel>().Set("twoDiceRewardInstances", new DiceRewardInstance[0])
                    .Set("threeDiceRewardInstances", new DiceRewardInstance[0]).Set("epicDiceRewardInstances", new DiceRewardInstance[0]);
            }).Find<DiceRewardPanel>();
            A<GalreNia.Variables.GameObjectReference>("diceRewardPanelReference").value = panel.gameObject;
            // The card's instance takes the first die of each offer, so confirming picks
            // offers[0][0].
            A<ListDiceEvent>("OnDiceRewardsGenerated").EventListeners += d => card.GetComponent<DiceRewardInstance>().Set("dice", d[0]);
            A<DiceEvent>("OnDiceRewardChosen").EventListeners += panel.OnDiceRewardChosen;
            List<List<Dice>> offers = Raised(A<ListDiceEvent>("OnDiceRewardsGenerated"));
            Collect(A<DiceReward>("diceReward").Set("diceTiers", new[] { A<DiceTier>("CommonDiceTier") }).Set("amount", 2));

            card.OnPointerDown(null);
            card.OnConfirmRewardButtonPressed();
            EngineLoop.Run(120);

            Assert.Empty(EngineLoop.Exceptions);
            Assert.Equal(2, offers.Single().Distinct().Count());
            Assert.All(offers[0], d => Assert.Contains(d, own.Concat(any)));
            // The picked die shows up in the dice pool as one entry with an amount of 1.
            Assert.Equal(1, DicePool.InventoryItems.Single(i => i.dice == offers[0][0]).amount);
        }

        [Fact]
        public void A_gold_reward_pays_its_star_shards_and_hands_the_turn_back_to_the_end_of_battle()
        {
            Node();
            int gold = RunData.CurrentGold;
            // The gold reward of 25 must add exactly 25 to the current gold and then return the
            // state machine to the map state.
            Collect(A<GoldReward>("goldReward").Set("goldAmount", 25));

            EngineLoop.Run(200);

            Assert.Empty(EngineLoop.Exceptions);
            Assert.Equal(gold + 25, RunData.CurrentGold);
            Assert.Equal(States.MapState, States.CurrentState);
        }

        [Fact]
        public void An_omen_reward_offers_blessings_not_yet_held_and_the_chosen_one_joins_the_current_omens()
        {
            // Held is already owned and Muted carries chapter mute 1, so neither may be offered;
            // the three free blessings spread over both pools are exactly the three offered.
            OmenData held = Omen<OnStartOfBattleOmenData>("Held"), muted = Omen<OnStartOfBattleOmenData>("Muted");
            OmenData[] free = { Omen<OnStartOfBattleOmenData>("Dawn"), Omen<OnStartOfBattleOmenData>("Dusk"), Omen<GlassHeartOmenData>("Noon") };
            muted.ChapterMute.Add(1);
            OmenRewardInstance card = null;
            Node(() => { OmenPools(new[] { held, free[0], muted }, free.Skip(1).ToArray()); Save.SaveDisableRewardAnimationsSetting(true); }, scene => card = scene.Add<OmenRewardInstance>());
            Omens.RuntimeOmens.Add(new RuntimeOmenData(held));
            A<OmenDataEvent>("OnOmenRewardChosen").EventListeners += Object.FindObjectOfType<OmensPanel>().OnOmenRewardChosen;
            List<List<OmenData>> offers = Raised(A<ListOmenDataEvent>("OnOmenRewardsGenerated"));
            // The card takes the second offered blessing, so the current omens end as Held
            // followed by that one.
            A<ListOmenDataEvent>("OnOmenRewardsGenerated").EventListeners += o => card.Set("omenData", o[1]);

            // The reward panel prefab is a bare Canvas object, and three blessings of the common
            // tier are asked for.
            Collect(A<OmenReward>("omenReward").Set("omenTier", A<OmenTier>("CommonOmenTier")).Set("omenRewardAmount", 3)
                .Set("omenRewardPanelPrefab", GameObject.Prefab("OmenRewardPanel", typeof(Canvas))));
            EngineLoop.Run(30);
            Assert.Empty(EngineLoop.Exceptions);
            card.OnPointerDown(null);
            card.OnConfirmRewardButtonPressed();
            EngineLoop.Run(200);

            Assert.Empty(EngineLoop.Exceptions);
            Assert.Equal(free.OrderBy(o => o.name), offers.Single().OrderBy(o => o.name));
            Assert.Equal(new[] { held, offers[0][1] }, Omens.RuntimeOmens.Select(o => o.OmenData));
        }
    }
}
