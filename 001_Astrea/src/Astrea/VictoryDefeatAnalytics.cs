/*
 * Sends end-of-run telemetry events through the shared AnalyticsManager singleton, building each
 * event as a string-to-object dictionary. RunEndedAnalytics is the only entry point for end-of-run
 * events. It stores the victory flag in a field, then calls private reporters that read that field
 * together with run data from the AssetsReference singleton and the serialized inventories. Demo
 * builds send only the run-ended event and the defeat event, and then everything is flushed.
 * AstreaHeartProgressionAnalytics is a separate public entry point that checks progression state
 * and sends first-time milestone events.
 */
using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;
using Unity.Services.Analytics;
using GalreNia;

namespace Astrea
{
    public class VictoryDefeatAnalytics : MonoBehaviour
    {
        #region Parameters

        /// <summary>
        /// Parameter keys specific to this component; shared keys such as character, difficulty and
        /// area index come from AnalyticsManager properties instead.
        /// </summary>
        private const string victoryParameter = "Victory";
        private const string runTimeParameter = "RunTime";
        private const string scoreParameter = "Score";
        private const string battleIndexParameter = "BattleIndex";
        private const string battleTypeParameter = "BattleType";
        private const string battleTimeParameter = "BattleTime";
        private const string turnCounterParameter = "TurnCounter";
        private const string astreaHeartReachedParameter = "AstreaHeartReached";

        #endregion

        #region Assets

        [Header("Assets")]
        [SerializeField] private GameController gameController;
        [SerializeField] private MapHandler mapHandler;
        /// <summary>
        /// HideIf only controls Inspector visibility; within this class finalVictoryDemo is read
        /// only by these attributes, while runtime branching uses gameController.IsDemo.
        /// </summary>
        [SerializeField, HideIf(nameof(finalVictoryDemo))] private PlayerDiceInventoryData dicePool;
        [SerializeField, HideIf(nameof(finalVictoryDemo))] private TimerStatistics totalPlaytime;
        [SerializeField, HideIf(nameof(finalVictoryDemo))] private PlayerCurrentOmens playerCurrentOmens;
        [SerializeField, HideIf(nameof(finalVictoryDemo))] private CurrentCompanions currentCompanions;
        [SerializeField, HideIf(nameof(finalVictoryDemo))] private PlayerProgressionData playerProgressionData;

        //Final Victory Demo
        [Header("Final Victory Demo")]
        [SerializeField] private bool finalVictoryDemo;
        
        #endregion

        #region Variables

        /// <summary>
        /// Set at the start of RunEndedAnalytics and read by every private reporter and by
        /// AstreaHeartReached, so those reporters give correct results only after that assignment.
        /// </summary>
        private bool victory;
        /// <summary>
        /// Re-evaluated on every access from the current run's character, so each event reflects
        /// whichever character is current when it is built.
        /// </summary>
        private string characterName => ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterName;
        /// <summary>
        /// Resolves the singleton on each access rather than caching it.
        /// </summary>
        private AnalyticsManager analyticsManagerInstance => ReferenceSingleton<AnalyticsManager>.Instance;

        #endregion

        #region Analytics

        /// <summary>
        /// When isStartingNewRun is true the method returns before storing anything or sending any
        /// event, so nothing is flushed either.
        /// </summary>
        public void RunEndedAnalytics(bool victory, int runScoreXP, int characterBeforeScoreLevel, int characterLevel, bool isStartingNewRun = false)
        {
            if (isStartingNewRun) { return; }

            // Must come before any reporter call, because they all read the field instead of
            // taking victory as an argument.
            this.victory = victory;

            // Anomaly and difficulty are read once here and passed down; BattleEndedTimeAnalytics
            // queries the manager again for each event.
            int anomalyLevel = analyticsManagerInstance.GetAnomalyLevel();
            string difficultyLevelString = analyticsManagerInstance.GetDifficultyLevelString();

            #region Report Event - PlayerEndedRun

            PlayerEndedRunAnalytics(runScoreXP, difficultyLevelString);

            #endregion

            #region Report Event - PlayerDefeat

            DefeatAnalytics(runScoreXP, difficultyLevelString);

            #endregion
            // Demo runs skip every reporter inside this block, so they only produce the
            // PlayerEndedRun and PlayerDefeat events.
            if (!gameController.IsDemo)
            {
                #region Report Event - AreaVictoryProgression

                AreaVictoryProgression();

                #endregion

                #region Report Event - AnomalyVictoryDefeat

                AnomalyOnlyAnalytics(anomalyLevel);

                #endregion

                #region Report Event - DicePicked

                DicePickedAnalytics(difficultyLevelString);

                #endregion

                #region Report Event - BlessingPicked

                BlessingPickedAnalytics(difficultyLevelString);

                #endregion

                #region Report Event - SentinelEndOfTheRun

                SentinelEndOfTheRunAnalytics(difficultyLevelString);

                #endregion

                #region Report Event - MiscRunData

                MiscRunDataAnalytics(difficultyLevelString);

                #endregion

                #region Report Event - AreaEndedTime

                AreaEndedTimeAnalytics();

                #endregion

                #region Report Event - BattleEndedTime

                BattleEndedTimeAnalytics();

                #endregion

                #region Report Event - CharacterLevelUp

                CharacterLevelUpAnalytics(characterBeforeScoreLevel, characterLevel);

                #endregion

            }


            // Flushes after all events are recorded so the whole end-of-run batch is sent
            // together.
            AnalyticsService.Instance.Flush();
            Debug.Log("===== End Of The Run Analytics Flushed =====");
        }
        
