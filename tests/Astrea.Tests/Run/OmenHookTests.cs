using Astrea;
using Astrea.BattleActions;
using UnityEngine;
using Xunit;
using static Astrea.Tests.Run.OmenTests;
using BattleRun = Astrea.Tests.Battle.BattleScene;

namespace Astrea.Tests.Run
{
    public class OmenHookTests : EngineTest
    {
        [Fact]
        public void An_end_of_turn_blessing_fires_when_the_player_ends_the_turn()
        {
            // Balance of Reckoning at an even soul heat: its affliction part then its boost, both purifying every enemy here.
            OmenLogic purify = BattleRun.Asset<BattleActionAreaEnemyOmenLogic>("purifyEnemiesLogic").Set("directPurifyCorruptEnum", DirectPurifyCorruptEnum.DirectPurify);
            BalanceOfReckoningOmenData omen = NodeWorld.Omen<BalanceOfReckoningOmenData>("Balance").Set("omenLogic", purify).Set("afflictionAmount", 3)
                .Set("boostOmenLogicActionFace", new OmenLogicActionFace { OmenLogic = purify, ActionFace = new ActionFace("Boost", 2, BattleRun.Asset<PurifyAction>("PurifyAction")) });
            BattleRun battle = Started(20, omen);
            Assert.True(battle.PlayerTurnReached());

            battle.EndTurn.OnEndTurnButtonPressed();
            // The end-of-turn blessing has fired once the enemy's turn is reached.
            Assert.True(EngineLoop.RunUntil(() => battle.Turns.CurrentTurn == battle.Turns.EnemyTurn, 2000));

            // 20 corruption less 3 from the affliction part and 2 from the boost leaves 15.
            Assert.Equal(15, EnemyCorruption());
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void The_fallen_star_blocks_runes_in_battle_and_turns_into_the_rising_star_in_its_slot_when_the_battle_ends()
        {
            OmenData rising = NodeWorld.Omen<OnStartOfTurnOmenData>("RisingStar");
            OmenData other = NodeWorld.Omen<OnStartOfTurnOmenData>("Tide");
            BattleRun battle = Started(5, NodeWorld.Omen<FallenStarOmenData>("FallenStar").Set("risingStarOmenData", rising), other);
            PlayerCurrentRunes runes = BattleRun.Asset<PlayerCurrentRunes>("playerCurrentRunes");
            Assert.True(battle.PlayerTurnReached());
            Assert.True(runes.PlayerHaveFallenStar);
            // The battle was entered from its map node.
            BattleRun.Maps.Map.MapLevels[0].NodeDatas[0].NodeEnum = NodeEnum.BATTLENORMAL;
            BattleRun.Maps.Map.MapLevels[0].NodeDatas[0].Reward = "normalBattleReward";
            // Marks the battle as entered from that node, so its end runs that node's reward.
            BattleRun.Maps.SetBattleScene();

            // Purifying the enemy's whole 5 corruption ends the battle.
            BattleRun.Asset<PurifyAction>("PurifyAction").CastTargetAmount(BattleRun.Enemies.activeCorruptedAnimals[0], 5, battle.Player);
            Assert.True(EngineLoop.RunUntil(() => battle.States.CurrentState == battle.States.EndOfBattleState, 3000));
            EngineLoop.Run(60);

            // The rising star takes the fallen star's first slot; the other blessing keeps its
            // place after it.
            Assert.Equal(new[] { rising, other }, NodeWorld.Omens.RuntimeOmens.ConvertAll(o => o.OmenData));
            Assert.False(runes.PlayerHaveFallenStar);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
