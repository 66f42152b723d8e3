/*
 * Tests blessings (omens) firing during a battle, and one blessing being saved and loaded back
 * across a restart. Blessing turns an omen asset into one that purifies every enemy by its action
 * value. Started builds the battle scene with an omens panel and pooled prefabs, gives the player
 * three starter dice, one enemy at the given corruption and the held blessings, and then begins
 * the battle. Each battle test drives turns or actions and reads the lone enemy's corruption
 * through EnemyCorruption. The gap from the starting 20 shows how often, and by how much, a
 * blessing fired.
 */
using System.Collections.Generic;
using System.Linq;
using Astrea;
using Astrea.BattleActions;
using UnityEngine;
using Xunit;
using static Astrea.Tests.Run.RunWorld;
using BattleRun = Astrea.Tests.Battle.BattleScene;

namespace Astrea.Tests.Run
{
    public class OmenTests : EngineTest
    {
        /// <summary>A blessing whose logic purifies every enemy by its action value.</summary>
        static T Blessing<T>(string name, int purify) where T : OmenData
        {
            T omen = NodeWorld.Omen<T>(name);
            omen.EnableOmenLogic = true;
            // The shared purify-logic asset is set to direct purify, so each firing lowers every
            // enemy's corruption by ActionValue.
            omen.OmenLogic = BattleRun.Asset<BattleActionAreaEnemyOmenLogic>("purifyEnemiesLogic").Set("directPurifyCorruptEnum", DirectPurifyCorruptEnum.DirectPurify);
            omen.BattleAction = BattleRun.Asset<PurifyAction>("PurifyAction");
            omen.ActionValue = purify;
            return omen;
        }

        /// <summary>The battle scene with its omens panel, the player holding these blessings, a battle of one enemy started.</summary>
        internal static BattleRun Started(int corruption, params OmenData[] held)
        {
            BattleRun battle = new BattleRun();
            // The player prefab holds its feedback queue on its own object, where blessings look for it.
            SceneContent parts = new SceneContent();
            battle.Player.GetComponent<PlayerEffects>().Set("unitFeedbackHandler", parts.Track(battle.Player.AddComponent<UnitFeedbackHandler>()));
            parts.Load();
            // The feedback prefab is hooked into the omen icon prefab, and both join the pool
            // handler's prefab list before the scene loads.
            GameObject feedback = BattleRun.Prefab("OmenFeedback", typeof(OmenEffectFeedback));
            GameObject icon = BattleRun.Prefab("OmenInstance", typeof(OmenInstance));
            icon.GetComponent<OmenInstance>().Set("omenFeedbackPrefab", feedback);
            ((List<GameObject>)battle.Scene.Find<PoolHandler>().Get("prefabsToPool")).AddRange(new[] { feedback, icon });
            OmensPanel panel = battle.Scene.Add<OmensPanel>().Set("omenInstancePrefab", icon);
            battle.Load();
            // The dice pool holds three copies of a plain six-face starter die, and the battle
            // package holds one enemy, Wolf, at the given corruption.
            BattleRun.DicePool.SetInventoryItems(new List<InventoryItem> { new InventoryItem(BattleRun.PlayerDie("Starter", 1, 2, 3, 4, 5, 6), 3) });
            BattleRun.Package("Pack", NodeEnum.BATTLENORMAL, BattleRun.EnemyData("Wolf", corruption));
            // Held blessings are wrapped as runtime omens in the player's current omens before the
            // panel is initialized from that list.
            foreach (OmenData omen in held) BattleRun.Asset<PlayerCurrentOmens>("playerCurrentOmens").RuntimeOmens.Add(new RuntimeOmenData(omen));
            EngineLoop.Frame();
            panel.OnInitializeOmensPanel();
            battle.Battle.InitializeBattle(false, true);
            return battle;
        }

        /// <summary>
        /// Reads the first active corrupted enemy's current corruption, truncated to an int.
        /// </summary>
        internal static int EnemyCorruption() => (int)BattleRun.Enemies.activeCorruptedAnimals[0].GetComponent<CorruptionStats>().CurrentCorruption;

