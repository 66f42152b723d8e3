/*
 * Drives a battle through its turns with BattleScene and checks how dice move between the dice
 * pool, draw pool, hand and discard, which enemies spawn from the package, and the return to the
 * map once the last enemy is purified. Each test builds its own battle and advances the engine
 * with EngineLoop until a turn or state is reached within a bound. It then asserts counts and that
 * EngineLoop.Exceptions stayed empty. The expected numbers rest on the player drawing three dice a
 * turn, as BattleScene sets the character up.
 */
using System.Collections.Generic;
using System.Linq;
using Astrea;
using Astrea.BattleActions;
using UnityEngine;
using Xunit;

namespace Astrea.Tests.Battle
{
    public class BattleJobTests : EngineTest
    {
        /// <summary>The battle scene with the player's dice, one battle package on the player's node, the battle started.</summary>
        static BattleScene Started(int dice, params string[] enemies) => BattleScene.Started(dice, enemies.Select(e => BattleScene.EnemyData(e, 5)).ToArray());

        /// <summary>
        /// True once the player turn and the choose-action state are both current within
        /// BattleScene's bound.
        /// </summary>
        static bool PlayerTurnReached(BattleScene battle) => battle.PlayerTurnReached();

        /// <summary>
        /// The hand holder singleton's list, read again at each access, so it shows the hand at the
        /// moment of the assertion.
        /// </summary>
        static List<DiceInstance> Hand => PlayerDiceHandHolder.Instance.handDices;

