/*
 * Plays a lost run to its end through the battle scene's panels and checks what the end of a run
 * writes: XP from the score, a record in the run history and the deletion of the run save. It also
 * checks how the XP table turns XP into levels. LoseRun wires the panels, loses the run and waits
 * until the run seed is deleted. The tests then read the records, rebooting where the save itself
 * must be checked.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Astrea.Tests.Meta
{
    public class RunEndTests : MetaTest
    {
        static PlayerRunData Run => Asset<PlayerRunData>("playerRunData");
        static RunStatsData History => Asset<RunStatsData>("runStatsData");

        /// <summary>
        /// The level table holds each level's cost, 100 for level 1 up to 600 for level 6, spent in
        /// order.
        /// </summary>
        static Character Kyr()
        {
            Character kyr = Asset<Character>("Kyr");
            kyr.CharacterName = "Kyr";
            kyr.CharacterProgression = Asset<CharacterProgression>("KyrProgression");
            Asset<CharacterLevelTable>("characterLevelTable").Set("levelXP", new[] { 100, 200, 300, 400, 500, 600 });
            return kyr;
        }

        /// <summary>The battle scene's end-of-run panels; the run lost with the given star shards, each worth 2 XP.</summary>
        internal static SceneContent LoseRun(int starShards, bool dailyRun = false)
        {
            Boot();
            Run.SetCurrentCharacter(Kyr());
            Run.SetGold(starShards);
            // The daily-run flag set here decides whether the run earns XP.
            Asset<GameController>("gameController").SetIsDailyRun(dailyRun);
            Asset<ScoreXPItemData>("starShardsScoreXPItemData").Set("scoreXPItemValue", 2);
            // The saved run seed is what the end of the run deletes; the wait below ends on that
            // deletion.
            Save.SaveRunSeed(true);

            SceneContent scene = new SceneContent();
            PoolHandler pool = scene.Add<PoolHandler>();
            scene.Add<GameStateManager>();
            scene.Add<SFXHandler>();
            PlayerLoseVictoryPanel lose = scene.Add<PlayerLoseVictoryPanel>();
            lose.Set("continueButton", Fader(scene, lose).gameObject);
            Panel<VictoryDefeatScorePanel>(scene);
            Panel<ScoreXPPanel>(scene);
            Panel<CharacterXPGaugePanel>(scene);
            Panel<LevelUpPanel>(scene);
            UnlockablesPanel unlockables = Panel<UnlockablesPanel>(scene);
            foreach (string prefab in new[] { "omenRewardInstanceUnlockablePrefab", "diceFaceInstance2DUnlockablePrefab", "nodeViewUnlockablePrefab" })
                unlockables.Set(prefab, GameObject.Prefab(prefab));
            ScoreXPItemInstance item = Panel<ScoreXPItemInstance>(scene, "ScoreXPItem");
            scene.Find<ScoreXPPanel>().Set("scoreXPItemInstancePrefab", item.gameObject);
            pool.Set("prefabsToPool", new List<GameObject> { item.gameObject });
            scene.Load();
            item.gameObject.SetActive(false);
            NameStatistics(scene.Find<SaveRunStatsComponent>());
            EngineLoop.Frame();

            lose.Initialize(false);
            lose.ContinueButtonPressed();
            EngineLoop.RunUntil(() => !Save.HasRunSeedKey(), 600);
            EngineLoop.Frame();
            return scene;
        }

        [Fact]
        public void A_lost_run_turns_its_score_into_saved_xp_records_the_run_and_deletes_its_save()
        {
            // 30 shards at 2 XP each give 60 XP, below level 1's cost of 100.
            LoseRun(30);
            // The run record is read before the restart; the XP and the run save are checked after
            // a fresh boot.
            RunStatsData.RunData record = History.datas[0];
            Assert.Empty(EngineLoop.Exceptions);
            Restart();
            Boot();

            Character kyr = Kyr();
            Save.LoadCharacterXP(kyr);
            Assert.Equal(60, kyr.CharacterProgression.CharacterXP);
            Assert.False(Save.HasRunSeedKey());
            Assert.Equal(("Kyr", "Defeat", 60), (record.character, record.winLose, record.runScoreXP));
            Assert.True(Save.HasRunStats());
        }
    
        [Fact]
        public void A_daily_run_earns_no_xp_but_is_recorded_as_a_daily_run()
        {
            // The same 30 shards add no XP when the run is daily.
            LoseRun(30, dailyRun: true);

            Assert.Equal(0, Run.CurrentCharacter.CharacterProgression.CharacterXP);
            Assert.Equal(RunStatsData.RunData.RunTypeEnum.DailyRun, History.datas[0].runType);
            Assert.False(Save.HasRunSeedKey());
        }

        /// <summary>
        /// For 250 XP, level 1 spends 100, leaving 150 toward level 2's 200. 99 stays at level 0,
        /// one short of 100. 2100 is the table's sum, so all six levels are bought and both
        /// in-level and next-level XP read -1.
        /// </summary>
        [Theory]
        [InlineData(0, 0, 0, 100)]
        [InlineData(99, 0, 99, 100)]
        [InlineData(250, 1, 150, 200)]
        [InlineData(2100, 6, -1, -1)]
        public void Levels_spend_xp_level_by_level_through_the_table(int xp, int level, int xpInLevel, int nextLevelXP)
        {
            Character kyr = Kyr();
            kyr.CharacterProgression.CharacterXP = xp;

            Assert.Equal((level, xpInLevel, nextLevelXP), (kyr.GetCharacterLevel(), kyr.GetCharacterCurrentLevelXP(level), kyr.GetCharacterNextLevelXP(level)));
        }
    }
}
