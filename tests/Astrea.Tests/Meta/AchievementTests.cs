/*
 * Tests unlocking achievements: saving them across a restart, the run conditions that block
 * unlocking, and the arch-oracle achievement. StartWithAchievements fills the list, boots and
 * makes Kyr current. It has to run again after Restart, because Restart makes SceneContent forget
 * its assets.
 */
using System.Collections.Generic;
using Astrea.BattleActions;
using Astrea.RunModifiers;
using UnityEngine;
using Xunit;

namespace Astrea.Tests.Meta
{
    public class AchievementTests : MetaTest
    {
        static AchievementsList List => Asset<AchievementsList>("achievementsList");
        static GameController Game => Asset<GameController>("gameController");
        /// <summary>
        /// Each call sets the asset's id to its name, so the ids match the strings checked in
        /// UnlockedAchievements.
        /// </summary>
        static AchievementData Achievement(string id) => Asset<AchievementData>(id).Set("id", id);

        /// <summary>The achievements list as the asset holds it: two achievements and the arch-oracle one, which counts among them.</summary>
        static void StartWithAchievements()
        {
            // "archOracle" is in the list and is also the arch-oracle entry.
            List.Set("achievementDatas", new List<AchievementData> { Achievement("first"), Achievement("second"), Achievement("archOracle") })
                .Set("characterAchievementDataList", new List<AchievementsList.CharacterAchievementDataList>())
                .Set("archOracleAchievementData", Achievement("archOracle"));
            Boot();
            Character kyr = Asset<Character>("Kyr");
            kyr.CharacterName = "Kyr";
            Asset<PlayerRunData>("playerRunData").SetCurrentCharacter(kyr);
        }

        [Fact]
        public void An_unlocked_achievement_is_saved_and_unlocked_again_after_a_restart()
        {
            StartWithAchievements();

            Achievement("first").Unlock();
            // A frame runs after the unlock and before Restart.
            EngineLoop.Frame();
            Restart();
            StartWithAchievements();
            EngineLoop.Run(5);

            Assert.True(Achievement("first").IsUnlocked());
            Assert.False(Achievement("second").IsUnlocked());
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Theory]
        [InlineData("demo")]
        [InlineData("mod")]
        [InlineData("modifier")]
        [InlineData("daily")]
        [InlineData("virtues")]
        [InlineData("otherCharacter")]
        public void Runs_that_do_not_count_unlock_nothing(string gate)
        {
            StartWithAchievements();
            AchievementData first = Achievement("first");
            // Each case sets up one condition; the default one makes "first" require Moonie while
            // Kyr is played.
            switch (gate)
            {
                case "demo": Game.SetDemo(true); break;
                case "mod": Game.SetModEnabled(true); break;
                case "modifier": Asset<RunModifiersHandler>("runModifiersHandler").ActiveRunModifiers.Add(Asset<ReliableEightRunModifier>("eight")); break;
                case "daily": Game.SetIsDailyRun(true); break;
                case "virtues": Save.SaveVirtuesRunCustomizationBattle(new RuneSaves(), "Kyr"); break;
                default: first.Set("enableCharacter", true).Set("currentCharacterCheck", true).Set("character", Asset<Character>("Moonie")); break;
            }

            first.Unlock();

            Assert.False(first.IsUnlocked());
            Assert.DoesNotContain("first", List.UnlockedAchievements);
        }

        [Fact]
        public void The_arch_oracle_unlocks_with_the_last_other_achievement()
        {
            StartWithAchievements();

            // After "first" alone, arch-oracle stays locked; unlocking "second" completes the
            // other two, and arch-oracle is expected to unlock with it.
            Achievement("first").Unlock();
            Assert.False(Achievement("archOracle").IsUnlocked());
            Achievement("second").Unlock();

            Assert.True(Achievement("archOracle").IsUnlocked());
            Assert.Contains("archOracle", List.UnlockedAchievements);
        }
    }
}