        [Fact]
        public void Initialize_battle_spawns_the_package_enemies_refills_the_draw_pool_and_starts_the_draw_turn()
        {
            // A die put in the discard before the start shows that initialization empties it: the
            // discard is asserted to be 0 below.
            BattleScene.Discard.IncreaseDiceAmount(BattleScene.PlayerDie("Old", 1));
            BattleScene battle = Started(5, "Wolf", "Fox");

            Assert.True(EngineLoop.RunUntil(() => battle.Turns.CurrentTurn == battle.Turns.DrawTurn, 2000));
            // The names are sorted so that the two enemies may spawn in either order.
            Assert.Equal(new[] { "Fox", "Wolf" }, BattleScene.Enemies.activeCorruptedAnimals.Select(e => e.GetComponent<CorruptedAnimalActivation>().Get("corruptedAnimalData"))
                .Cast<CorruptedAnimalData>().Select(d => d.CorruptedAnimalName).OrderBy(n => n));
            Assert.All(BattleScene.Enemies.activeCorruptedAnimals, e => Assert.True(e.activeInHierarchy));
            // Exactly the five starter dice: the old discarded die is not folded into the draw
            // pool.
            Assert.Equal(5, BattleScene.DrawPool.GetDicesAmount());
            Assert.Equal(0, BattleScene.Discard.GetDicesAmount());
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void The_draw_turn_moves_dice_to_the_hand_and_rolls_each_to_a_face_the_same_for_a_seed()
        {
            // Builds a fresh battle, seeds both Unity's generator and the game's System.Random,
            // and returns the face index rolled by each die in the hand.
            int[] Roll(int seed)
            {
                Restart();
                BattleScene battle = Started(5, "Wolf");
                // Seeding comes after the start but before the wait for the player turn, so the
                // rolls made during that wait use the seeded generators.
                Random.InitState(seed);
                RandomUtilities.RNGSingleton = new System.Random(seed);
                Assert.True(PlayerTurnReached(battle));

                // Three dice drawn from five leave two in the draw pool.
                Assert.Equal(3, Hand.Count);
                Assert.Equal(2, BattleScene.DrawPool.GetDicesAmount());
                // Each die's action face must be the very face object at its rolled index.
                Assert.All(Hand, d => Assert.Same(d.Dice.GetDiceFaces()[d.RolledDiceFaceIndex], d.ActionFace));
                Assert.All(Hand, d => Assert.Equal(DiceState.OnHand, d.DiceState));
                Assert.False(DiceRollingHandler.Instance.IsDiceRolling);
                Assert.Empty(EngineLoop.Exceptions);
                return Hand.Select(d => d.RolledDiceFaceIndex).ToArray();
            }

            int[] first = Roll(11);
            // The same seed must repeat the indices, and seed 12 must give a different sequence.
            Assert.Equal(first, Roll(11));
            Assert.NotEqual(first, Roll(12));
        }

        [Fact]
        public void Ending_the_turn_discards_the_hand_for_the_enemy_turn_and_purifying_the_last_enemy_ends_the_battle_on_the_map()
        {
            BattleScene battle = Started(5, "Wolf");
            Assert.True(PlayerTurnReached(battle));

            battle.EndTurn.OnEndTurnButtonPressed();
            Assert.True(EngineLoop.RunUntil(() => battle.Turns.CurrentTurn == battle.Turns.EnemyTurn, 2000));
            Assert.Empty(Hand);
            Assert.Equal(3, BattleScene.Discard.GetDicesAmount());
            Assert.True(PlayerTurnReached(battle));
            // BattleScene wires the corrupt action to land on the player, so the enemy turn raises
            // the player's corruption above zero.
            Assert.True(battle.Player.GetComponent<CorruptionStats>().CurrentCorruption > 0);

            // Purifying 5 takes the only enemy's full starting corruption. The battle must then
            // pass through the end-of-battle state back to the map state.
            BattleScene.Asset<PurifyAction>("PurifyAction").CastTargetAmount(BattleScene.Enemies.activeCorruptedAnimals[0], 5, battle.Player);
            Assert.True(EngineLoop.RunUntil(() => battle.States.CurrentState == battle.States.MapState, 3000));
            Assert.True(battle.States.EndOfBattleStateAlreadyCalled);
            Assert.Empty(BattleScene.Enemies.activeCorruptedAnimals);
            Assert.Empty(EngineLoop.Exceptions);
        }

        /// <summary>
        /// Each row gives the pool and discard placed before a draw of three, and the counts
        /// expected after it. The hand is whatever left the two piles.
        /// </summary>
        [Theory]
        [InlineData(5, 0, 2, 0)]   // enough in the pool: no reshuffle
        [InlineData(1, 4, 2, 0)]   // the pool runs out: the discard is shuffled back in and the draw completes
        [InlineData(1, 0, 0, 0)]   // nothing to reshuffle: the short draw stands
        public void A_draw_past_the_pool_reshuffles_the_discard(int pool, int discard, int poolAfter, int discardAfter)
        {
            BattleScene battle = new BattleScene().Load();
            PlayerDice die = BattleScene.PlayerDie("Starter", 1, 2, 3, 4, 5, 6);
            // The dice pool holds as many starter dice as the row's two piles together.
            BattleScene.DicePool.SetInventoryItems(new List<InventoryItem> { new InventoryItem(die, pool + discard) });
            BattleScene.Package("Pack", NodeEnum.BATTLENORMAL, BattleScene.EnemyData("Wolf", 5));
            EngineLoop.Frame();
            battle.Battle.InitializeBattle(false, true);
            EngineLoop.RunUntil(() => battle.Turns.CurrentTurn == battle.Turns.DrawTurn, 2000);
            // Once the draw turn is current, the piles that initialization filled are replaced
            // with the row's counts.
            BattleScene.DrawPool.SetInventoryItems(new List<InventoryItem> { new InventoryItem(die, pool) });
            if (discard > 0) BattleScene.Discard.IncreaseDiceAmount(die, discard);

            Assert.True(PlayerTurnReached(battle));
            // For the middle row, one die is drawn and the four discarded dice are shuffled back.
            // Two more are drawn, leaving two in the pool and a hand of 1 + 4 - 2 - 0 = 3.
            Assert.Equal(pool + discard - poolAfter - discardAfter, Hand.Count);
            Assert.Equal(poolAfter, BattleScene.DrawPool.GetDicesAmount());
            Assert.Equal(discardAfter, BattleScene.Discard.GetDicesAmount());
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
