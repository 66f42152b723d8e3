/*
 * Fires enemy corrupt actions through the player-target and self-target action logic assets, then
 * checks where the corruption lands and where it stops. Each test gets a fresh rig, with the
 * player starting at 0 corruption and a crab at 10.
 */
using Astrea;
using Astrea.BattleActions;
using Astrea.GameElements;
using UnityEngine;
using Xunit;

namespace Astrea.Tests.BattleActions
{
    public class EnemyActionTests : EngineTest
    {
        readonly BattleRig battle;
        readonly GameObject enemy;

        public EnemyActionTests()
        {
            battle = new BattleRig();
            enemy = battle.Enemy("Crab", 10);
        }

        [Fact]
        public void An_enemy_corrupt_face_raises_the_player_corruption()
        {
            // The player-target logic finds the player through playerGameObjectReference, which
            // the rig points at its player.
            BattleRig.Asset<EnemyActionLogic_PlayerTarget>("EnemyActionLogic_PlayerTarget")
                .ActivateAction(BattleRig.Asset<CorruptAction>("CorruptAction"), 3, enemy);
            EngineLoop.Run(10);

            Assert.Equal(3, battle.Player.GetComponent<CorruptionStats>().CurrentCorruption);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void A_self_target_face_lands_on_the_enemy_itself()
        {
            CorruptionStats stats = enemy.GetComponent<CorruptionStats>();
            // Purifying by 6 takes the crab from 10 to 4, leaving room below its cap for the
            // self-corruption to show.
            stats.Purify(6, battle.Player);
            EngineLoop.Run(10);

            BattleRig.Asset<EnemyActionLogic_SelfTarget>("EnemyActionLogic_SelfTarget")
                .ActivateAction(BattleRig.Asset<CorruptAction>("CorruptAction"), 2, enemy);
            EngineLoop.Run(10);

            // 4 plus the 2 from the self-target face; the player stays at 0.
            Assert.Equal(6, stats.CurrentCorruption);
            Assert.Equal(0, battle.Player.GetComponent<CorruptionStats>().CurrentCorruption);
        }

        [Fact]
        public void The_player_corruption_stops_at_its_maximum()
        {
            BattleRig.Asset<EnemyActionLogic_PlayerTarget>("EnemyActionLogic_PlayerTarget")
                .ActivateAction(BattleRig.Asset<CorruptAction>("CorruptAction"), 20, enemy);
            EngineLoop.Run(10);

            // 20 is asked for but only 7 is kept, because the player's maximum caps the value.
            Assert.Equal(7, battle.Player.GetComponent<CorruptionStats>().CurrentCorruption);
        }
    }
}
