/*
 * Builds a statistic's display name from its localized string, filling in a win-streak level
 * fragment when the statistic is an anomaly-and-Astrea win-streak count.
 */
using UnityEngine;

namespace GalreNia
{
    [CreateAssetMenu(fileName = "WinStreakCustomName", menuName = "Data/Statistics/StatisticsData/WinStreakCustomName", order = 0)]
    public class WinStreakCustomName : StatisticsCustomName
    {
        public override string GetCustomName(StatisticsData statisticsData)
        {
            string winstreakLevelLocalized = "";

            if(statisticsData is AnomalyAndAstreaWinStreakCountStatistics)
            {
                AnomalyAndAstreaWinStreakCountStatistics anomalyAndAstreaWinStreakCountStatistics = statisticsData as AnomalyAndAstreaWinStreakCountStatistics;
                int currentAstreaLevelForWinStreak = anomalyAndAstreaWinStreakCountStatistics.data.CurrentAstreaLevelForWinStreak;
                int currentAnomalyLevelForWinStreak = anomalyAndAstreaWinStreakCountStatistics.data.CurrentAnomalyLevelForWinStreak;

                // A level of -1 is shown as 0.
                if (currentAnomalyLevelForWinStreak == -1)
                    currentAnomalyLevelForWinStreak = 0;

                // With an Astrea level above 0, both levels fill the two-value string, anomaly
                // first; otherwise only the anomaly level is used, so -1 and 0 give
                // WinStreakAnomaly with 0.
                if (currentAstreaLevelForWinStreak > 0)
                {
                    winstreakLevelLocalized = string.Format(GetLocalizedString("WinStreakAnomalyAstrea"), currentAnomalyLevelForWinStreak, currentAstreaLevelForWinStreak);
                }
                else
                {
                    winstreakLevelLocalized = string.Format(GetLocalizedString("WinStreakAnomaly"), currentAnomalyLevelForWinStreak);
                }
            }

            // The statistic's ID keys its localized format; for any other type the fragment is
            // empty.
            return string.Format(GetLocalizedString(statisticsData.GetID()), winstreakLevelLocalized);
        }
    }
}
