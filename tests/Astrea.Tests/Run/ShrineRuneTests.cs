/*
 * Tests that a virtue blessing, reached either through a shrine's heart sacrifice or as a plain
 * reward, writes a new Purify rune with value 2 into the player's runes panel. RunesPanel pools
 * the rune and omen feedback prefabs and wires the panel the way the battle scene would. Runes
 * uses it to start a run node whose blessing pool holds only the given virtue, and hooks the
 * reward events so the single card shows the generated omen. Pick then presses and confirms that
 * card. Each test calls Runes first, then collects a reward, then calls Pick, and finally reads
 * the rune slots.
 */
using System.Collections.Generic;
using System.Linq;
using Astrea;
using Astrea.BattleActions;
using GalreNia.Events;
using GalreNia.Variables;
using UnityEngine;
using Xunit;
using static Astrea.Tests.Run.RunWorld;
using static Astrea.Tests.Run.NodeWorld;

namespace Astrea.Tests.Run
{
    public class ShrineRuneTests : EngineTest
    {
        /// <summary>A virtue blessing: it gives the player a new rune of this action in an empty slot.</summary>
        static OnNewRuneOmenData Virtue(string name, bool mostRight) => Omen<OnNewRuneOmenData>(name)
            .Set("runesPanelGameObjectReference", A<GameObjectReference>("runesPanelReference")).Set("mostRight", mostRight).Set("specificRuneBattleAction", null);

        /// <summary>The battle scene's runes panel, its rune prefab pooled, set up as the battle scene's start does.</summary>
        static void RunesPanel(SceneContent scene)
        {
            // The rune prefab is built and loaded in its own content, outside the scene, so only
            // the pool holds it.
            SceneContent prefab = new SceneContent();
            RuneInstance rune = prefab.Add<RuneInstance>("Rune");
            prefab.Load();
            rune.gameObject.SetActive(false);
            Pool.Add(rune.gameObject);
            // The panel is found through the same reference that Virtue puts on the omen, so the
            // omen and the assertions act on one panel.
            RunesPanelInitializer runes = A<GameObjectReference>("runesPanelReference").value.GetComponent<RunesPanelInitializer>();
            GameObject feedback = Prefab("OmenFeedback", typeof(RectTransform), typeof(OmenEffectFeedback));
            Pool.Add(feedback);
            ((GameObject)scene.Find<OmensPanel>().Get("omenInstancePrefab")).GetComponent<OmenInstance>().Set("omenFeedbackPrefab", feedback);
            A<GameObjectReference>("playerGameObjectReference").value = scene.Add<UnitFeedbackHandler>("Player").gameObject;
            // There are seven positions, indexes 0 to 6, one for each rune slot the tests inspect.
            runes.Set("runeInstancePrefab", rune.gameObject).Set("runePositions", Enumerable.Range(0, 7).Select(i => new GameObject("Position" + i).transform).ToArray());
        }

        /// <summary>A run at its node, the runes panel set up, the blessing reward's card showing this virtue.</summary>
        static RunesPanelInitializer Runes(OnNewRuneOmenData virtue, out OmenRewardInstance card)
        {
            // The node's scene callback fills this local later, and the lambda on the
            // rewards-generated listener reads it.
            OmenRewardInstance shown = null;
            // The action and value set here are the ones the assertions look for in the chosen
            // slot.
            virtue.BattleAction = A<PurifyAction>("PurifyAction");
            virtue.ActionValue = 2;
            // The virtue is the only entry in the first omen pool and the second pool is empty, so
            // any blessing drawn is this virtue. Reward animations are turned off in the save
            // before the scene loads.
            Node(() => { OmenPools(new OmenData[] { virtue }, new OmenData[0]); Save.SaveDisableRewardAnimationsSetting(true); }, scene => { RunesPanel(scene); shown = scene.Add<OmenRewardInstance>(); });
            RunesPanelInitializer runes = A<GameObjectReference>("runesPanelReference").value.GetComponent<RunesPanelInitializer>();
            // The panel is initialized only after the node's scene is up, so it builds its runes
            // on the panel that RunesPanel wired.
            runes.Initialize();
            A<OmenDataEvent>("OnOmenRewardChosen").EventListeners += Object.FindObjectOfType<OmensPanel>().OnOmenRewardChosen;
            // Only the first generated omen goes onto the card; with a one-entry pool, that omen
            // is the virtue.
            A<ListOmenDataEvent>("OnOmenRewardsGenerated").EventListeners += o => shown.Set("omenData", o[0]);
            // An out parameter can't be captured by a lambda, so the card is copied out of the
            // captured local.
            card = shown;
            return runes;
        }

