/*
 * Drives a loaded battle scene through one over-corruption of the player and checks the hearts
 * left, the death state, the defeat panel's parts and the corruption afterwards. The scene is
 * loaded, the run's hearts set, a normal battle node packaged and the maps switched to battle,
 * with frames run before the player is corrupted.
 */
using Astrea;
using UnityEngine;
using Xunit;

namespace Astrea.Tests.Battle
{
    public class PlayerDefeatTests : EngineTest
    {
        [Theory]
        [InlineData(3, false)]  // a heart is lost, the corruption resets and the battle goes on
        [InlineData(1, true)]   // the last heart: death state and the defeat panel
        public void Corruption_past_the_maximum_takes_a_heart_and_the_last_heart_ends_in_defeat(int hearts, bool defeat)
        {
            BattleScene battle = new BattleScene().Load();
            BattleScene.RunData.CurrentPlayerHearts = hearts;
            BattleScene.Package("Pack", NodeEnum.BATTLENORMAL);
            BattleScene.Maps.SetBattleSceneSetupToBattle();
            EngineLoop.Run(10);

            // Nine is more than the player's corruption maximum, which EnemyActionTests shows
            // stopping at 7.
            battle.Player.GetComponent<PlayerCorruptionStats>().Corrupt(9, null);
            bool died = EngineLoop.RunUntil(() => battle.States.IsOnDeathState, 600);
            // Frames run whether or not death came, so the heart reset and the panel have time to
            // settle before the asserts.
            EngineLoop.Run(600);

            Assert.Equal(hearts - 1, BattleScene.RunData.CurrentPlayerHearts);
            Assert.Equal(defeat, died);
            PlayerLoseVictoryPanel panel = Object.FindObjectOfType<PlayerLoseVictoryPanel>();
            Assert.Equal(defeat, panel != null);
            if (defeat)
            {
                Assert.True(battle.States.IsOnDeathState);
                Assert.All(new[] { "losePanel", "continueButton", "tryAgainButton" }, part => Assert.True(((GameObject)panel.Get(part)).activeSelf));
                Assert.False(((GameObject)panel.Get("newRunButton")).activeSelf);
            }
            // Worked values: 3 hearts end as 2 with corruption back at 0, while 1 heart ends as 0
            // with corruption left at 7.
            Assert.Equal(defeat ? 7 : 0, battle.Player.GetComponent<CorruptionStats>().CurrentCorruption);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
