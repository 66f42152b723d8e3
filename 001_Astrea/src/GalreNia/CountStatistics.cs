using UnityEngine;
using Newtonsoft.Json;
using Astrea;

namespace GalreNia
{
    /// <summary>
    /// An integer counter that stores each character's value and an overall value under the empty
    /// name.
    /// </summary>
    [CreateAssetMenu(fileName = "Count", menuName = "Data/Statistics/StatisticsData/Count")]
    public class CountStatistics : StatisticsData
    {
        public Data data;

        public override string GetValue()
        {
            // A hidden statistic shows as an empty string instead of its number.
            if(IsHidden())
            {
                return ""; 
            }

            return data.value.ToString();
        }

        protected override void SerializeValue()
        {
            // Aqui √© onde precisa sererializar o valor para o JSON
            jsonValueSerialized = JsonUtility.ToJson(data);
        }

        protected override void DeserializeValue()
        {
            // Aqui √© onde precisa desererializar o valor do JSON
            JsonUtility.FromJsonOverwrite(jsonValueSerialized, data);
        }
        
        public override void Clear()
        {
            data.value = 0;
        }

        /// <param name="newValue">O novo valor das estaticas...</param>
        public void SetValueAndSave(string characterName, int newValue)
        {
            //Vou salvar de novo sem a pasta pra na hora que carregar os jogos pegar as configuracoes de Statistics que vai carregar aqui...
            SetValueAndSaveDefault("", newValue);

            //Salvando a estatista do personagem específico que vai carregar no jogo depois:
            SetValueAndSaveDefault(characterName, newValue);
        }

        /// <summary>
        /// Loading first is needed: the shared data field may still hold another character's value
        /// from a previous load.
        /// </summary>
        private void SetValueAndSaveDefault(string characterName, int newValue)
        {
            // Loads, then writes, then saves, so the counter saved under this name is only ever
            // the value just set.
            LoadStatisticsData(characterName, false);

            data.value = newValue;

            SaveStatisticsData(characterName, false);
        }

        /// <param name="addValue">O valor a ser adicionado para as estaticas...</param>
        public void AddAndSave(string characterName, int addValue, bool dontSaveAllCharacters = false)
        {
            //Vou salvar de novo sem a pasta pra na hora que carregar os jogos pegar as configuracoes de Statistics que vai carregar aqui...
            if(dontSaveAllCharacters != true)
            {
                // The empty name keeps a running total across all characters; skipping it leaves
                // that total untouched for this call.
                AddAndSaveDefault("", addValue);
            }

            //Salvando a estatista do personagem específico que vai carregar no jogo depois:
            AddAndSaveDefault(characterName, addValue);
        }

        private void AddAndSaveDefault(string characterName, int addValue)
        {
            // The sum can overflow int silently; for example int.MaxValue plus 1 wraps to
            // int.MinValue.
            LoadStatisticsData(characterName, false);

            data.value = data.value + addValue;

            SaveStatisticsData(characterName, false);
        }

        /// <param name="subtractValue">O valor a ser subtraído para as estaticas...</param>
        public void SubtractAndSave(string characterName, int subtractValue)
        {
            // Only the named entry is reduced, never the overall total, and the result may fall
            // below zero.
            LoadStatisticsData(characterName, false);

            data.value = data.value - subtractValue;

            SaveStatisticsData(characterName, false);            
        }

        /// <param name="newValue">O novo valor das estaticas...</param>
        public void SetHighestValueAndSave(string characterName, int newValue)
        {
            SetHighestValueAndSaveDefault(characterName, newValue);
        }

        private void SetHighestValueAndSaveDefault(string characterName, int newValue)
        {
            LoadStatisticsData(characterName, false);

            // A stored zero counts as unset and is always replaced, so a negative newValue can
            // overwrite zero; for example 0 with -3 saves -3.
            if(data.value == 0 || data.value < newValue)
            {
                data.value = newValue;
                
                SaveStatisticsData(characterName, false);
            }
        }

        public void AddAndSaveIfNewValueIsEqualValue(string characterName, int addValue, int value)
        {
            AddAndSaveIfNewValueIsEqualValueDefault(characterName, addValue, value);
        }

        private void AddAndSaveIfNewValueIsEqualValueDefault(string characterName, int addValue, int value)
        {
            // Saves only when the stored value plus addValue equals value exactly; for example 4
            // plus 1 is saved only when value is 5, and otherwise nothing is written.
            LoadStatisticsData(characterName, false);

            int newValue = data.value + addValue;

            if(value == newValue)
            {
                data.value = newValue;
                
                SaveStatisticsData(characterName, false);
            }
        }

        public int GetCurrentValue(string characterName)
        {
            // Leaves the shared data holding this character's value until the next load.
            LoadStatisticsData(characterName, false);

            return data.value;
        }

        [System.Serializable]
        public class Data
        {
            public int value;
        }
    }
}
