// Stand-in for the Xbox GDK Unity helpers (Microsoft.Xbox.Gdk): no Xbox services here; unlocked achievement ids are kept in a list.
using System.Collections.Generic;

namespace Microsoft.Xbox.Gdk
{
    public static class Helpers
    {
        public static readonly List<string> UnlockedAchievements = new List<string>();

        public static void UnlockAchievement(string achievementId) => UnlockedAchievements.Add(achievementId);
    }
}
