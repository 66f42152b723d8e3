/*
 * Keeps a win-streak record for each character name, stored as JSON, with the anomaly level and
 * Astrea level the streak was earned at. The victory checks load the record for a name, then
 * extend, restart or replace the streak and save it back. The current-streak check runs for the
 * given character and again for the empty name. When nothing has been serialized yet, Clear sets
 * the streak to -1, and the display methods treat -1 as having no record.
 */
using UnityEngine;
using UnityEngine.Localization;
using Astrea;

namespace GalreNia
{
    [CreateAssetMenu(fileName = "AnomalyAndAstreaWinStreakCountStatistics", menuName = "Data/Statistics/StatisticsData/AnomalyAndAstreaWinStreakCountStatistics")]
    public class AnomalyAndAstreaWinStreakCountStatistics : StatisticsData
    {
        [System.Serializable]
        public class Data
        {
            /// <summary>
            /// -1 means no record, 0 means the streak was cleared, and higher values are the number
            /// of wins in a row.
            /// </summary>
            public int WinStreakAmount;
            public int CurrentAnomalyLevelForWinStreak;
            /// <summary>
            /// Clear sets this to -1, while it sets the anomaly level to 0.
            /// </summary>
            public int CurrentAstreaLevelForWinStreak;
        }

        public Data data;

        public override string GetCustomName()
        {
            if (this.data.WinStreakAmount == -1)
            {
                return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedQuestionMarkSixTimes();
            }

            return base.GetCustomName();
        }

        public override string GetValue()
        {
            // Hidden or unrecorded entries show an empty value instead of a number.
            if(IsHidden() || this.data.WinStreakAmount == -1)
            {
                return "";
            }

            return this.data.WinStreakAmount.ToString();
        }

        protected override void SerializeValue()
        {
            jsonValueSerialized = JsonUtility.ToJson(data);
        }

        protected override void DeserializeValue()
        {
            // FromJsonOverwrite writes into the existing data object and keeps its reference.
            JsonUtility.FromJsonOverwrite(jsonValueSerialized, data);
        }

        /// <summary>
        /// The streak depends on whether anything has been serialized yet: -1 if not, 0 if so. The
        /// levels are always reset to anomaly 0 and Astrea -1.
        /// </summary>
        public override void Clear()
        {
            if (this.jsonValueSerialized == "")
            {
                this.data.WinStreakAmount = -1;
            }
            else
            {
                this.data.WinStreakAmount = 0;
            }
            this.data.CurrentAnomalyLevelForWinStreak = 0;
            this.data.CurrentAstreaLevelForWinStreak = -1;
        }

        public void VictoryCheckCurrentAnomalyAndAstreaWinStreak(string characterName, PlayerRunData playerData, int currentAstreaLevel)
        {
            VictoryCheckCurrentAnomalyAndAstreaWinStreakDefault(characterName, currentAstreaLevel);
            VictoryCheckCurrentAnomalyAndAstreaWinStreakDefault("", currentAstreaLevel);
        }

        /// <summary>
        /// The streak grows only when both levels match the stored ones. Example: stored anomaly 2,
        /// Astrea 3, streak 4; a win at anomaly 2, Astrea 3 gives 5. A win at anomaly 2, Astrea 4
        /// restarts at 1 with Astrea 4 stored.
        /// </summary>
        private void VictoryCheckCurrentAnomalyAndAstreaWinStreakDefault(string characterName, int currentAstreaLevel)
        {
            this.LoadStatisticsData(characterName, false);

            // A run anomaly of -1 counts as matching a stored anomaly of 0, so a cleared record
            // can continue a streak from a run with anomaly -1.
            if ((ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentRunAnomalyLevel == this.data.CurrentAnomalyLevelForWinStreak)
                || (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentRunAnomalyLevel == -1 && this.data.CurrentAnomalyLevelForWinStreak == 0))
            {
                if (currentAstreaLevel == this.data.CurrentAstreaLevelForWinStreak)
                {
                    this.data.WinStreakAmount++;
                    this.SaveStatisticsData(characterName, false);
                    return;
                }
            }
            
            // A mismatch restarts the streak at 1 and records this run's levels as the ones the
            // new streak belongs to.
            this.data.WinStreakAmount = 1;
            this.data.CurrentAnomalyLevelForWinStreak = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentRunAnomalyLevel;
            this.data.CurrentAstreaLevelForWinStreak = currentAstreaLevel;
            this.SaveStatisticsData(characterName, false);
        }

        /// <summary>
        /// Nothing is loaded first, so both names are saved from the data currently in memory with
        /// the streak set to 0.
        /// </summary>
        public void DefeatClearCurrentWinStreak(string characterName)
        {
            this.data.WinStreakAmount = 0;
            this.SaveStatisticsData(characterName, false);
            this.SaveStatisticsData("", false);
        }

        public int GetCurrentWinStreak(string characterName)
        {
            this.LoadStatisticsData(characterName, false);
            return this.data.WinStreakAmount;
        }

        /// <summary>
        /// Ties replace the record too. Example: stored best 5 and current 5 overwrite the stored
        /// levels with this run's levels.
        /// </summary>
        public void VictoryCheckHighestAnomalyAndAstreaWinStreak(string characterName, int currentWinStreak, int currentAstreaLevel)
        {
            this.LoadStatisticsData(characterName, false);
            if (currentWinStreak >= this.data.WinStreakAmount)
            {
                this.data.WinStreakAmount = currentWinStreak;
                this.data.CurrentAnomalyLevelForWinStreak = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentRunAnomalyLevel;
                this.data.CurrentAstreaLevelForWinStreak = currentAstreaLevel;
                this.SaveStatisticsData(characterName, false);
            }
        }
    }
}
