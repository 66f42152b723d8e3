using Astrea;
using UnityEngine;

namespace GalreNia
{
    /// <summary>
    /// A float percentage per character.
    /// </summary>
    [CreateAssetMenu(fileName = "Percentage", menuName = "Data/Statistics/StatisticsData/Percentage")]
    public class PercentageStatistics : StatisticsData
    {
        public Data data;

        public override string GetValue()
        {
            string percentageSign = "%";

            // Some languages put a space before the percent sign; for example 50 becomes "50 %"
            // instead of "50%".
            if(LanguagesIndexes.IsLanguageWithSpaceBeforePercentage())
            {
                percentageSign = " " + percentageSign;
            }

            // The float is printed without fixed decimals, so 12.5 shows as "12.5%" and 12 as
            // "12%".
            return data.value.ToString() + percentageSign;
        }

        protected override void SerializeValue()
        {
            // Aqui é onde precisa sererializar o valor para o JSON
             jsonValueSerialized = JsonUtility.ToJson(data);
        }

        protected override void DeserializeValue()
        {
            // Aqui é onde precisa desererializar o valor do JSON
            JsonUtility.FromJsonOverwrite(jsonValueSerialized, data);
        }

        public override void Clear()
        {
            data.value = 0;
        }

        /// <param name="newValue">O novo valor das estaticas...</param>
        public void SetValuAndSave(string characterName, float newValue)
        {
            // Reloads before writing so that the value saved belongs to this character and not to
            // the one loaded earlier.
            LoadStatisticsData(characterName, false);

            data.value = newValue;

            SaveStatisticsData(characterName, false);
        }

        /// <param name="addValue">O valor a ser adicionado para as estaticas...</param>
        public void AddAndSave(string characterName, float addValue)
        {
            LoadStatisticsData(characterName, false);

            // Nothing limits the result to the range 0 to 100.
            data.value = data.value + addValue;

            SaveStatisticsData(characterName, false);
        }

        /// <param name="subtractValue">O valor a ser subtraído para as estaticas...</param>
        public void SubtractAndSave(string characterName, float subtractValue)
        {
            LoadStatisticsData(characterName, false);

            data.value = data.value - subtractValue;

            SaveStatisticsData(characterName, false);
        }

        [System.Serializable]
        public class Data
        {
            public float value;
        }
    }
}
