/*
 * Stores the average victory time per name as total victory seconds divided by the victory count,
 * shown through the inherited hours-minutes-seconds format.
 */
using UnityEngine;

namespace GalreNia
{
    [CreateAssetMenu(fileName = "VictoryTimeAverageStatistics", menuName = "Data/Statistics/StatisticsData/VictoryTimeAverageStatistics")]
    public class VictoryTimeAverageStatistics : TimerStatistics
    {
        [SerializeField] private CountStatistics totalVictory = null;
        [SerializeField] private TimerStatistics totalTimeVictory = null;

        public void SetVictoryAverageTime(string characterName)
        {
            // Updates the empty-name entry first, then characterName's entry.
            SetVictoryAverageTimeDefault("");
            SetVictoryAverageTimeDefault(characterName);
        }
        private void SetVictoryAverageTimeDefault(string characterName)
        {
            LoadStatisticsData(characterName, false);
            totalVictory.LoadStatisticsData(characterName, false);
            totalTimeVictory.LoadStatisticsData(characterName, false);
            // Plain float division: 600 seconds over 4 victories stores 150, shown as 0h 2m 30s.
            data.value = totalTimeVictory.data.value / totalVictory.data.value;
            SaveStatisticsData(characterName, false);
        }
    }
}
