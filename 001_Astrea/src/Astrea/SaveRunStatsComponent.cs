/*
 * Records the outcome of a finished run. SaveRunStats updates a long series of statistics objects
 * through their own save calls, mostly keyed by the character's name and in a few places also by
 * an empty-string key. It then appends one RunData record built from the run's path, blessings,
 * sentinels, dice, runes and modifiers to runStatsData, and finally writes it through saveSystem.
 * Run-wide values come from the AssetsReference singleton (PlayerRunData, PlayerRunStats,
 * GameController, DailyRunHandler), while the rest come from the serialized references. Within the
 * victory branch, current streak objects are updated before the highest-streak objects read them,
 * so that order must be kept.
 */
using System.Collections.Generic;
using Astrea.BattleActions;
using Astrea.RunModifiers;
using GalreNia;
using UnityEngine;

namespace Astrea
{
    public class SaveRunStatsComponent : MonoBehaviour
    {
        /// <summary>
        /// Supplies the dice inventory snapshot and performs the final SaveRunStats write.
        /// </summary>
        [Header("System")] [SerializeField] private SaveSystem saveSystem;

        /// <summary>
        /// Its datas list receives exactly one new RunData per SaveRunStats call.
        /// </summary>
        [Header("Run Stats Refs")] [SerializeField]
        private RunStatsData runStatsData;

        [SerializeField] private MapHistory path;
        [SerializeField] private PlayerCurrentOmens blessings;
        [SerializeField] private CurrentCompanions sentinels;
        [SerializeField] private PlayerDiceInventoryData dicePool;
        [SerializeField] private PlayerScoreXPData playerScoreXPData;
        [SerializeField] private PlayerCurrentRunes playerCurrentRunes;

        [Header("Statistics")]
        [SerializeField] private TimerStatistics totalPlaytime;
        [SerializeField] private TimerStatistics totalTimeVictoryAstreaHeartReached;
        [SerializeField] private TimerStatistics totalTimeVictoryAstreaPurified;
        [SerializeField] private VictoryTimeAverageStatistics victoryTimeAverageAstreaHeartReached;
        [SerializeField] private VictoryTimeAverageStatistics victoryTimeAverageAstreaPurified;

        [SerializeField] private CountStatistics totalDeaths;
        [SerializeField] private CountStatistics totalVictory;
        [SerializeField] private CountStatistics totalAstreaHeartReachedVictory;
        [SerializeField] private CountStatistics totalAstreaPurifiedVictory;
        [SerializeField] private TimerStatistics fastestAstreaHeartReachedVictory;
        [SerializeField] private TimerStatistics fastestAstreaPurifiedVictory;
        [SerializeField] private CountStatistics highestScoreAstreaHeartReachedVictory;
        [SerializeField] private CountStatistics highestScoreAstreaPurifiedVictory;
        [SerializeField] private CountStatistics currentWinStreak;
        [SerializeField] private CountStatistics highestWinStreak;
        [SerializeField] private AnomalyAndAstreaWinStreakCountStatistics currentAnomalyAndAstreaWinStreak;
        [SerializeField] private AnomalyAndAstreaWinStreakCountStatistics highestAnomalyAndAstreaWinStreak;

        [SerializeField] private CountStatistics totalDicePool;
        [SerializeField] private VictoryDicePoolSizeAverageStatistics victoryDicePoolSizeAverageStatistics;
        [SerializeField] private DiceTierCountStatistics safeDiceTierPicked;
        [SerializeField] private DiceTierCountStatistics balancedDiceTierPicked;
        [SerializeField] private DiceTierCountStatistics riskyDiceTierPicked;
        [SerializeField] private CountStatistics highestPurification;
        [SerializeField] private CountStatistics diceFacesForged;
        [SerializeField] private CountStatistics diceDestroyed;
        [SerializeField] private CountStatistics diceDuplicated;

        [SerializeField] private CountStatistics virtuesUsed;
        [SerializeField] private CountStatistics sentinelLevelSummed;
        [SerializeField] private CountStatistics heartsSacrificedOnShrine;
        [SerializeField] private CountStatistics starBlessingPicked;
        [SerializeField] private CountStatistics blackHoleBlessingPicked;

