/*
 * Builds a one-character game's content and the main menu's compendium in a test scene. It then
 * checks that each compendium page shows names or discovered marks only for the items its
 * discovery records hold. Content fills the shared assets. Compendium wires the dice, blessings
 * and sentinels pages with their pooled item prefabs and subscribes the compendium to the
 * bootstrap event. The test marks one die, one blessing and one sentinel as discovered, saves
 * them, restarts and boots again before opening the menu. Only the first boot adds the discovered
 * names, so the second boot's menu must get them from the save.
 */
using System.Collections.Generic;
using System.Linq;
using GalreNia;
using UnityEngine;
using Xunit;

namespace Astrea.Tests.Meta
{
    public class CompendiumTests : MetaTest
    {
        /// <summary>
        /// Kyr is the single character; every die, blessing list, sentinel and reward list in
        /// Content points back to this asset.
        /// </summary>
        static Character Kyr => Asset<Character>("Kyr");
        static PlayerDice Die(string name) => Asset<PlayerDice>(name);
        static OmenData Blessing(string name) => Asset<OmenData>(name);
        static CompanionData Sentinel(string name) => Asset<CompanionData>(name);

        /// <summary>The game's content as its asset files hold it: one character with two dice, two blessings and two sentinels.</summary>
        static void Content()
        {
            Kyr.CharacterName = "Kyr";
            Asset<CharactersList>("charactersList").charactersList = new[] { Kyr };
            DiceTier tier = Asset<DiceTier>("SafeTier");
            Asset<DiceTiersList>("diceTiersList").diceTiers = new[] { tier };
            // This tier list collects both of Kyr's dice and becomes the only tier list of Kyr's
            // reward list below, which the dice page is given.
            DiceTierDiceList tierDice = new DiceTierDiceList(tier);
            foreach (string name in new[] { "FireDie", "IceDie" })
            {
                PlayerDice die = Die(name);
                die.DiceName = name;
                die.DiceTier = tier;
                die.Character = Kyr;
                tierDice.diceList.Add(die);
                Asset<AllPlayerDicesList>("allPlayerDicesList").dice.Add(die);
            }
            // HexDie gets the tier but no name or character, and it is kept only in the hex dice
            // list, outside Kyr's reward list.
            Asset<HexDiceList>("hexDices").dice.Add(Die("HexDie").Set("DiceTier", tier));
            Asset<DicesRewardsListsList>("dicesRewardsListsList").Set("dicesRewardsLists", new[] { Asset<DicesRewardsList>("KyrDice").Set("character", Kyr).Set("diceTierDiceLists", new[] { tierDice }) });

            OmenTier common = Asset<OmenTier>("CommonTier");
            // Both blessings share the common tier. The same list feeds Kyr's blessing list and
            // the compendium's star blessings, in the order Ward then Rune that the cell checks in
            // the test depend on.
            List<OmenData> blessings = new[] { "WardOmenData", "RuneOmenData" }.Select(n => Blessing(n).Set("omenTier", common)).ToList();
            Asset<OmensListsList>("omensListsList").Set("omensLists", new[] { Asset<OmensList>("KyrBlessings").Set("character", Kyr).Set("omenDatas", blessings) });
            Asset<CompendiumOmensList>("KyrCompendium").Set("character", Kyr).Set("commonTier", common).Set("starBlessings", blessings);

            // One level, with no starting effects and the sentinel die, is shared by both
            // sentinels. Each sentinel's CompanionID equals its asset name, the same text the test
            // adds to the discovered sentinels.
            CompanionLevel level = new CompanionLevel(0, new StartingEffect[0], Asset<CompanionDice>("SentinelDie"));
            List<CompanionData> sentinels = new[] { "Owl", "Cat" }.Select(n => { CompanionData s = Sentinel(n); s.CompanionID = n; s.Character = Kyr; s.CompanionLevels = new[] { level }; return s; }).ToList();
            Asset<CompanionsListsList>("companionsListsList").Set("companionsLists", new[] { Asset<CompanionsList>("KyrSentinels").Set("character", Kyr).Set("companions", sentinels) });
        }

