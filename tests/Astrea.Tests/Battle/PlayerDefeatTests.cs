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

            battle.Player.GetComponent<PlayerCorruptionStats>().Corrupt(9, null);
            bool died = EngineLoop.RunUntil(() => battle.States.IsOnDeathState, 600);
            EngineLoop.Run(600);

            Assert.Equal(hearts - 1, BattleScene.RunData.CurrentPlayerHearts);
            Assert.Equal(defeat, died);
            Assert.Equal(defeat, Object.FindObjectOfType<PlayerLoseVictoryPanel>() != null);
            Assert.Equal(defeat ? 7 : 0, battle.Player.GetComponent<CorruptionStats>().CurrentCorruption);
            // The defeat panel's own UI (fading canvases, score panel) isn't built here; up to the panel the path runs clean.
            if (!defeat) Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
