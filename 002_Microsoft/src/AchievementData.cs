/// <summary>
/// Immutable value that names an achievement by a string id plus optional per-platform numeric ids,
/// each of which is -1 when not given.
/// </summary>
public readonly struct AchievementData
{
    public readonly string AchievementId;

    // Stadia specific
    public readonly long StadiaAchievementId;

    // PS4 specific
    public readonly int Ps4AchievementId;

    // PS5 specific
    public readonly int Ps5AchievementId;

    public AchievementData(string achievementId, long stadiaAchievementId = -1, int ps4AchievementId = -1, int ps5AchievementId = -1)
    {
        AchievementId = achievementId;
        StadiaAchievementId = stadiaAchievementId;
        Ps4AchievementId = ps4AchievementId;
        Ps5AchievementId = ps5AchievementId;
    }

    /// <summary>
    /// base.ToString() on a struct returns the type's full name, so each line begins with
    /// "AchievementData".
    /// </summary>
    public override string ToString() =>
        $"{base.ToString()} AchievementId:{AchievementId} StadiaAchievementId:{StadiaAchievementId} Ps4AchievementId:{Ps4AchievementId} Ps5AchievementId:{Ps5AchievementId}";
}
