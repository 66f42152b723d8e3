/*
 * Exercises the companion reward node from roll to pick. Sentinels makes common-tier companions
 * for the current character and registers them in the tier list, the rarity table and the reward
 * starting-effect table that the reward reads. PanelPrefab builds the reward panel with one card,
 * and CompanionPanel adds the battle scene's companion holders and a pooled battle sentinel.
 * Reward hooks the generated-offer event to the spawned panel, collects a CompanionReward and
 * returns the single offer raised. The tests hand Sentinels and CompanionPanel to Node as its
 * setup, then check which sentinels are offered, the offered level, that a confirmed pick joins
 * the held companions and that an empty offer returns to the map.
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
    public class CompanionRewardTests : EngineTest
    {
        /// <summary>Sentinels of the common tier: the character's own, with their five levels and die.</summary>
        internal static CompanionData[] Sentinels(params string[] names)
        {
            CompanionTier tier = CompanionTier.COMMON;
            // Every sentinel and every one of its levels shares this one die, so nothing in an
            // offer depends on which sentinel or level carries it.
            CompanionDice die = A<CompanionDice>("SentinelDie");
            die.DiceTier = A<DiceTier>("CommonDiceTier");
            // Six identical Purify faces, so a roll gives the same face whichever side comes up.
            die.DiceFaces = Enumerable.Range(0, 6).Select(i => new DiceFace("Purify", 1, A<Astrea.BattleActions.PurifyAction>("PurifyAction"))).ToArray();
            CompanionData[] sentinels = names.Select(n =>
            {
                CompanionData s = A<CompanionData>(n);
                s.CompanionID = n;
                // Owned by the run's current character, so the character filter keeps each
                // sentinel unless a test reassigns Character, as the exclusion test does for s[2].
                s.Character = RunData.CurrentCharacter;
                s.AnimationData = Astrea.Tests.BattleActions.BattleRig.Animations(n);
                // Five levels indexed 0 to 4, which bounds the levels the level test can expect; 4
                // is its highest row.
                s.CompanionLevels = Enumerable.Range(0, 5).Select(i => new CompanionLevel(i, new StartingEffect[0], die)).ToArray();
                return s;
            }).ToArray();
            // One common list holds every sentinel, so all of them are candidates of the single
            // tier.
            A<CompanionsTierListsList>("companionsTierListsList").Set("companionsLists", new[] { A<CompanionsTierList>("CommonSentinels")
                .Set("companionTier", tier).Set("companions", sentinels.ToList()) });
            // A single rarity tier at 100 percent, so every tier roll lands on common.
            A<CompanionRarity>("companionRarity").Set("companionRarityTiers", new[] { new CompanionRarityTier { CompanionTiers = new[] { tier }, AppearancePercentage = 100 } });
            // One empty entry per companion level, five in all, so the reward's effect table has
            // an entry for each of levels 0 to 4 while adding no effects.
            A<CompanionRewardStartingEffect>("companionRewardStartingEffect").Set("companionRewardStartingEffects",
                Enumerable.Range(0, 5).Select(i => new CompanionRewardStartingEffect.LevelStartingEffects()).ToArray());
            return sentinels;
        }

        /// <summary>The reward panel prefab: its canvas and one sentinel card (the card's preview and its button).</summary>
        static GameObject PanelPrefab()
        {
            GameObject panel = GameObject.Prefab("CompanionRewardPanel", typeof(RectTransform), typeof(Canvas), typeof(CompanionRewardPanel));
            GameObject card = new GameObject("Card", typeof(RectTransform));
            card.transform.SetParent(panel.transform, false);
            card.AddComponent<CompanionRewardInstance>();
            card.AddComponent<CompanionRewardButton>();
            // The panel gets exactly one card, which one offered sentinel fills.
            panel.GetComponent<CompanionRewardPanel>().Set("companionRewardInstances", new[] { card.GetComponent<CompanionRewardInstance>() });
            // Six face previews on the card, one per die face, each with a ForgeDiceFace child.
            card.GetComponent<CompanionRewardInstance>().Set("diceFaceInstance2Ds", Enumerable.Range(0, 6).Select(i =>
            {
                GameObject face = new GameObject("Face" + i, typeof(RectTransform));
                face.transform.SetParent(card.transform, false);
                new GameObject("Forge", typeof(ForgeDiceFace)).transform.SetParent(face.transform, false);
                return face.AddComponent<DiceFaceInstance2D>();
            }).ToArray());
            SceneContent content = new SceneContent();
            // Passing true also tracks inactive children, so the content's Load covers every
            // component of panel and card.
            foreach (Component c in panel.GetComponentsInChildren<Component>(true)) content.Track(c);
            content.Load();
            UiRects(panel);
            return panel;
        }

        /// <summary>The battle scene's companion panel: its two holders and the battle sentinel prefab it spawns from the pool.</summary>
        internal static void CompanionPanel(SceneContent scene)
        {
            scene.Add<HeveliusOmensHandler>();
            GameObject sentinel = Astrea.Tests.BattleActions.BattleRig.Unit<CompanionCorruptionStats>("Sentinel", A<CompanionTargetEnum>("CompanionTargetEnum"),
                typeof(CompanionEffects), typeof(CompanionSpriteControl), typeof(CompanionInitializer));
            // The three battle parts are flagged as the companion used in battle before the prefab
            // is pooled.
            foreach (Component part in new Component[] { sentinel.GetComponent<CompanionCorruptionStats>(), sentinel.GetComponent<CompanionSpriteControl>(), sentinel.GetComponent<CompanionInitializer>() })
                part.Set("companionForBattle", true);
            // The prefab stays inactive, and copies come from the Pool.
            sentinel.SetActive(false);
            Pool.Add(sentinel);
            CompanionPanel panel = scene.Add<CompanionPanel>().Set("companionPrefab", sentinel);
            // Two holders, Left and Right, for the spawned battle sentinels.
            panel.Set("companionHolders", new[] { scene.AddChild<Transform>(panel, "Left").transform, scene.AddChild<Transform>(panel, "Right").transform });
        }

        [Fact]
        public void A_companion_reward_offers_a_sentinel_and_the_confirmed_pick_joins_the_current_companions()
        {
            CompanionData[] sentinels = null;
            // Sentinels runs inside Node's setup, so the array stays null until Node calls it.
            Node(() => sentinels = Sentinels("Owl"), CompanionPanel);
            RunData.CurrentCharacter.CharacterAchievement = A<CharacterAchievement>("MoonieAchievement");
            // The battle scene's panel receives the chosen companion, so a confirmed pick reaches
            // the battle side.
            A<RuntimeCompanionEvent>("OnRuntimeCompanionRewardChosen").EventListeners += Object.FindObjectOfType<CompanionPanel>().OnRuntimeCompanionRewardChosen;

            List<RuntimeCompanion> offer = Reward(1);
            CompanionRewardPanel panel = A<GalreNia.Variables.GameObjectReference>("companionRewardPanelReference").value.GetComponent<CompanionRewardPanel>();
            A<VoidEvent>("OnNewCompanionRewardChosenPositioned").EventListeners += _ => panel.OnNewCompanionRewardChosenPositioned();
            // A null pointer event selects the only card before the confirm button is pressed.
            panel.CompanionRewardInstances[0].GetComponent<CompanionRewardButton>().OnPointerDown(null);
            panel.OnConfirmButtonPressed();
            // 300 frames give the pick time to be positioned, join the companions and return the
            // run to the map.
            EngineLoop.Run(300);

            Assert.Empty(EngineLoop.Exceptions);
            Assert.Equal(sentinels, offer.Select(c => c.CompanionData));
            Assert.Equal(sentinels, Companions.RuntimeCompanions.Select(c => c.CompanionData));
            Assert.Equal(States.MapState, States.CurrentState);
        }

        /// <summary>The node's companion reward of this many sentinels, its panel listening to the roll: the sentinels offered.</summary>
        static List<RuntimeCompanion> Reward(int amount)
        {
            // Raised records every raise of the event; Single further down fails unless the reward
            // raised exactly once.
            List<List<RuntimeCompanion>> offers = Raised(A<ListRuntimeCompanionEvent>("OnRuntimeCompanionRewardsGenerated"));
            GalreNia.Variables.GameObjectReference panel = A<GalreNia.Variables.GameObjectReference>("companionRewardPanelReference");
            // panel.value is read when the event fires, because the panel exists only after the
            // reward spawns it from the prefab.
            A<ListRuntimeCompanionEvent>("OnRuntimeCompanionRewardsGenerated").EventListeners += c => panel.value.GetComponent<CompanionRewardPanel>().OnRuntimeCompanionRewardsGenerated(c);
            Collect(A<CompanionReward>("companionReward").Set("companionRewardAmount", amount).Set("companionRewardPanelPrefab", PanelPrefab()));
            EngineLoop.Run(30);
            Assert.Empty(EngineLoop.Exceptions);
            return offers.Single();
        }

        /// <summary>
        /// A held companion at the given level with no starting effects.
        /// </summary>
        static RuntimeCompanion Held(CompanionData data, int level) => new RuntimeCompanion(data, level, new List<StartingEffect>(), new List<StartingEffect>());

        [Fact]
        public void The_offer_leaves_out_sentinels_held_of_another_character_not_given_as_rewards_or_locked_at_low_level()
        {
            CompanionData[] s = null;
            // Five candidates, one left in per rule: s[1] is held, s[2] belongs to another
            // character, s[3] is barred from rewards, and s[4] is the one the test name has locked
            // at low level.
            Node(() => s = Sentinels("Owl", "Cat", "Fox", "Hawk", "Unknown Device"), CompanionPanel);
            Companions.RuntimeCompanions.Add(Held(s[1], 0));
            s[2].Character = A<Character>("Sothis");
            s[3].CantBePickedAsReward = true;
            // Every level costs 100 XP in this table.
            A<CharacterLevelTable>("characterLevelTable").Set("levelXP", new[] { 100, 100, 100, 100, 100, 100 });

            // Asking for five offers only s[0].
            Assert.Equal(new[] { s[0] }, Reward(5).Select(c => c.CompanionData));
        }

        [Fact]
        public void A_reward_with_no_sentinel_left_to_offer_ends_as_a_skip_back_to_the_map()
        {
            CompanionData[] s = null;
            Node(() => s = Sentinels("Owl"), CompanionPanel);
            // The only sentinel is already held, so nothing is left to offer.
            Companions.RuntimeCompanions.Add(Held(s[0], 0));

            // The offer is raised once, with no sentinels in it.
            Assert.Empty(Reward(3));
            EngineLoop.Run(200);

            Assert.Empty(EngineLoop.Exceptions);
            Assert.Equal(States.MapState, States.CurrentState);
            // The held sentinel is still the only companion, so the skip added none.
            Assert.Single(Companions.RuntimeCompanions);
        }

        /// <summary>
        /// Rows read (visits, held levels, expected level): no held with 0, 5 and 20 visits expect
        /// 0, 2 and 4; one held at 3 with no visits expects 0; held at 1 and 4 with 2 visits expect
        /// 2; two held at 4 expect 4.
        /// </summary>
        [Theory]
        [InlineData(0, new int[0], 0)]
        [InlineData(5, new int[0], 2)]
        [InlineData(20, new int[0], 4)]
        [InlineData(0, new[] { 3 }, 0)]
        [InlineData(2, new[] { 1, 4 }, 2)]
        [InlineData(0, new[] { 4, 4 }, 4)]
        public void The_offered_level_is_the_higher_of_the_sentinel_visits_level_and_one_above_the_weakest_held(int visits, int[] held, int level)
        {
            CompanionData[] s = null;
            Node(() => s = Sentinels("Owl", "Cat", "Fox"), CompanionPanel);
            // The visit counter is set directly, without any earlier shop or reward.
            RunData.SentinelShopOrRewardTimesVisitedCounter = visits;
            // Held levels go to s[1] and on, so s[0] is never held and there is always a sentinel
            // to offer.
            for (int i = 0; i < held.Length; i++) Companions.RuntimeCompanions.Add(Held(s[i + 1], held[i]));

            Assert.Equal(level, Reward(1).Single().CompanionLevel);
        }
    }
}
