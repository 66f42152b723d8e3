/*
 * Checks how each end-of-run record updates the count statistics and the run history. Recorder
 * boots with Kyr as the current character and returns the battle scene's recorder. Tests call
 * SaveRunStats directly and read counts per character name, where the empty name gives the overall
 * value.
 */
using GalreNia;
using UnityEngine;
using Xunit;

namespace Astrea.Tests.Meta
{
    public class StatisticsTests : MetaTest
    {
        static CountStatistics Count(string id) => Asset<CountStatistics>(id);

        /// <summary>The end-of-run component as the battle scene holds it, its statistics named as their assets are.</summary>
        static SaveRunStatsComponent Recorder()
        {
            Boot();
            Character kyr = Asset<Character>("Kyr");
            kyr.CharacterName = "Kyr";
            // Kyr is made current so every record made by this recorder counts for "Kyr".
            Asset<PlayerRunData>("playerRunData").SetCurrentCharacter(kyr);
            SceneContent scene = new SceneContent();
            SaveRunStatsComponent recorder = scene.Add<SaveRunStatsComponent>();
            scene.Load();
            NameStatistics(recorder);
            return recorder;
        }

        [Fact]
        public void An_abandoned_run_counts_a_death_for_the_character_and_overall_and_joins_the_run_history()
        {
            SaveRunStatsComponent recorder = Recorder();

            // The record is saved, stored to file and followed by a restart and boot, so the death
            // must survive on disk and not only in memory.
            recorder.SaveRunStats(false, 0, false, 0);
            EngineLoop.Frame();
            Save.StoreCachedFile();
            EngineLoop.Frame();
            Restart();
            Boot();

            Assert.Equal(1, Count("totalDeaths").Set("ID", "totalDeaths").GetCurrentValue("Kyr"));
            // The overall count, read with the empty name, rises along with Kyr's.
            Assert.Equal(1, Count("totalDeaths").GetCurrentValue(""));
            // The run history is loaded explicitly before its single entry is read.
            Save.LoadRunStats();
            RunStatsData.RunData run = Assert.Single(Asset<RunStatsData>("runStatsData").datas);
            Assert.Equal(("Kyr", "Defeat"), (run.character, run.winLose));
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void Victories_build_a_win_streak_that_a_defeat_resets_while_the_highest_streak_stays()
        {
            SaveRunStatsComponent recorder = Recorder();

            // Two victories with scores 10 and 30, then a defeat. The expected highest score of 30
            // shows the second argument is the run's score.
            recorder.SaveRunStats(true, 10, false, 0);
            recorder.SaveRunStats(true, 30, false, 0);
            recorder.SaveRunStats(false, 0, false, 0);

            // The defeat drops the current streak to 0, while the highest streak keeps 2 both for
            // Kyr and overall.
            Assert.Equal(0, Count("currentWinStreak").GetCurrentValue("Kyr"));
            Assert.Equal(2, Count("highestWinStreak").GetCurrentValue("Kyr"));
            Assert.Equal(2, Count("highestWinStreak").GetCurrentValue(""));
            Assert.Equal(30, Count("highestScoreAstreaHeartReachedVictory").GetCurrentValue("Kyr"));
            Assert.Equal(new[] { "Victory", "Victory", "Defeat" }, Asset<RunStatsData>("runStatsData").datas.ConvertAll(d => d.winLose));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