        /// <summary>
        /// Sends one event per run; demo builds append "Demo" to the event name and omit difficulty
        /// and score.
        /// </summary>
        private void PlayerEndedRunAnalytics(int runScoreXP, string difficultyLevelString)
        {
            string reportEventName = "PlayerEndedRun";
            if (gameController.IsDemo)
            {
                reportEventName += "Demo";
            }

            var reportEventData = new Dictionary<string, object>
            {
                {victoryParameter, victory},
                {analyticsManagerInstance.CharacterParameter, characterName},
                {runTimeParameter, ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats.RunTotalTime},
            };
            if (!gameController.IsDemo)
            {
                reportEventData.Add(analyticsManagerInstance.DifficultyLevelParameter, difficultyLevelString);
                reportEventData.Add(scoreParameter, runScoreXP);
            }

            ReferenceSingleton<AnalyticsManager>.Instance.RecordEventConvertingOldSDK(reportEventName, reportEventData);
        }

        /// <summary>
        /// Does nothing on victory; on defeat it records where the run ended and then tells the
        /// manager a battle ended without a win.
        /// </summary>
        private void DefeatAnalytics(int runScoreXP, string difficultyLevelString)
        {
            if (!victory)
            {
                string reportEventName = "PlayerDefeat";
                if (gameController.IsDemo)
                {
                    reportEventName += "Demo";
                }

                var reportEventData = new Dictionary<string, object>
                {
                    {analyticsManagerInstance.CharacterParameter, characterName},
                    {analyticsManagerInstance.BattlePackageParameter, analyticsManagerInstance.GetBattlePackage()},
                    {battleTypeParameter, mapHandler.CurrentNodeData.NodeEnum.ToString()},
                    {runTimeParameter, ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats.RunTotalTime},
                };
                if (!gameController.IsDemo)
                {
                    reportEventData.Add(analyticsManagerInstance.DifficultyLevelParameter, difficultyLevelString);
                    reportEventData.Add(analyticsManagerInstance.AreaIndexParameter, mapHandler.CurrentAreaIndex);
                    reportEventData.Add(scoreParameter, runScoreXP);
                }

                ReferenceSingleton<AnalyticsManager>.Instance.RecordEventConvertingOldSDK(reportEventName, reportEventData);

                // Called after the defeat event is recorded, in both demo and full builds.
                analyticsManagerInstance.BattleEndedAnalytics(false);
            }
        }

        /// <summary>
        /// The IsDemo check repeats the caller's guard, so this method stays demo-safe if it is
        /// ever called from elsewhere.
        /// </summary>
        private void AnomalyOnlyAnalytics(int anomalyLevel)
        {
            if (!gameController.IsDemo)
            {
                string reportEventName = "AnomalyVictoryDefeat";

                var reportEventData = new Dictionary<string, object>
                {
                    {analyticsManagerInstance.CharacterParameter, characterName},
                    {"Anomaly", anomalyLevel},
                    {astreaHeartReachedParameter, AstreaHeartReached()}
                };

                ReferenceSingleton<AnalyticsManager>.Instance.RecordEventConvertingOldSDK(reportEventName, reportEventData);
            }
        }

