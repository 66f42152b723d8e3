/*
 * Stores one float of seconds per character name, serialized through JsonUtility, and formats it
 * as hours, minutes and seconds. Each update method loads the entry into the shared data object,
 * changes it, then saves it back, so a load must precede every change.
 */
using UnityEngine;
using System;

namespace GalreNia
{
    [CreateAssetMenu(fileName = "Timer", menuName = "Data/Statistics/StatisticsData/Timer")]
    public class TimerStatistics : StatisticsData
    {
        [Serializable]
        public class Data
        {
            public float value;
        }

        public Data data;

        public override string GetValue()
        {
            if (IsHidden())
                return "";

            // A NaN value is written back as 0, so the text reads 0h 0m 0s.
            if (Single.IsNaN(data.value))
            {
                data.value = 0;
            }

            TimeSpan timeSpan = TimeSpan.FromSeconds(data.value);

            // Hours come from TotalHours, so they are not capped at 23: 90061 seconds gives 25h 1m
            // 1s.
            return  $"{((int)timeSpan.TotalHours)}h {timeSpan.Minutes}m {timeSpan.Seconds}s";
        }

        protected override void SerializeValue()
        {
            jsonValueSerialized=JsonUtility.ToJson(data);
        }
        protected override void DeserializeValue()
        {
            JsonUtility.FromJsonOverwrite(jsonValueSerialized, data);
        }

        public override void Clear()
        {
            data.value = 0;
        }

        public void SetLowerValueAndSave(string characterName, float newValue)
        {
            SetLowerValueAndSaveDefault(characterName, newValue);
        }
        private void SetLowerValueAndSaveDefault(string characterName, float newValue)
        {
            LoadStatisticsData(characterName, false);

            // A stored 0 counts as unset, so the lowest nonzero time is kept: with 120 stored, a
            // new 150 is ignored and nothing is saved, while a stored 0 takes 150.
            if (data.value == 0 || data.value > newValue)
            {
                data.value = newValue;

                SaveStatisticsData(characterName, false);
            }
        }

        public void AddAndSave(string characterName, float addValue)
        {
            // Applied to the empty-name entry, then to characterName's entry; if characterName is
            // empty, that one entry gets the value twice.
            AddAndSaveDefault("", addValue);
            AddAndSaveDefault(characterName, addValue);
        }
        private void AddAndSaveDefault(string characterName, float addValue)
        {
            LoadStatisticsData(characterName, false);
            data.value += addValue;
            SaveStatisticsData(characterName, false);
        }

        public void SubtractAndSave(string characterName, float subtractValue)
        {
            LoadStatisticsData(characterName, false);
            data.value -= subtractValue;
            SaveStatisticsData(characterName, false);
        }
    }
}
