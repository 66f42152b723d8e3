/*
 * Achievement backend that makes no platform calls: Init marks it ready on a pool thread and
 * reports Success, and UnlockAchievement only logs the data and reports Success.
 */
using System.Threading.Tasks;

internal class MockAchievements : IPlatformAchievements
{
    private bool _isReady;
    private static readonly AGThreadLog<MockAchievements> ThreadLog = new AGThreadLog<MockAchievements>();

    public bool IsReady() => _isReady;

    public Task<AGAchievementInitResult> Init()
    {
        var task = Task.Run(() =>
        {
            ThreadLog.Debug($"MOCK - Should init Achievements");
            // Set only when the Init task runs, so IsReady stays false until then.
            _isReady = true;
            return AGAchievementInitResult.Success;
        });
        return task;
    }

    public Task<AGAchievementUnlockResult> UnlockAchievement(AchievementData achievementData)
    {
        var task = Task.Run(() =>
        {
            ThreadLog.Info($"MOCK - Should unlock achievement:{achievementData}");
            return AGAchievementUnlockResult.Success;
        });
        return task;
    }
}
