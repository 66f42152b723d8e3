using Astrea;
using Astrea.BattleActions;
using Astrea.GameStates;
using UnityEngine;
using Xunit;

namespace Astrea.Tests.Battle
{
    public class BattleEndTests : EngineTest
    {
        /// <summary>A battle entered from its map node (battle setup, the node's reward), up to the player's first turn.</summary>
        static BattleScene Entered(int area, NodeEnum node, CorruptedAnimalData enemy)
        {
            BattleScene battle = BattleScene.Started(5, enemy);
            // The area index and node 0 of level 0 are written before SetBattleScene below, so
            // that call sees the requested area, node kind and the "normalBattleReward" reward
            // key.
            BattleScene.Maps.MapPlayerTracker.CurrentAreaIndex = area;
            BattleScene.Maps.Map.MapLevels[0].NodeDatas[0].NodeEnum = node;
            BattleScene.Maps.Map.MapLevels[0].NodeDatas[0].Reward = "normalBattleReward";
            BattleScene.Maps.SetBattleScene();
            // Every test acts only from the player's first turn; if the battle never gets there,
            // setup fails here.
            Assert.True(battle.PlayerTurnReached());
            return battle;
        }

        /// <summary>
        /// Casts the purify action with amount 5 at the first active enemy; 5 is also the number
        /// every test passes to EnemyData.
        /// </summary>
        static void PurifyLastEnemy(BattleScene battle) =>
            BattleScene.Asset<PurifyAction>("PurifyAction").CastTargetAmount(BattleScene.Enemies.activeCorruptedAnimals[0], 5, battle.Player);

        [Fact]
        public void Winning_a_battle_node_scores_xp_unlocks_the_first_win_shows_the_victory_panel_hands_out_the_reward_and_returns_to_the_map()
        {
            ScoreXPItemData battleWon = BattleScene.Asset<ScoreXPItemData>("normalBattleWonScoreXPItemData");
            BattleScene.Asset<PlayerScoreXPData>("playerScoreXPData").Set("battleScoreXPItemDatasNodeEnums", new[] { new BattleScoreXPItemDatasNodeEnum
                { nodeEnum = NodeEnum.BATTLENORMAL, battleScoreXPItemDatas = new[] { new BattleScoreXPItemDatas { areaIndex = 0, scoreXPItemData = battleWon } } } });
            // A 25-gold reward is made the only normal-battle reward, so collecting it must raise
            // CurrentGold by exactly 25.
            GoldReward gold = BattleScene.Asset<GoldReward>("goldReward").Set("goldAmount", 25);
            BattleScene.NormalBattleReward.SetRewards(new Reward[] { gold });
            BattleScene battle = Entered(0, NodeEnum.BATTLENORMAL, BattleScene.EnemyData("Wolf", 5));
            // Gold is read after entering, so only the reward collected after the win can change
            // it.
            int goldBefore = BattleScene.RunData.CurrentGold;

            PurifyLastEnemy(battle);
            // Fails unless RunUntil reports that a victory panel appeared within its limit.
            Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<BattleVictoryPanel>() != null, 3000));
            BattleVictoryPanel panel = Object.FindObjectOfType<BattleVictoryPanel>();
            Assert.Same(battle.States.EndOfBattleState, battle.States.CurrentState);
            Assert.Contains(BattleScene.Asset<PlayerScoreXPData>("playerScoreXPData").ScoreXPItemDatasRuntime, x => x.scoreXPItemData == battleWon && x.scoreXPItemAmount == 1);
            Assert.True(BattleScene.Asset<AchievementData>("purificationPioneerAchievementData").IsUnlocked());
            Assert.Equal("NormalBattleRewardHolder", panel.RewardHolder.name);
            Assert.True(panel.CurrentButton.activeSelf);

            // Collecting all rewards makes the gold reward current, and the loop then has to reach
            // the map state.
            battle.States.EndOfBattleState.CollectAllRewardsButtonPressed();
            Assert.Same(gold, battle.States.EndOfBattleState.CurrentReward);
            Assert.True(EngineLoop.RunUntil(() => battle.States.CurrentState == battle.States.MapState, 3000));
            Assert.Equal(goldBefore + 25, BattleScene.RunData.CurrentGold);
            Assert.Empty(BattleScene.Enemies.activeCorruptedAnimals);
            // Exceptions caught during the loop's runs are gathered here; any of them fails the
            // test.
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Theory]
        [InlineData(2, true)]    // the last area's boss: the run ends, the panel leads on to Astrea's Gate without rewards
        [InlineData(1, false)]   // an earlier boss: the run goes on, the panel hands out the node's reward
        public void A_boss_win_ends_the_run_only_in_the_last_area(int area, bool runEnds)
        {
            CorruptedAnimalData boss = BattleScene.EnemyData("Boss", 5);
            // The boss gets misc data with enableOnBossDefeatedEvent set, unlike the plain enemy
            // in the first test.
            boss.EnableUnitsMiscData = true;
            boss.UnitsMiscData = BattleScene.Asset<UnitsMiscData>("BossMiscData").Set("enableOnBossDefeatedEvent", true);
            BattleScene.NormalBattleReward.SetRewards(new Reward[] { BattleScene.Asset<GoldReward>("goldReward") });
            BattleScene battle = Entered(area, NodeEnum.BATTLEBOSS, boss);
            battle.States.SetLoading(false);

            PurifyLastEnemy(battle);
            Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<BattleVictoryPanel>() != null, 3000));
            // The run time is sampled when the panel appears, then 30 more loop steps run; for
            // area 2 (runEnds true) the time must stay equal, for area 1 it must have changed.
            float runTime = BattleScene.Asset<PlayerRunStats>("playerRunStats").RunTotalTime;
            EngineLoop.Run(30);

            Assert.Equal(runEnds, BattleScene.Asset<PlayerRunStats>("playerRunStats").RunTotalTime == runTime);
            BattleVictoryPanel panel = Object.FindObjectOfType<BattleVictoryPanel>();
            // When the run ends, the panel offers continueButton and has no reward holder;
            // otherwise it offers collectRewardsButton together with a reward holder.
            Assert.Equal(runEnds ? "continueButton" : "collectRewardsButton", panel.CurrentButton.name);
            Assert.Equal(!runEnds, panel.RewardHolder != null);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
