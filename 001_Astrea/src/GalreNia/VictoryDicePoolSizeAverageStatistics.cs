/*
 * Stores the average dice pool size per victory, computed from two other count statistics and
 * truncated to an integer.
 */
using UnityEngine;

namespace GalreNia
{
    [CreateAssetMenu(fileName = "VictoryDicePoolSizeAverageStatistics", menuName = "Data/Statistics/StatisticsData/VictoryDicePoolSizeAverageStatistics")]
    public class VictoryDicePoolSizeAverageStatistics : CountStatistics
    {
        [SerializeField] private CountStatistics totalVictory = null;
        [SerializeField] private CountStatistics totalVictoryDicePoolSize = null;

        public void SetVictoryDicePoolSizeAverage(string characterName)
        {
            // Computed for the empty-name entry first, then for characterName, each from that
            // name's own totals.
            SetVictoryDicePoolSizeAverageDefault("");
            SetVictoryDicePoolSizeAverageDefault(characterName);
        }
        private void SetVictoryDicePoolSizeAverageDefault(string characterName)
        {
            LoadStatisticsData(characterName, false);
            totalVictory.LoadStatisticsData(characterName, false);
            totalVictoryDicePoolSize.LoadStatisticsData(characterName, false);
            // Float division then truncation: 23 total dice over 5 victories gives 4.6, stored as
            // 4.
            data.value = (int)((float)totalVictoryDicePoolSize.data.value / (float)totalVictory.data.value);
            SaveStatisticsData(characterName, false);
        }
    }
}