        /// <summary>
        /// True on victory, or on defeat while the map handler reports being on Astrea's Heart;
        /// false only for a defeat elsewhere.
        /// </summary>
        private bool AstreaHeartReached()
        {
            if (victory)
            {
                return true;
            }

            if (mapHandler.IsOnAstreasHeart)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sends one event per die copy: an inventory entry with amount 3 sends the same dictionary
        /// three times, and an entry with amount 0 sends nothing.
        /// </summary>
        private void DicePickedAnalytics(string difficultyLevelString)
        {
            string reportEventName = "DicePicked";

            for (int i = 0; i < dicePool.InventoryItems.Count; i++)
            {
                var playerDice = dicePool.InventoryItems[i].dice as PlayerDice;
                // The literal text "null" is sent when the die has no character, so the parameter
                // is never a null value.
                string dieCharacter = "null";
                if (playerDice.Character != null)
                {
                    dieCharacter = playerDice.Character.name;
                }

                var reportEventData = new Dictionary<string, object>
                {
                    {analyticsManagerInstance.CharacterParameter, characterName},
                    {victoryParameter, victory},
                    {analyticsManagerInstance.DifficultyLevelParameter, difficultyLevelString},
                    {astreaHeartReachedParameter, AstreaHeartReached()},
                    {"DieName", dicePool.InventoryItems[i].dice.DiceName.Replace("(Clone)","")},
                    {"DieTier", dicePool.InventoryItems[i].dice.DiceTier.name},
                    {"DieCharacter", dieCharacter}
                };

                for (int j = 0; j < dicePool.InventoryItems[i].amount; j++)
                {
                    ReferenceSingleton<AnalyticsManager>.Instance.RecordEventConvertingOldSDK(reportEventName, reportEventData);
                }
            }
        }

        /// <summary>
        /// Sends one event per runtime omen, reported under the Blessing parameter names.
        /// </summary>
        private void BlessingPickedAnalytics(string difficultyLevelString)
        {
            string reportEventName = "BlessingPicked";

            for (int i = 0; i < playerCurrentOmens.RuntimeOmens.Count; i++)
            {
                var reportEventData = new Dictionary<string, object>
                {
                    {analyticsManagerInstance.CharacterParameter, characterName},
                    {victoryParameter, victory},
                    {analyticsManagerInstance.DifficultyLevelParameter, difficultyLevelString},
                    {astreaHeartReachedParameter, AstreaHeartReached()},
                    {"BlessingName", playerCurrentOmens.RuntimeOmens[i].OmenData.OmenID},
                    {"BlessingTier", playerCurrentOmens.RuntimeOmens[i].OmenData.OmenTier.name}
                };

                ReferenceSingleton<AnalyticsManager>.Instance.RecordEventConvertingOldSDK(reportEventName, reportEventData);
            }
        }

        /// <summary>
        /// Sends one event per runtime companion with its ID and current level, reported under the
        /// Sentinel parameter names.
        /// </summary>
        private void SentinelEndOfTheRunAnalytics(string difficultyLevelString)
        {
            string reportEventName = "SentinelEndOfTheRun";

            for (int i = 0; i < currentCompanions.RuntimeCompanions.Count; i++)
            {
                var reportEventData = new Dictionary<string, object>
                {
                    {analyticsManagerInstance.CharacterParameter, characterName},
                    {victoryParameter, victory},
                    {analyticsManagerInstance.DifficultyLevelParameter, difficultyLevelString},
                    {astreaHeartReachedParameter, AstreaHeartReached()},
                    {"SentinelName", currentCompanions.RuntimeCompanions[i].CompanionData.CompanionID},
                    {"SentinelLevel", currentCompanions.RuntimeCompanions[i].CompanionLevel}
                };

                ReferenceSingleton<AnalyticsManager>.Instance.RecordEventConvertingOldSDK(reportEventName, reportEventData);
            }
        }

        private void MiscRunDataAnalytics(string difficultyLevelString)
        {
            string reportEventName = "MiscRunData";

            var reportEventData = new Dictionary<string, object>
            {
                {analyticsManagerInstance.CharacterParameter, characterName},
                {victoryParameter, victory},
                {analyticsManagerInstance.DifficultyLevelParameter, difficultyLevelString},
                {astreaHeartReachedParameter, AstreaHeartReached()},
                {"DiceFacesForged", ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.DiceFacesForgedAmount},
                {"DiceDestroyed", ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.DiceDestroyedAmount},
                {"DiceDuplicated", ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.DiceDuplicatedAmount},
                {"StarShardsSpent", ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.StarShardsSpentAmount},
                {"StarShardsEarned", ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.StarShardsSpentAmount + ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentGold},
            };

            ReferenceSingleton<AnalyticsManager>.Instance.RecordEventConvertingOldSDK(reportEventName, reportEventData);
        }

        /// <summary>
        /// Reports every area that was fully played: on victory up to and including the current
        /// area, on defeat only the areas before it.
        /// </summary>
        private void AreaEndedTimeAnalytics()
        {
            string reportEventName = "AreaEndedTime";

            // With current area index 2, victory covers areas 0 to 2 and defeat covers 0 to 1; a
            // defeat in area 0 gives -1, so no event is sent.
            int areaIndexMax = victory ? ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats.CurrentAreaIndex : ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats.CurrentAreaIndex - 1;
            for (int areaIndex = 0; areaIndex <= areaIndexMax; areaIndex++)
            {
                var turnsArea = ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats.TurnsAreas[areaIndex];

                // The sums restart for each area, so every event carries the totals for its own
                // area only; turns are accumulated in a float.
                float totalBattleTime = 0;
                float totalBattleTurns = 0;
                for (int battleIndex = 0; battleIndex < turnsArea.TurnsBattles.Count; battleIndex++)
                {
                    totalBattleTime += turnsArea.TurnsBattles[battleIndex].BattleTimer;
                    totalBattleTurns += turnsArea.TurnsBattles[battleIndex].BattleTurnCounter;
                }

                var reportEventData = new Dictionary<string, object>
                {
                    {analyticsManagerInstance.CharacterParameter, characterName},
                    {analyticsManagerInstance.AreaIndexParameter, areaIndex},
                    {"TotalBattles", turnsArea.TurnsBattles.Count},
                    {"AreaTime", turnsArea.AreaTimer},
                    {battleTimeParameter, totalBattleTime},
                    {turnCounterParameter, totalBattleTurns}
                };

                ReferenceSingleton<AnalyticsManager>.Instance.RecordEventConvertingOldSDK(reportEventName, reportEventData);
            }
        }

        /// <summary>
        /// Sends one event per recorded battle in areas 0 through the current area; a defeat leaves
        /// out the final recorded battle of the current area.
        /// </summary>
        private void BattleEndedTimeAnalytics()
        {
            string reportEventName = "BattleEndedTime";
            
            for (int areaIndex = 0; areaIndex <= ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats.CurrentAreaIndex; areaIndex++)
            {
                int totalBattleCount = ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats.TurnsAreas[areaIndex].TurnsBattles.Count;
                // Example: current area 1 holding 3 recorded battles and a defeat gives 2, so only
                // battles 0 and 1 of that area are reported; earlier areas are never trimmed.
                if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats.CurrentAreaIndex == areaIndex && !victory)
                {
                    totalBattleCount--;
                }

                for (int battleIndex = 0; battleIndex < totalBattleCount; battleIndex++)
                {
                    var turnsArea = ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats.TurnsAreas[areaIndex];

                    var reportEventData = new Dictionary<string, object>
                    {
                        {analyticsManagerInstance.CharacterParameter, characterName},
                        {analyticsManagerInstance.AreaIndexParameter, areaIndex},
                        {analyticsManagerInstance.DifficultyLevelParameter, analyticsManagerInstance.GetDifficultyLevelString()},
                        {"Anomaly", analyticsManagerInstance.GetAnomalyLevel()},
                        {"Astrea", analyticsManagerInstance.GetAstreaLevel()},
                        {battleIndexParameter, battleIndex},
                        {analyticsManagerInstance.BattlePackageParameter, turnsArea.TurnsBattles[battleIndex].BattlePackage},
                        {battleTypeParameter, turnsArea.TurnsBattles[battleIndex].NodeEnum.ToString()},
                        {battleTimeParameter, turnsArea.TurnsBattles[battleIndex].BattleTimer},
                        {turnCounterParameter, turnsArea.TurnsBattles[battleIndex].BattleTurnCounter}
                    };

                    ReferenceSingleton<AnalyticsManager>.Instance.RecordEventConvertingOldSDK(reportEventName, reportEventData);
                }
            }
        }

