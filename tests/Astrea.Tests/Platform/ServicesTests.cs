/*
 * Checks the achievement and stats services against the mock backends that StartLibrary sets up.
 * Each call is posted to the main thread, and frames are pumped until its callback stores a
 * result.
 */
using System.Collections.Generic;
using System.Reflection;
using Xunit;

namespace Astrea.Tests.Platform
{
    public class ServicesTests : PlatformTest
    {
        [Fact]
        public void UnlockAchievement_succeeds_through_the_mock_backend()
        {
            var manager = StartLibrary();
            AGAchievementUnlockResult? result = null;

            OnMainThread(() => manager.Achievements.UnlockAchievement("state", new global::AchievementData("ACH_WIN"), (state, r) => result = r));

            Assert.True(Pump(() => result != null));
            Assert.Equal(AGAchievementUnlockResult.Success, result);
        }

        [Theory]
        [InlineData("WINS", AGStatsUpdateResult.Success)]
        [InlineData("LOSSES", AGStatsUpdateResult.Failure)]
        public void UpdateStats_accepts_only_the_valid_stats(string stat, AGStatsUpdateResult expected)
        {
            // Only "WINS" is configured as a valid stat, so the "LOSSES" case is expected to fail.
            var manager = StartLibrary(new AgLibConfig { ValidStats = new List<string> { "WINS" } });
            // The stats service's IsReady is non-public, so reflection reads it. The test waits
            // for it before updating.
            var statsReady = typeof(AGPlatformStats).GetMethod("IsReady", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.True(Pump(() => (bool)statsReady.Invoke(manager.PlayerStats, null)));
            AGStatsUpdateResult? result = null;

            OnMainThread(() => manager.PlayerStats.UpdateStats(stat, new AGStats.StatsData(stat), 3, (state, r) => result = r));

            Assert.True(Pump(() => result != null));
            Assert.Equal(expected, result);
        }
    }
}
