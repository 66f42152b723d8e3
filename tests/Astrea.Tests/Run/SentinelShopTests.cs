/*
 * Checks one full purchase in the sentinel shop. Node builds a node holding the companion panel
 * and a sentinel reward card; the test subscribes the companion panel to the bought event, offers
 * the first Owl sentinel at costs of 60 and 90, and presses the card's button. After the engine
 * loop runs, the offered companion must be the only runtime companion, exactly one companion must
 * be active, and the gold must have dropped by 60.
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
    public class SentinelShopTests : EngineTest
    {
        [Fact]
        public void A_sentinel_bought_in_the_sentinel_shop_joins_the_current_companions_and_is_charged()
        {
            CompanionData[] sentinels = null;
            CompanionRewardInstance sentinel = null;
            ShopItemInstance card = null;
            CompanionRewardButton button = null;
            Node(() => sentinels = CompanionRewardTests.Sentinels("Owl"), scene =>
            {
                CompanionRewardTests.CompanionPanel(scene);
                sentinel = scene.Add<CompanionRewardInstance>().Set("companionRewardInstanceType", CompanionRewardInstanceType.NEWCOMPANIONSHOP);
                // Six face instances, Face0 to Face5, each with a forge face child, fill the
                // card's dice face array.
                sentinel.Set("diceFaceInstance2Ds", Enumerable.Range(0, 6).Select(i =>
                {
                    DiceFaceInstance2D face = scene.AddChild<DiceFaceInstance2D>(sentinel, "Face" + i);
                    scene.AddChild<ForgeDiceFace>(face);
                    return face;
                }).ToArray());
                // The shop card sits on the reward instance's own object, and the button's
                // shopItemInstance and companionRewardInstance fields point at these two.
                card = scene.Track(sentinel.gameObject.AddComponent<NewSentinelShopItemInstance>());
                button = scene.AddChild<CompanionRewardButton>(sentinel).Set("shop", true).Set("shopItemInstance", card).Set("companionRewardInstance", sentinel);
                scene.Add<SentinelShopPanel>();
            });
            RunData.CurrentCharacter.CharacterAchievement = A<CharacterAchievement>("MoonieAchievement");
            // The companion panel is subscribed by hand, so a purchase reaches its
            // OnCompanionBought.
            A<RuntimeCompanionEvent>("OnCompanionBought").EventListeners += Object.FindObjectOfType<CompanionPanel>().OnCompanionBought;
            RuntimeCompanion offered = new RuntimeCompanion(sentinels[0], 0, new List<StartingEffect>(), new List<StartingEffect>());
            sentinel.InitializeCompanionReward(offered);
            card.Initialize(A<SentinelShopItem>("sentinelShopItem").Set("sentinelCosts", new[] { 60, 90 }));
            RunData.ModifyGold(100);
            // Read after ModifyGold, so the check works from the real balance, whatever gold the
            // run started with.
            int gold = RunData.CurrentGold;

            // Pointer down, then confirm. The expected charge is 60, the first cost, which matches
            // the level 0 case in ShopFlowTests.
            button.OnPointerDown(null);
            button.OnConfirmRewardButtonPressed();
            EngineLoop.Run(300);

            Assert.Empty(EngineLoop.Exceptions);
            Assert.Equal(new[] { offered }, Companions.RuntimeCompanions);
            Assert.Single(Companions.ActiveCompanions);
            Assert.Equal(gold - 60, RunData.CurrentGold);
        }
    }
}
