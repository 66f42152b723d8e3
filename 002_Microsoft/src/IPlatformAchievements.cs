/*
 * Internal achievements contract with a readiness check plus async Init and unlock; the result
 * enums list Failure first, so their default value is Failure.
 */
using System;
using System.Threading.Tasks;
using AchievementId = System.String;

internal interface IPlatformAchievements {
    bool IsReady();
    Task<AGAchievementInitResult> Init();
    Task<AGAchievementUnlockResult> UnlockAchievement(AchievementData achievementData);
}

public enum AGAchievementInitResult {
    Failure,
    Success,
}

public enum AGAchievementUnlockResult {
    Failure,
    Success,
}

public enum AGAchivementTakeScreenshot {
    Failure,
    Success,
}
