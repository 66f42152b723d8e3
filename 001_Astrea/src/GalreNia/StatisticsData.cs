using UnityEngine;
using NaughtyAttributes;
using Astrea;

namespace GalreNia
{
    /// <summary>
    /// Base of every statistic asset. One asset holds the value of one character at a time: Load
    /// fills it from the save under the character's name (the empty name is the overall value),
    /// Save writes it back.
    /// </summary>
    public abstract class StatisticsData : ScriptableObject
    {
        [Header("Statistics Data")]
        [SerializeField] protected string ID;
        [SerializeField] private Color color = Color.white;
        [SerializeField] private SaveSystem saveSystem;

        [SerializeField] private bool enableCustomName;
        [SerializeField, ShowIf(nameof(enableCustomName))] private StatisticsCustomName statisticsCustomName;

        [SerializeField] private bool enableHiddenHandler;
        [SerializeField, ShowIf(nameof(enableHiddenHandler))] private AchievementDataHiddenHandler hiddenHandler;

        /// <summary>
        /// The value as JSON; empty when nothing was saved under the loaded name.
        /// </summary>
        protected string jsonValueSerialized = "";

        public string GetID() => ID;

        public Color GetColor() => color;

        public bool IsHidden() => enableHiddenHandler && hiddenHandler.IsHidden();

        public virtual string GetCustomName()
        {
            if (enableCustomName)
            {
                return statisticsCustomName.GetCustomName(this);
            }

            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(ID);
        }

        public abstract string GetValue();

        protected abstract void SerializeValue();

        protected abstract void DeserializeValue();

        public abstract void Clear();

        public void SaveStatisticsData(string characterName, bool debug)
        {
            SerializeValue();
            saveSystem.SaveStatistics(GetSaveKey(characterName), ref jsonValueSerialized, debug);
        }

        /// <summary>
        /// Clears first, so a name with nothing saved loads as the cleared value. With no name the
        /// overall value is loaded.
        /// </summary>
        public void LoadStatisticsData(string characterName = "", bool debug = false)
        {
            saveSystem.LoadStatistics(GetSaveKey(characterName), ref jsonValueSerialized, debug);
            Clear();

            if (!string.IsNullOrEmpty(jsonValueSerialized))
            {
                DeserializeValue();
            }
        }

        public void DeleteStatisticsData(string characterName)
        {
            saveSystem.DeleteStatistics(GetSaveKey(characterName));
            jsonValueSerialized = "";
            Clear();
        }

        /// <summary>
        /// The overall value is saved under the ID alone, a character's under "name/ID".
        /// </summary>
        private string GetSaveKey(string characterName)
        {
            if (string.IsNullOrEmpty(characterName))
            {
                return "Statistics/" + ID;
            }

            return "Statistics/" + characterName + "/" + ID;
        }
    }
}