        /// <summary>The main menu's compendium: its three pages, their item prefabs pooled, as the scene holds them.</summary>
        static CompendiumCanvas Compendium(SceneContent scene)
        {
            // The four item prefabs are registered with the pool before the compendium is built.
            // The blessing panel prefab is pointed at the blessing cell prefab and the common
            // tier.
            GameObject diceItem = Prefab("DiceItem", typeof(RectTransform), typeof(DiceItem));
            GameObject panel = Prefab("PanelBlessings", typeof(RectTransform), typeof(PanelBlessings));
            GameObject blessing = Prefab("OmenInstance", typeof(RectTransform), typeof(OmenInstance), typeof(BlessingStateComponent));
            panel.GetComponent<PanelBlessings>().Set("blessingPrefab", blessing.GetComponent<OmenInstance>()).Set("commonTier", Asset<OmenTier>("CommonTier"));
            GameObject sentinelItem = Prefab("SentinelItem", typeof(RectTransform), typeof(SentinelItem));
            scene.Add<PoolHandler>().Set("prefabsToPool", new List<GameObject> { diceItem, panel, blessing, sentinelItem });

            CompendiumCanvas compendium = scene.Add<CompendiumCanvas>();
            scene.Track(compendium.gameObject.AddComponent<Canvas>());
            // The compendium gets its own Canvas and a child panel object, and the three pages
            // below are added as its children.
            compendium.Set("compendiumCanvasCanvas", compendium.GetComponent<Canvas>()).Set("compendiumPanel", scene.AddChild<Canvas>(compendium, "Panel").gameObject);
            DiceCanvas dice = scene.AddChild<DiceCanvas>(compendium);
            // The dice page takes its character and tier order from the two order lists, and its
            // items from the reward lists filled in Content.
            dice.Set("prefabDiceItem", diceItem.GetComponent<DiceItem>()).Set("charactersOrder", Asset<CharactersList>("charactersList"))
                .Set("tierOrder", Asset<DiceTiersList>("diceTiersList")).Set("allDicesRewards", Asset<DicesRewardsListsList>("dicesRewardsListsList"));
            BlessingsCanvas blessings = scene.AddChild<BlessingsCanvas>(compendium);
            // The blessings page takes its rows from the per-character compendium lists, here only
            // Kyr's.
            blessings.Set("panelInfoPrefab", panel.GetComponent<PanelBlessings>()).Set("blessingsList", Asset<OmensListsList>("omensListsList"))
                .Set("charactersListOrder", new List<CompendiumOmensList> { Asset<CompendiumOmensList>("KyrCompendium") });
            SentinelsCanvas sentinels = scene.AddChild<SentinelsCanvas>(compendium);
            sentinels.Set("prefabSentinelItem", sentinelItem.GetComponent<SentinelItem>()).Set("orderList", Asset<CharactersList>("charactersList"))
                .Set("sentinelsList", Asset<CompanionsList>("KyrSentinels"));
            // Subscribing to the bootstrap event lets the main menu initializer, which raises it,
            // start the compendium's setup.
            BootstrapScene.Listen(scene, "OnInitializeGameStatsAndCompendium", compendium.OnInitializeGameStatsAndCompendium);
            return compendium;
        }

        static GameObject Prefab(string name, params System.Type[] types) => SceneContent.Prefab(name, types);

        [Fact]
        public void The_main_menu_compendium_shows_what_the_discovery_records_hold_and_hides_the_rest()
        {
            // First boot: one die, one blessing and one sentinel are added to their discovered
            // lists, and each record is saved with the true argument.
            Content();
            Boot();
            Asset<DicesRewardsListsList>("dicesRewardsListsList").DiscoveredDice.Add("FireDie");
            Save.SaveDiscoveredDice(true);
            Asset<OmensListsList>("omensListsList").DiscoveredBlessings.Add("WardOmenData");
            Save.SaveDiscoveredBlessings(true);
            Asset<CompanionsListsList>("companionsListsList").DiscoveredSentinels.Add("Owl");
            Save.SaveDiscoveredSentinels(true);
            EngineLoop.Frame();
            Restart();
            Content();
            // Setup switches the localization on; the main menu comes once its table has loaded.
            Boot().Find<LocalizationManager>().gameObject.SetActive(true);
            Assert.True(EngineLoop.RunUntil(() => ReferenceSingleton<LocalizationManager>.Instance.LocalizationTableLoaded, 60));

            // The main menu scene holds a coroutine handler, input, the initializer and the
            // compendium. Ten frames run after loading so the initializer can raise the event and
            // the pages can fill.
            SceneContent scene = new SceneContent();
            scene.Add<CoroutineHandler>();
            BootstrapScene.AddInput(scene);
            scene.Add<MainMenuInitializer>();
            CompendiumCanvas compendium = Compendium(scene);
            scene.Load();
            EngineLoop.Run(10);

            // The previews (the die card with its 2D faces and 3D die, the animated sentinel) need their visual prefabs: the path
            // stops there, after the items are laid out.
            string hidden = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedQuestionMarkSixTimes();
            // Each die item is keyed by its die asset name. Its name text equals the hidden-name
            // text unless the die is discovered, so FireDie shows a name and IceDie does not.
            Dictionary<string, string> dice = compendium.GetComponentsInChildren<DiceItem>(true).ToDictionary(i => i.Dice.name, i => ((TMPro.TextMeshProUGUI)i.Get("nameTMP")).text);
            Assert.NotEqual(hidden, dice["FireDie"]);
            Assert.Equal(hidden, dice["IceDie"]);
            // Sentinel items are keyed by their companion asset name; Owl was discovered and Cat
            // was not.
            Dictionary<string, string> sentinels = compendium.GetComponentsInChildren<SentinelItem>(true).ToDictionary(i => i.RuntimeCompanionReward.CompanionData.name, i => i.NameTMP.text);
            Assert.NotEqual(hidden, sentinels["Owl"]);
            Assert.Equal(hidden, sentinels["Cat"]);
            // The first star blessing row holds one cell per blessing in list order, Ward then
            // Rune. A discovered cell shows its discovered image and hides the undiscovered one,
            // so the two patterns mirror each other.
            BlessingStateComponent[] cells = compendium.GetComponentInChildren<PanelBlessings>(true).ListStarBlessings[0].ToArray();
            Assert.Equal(new[] { true, false }, cells.Select(c => ((UnityEngine.UI.Image)c.Get("discoveredBlessing")).gameObject.activeSelf));
            Assert.Equal(new[] { false, true }, cells.Select(c => ((UnityEngine.UI.Image)c.Get("undiscoveredBlessing")).gameObject.activeSelf));
        }
    }
}