        /// <summary>
        /// A common-tier reward that yields exactly one blessing, with a bare Canvas prefab
        /// standing in for its panel.
        /// </summary>
        static OmenReward Blessing() => A<OmenReward>("virtueReward").Set("omenTier", A<OmenTier>("CommonOmenTier")).Set("omenRewardAmount", 1)
            .Set("omenRewardPanelPrefab", GameObject.Prefab("OmenRewardPanel", typeof(Canvas)));

        /// <summary>
        /// Thirty frames let the card appear before it is pressed and confirmed, and 200 frames let
        /// the chosen omen add its rune.
        /// </summary>
        static void Pick(OmenRewardInstance card)
        {
            EngineLoop.Run(30);
            card.OnPointerDown(null);
            card.OnConfirmRewardButtonPressed();
            EngineLoop.Run(200);
        }

        [Fact]
        public void A_shrine_plays_its_music_and_its_virtue_blessing_gives_the_player_a_new_rune()
        {
            RunesPanelInitializer runes = Runes(Virtue("RuneOfFaith", false), out OmenRewardInstance card);
            List<Void> music = Raised(A<VoidEvent>("OnPlayShrineBGM"));

            // Collecting the shrine reward must leave the game in the player-reward state before
            // the shrine's button is used.
            Collect(A<ShrineReward>("shrineReward"));
            Assert.Equal(States.PlayerRewardState, States.CurrentState);
            // The shrine's button: the heart's sacrifice draws its clearing reward, a virtue blessing.
            SacrificeHeartShrineEventAction sacrifice = A<SacrificeHeartShrineEventAction>("sacrificeHeart")
                .Set("possibleClearingRewards", new[] { A<ClearingReward>("virtueClearing").Set("rewards", new Reward[] { Blessing() }) });
            sacrifice.GetEventButtonResultText("");
            sacrifice.ExecuteAction(null);
            Pick(card);

            Assert.Empty(EngineLoop.Exceptions);
            Assert.Single(music);
            // With mostRight false and the default new-rune type, the rune lands in slot 6, the
            // last of the seven.
            Assert.Equal(A<PurifyAction>("PurifyAction"), runes.Runes[6].BattleAction);
            Assert.Equal(2, runes.PlayerCurrentRunes.NonShuffledRunes[6].ActionValue);
        }

        /// <summary>
        /// AddRune with mostRight true puts the rune in slot 1, and ReplaceRune with mostRight
        /// false puts it in slot 0.
        /// </summary>
        [Theory]
        [InlineData(NewRuneType.AddRune, true, 1)]
        [InlineData(NewRuneType.ReplaceRune, false, 0)]
        public void A_virtue_blessing_takes_the_slot_its_kind_and_side_name(NewRuneType kind, bool mostRight, int slot)
        {
            RunesPanelInitializer runes = Runes(Virtue("RuneOfHope", mostRight).Set("newRuneType", kind), out OmenRewardInstance card);

            Collect(Blessing());
            Pick(card);

            Assert.Empty(EngineLoop.Exceptions);
            // Only the named slot may hold Purify; every other of the seven slots must hold
            // something else.
            Assert.Equal(Enumerable.Range(0, 7).Select(i => i == slot), runes.PlayerCurrentRunes.NonShuffledRunes.Select(r => r.BattleAction == A<PurifyAction>("PurifyAction")));
        }
    }
}