        /// <summary>
        /// victory chooses the win or loss branch, and astreaVictory is only consulted when victory
        /// is true. runScoreXP feeds the highest-score statistic and the record, and
        /// currentAstreaLevel feeds the streak checks and the record.
        /// </summary>
        public void SaveRunStats(bool victory, int runScoreXP, bool astreaVictory, int currentAstreaLevel)
        {
            // The snapshots are taken up front from the live run objects, before any statistic is
            // touched.
            var pathList = BuildPath(path.VisitedArea);
            var blessingsList = BuildBlessings(blessings.GetOmenDataList());
            var companions = BuildSentinels(sentinels.RuntimeCompanions);
            var diceInventorySave = saveSystem.GetDiceInventorySave();
            var characterName = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter
                .CharacterName;
            // Stored as-is in the record as either "Victory" or "Defeat".
            var resultRun = "";
            if (victory)
            {
                resultRun = "Victory";
                totalVictory.AddAndSave(characterName, 1);
                // The current streak is incremented first so the highest-streak checks below read
                // the updated value; for example, a streak of 2 becomes 3 and 3 is passed as the
                // comparison value.
                currentWinStreak.AddAndSave(characterName, 1);
                highestWinStreak.AddAndSaveIfNewValueIsEqualValue("", 1, currentWinStreak.GetCurrentValue(""));
                highestWinStreak.AddAndSaveIfNewValueIsEqualValue(characterName, 1,
                    currentWinStreak.GetCurrentValue(characterName));
                // As with the plain streak, the current anomaly/Astrea streak is updated before
                // the highest one reads it, once for the character key and once for the empty key.
                currentAnomalyAndAstreaWinStreak.VictoryCheckCurrentAnomalyAndAstreaWinStreak(characterName,
                    ReferenceSingleton<AssetsReference>.Instance.PlayerRunData, currentAstreaLevel);
                highestAnomalyAndAstreaWinStreak.VictoryCheckHighestAnomalyAndAstreaWinStreak(characterName,
                    currentAnomalyAndAstreaWinStreak.GetCurrentWinStreak(characterName), currentAstreaLevel);
                highestAnomalyAndAstreaWinStreak.VictoryCheckHighestAnomalyAndAstreaWinStreak("",
                    currentAnomalyAndAstreaWinStreak.GetCurrentWinStreak(""), currentAstreaLevel);
                totalDicePool.AddAndSave(characterName, dicePool.GetDicesAmount());
                // Runs after totalVictory and totalDicePool have been updated for this run.
                victoryDicePoolSizeAverageStatistics.SetVictoryDicePoolSizeAverage(characterName);
                // Selects which ending's group of statistics (count, fastest time, best score,
                // total time, average) is updated.
                if (astreaVictory)
                {
                    totalAstreaPurifiedVictory.AddAndSave(characterName, 1);
                    fastestAstreaPurifiedVictory.SetLowerValueAndSave(characterName,
                        ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats.RunTotalTime);
                    highestScoreAstreaPurifiedVictory.SetHighestValueAndSave(characterName, runScoreXP);
                    totalTimeVictoryAstreaPurified.AddAndSave(characterName,
                        ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats.RunTotalTime);
                    // Runs after the total victory time for this ending has been added.
                    victoryTimeAverageAstreaPurified.SetVictoryAverageTime(characterName);
                }
                else
                {
                    totalAstreaHeartReachedVictory.AddAndSave(characterName, 1);
                    fastestAstreaHeartReachedVictory.SetLowerValueAndSave(characterName,
                        ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats.RunTotalTime);
                    highestScoreAstreaHeartReachedVictory.SetHighestValueAndSave(characterName, runScoreXP);
                    totalTimeVictoryAstreaHeartReached.AddAndSave(characterName,
                        ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats.RunTotalTime);
                    // Runs after the total victory time for this ending has been added.
                    victoryTimeAverageAstreaHeartReached.SetVictoryAverageTime(characterName);
                }
            }
            else
            {
                resultRun = "Defeat";
                totalDeaths.AddAndSave(characterName, 1);
                // A defeat resets this character's win streak to zero and clears its current
                // anomaly/Astrea streak.
                currentWinStreak.SetValueAndSave(characterName, 0);
                currentAnomalyAndAstreaWinStreak.DefeatClearCurrentWinStreak(characterName);
            }

            // Everything from here on is recorded for both outcomes.
            totalPlaytime.AddAndSave(characterName, ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats.RunTotalTime);
            highestPurification.SetHighestValueAndSave(characterName, ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.HighestPurification);
            safeDiceTierPicked.AddAndSaveDiceTier(characterName);
            balancedDiceTierPicked.AddAndSaveDiceTier(characterName);
            riskyDiceTierPicked.AddAndSaveDiceTier(characterName);
            starBlessingPicked.AddAndSave(characterName, blessings.GetStarBlessingsAmount());
            blackHoleBlessingPicked.AddAndSave(characterName, blessings.GetBlackHoleBlessingsAmount());
            diceFacesForged.AddAndSave(characterName, ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.DiceFacesForgedAmount);
            diceDestroyed.AddAndSave(characterName,ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.DiceDestroyedAmount);
            diceDuplicated.AddAndSave(characterName,ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.DiceDuplicatedAmount);
            virtuesUsed.AddAndSave(characterName,ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.VirtuesUsedAmount);
            // Companion levels are zero-based indices into the level array, so each one adds level
            // + 1; for example, sentinels at levels 0 and 2 sum to 1 + 3 = 4.
            var sumLevelSentinel = 0;
            for (int i = 0; i < sentinels.RuntimeCompanions.Count; i++)
            {
                sumLevelSentinel += sentinels.RuntimeCompanions[i].CompanionLevel + 1;
            }

            sentinelLevelSummed.AddAndSave(characterName, sumLevelSentinel);
            heartsSacrificedOnShrine.AddAndSave(characterName, playerScoreXPData.HeartsSacrificedCounter);

            // Active run modifiers are stored by asset name only.
            List<string> runModifiersString = new List<string>();
            List<RunModifier> runModifiers =
                ReferenceSingleton<AssetsReference>.Instance.DailyRunHandler.RunModifiersHandler.ActiveRunModifiers;
            for (int i = 0; i < runModifiers.Count; i++)
            {
                runModifiersString.Add(runModifiers[i].name);
            }

            var currentRunesSave = new RuneSaves();
            for (int i = 0; i < playerCurrentRunes.Runes.Length; i++)
            {
                Rune rune = playerCurrentRunes.Runes[i];
                // A rune without a battle action stores a null action name, alongside its face
                // name and value.
                RuneActionFaceSave runeActionFaceSave = new RuneActionFaceSave(rune.FaceName,
                    rune.BattleAction == null ? null : rune.BattleAction.name, rune.ActionValue);
                currentRunesSave.RuneActionFaceSaves.Add(runeActionFaceSave);
            }

            // A daily run takes precedence over a modded run; if neither flag is set, the type
            // stays None.
            var typeRun = RunStatsData.RunData.RunTypeEnum.None;
            if (ReferenceSingleton<AssetsReference>.Instance.GameController.IsDailyRun)
            {
                typeRun = RunStatsData.RunData.RunTypeEnum.DailyRun;
            }
            else if (ReferenceSingleton<AssetsReference>.Instance.GameController.IsModEnabled)
            {
                typeRun = RunStatsData.RunData.RunTypeEnum.ModdedRun;
            }
            
            // The arguments follow the RunData constructor order: total time, character, result,
            // the literal mode "Normal", the snapshots, score, anomaly level, Astrea level, runes,
            // modifiers and run type.
            runStatsData.datas.Add(new RunStatsData.RunData(ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats
                    .RunTotalTime, characterName,
                resultRun, "Normal", pathList, blessingsList, companions, diceInventorySave, runScoreXP,
                ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentRunAnomalyLevel,
                currentAstreaLevel,
                currentRunesSave, runModifiersString, typeRun));
            // A single write of the run history at the end; the statistics were already saved one
            // by one through their *AndSave calls.
            saveSystem.SaveRunStats();
        }