        [Fact]
        public void A_start_of_battle_blessing_fires_before_the_first_turn()
        {
            BattleRun battle = Started(20, Blessing<OnStartOfBattleOmenData>("Dawn", 3));

            Assert.True(battle.PlayerTurnReached());

            // The blessing's purify of 3, applied before the first turn, takes the enemy from 20
            // to 17.
            Assert.Equal(17, EnemyCorruption());
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Theory]
        [InlineData(0, 2)]   // no counter: every start of turn
        [InlineData(2, 1)]   // every second turn: the second only
        [InlineData(3, 0)]   // every third turn: not yet
        public void A_start_of_turn_blessing_fires_on_each_turn_its_counter_completes(int every, int fires)
        {
            // The blessing purifies 1 per firing, and the test reaches two starts of turn, so the
            // rows give 20 minus 2, minus 1 and minus 0.
            OnStartOfTurnOmenData omen = Blessing<OnStartOfTurnOmenData>("Tide", 1);
            omen.EnableOmenCounter = every > 0;
            omen.TriggerAmount = every;
            BattleRun battle = Started(20, omen);
            Assert.True(battle.PlayerTurnReached());

            // Ending the turn and waiting through the enemy turn brings a second start of the
            // player's turn.
            battle.EndTurn.OnEndTurnButtonPressed();
            Assert.True(EngineLoop.RunUntil(() => battle.Turns.CurrentTurn == battle.Turns.EnemyTurn, 2000));
            Assert.True(battle.PlayerTurnReached());

            Assert.Equal(20 - fires, EnemyCorruption());
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Theory]
        [InlineData(1, 19)]   // one purify of the player's: the counter of two not reached
        [InlineData(2, 17)]   // the second completes it: the blessing purifies too
        public void A_blessing_on_the_players_purify_counts_each_purify_of_an_enemy(int purifies, int left)
        {
            // The blessing counts the player's purifies of an enemy toward a trigger of two and
            // purifies 1 when it fires.
            OnPlayerPurifyUseBattleActionOmenData omen = Blessing<OnPlayerPurifyUseBattleActionOmenData>("Glow", 1).Set("playerPurifyOmenType", PlayerPurifyOmenType.ENEMY);
            omen.EnableOmenCounter = true;
            omen.TriggerAmount = 2;
            BattleRun battle = Started(20, omen);
            Assert.True(battle.PlayerTurnReached());

            // Each cast purifies 1: one cast leaves 19, and two casts leave 18, less the
            // blessing's 1 when the counter completes, giving 17.
            for (int i = 0; i < purifies; i++) BattleRun.Asset<PurifyAction>("PurifyAction").CastTargetAmount(BattleRun.Enemies.activeCorruptedAnimals[0], 1, battle.Player);
            EngineLoop.Run(120);

            Assert.Equal(left, EnemyCorruption());
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Theory]
        [InlineData(4, 18)]   // at least its minimum: the blessing purifies 6 of the 4 taken over its maximum
        [InlineData(5, 20)]   // below its minimum: nothing, the enemy stays at its maximum
        public void A_blessing_on_the_players_corrupt_fires_only_from_its_minimum_amount(int minimum, int left)
        {
            // The cast of 4 reaches a minimum of 4, so the blessing fires, and 20 plus 4 less its
            // 6 gives 18; against a minimum of 5 it does not fire and the enemy stays at 20.
            BattleRun battle = Started(20, Blessing<OnPlayerCorruptOmenData>("Ember", 6).Set("minimumCorruptAmount", minimum));
            Assert.True(battle.PlayerTurnReached());

            BattleRun.Asset<CorruptAction>("CorruptAction").CastTargetAmount(BattleRun.Enemies.activeCorruptedAnimals[0], 4, battle.Player);
            EngineLoop.Run(120);

            Assert.Equal(left, EnemyCorruption());
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void A_blessing_gained_is_saved_with_its_counter_when_the_node_ends_and_loads_back_on_continue()
        {
            OmenData omen = NodeWorld.Omen<OnStartOfTurnOmenData>("Kept");
            // Before the node's run starts, reward animations are turned off and Moonie's blessing
            // list is set to hold only Kept.
            NodeWorld.Node(() => { NodeWorld.OmenPools(new[] { omen }, new OmenData[0]); Save.SaveDisableRewardAnimationsSetting(true); });
            // The omens panel is subscribed by hand to the chosen-blessing event, so taking the
            // reward adds the blessing to the current omens.
            A<GalreNia.Events.OmenDataEvent>("OnOmenRewardChosenEvent").EventListeners += Object.FindObjectOfType<OmensPanel>().OnOmenRewardChosen;
            // This reward names Kept directly and skips the reward panel, handing the blessing
            // straight over.
            NodeWorld.Collect(A<OmenReward>("blessingReward").Set("specificOmenReward", true).Set("specificOmenDataReward", omen).Set("dontUseOmenRewardPanel", true));
            EngineLoop.Run(200);
            Assert.Equal(omen, NodeWorld.Omens.RuntimeOmens.Last().OmenData);
            // The counter is set to 2 after the blessing is gained, and a gold reward then ends
            // the node at the map state, where the run is saved.
            omen.SetCounter(2);
            NodeWorld.Collect(A<GoldReward>("goldReward").Set("goldAmount", 1));
            Assert.True(EngineLoop.RunUntil(() => NodeWorld.States.CurrentState == NodeWorld.States.MapState, 600));

            Restart();
            MainMenu();
            // After the restart a new asset also named Kept fills the pool, so the loaded blessing
            // is checked by name together with its restored counter of 2.
            NodeWorld.OmenPools(new[] { NodeWorld.Omen<OnStartOfTurnOmenData>("Kept") }, new OmenData[0]);
            Controller.ContinueGame();
            Assert.True(EngineLoop.RunUntil(GameScenesUtils.IsBattleScene, 600));

            RuntimeOmenData loaded = NodeWorld.Omens.RuntimeOmens.Last();
            Assert.Equal(("Kept", 2), (loaded.OmenData.name, loaded.OmenCounter));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
