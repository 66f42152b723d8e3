/*
 * Stores a list of finished-run records as a project asset. Each RunData is a snapshot of one run.
 * Its constructor records the current local time and turns a run length in seconds into readable
 * text. It keeps the other values as passed.
 */
using UnityEngine;
using System.Collections.Generic;
using Astrea;
using BattleActions = Astrea.BattleActions;

[CreateAssetMenu(fileName = "RunStatsData", menuName = "Data/RunStatsData")]
public class RunStatsData : ScriptableObject
{
    
    public List<RunData> datas;

    [System.Serializable]
    public class RunData{
        public string playedDate;
        public string runTime;
        public string character;
        public string winLose;
        public string difficulty;
        public List<string> path;
        public List<string> blessings;
        public RuntimeCompanionSaveList sentinels;
        public DiceInventorySave diceInventorySave;
        public int runScoreXP;
        public int anomalyLevel;    
        public int astreaLevel;
        public BattleActions.RuneSaves runeSaves;
        public List<string> modifiersList;
        public RunTypeEnum runType;

        public enum RunTypeEnum{
            None,
            DailyRun,
            ModdedRun,
        }

        public RunData(float runTime, string character, string winLose, string difficulty, List<string> path, List<string> blessings, 
            RuntimeCompanionSaveList sentinels, DiceInventorySave diceInventorySave, int runScoreXP, int anomalyLevel, int astreaLevel, BattleActions.RuneSaves runeSaves = null, 
            List<string> modifiersList = null, RunTypeEnum runType = RunTypeEnum.None)
        {
            // Day, month and year, then 24-hour time, read from the local clock when the record is
            // made.
            this.playedDate = System.DateTime.Now.ToString("dd-MM-yyyy - HH:mm");
            System.TimeSpan t = System.TimeSpan.FromSeconds(runTime);
            // Example: 3725.4 seconds gives "1h 2m 5s" because the fraction is dropped. Hours is
            // only the hour part of the span, so 90000 seconds (one day and one hour) gives "1h 0m
            // 0s".
            this.runTime = string.Format("{0}h {1}m {2}s", t.Hours, t.Minutes, t.Seconds);
            this.character = character;
            this.winLose = winLose;
            this.difficulty = difficulty;
            // The lists are stored by reference, so later changes to the caller's lists also show
            // in this record.
            this.path = path;
            this.blessings = blessings;
            this.sentinels = sentinels;
            this.diceInventorySave = diceInventorySave;
            this.runScoreXP = runScoreXP;
            this.anomalyLevel = anomalyLevel;
            this.astreaLevel = astreaLevel;
            this.runeSaves = runeSaves;
            this.modifiersList = modifiersList;
            this.runType = runType;
        }
    }
}
