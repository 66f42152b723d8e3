/*
 * Covers purchases in three kinds of shop. The antiquarian's dialogue offers to confirm only when
 * the gold covers the cost; a forge reward charges only when the forge is confirmed and swaps the
 * chosen die for a forged copy; and the sentinel shop charges the price set by the companion
 * reward level. Each test builds its node with Node, wires the events the scene would, sets the
 * gold, acts on the shop objects and runs the engine loop, then checks that no exceptions were
 * recorded. ConfirmCanvas and Card build the prefab and the shop card that the forge test needs.
 */
using System.Collections.Generic;
using System.Linq;
using Astrea;
using Astrea.BattleActions;
using GalreNia.Events;
using UnityEngine;
using Xunit;
using static Astrea.Tests.Run.RunWorld;
using static Astrea.Tests.Run.NodeWorld;

namespace Astrea.Tests.Run
{
    public class ShopFlowTests : EngineTest
    {
        [Theory]
        [InlineData(30, true)]    // just enough gold: the dialogue offers the confirm button
        [InlineData(29, false)]   // one short: the confirm button is hidden
        public void The_antiquarian_offers_confirming_a_purchase_only_when_the_gold_pays_for_it(int gold, bool offered)
        {
            DialogueAntiquarianShopUI dialogue = null;
            ShopItemInstance card = null;
            Node(null, scene =>
            {
                dialogue = scene.Add<DialogueAntiquarianShopUI>();
                scene.Add<UnitDialogue>().Set("enableDialogueBoxGameObject", true);
                card = scene.Add<ShopItemInstance>();
            });
            card.Initialize(A<ShopItem>("relicItem").Set("cost", 30));
            // Adds the difference, so the balance ends at exactly gold: with 30 the cost of 30 is
            // met, with 29 it falls one short.
            RunData.ModifyGold(gold - RunData.CurrentGold);

            dialogue.OnShopItemInstanceRewardButtonPressed(card.gameObject);

            Assert.Equal(offered, ((GameObject)dialogue.Get("confirmButtonHolder")).activeSelf);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void A_forge_bought_in_a_shop_swaps_the_chosen_die_for_its_forged_copy_and_charges_only_on_confirm()
        {
            PlayerDice old = Die("Spark");
            // The old die has two Purify faces worth 1 and 2; the forge replaces the second one.
            old.DiceFaces = new[] { new DiceFace("Purify1", 1, A<PurifyAction>("PurifyAction")), new DiceFace("Purify2", 2, A<PurifyAction>("PurifyAction")) };
            DiceFaceInstance2DForge face = null;
            // Reward animations are disabled in the setup step, before the node's objects are
            // built.
            Node(() => Save.SaveDisableRewardAnimationsSetting(true), scene =>
            {
                face = scene.Add<DiceFaceInstance2DForge>();
                scene.AddChild<ForgeDiceFace>(face);
            });
            UiRects(face.gameObject);
            GameObject canvas = GameObject.Prefab("ForgeDiceRewardPanel", typeof(Canvas), typeof(CanvasGroup), typeof(FadeCanvasGroup), typeof(ForgeDicePoolCanvas));
            SceneContent prefab = new SceneContent();
            // The forge panel is a child of the pool canvas, and the skip button is a child of the
            // panel; all of them go into one content that is loaded together.
            ForgeDicePanel panel = prefab.AddChild<ForgeDicePanel>(prefab.Track(canvas.GetComponent<ForgeDicePoolCanvas>()), "ForgeDicePanel");
            GameObject skip = prefab.AddChild<UnityEngine.UI.Button>(panel, "SkipButton").gameObject;
            // The forge works on the run's dice pool (one asset under both names).
            canvas.GetComponent<ForgeDicePoolCanvas>().Set("forgeDicePanel", panel.Set("playerAllDice", DicePool).Set("skipRewardButton", prefab.Track(skip.AddComponent<SkipRewardButton>()))
                .Set("confirmCanvasPrefab", ConfirmCanvas()));
            prefab.Load();
            // The forge offers a Purify face worth 5 and points at the canvas prefab built above.
            ForgeDiceReward forge = A<ForgeDiceReward>("forgeReward").Set("diceFace", new DiceFace("Purify5", 5, A<PurifyAction>("PurifyAction")))
                .Set("forgeDiceRewardPanelPrefab", canvas);
            // Both listeners look up their target when the event is raised, not at subscription,
            // so they find whatever confirm canvas and forge panel exist at that moment.
            A<ListDiceEvent>("OnDiceFaceToForgeChosen").EventListeners += d => Object.FindObjectOfType<ConfirmForgeDiceCanvas>().OnDiceFaceToForgeChosen(d);
            A<ListDiceEvent>("OnDiceFaceToForgeConfirm").EventListeners += d => Object.FindObjectOfType<ForgeDicePanel>().OnDiceFaceToForgeConfirm(d);
            Maps.Set("currentBattleSceneSetup", A<ShopSetup>("shopSetup"));
            // The pool holds only the old die, with count 1, so the forged result can be read back
            // with Single.
            DicePool.SetInventoryItems(new List<InventoryItem> { new InventoryItem(old, 1) });
            // The card costs 40 and carries the forge reward; after 50 gold is added, 10 should
            // remain once it is paid.
            ShopItemInstance card = Card(forge);
            RunData.ModifyGold(50);
            int gold = RunData.CurrentGold;

            // Buys the forge, then chooses face index 1 (value 2) to forge; after 5 loop steps the
            // gold must still be unchanged.
            card.ConfirmShopItemButtonPressed();
            face.Initialize(old, old.DiceFaces[1]);
            face.OnDiceFaceChosen();
            EngineLoop.Run(5);
            Assert.Equal(gold, RunData.CurrentGold);
            // Only this confirm on the forge canvas should charge the 40.
            Object.FindObjectOfType<ConfirmForgeDiceCanvas>().ConfirmButton();
            EngineLoop.Run(120);

            Assert.Empty(EngineLoop.Exceptions);
            Assert.Equal(gold - 40, RunData.CurrentGold);
            // The inventory's single die must be a new object with faces 1 and 5, the old die must
            // still show 1 and 2, and one forged face must be counted.
            Dice forged = DicePool.InventoryItems.Single().dice;
            Assert.NotSame(old, forged);
            Assert.Equal(new[] { 1, 5 }, forged.GetDiceFaces().Select(f => f.ActionValue));
            Assert.Equal(new[] { 1, 2 }, old.DiceFaces.Select(f => f.ActionValue));
            Assert.Equal(1, RunData.DiceFacesForgedAmount);
        }

        [Theory]
        [InlineData(0, 60)]
        [InlineData(1, 90)]   // the sentinel's price follows the companion reward level
        public void A_sentinel_bought_in_the_sentinel_shop_is_charged_at_the_companion_levels_price_and_announced_as_bought(int level, int price)
        {
            CompanionRewardButton button = null;
            Node(null, scene =>
            {
                CompanionRewardInstance sentinel = scene.Add<CompanionRewardInstance>().Set("companionRewardInstanceType", CompanionRewardInstanceType.NEWCOMPANIONSHOP);
                ShopItemInstance card = scene.Track(sentinel.gameObject.AddComponent<NewSentinelShopItemInstance>());
                button = scene.AddChild<CompanionRewardButton>(sentinel).Set("shop", true).Set("shopItemInstance", card).Set("companionRewardInstance", sentinel);
                scene.Add<SentinelShopPanel>();
            });
            // The companion reward sets this level (its asset takes outside sets).
            A<GalreNia.Variables.IntReference>("companionLevelRewardIntReference").Set("externalSet", true).SetValue(level);
            // The card was added to the sentinel's object, which is the button's parent, so it is
            // found there.
            ShopItemInstance card = button.transform.parent.GetComponent<ShopItemInstance>();
            // The price depends on the level: level 0 pays 60 and level 1 pays 90, matching the
            // pairs in the inline data.
            card.Initialize(A<SentinelShopItem>("sentinelShopItem").Set("sentinelCosts", new[] { 60, 90 }));
            RunData.ModifyGold(100);
            int gold = RunData.CurrentGold;
            // Holds what OnCompanionBought carries during the purchase; exactly one entry must
            // arrive.
            List<RuntimeCompanion> bought = Raised(A<RuntimeCompanionEvent>("OnCompanionBought"));

            button.OnPointerDown(null);
            button.OnConfirmRewardButtonPressed();
            EngineLoop.Run(10);

            Assert.Empty(EngineLoop.Exceptions);
            Assert.Equal(gold - price, RunData.CurrentGold);
            Assert.True(card.WasBought);
            Assert.Single(bought);
        }

        /// <summary>The forge's confirm canvas prefab: the forged face's preview (its forge marker beneath) shown over the choice.</summary>
        static GameObject ConfirmCanvas()
        {
            // The preview is a child of the confirm canvas with the forge marker beneath it. The
            // canvas is loaded and given RectTransforms before it is handed to the forge panel as
            // its prefab.
            GameObject canvas = GameObject.Prefab("ConfirmForgeDiceCanvas", typeof(Canvas), typeof(ConfirmForgeDiceCanvas));
            SceneContent content = new SceneContent();
            ConfirmForgeDiceCanvas confirm = content.Track(canvas.GetComponent<ConfirmForgeDiceCanvas>());
            DiceFaceInstance2D preview = content.AddChild<DiceFaceInstance2D>(confirm, "Preview");
            content.AddChild<ForgeDiceFace>(preview);
            confirm.Set("diceFaceInstance", preview);
            content.Load();
            UiRects(canvas);
            return canvas;
        }

        static ShopItemInstance Card(Reward reward)
        {
            // A single shop card, loaded on its own with getReward on, then initialized with the
            // forgeItem asset at a cost of 40 and the given reward.
            SceneContent scene = new SceneContent();
            ShopItemInstance card = scene.Add<ShopItemInstance>("Card").Set("getReward", true);
            scene.Load();
            card.Initialize(A<ShopItem>("forgeItem").Set("cost", 40).Set("reward", reward));
            return card;
        }
    }
}
