/*
 * A statistic that holds no data: its value is always an empty string, and serializing,
 * deserializing and clearing do nothing.
 */
using UnityEngine;

namespace GalreNia
{
    [CreateAssetMenu(fileName = "WordOnlyNonStatistics", menuName = "Data/Statistics/StatisticsData/WordOnlyNonStatistics")]
    public class WordOnlyNonStatistics : StatisticsData
    {
        public override string GetValue()
        {
            return "";
        }
        protected override void SerializeValue()
        {
           
        }
        protected override void DeserializeValue()
        {
       
        }
        public override void Clear()
        {
            
        }
    }
}