        /// <summary>
        /// Sends one event per level gained, all carrying the same playtime value read once before
        /// the loop.
        /// </summary>
        private void CharacterLevelUpAnalytics(int characterBeforeScoreLevel, int characterLevel)
        {
            if (characterBeforeScoreLevel < characterLevel)
            {
                string reportEventName = "CharacterLevelUp";

                // Example: level 4 before scoring and 7 after gives 3 events, reporting levels 5,
                // 6 and 7.
                int levelDif = characterLevel - characterBeforeScoreLevel;

                // Loads the stored timer for this character into totalPlaytime.data, and the value
                // is read from it on the next line.
                totalPlaytime.LoadStatisticsData(characterName, false);
                float totalTime = totalPlaytime.data.value;

                for (int i = 0; i < levelDif; i++)
                {
                    var reportEventData = new Dictionary<string, object>
                    {
                        {analyticsManagerInstance.CharacterParameter, characterName},
                        {"CharacterLeveledUpLevel", (characterBeforeScoreLevel + (1 + i))},
                        {"CharacterLeveledUpTime", totalTime}
                    };

                    ReferenceSingleton<AnalyticsManager>.Instance.RecordEventConvertingOldSDK(reportEventName, reportEventData);
                }
            }
        }

        /// <summary>
        /// Starts at area index -1, so even a defeat in the first area sends one event.
        /// </summary>
        private void AreaVictoryProgression()
        {
            string reportEventName = "AreaVictoryProgression";

            // With current area 2, victory sends indices -1 to 2, four events, and defeat sends -1
            // to 1, three events.
            int areaIndexMax = victory ? ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats.CurrentAreaIndex + 1 : ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats.CurrentAreaIndex;
            for (int areaIndex = -1; areaIndex < areaIndexMax; areaIndex++)
            {
                var reportEventData = new Dictionary<string, object>
                {
                    {analyticsManagerInstance.CharacterParameter, characterName},
                    {analyticsManagerInstance.AreaIndexParameter, areaIndex}
                };

                ReferenceSingleton<AnalyticsManager>.Instance.RecordEventConvertingOldSDK(reportEventName, reportEventData);
            }
        }

