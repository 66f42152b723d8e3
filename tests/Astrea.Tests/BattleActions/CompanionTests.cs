/*
 * Checks a sentinel companion built on the shared battle rig beside an enemy at 10 corruption. The
 * sentinel is given its data, marked for battle in its stats and sprite control, then initialized
 * before a few frames run. Tests corrupt it from the enemy and read its defeat flag, the run's
 * broken-sentinel count, its alive and fainted objects, and what the end-of-battle reset puts
 * back.
 */
using Astrea;
using UnityEngine;
using Xunit;

namespace Astrea.Tests.BattleActions
{
    /// <summary>Sentinels: a companion's corruption, its faint at the maximum and its restoring after the battle.</summary>
    public class CompanionTests : EngineTest
    {
        readonly BattleRig battle;
        readonly GameObject enemy;
        readonly CompanionCorruptionStats sentinel;

        public CompanionTests()
        {
            battle = new BattleRig();
            enemy = battle.Enemy("Crab", 10);
            sentinel = BattleRig.Unit<CompanionCorruptionStats>("Sentinel", BattleRig.Asset<CompanionTargetEnum>("CompanionTargetEnum"),
                typeof(CompanionEffects), typeof(CompanionSpriteControl), typeof(CompanionInitializer)).GetComponent<CompanionCorruptionStats>();
            // As the companion initializer sets a sentinel for battle up from its data.
            CompanionData data = BattleRig.Asset<CompanionData>("SentinelData");
            data.AnimationData = BattleRig.Animations("Sentinel");
            sentinel.Set("companionForBattle", true).GetComponent<CompanionSpriteControl>().Set("companionForBattle", true).Initialize(data);
            // The assertions read these as a maximum of 5 and a current corruption of 0:
            // corrupting by 5 faints the sentinel, while 4 leaves it standing.
            sentinel.Initialize(5, 0);
            EngineLoop.Run(5);
        }

        static PlayerRunData RunData => BattleRig.Asset<PlayerRunData>("playerRunData");

        [Fact]
        public void A_sentinel_corrupted_to_its_maximum_faints()
        {
            // 0 + 5 meets the maximum of 5 exactly, which is enough to faint.
            sentinel.Corrupt(5, enemy);
            EngineLoop.Run(60);

            Assert.True(sentinel.IsDefeated());
            // One faint adds one to the run's broken-sentinel count.
            Assert.Equal(1, RunData.BrokenSentinelAmount);
            Assert.False(((GameObject)sentinel.Get("aliveCompanion")).activeSelf);
            Assert.True(((GameObject)sentinel.Get("faintedCompanion")).activeSelf);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void A_sentinel_below_its_maximum_stands()
        {
            sentinel.Corrupt(4, enemy);
            EngineLoop.Run(10);

            Assert.False(sentinel.IsDefeated());
            Assert.Equal(0, RunData.BrokenSentinelAmount);
        }

        [Fact]
        public void The_end_of_battle_clears_corruption_and_welding()
        {
            // Raises the maximum from 5 to 8 first, so the reset below is seen to bring it back to
            // 5 and the corruption to 0.
            sentinel.IncreaseMaxCorruption(3);
            sentinel.Corrupt(2, enemy);
            EngineLoop.Run(10);

            sentinel.EndOfBattleInitialize();

            Assert.Equal(0, sentinel.CurrentCorruption);
            Assert.Equal(5, sentinel.MaxCorruption);
        }
    }
}