        /// <summary>
        /// Converts each live companion into a save entry holding its data asset name, level,
        /// corruption and its added starting effects (effect asset name plus amount), keeping list
        /// order.
        /// </summary>
        private RuntimeCompanionSaveList BuildSentinels(List<RuntimeCompanion> runtimeCompanions)
        {
            RuntimeCompanionSaveList runtimeCompanionSaveList = new RuntimeCompanionSaveList();
            for (int i = 0; i < runtimeCompanions.Count; i++)
            {
                RuntimeCompanionSave runtimeCompanionSave = new RuntimeCompanionSave();
                RuntimeCompanion runtimeCompanion = runtimeCompanions[i];
                runtimeCompanionSave.CompanionDataName = runtimeCompanion.CompanionData.name;
                runtimeCompanionSave.CompanionLevel = runtimeCompanion.CompanionLevel;
                runtimeCompanionSave.CurrentCorruption = runtimeCompanion.CurrentCorruption;
                for (int j = 0; j < runtimeCompanion.StartingEffectsAdded.Count; j++)
                {
                    StartingEffectSave startingEffectSave = new StartingEffectSave();
                    startingEffectSave.EffectName = runtimeCompanion.StartingEffectsAdded[j].Effect.name;
                    startingEffectSave.EffectAmount = runtimeCompanion.StartingEffectsAdded[j].EffectAmount;
                    runtimeCompanionSave.StartingEffectSaves.Add(startingEffectSave);
                }

                runtimeCompanionSaveList.RuntimeCompanions.Add(runtimeCompanionSave);
            }

            return runtimeCompanionSaveList;
        }

        /// <summary>
        /// Keeps only each blessing's asset name, in the order the list provides.
        /// </summary>
        private List<string> BuildBlessings(List<OmenData> runtimeBlessings)
        {
            List<string> stringList = new List<string>();
            foreach (var blessing in runtimeBlessings)
            {
                stringList.Add(blessing.name);
            }

            return stringList;
        }

        /// <summary>
        /// Flattens the visited nodes of every area into one list in visit order; for example,
        /// areas [a, b] and [c] give [a, b, c].
        /// </summary>
        private List<string> BuildPath(List<AreaData> visitedArea)
        {
            List<string> stringList = new List<string>();
            foreach (var areaData in visitedArea)
            {
                foreach (var _nodeHistoryData in areaData.visitedNodes)
                {
                    stringList.Add(_nodeHistoryData.infoNode);
                }
            }

            return stringList;
        }
    }
}