        #endregion

        /// <summary>
        /// Runs three independent checks, so one call can send zero to three milestone events; each
        /// check reads current progression flags, so its result depends on whether those flags were
        /// already updated before the call.
        /// </summary>
        public void AstreaHeartProgressionAnalytics(int characterBeforeScoreLevel)
        {
            // The per-character event below is sent only while this flag is still false.
            bool astreaHeartReached = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterProgression.AstreaHeartReached;

            if (!astreaHeartReached)
            {
                // The variable holds the event name, not its data; the dictionary below carries
                // the parameters.
                string reportEventData = "FirstTimeReachingAstreaHeartWithCharacter";
                // Each branch reloads totalPlaytime immediately before reading data.value, because
                // every load overwrites that shared data with the entry for the key it was given.
                totalPlaytime.LoadStatisticsData(characterName, false);
                float totalTime = totalPlaytime.data.value;

                var reportEventParameters = new Dictionary<string, object>
                {
                    {analyticsManagerInstance.CharacterParameter, characterName},
                    {"FirstTimeReachingAstreaHeartWithCharacterTime", totalTime},
                    {"CharacterLevel", characterBeforeScoreLevel}
                };

                ReferenceSingleton<AnalyticsManager>.Instance.RecordEventConvertingOldSDK(reportEventData, reportEventParameters);
            }

            // Sent when no character has a recorded Astrea's Heart arrival; this check does not
            // depend on the per-character check above.
            if (playerProgressionData.NoCharactersReachedAstreaHeart())
            {
                string reportEventData = "FirstTimeReachingAstreaHeart";
                totalPlaytime.LoadStatisticsData("", false);
                float totalTime = totalPlaytime.data.value;

                var reportEventParameters = new Dictionary<string, object>
                {
                    {analyticsManagerInstance.CharacterParameter, characterName},
                    {"FirstTimeReachingAstreaHeartTime", totalTime}
                };

                ReferenceSingleton<AnalyticsManager>.Instance.RecordEventConvertingOldSDK(reportEventData, reportEventParameters);
            }

            // Fires only when the current character is the progression data's Orion character and
            // its unlocked Astrea level still equals -1.
            if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter == playerProgressionData.OrionCharacter &&
                ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterProgression.UnlockedAstreaLevel == -1)
            {
                string reportEventData = "AstreaHeartUnlocked";
                totalPlaytime.LoadStatisticsData("", false);
                float totalTime = totalPlaytime.data.value;

                var reportEventParameters = new Dictionary<string, object>
                {
                    {"AstreaHeartUnlockedTime", totalTime}
                };

                ReferenceSingleton<AnalyticsManager>.Instance.RecordEventConvertingOldSDK(reportEventData, reportEventParameters);
            }

        }
    }
}
