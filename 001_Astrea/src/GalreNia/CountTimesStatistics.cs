using Astrea;
using UnityEngine;

namespace GalreNia
{
    /// <summary>
    /// A times count shown with an x suffix; for example 3 becomes "3x". Unlike CountStatistics it
    /// writes only under the given name.
    /// </summary>
    [CreateAssetMenu(fileName = "Count Times", menuName = "Data/Statistics/StatisticsData/Count Times")]
    public class CountTimesStatistics : StatisticsData
    {
        public Data data;

        public override string GetValue()
        {
            // The value is a float, so a fractional amount shows as is; for example 2.5 becomes
            // "2.5x".
            return data.value.ToString() + "x";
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
        public void SetValueAndSave(string characterName, int newValue)
        {
            // Loading before changing keeps another name's leftover value in the shared data from
            // being saved under this one.
            LoadStatisticsData(characterName, false);

            data.value = newValue;
            
            SaveStatisticsData(characterName, false);
        }

        /// <param name="addValue">O valor a ser adicionado para as estaticas...</param>
        public void AddAndSave(string characterName, int addValue)
        {
            LoadStatisticsData(characterName, false);

            data.value = data.value + addValue;

            SaveStatisticsData(characterName, false);
        }

        /// <param name="subtractValue">O valor a ser subtraído para as estaticas...</param>
        public void SubtractAndSave(string characterName, int subtractValue)
        {
            LoadStatisticsData(characterName, false);

            // Nothing prevents the stored count from going below zero.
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
