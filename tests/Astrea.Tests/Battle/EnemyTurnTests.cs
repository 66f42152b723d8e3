/*
 * Runs one enemy through an enemy turn and checks where its rolled face's action lands. It
 * compares the player's corruption and the enemy's over-corruption gauge with the rolled value, or
 * counts the player's dice after a hex face. Each test starts the battle, waits for the player's
 * first turn with the enemy's die rolled, and swaps the face's target logic in before the enemy
 * acts. It then ends the turn and asserts.
 */
using System.Linq;
using Astrea;
using Astrea.BattleActions;
using Astrea.GameElements;
using UnityEngine;
using Xunit;

namespace Astrea.Tests.Battle
{
    public class EnemyTurnTests : EngineTest
    {
        /// <summary>The battle up to the player's first turn, the enemy's die spawned and rolled; returns the rolled face's value.</summary>
        static (BattleScene, int) AtPlayerTurn(CorruptedAnimalData enemy)
        {
            // Three starter dice; the enemy's die has already been spawned and rolled by the time
            // the player turn is reached.
            BattleScene battle = BattleScene.Started(3, enemy);
            Assert.True(battle.PlayerTurnReached());
            CorruptedAnimalActivation activation = BattleScene.Enemies.activeCorruptedAnimals[0].GetComponent<CorruptedAnimalActivation>();
            Assert.True(activation.BasicDiceSpawned);
            DiceInstance die = activation.BasicDiceInstance;
            Assert.Same(die.Dice.GetDiceFaces()[die.RolledDiceFaceIndex], die.ActionFace);
            // The returned value is the rolled face's modified action value, the amount the tests
            // expect to see applied.
            return (battle, ((DiceFace)die.ActionFace).ModifiedActionValue);
        }

        static void EnemyTurn(BattleScene battle)
        {
            // Passes the enemy turn and waits until control comes back to the player.
            battle.EndTurn.OnEndTurnButtonPressed();
            Assert.True(EngineLoop.RunUntil(() => battle.Turns.CurrentTurn == battle.Turns.EnemyTurn, 2000));
            Assert.True(battle.PlayerTurnReached());
        }

        static int Corruption(GameObject unit) => (int)unit.GetComponent<CorruptionStats>().CurrentCorruption;

        [Fact]
        public void The_enemy_turn_activates_the_rolled_face_of_the_enemy_die_on_the_player()
        {
            var (battle, rolled) = AtPlayerTurn(BattleScene.EnemyData("Wolf", 5));

            EnemyTurn(battle);

            // The player starts at no corruption, so a value equal to the rolled one means the
            // face was applied once.
            Assert.Equal(rolled, Corruption(battle.Player));
            Assert.Empty(EngineLoop.Exceptions);
        }

        /// <summary>
        /// Finds the logic type by name in the Astrea.GameElements namespace of EnemyActionLogic's
        /// assembly, and the asset of the same name.
        /// </summary>
        static EnemyActionLogic Logic(string name) =>
            (EnemyActionLogic)SceneContent.Asset(typeof(EnemyActionLogic).Assembly.GetType("Astrea.GameElements." + name), name);

        [Theory]
        [InlineData("EnemyActionLogic_SelfTarget", "enemy")]
        [InlineData("EnemyActionLogic_AllTargets", "player enemy")]
        [InlineData("EnemyActionLogic_AllEnemies", "enemy")]
        [InlineData("EnemyActionLogic_RandomTarget", "player|enemy")]
        [InlineData("EnemyActionLogic_RandomCompanionTarget", "")]   // no companion: the face does nothing
        [InlineData("EnemyActionLogic_CorruptionSource", "")]        // no corruption source in the battle
        public void The_face_logic_picks_whom_the_enemy_face_lands_on(string logic, string hits)
        {
            var (battle, rolled) = AtPlayerTurn(BattleScene.EnemyData("Wolf", 2));
            // The logic is replaced after the roll but before the enemy turn, so only the
            // targeting changes.
            BattleScene.Asset<CorruptAction>("CorruptAction").enemyActionLogic = Logic(logic);
            CorruptedAnimalCorruptionStats enemy = BattleScene.Enemies.activeCorruptedAnimals[0].GetComponent<CorruptedAnimalCorruptionStats>();

            EnemyTurn(battle);

            // Corrupting an enemy at its full corruption fills its over-corruption gauge (of 10).
            int onPlayer = Corruption(battle.Player), onEnemy = (int)System.Math.Round(enemy.GetOverCorruptionPercentage() * 10);
            // Names every side whose amount equals the roll, separated by a space: "player enemy"
            // when both match, "" when neither.
            string hit = string.Join(" ", new[] { onPlayer == rolled ? "player" : null, onEnemy == rolled ? "enemy" : null }.Where(h => h != null));
            // The expected value lists alternatives separated by '|'. "player|enemy" accepts
            // either name, and "" accepts only no hit.
            Assert.Contains(hit, hits.Split('|'));
            Assert.Equal(hit.Contains("player") ? rolled : 0, onPlayer);
            Assert.Equal(hit.Contains("enemy") ? rolled : 0, onEnemy);
            // The enemy's own corruption stays at its starting 2.
            Assert.Equal(2, Corruption(enemy.gameObject));
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Theory]
        [InlineData("EnemyActionLogic_Cast", false)]        // one hex die, the face value unused
        [InlineData("EnemyActionLogic_CastAmount", true)]   // as many hex dice as the face value
        public void A_hex_face_adds_hex_dice_to_the_player_draw_pool(string logic, bool byValue)
        {
            CorruptedAnimalData data = BattleScene.EnemyData("Wolf", 5);
            HexAction hex = BattleScene.Asset<HexAction>("HexAction");
            // The enemy's faces are replaced before the battle starts, so the rolled face is a hex
            // face.
            data.DiceList[0].DiceFaces = System.Array.ConvertAll(new[] { 1, 2, 3, 4, 5, 6 }, v => new DiceFace("Hex" + v, v, hex));
            var (battle, rolled) = AtPlayerTurn(data);
            // The hex gives a die of six zero faces and targets the draw pool. It reuses the
            // reshuffle handler's receive-dice animation.
            hex.Set("enableEnemyLogics", true).Set("dice", BattleScene.PlayerDie("Hex", 0, 0, 0, 0, 0, 0)).Set("targetPlayerDicePool", BattleScene.DrawPool)
                .Set("receiveDiceAnimationPrefab", BattleScene.Asset<ReshuffleDiscardedDicesHandler>("reshuffleDiscardedDicesHandler").Get("receiveDiceAnimationPrefab"));
            hex.enemyActionLogic = Logic(logic);

            EnemyTurn(battle);

            // Every player die is counted, wherever it now lies, out of the three starters.
            int dice = BattleScene.DrawPool.GetDicesAmount() + BattleScene.Discard.GetDicesAmount() + PlayerDiceHandHolder.Instance.handDices.Count;
            // Cast adds one die, making 4. CastAmount with a rolled 5 adds five, making 8.
            Assert.Equal(3 + (byValue ? rolled : 1), dice);
            // The hex face adds dice only; the player's corruption stays at zero.
            Assert.Equal(0, Corruption(battle.Player));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
