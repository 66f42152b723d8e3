/*
 * Runs a shop node from start to finish. A generic shop panel prefab with a blessing card and a
 * shuffle card is pooled, the shop setup builds the scene from the current reward, and confirming
 * the blessing card must charge its cost of 30, mark the card bought and add the blessing to the
 * run's omens. ShopPrefab builds the panel, and the test wires the omen event to the omens panel
 * as the scene would.
 */
using System.Linq;
using Astrea;
using GalreNia.Events;
using UnityEngine;
using Xunit;
using static Astrea.Tests.Run.RunWorld;
using static Astrea.Tests.Run.NodeWorld;

namespace Astrea.Tests.Run
{
    public class ShopTests : EngineTest
    {
        /// <summary>The shop panel prefab: a blessing for sale and the shuffle, each on its item card.</summary>
        static GameObject ShopPrefab(ShopItem forSale)
        {
            GameObject shop = Prefab("GenericShopPanel", typeof(Canvas), typeof(CanvasGroup), typeof(FadeCanvasGroup), typeof(ShopPanel));
            ShopItemInstance[] cards = new ShopItemInstance[2];
            SceneContent content = new SceneContent();
            for (int i = 0; i < 2; i++)
            {
                // Two cards, each a child of the panel: Item0 sells the given item, and Item1
                // sells the shuffle and is also the panel's shuffle card.
                cards[i] = content.AddChild<ShopItemInstance>(shop.GetComponent<ShopPanel>(), "Item" + i).Set("getReward", true);
                content.Track(cards[i]);
            }
            content.Load();
            ShopItem shuffle = A<ShopItem>("shuffleItem").Set("reward", A<ShuffleReward>("shuffleReward"));
            return shop.GetComponent<ShopPanel>().Set("shuffleShopItemInstance", cards[1]).Set("fixedShopItems", new[]
            {
                new FixedShopItem { shopItem = forSale, shopItemInstance = cards[0] }, new FixedShopItem { shopItem = shuffle, shopItemInstance = cards[1] },
            }).gameObject;
        }

        [Fact]
        public void A_shop_node_opens_its_panel_and_buying_a_blessing_spends_its_cost_and_hands_it_over()
        {
            OmenData blessing = Omen<OnStartOfBattleOmenData>("Sold");
            // The blessing is one specific omen, handed over directly without the omen reward
            // panel.
            ShopItem item = A<ShopItem>("blessingItem").Set("cost", 30).Set("reward", A<OmenReward>("blessingReward")
                .Set("specificOmenReward", true).Set("specificOmenDataReward", blessing).Set("dontUseOmenRewardPanel", true));
            Node(() => Save.SaveDisableRewardAnimationsSetting(true), scene =>
            {
                GameObject panel = ShopPrefab(item), props = Prefab("ShopScenarioProps", typeof(ShopScenarioProps));
                // Each sprite array holds a single empty entry.
                props.GetComponent<ShopScenarioProps>().Set("holeSprites", new Sprite[1]).Set("holeRopeSprites", new Sprite[1]).Set("holeMaskSprites", new Sprite[1]);
                A<GenericShop>("genericShop").Set("genericShopPrefab", panel).Set("shopScenarioPropsPrefab", props);
                // Both prefabs go into the pool, and the genericShop asset refers to the same two.
                Pool.Add(panel);
                Pool.Add(props);
            });
            A<OmenDataEvent>("OnOmenRewardChosenEvent").EventListeners += Object.FindObjectOfType<OmensPanel>().OnOmenRewardChosenShop;
            RunData.ModifyGold(50);
            int gold = RunData.CurrentGold;
            // The current reward lists only the generic shop, so the shop setup has that one
            // reward to build from.
            Maps.Set("currentReward", A<ClearingReward>("shopReward").Set("rewards", new Reward[] { A<GenericShop>("genericShop") }));

            A<ShopSetup>("shopSetup").SetupScene();
            EngineLoop.Run(10);
            Assert.Empty(EngineLoop.Exceptions);
            // Single picks the one card selling this item; a second such card would fail the test.
            ShopItemInstance card = Object.FindObjectsOfType<ShopItemInstance>().Single(c => c.ShopItem == item);
            card.ConfirmShopItemButtonPressed();
            EngineLoop.Run(10);

            Assert.Empty(EngineLoop.Exceptions);
            Assert.Equal(gold - 30, RunData.CurrentGold);
            Assert.True(card.WasBought);
            Assert.Contains(blessing, Omens.RuntimeOmens.Select(o => o.OmenData));
        }
    }
}
