/*
 * Drives the game's save file through whole boots of the game. Each test sets values on save
 * assets, steps the engine loop so deferred writes land, then restarts and checks what loads back.
 * The tests cover the end-of-frame write, picking the save or its backup by recorded play time,
 * recovering from a broken file, how long the save icon shows, and erasing the save. All of them
 * read the file at SavePath inside DataFolder.
 */
using System.IO;
using GalreNia;
using UnityEngine;
using Xunit;

namespace Astrea.Tests.Meta
{
    public class SaveTests : MetaTest
    {
        /// <summary>
        /// An expression-bodied property, so the asset is looked up anew on each use, including
        /// after a Reboot.
        /// </summary>
        static OmensListsList Omens => Asset<OmensListsList>("omensListsList");

        [Fact]
        public void A_value_saved_is_written_at_the_end_of_the_frame_and_loaded_after_a_restart()
        {
            Boot();
            Omens.DiscoveredBlessings.Add("RuneOmenData");
            Save.SaveDiscoveredBlessings(true);
            // Right after the save call, the blessing must not be on disk yet: either there is no
            // file, or the file lacks it.
            Assert.False(File.Exists(SavePath) && File.ReadAllText(SavePath).Contains("RuneOmenData"));

            // One frame lets the deferred write land before Reboot reloads from disk.
            EngineLoop.Frame();
            Reboot();

            Assert.Contains("RuneOmenData", Omens.DiscoveredBlessings);
            Assert.Empty(EngineLoop.Exceptions);
        }

        /// <summary>One session's save: its total play time and one discovered blessing, moved to the given file.</summary>
        void WriteSave(float playtime, string blessing, string moveTo)
        {
            Boot();
            // The play time goes through the total-playtime statistic with its ID set. The
            // start-up choice between save and backup compares this recorded time.
            TimerStatistics timer = Asset<TimerStatistics>("totalPlaytime").Set("ID", "TotalPlaytimeData");
            timer.data.value = playtime;
            timer.SaveStatisticsData("", false);
            Omens.DiscoveredBlessings.Add(blessing);
            Save.SaveDiscoveredBlessings(true);
            EngineLoop.Frame();
            Restart();
            // After the restart, the written file is moved to a new name. The next session then
            // starts without it, and true overwrites any file already at the target.
            File.Move(SavePath, Path.Combine(DataFolder, moveTo), true);
        }

        /// <summary>
        /// With 10 against 20 the backup wins, and with 20 against 10 the current save wins. With
        /// -1 no current save is written and a broken file takes its place, so the backup, with 0
        /// play time, must be kept.
        /// </summary>
        [Theory]
        [InlineData(10f, 20f, "Backup")]
        [InlineData(20f, 10f, "Current")]
        [InlineData(-1f, 0f, "Backup")]
        public void Start_takes_the_backup_when_it_records_more_play_time_or_the_save_is_broken(float current, float backup, string kept)
        {
            // The backup session runs second, so the current save is first parked as "current",
            // then moved back to SavePath once the backup file exists.
            if (current >= 0) WriteSave(current, "Current", "current");
            WriteSave(backup, "Backup", "SaveFile.sav.bac");
            if (current >= 0) File.Move(Path.Combine(DataFolder, "current"), SavePath);
            else File.WriteAllText(SavePath, "{ broken");

            Boot();

            // Each session added only its own blessing, so the single blessing loaded shows which
            // file was used.
            Assert.Equal(new[] { kept }, Omens.DiscoveredBlessings);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void A_broken_save_without_backup_is_deleted_and_the_game_starts_afresh()
        {
            // No boot has run yet in this test, so the folder is made by hand before the broken
            // file is written.
            Directory.CreateDirectory(DataFolder);
            File.WriteAllText(SavePath, "{ broken");

            Boot();
            Omens.DiscoveredBlessings.Add("RuneOmenData");
            Save.SaveDiscoveredBlessings(true);
            EngineLoop.Frame();

            // The new blessing reaching the file shows that the broken content did not stop later
            // saves.
            Assert.Contains("RuneOmenData", File.ReadAllText(SavePath));
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void The_save_icon_stays_a_second_and_a_half_even_when_the_save_ends_at_once()
        {
            Boot();
            SceneContent scene = new SceneContent();
            AutoSave autoSave = scene.Add<AutoSave>();
            FadeCanvasGroup fade = Fader(scene, autoSave);
            autoSave.Set("fadeCanvasGroup", fade);
            BootstrapScene.Listen(scene, "OnStartSave", autoSave.OnStartSave);
            BootstrapScene.Listen(scene, "OnStopSave", autoSave.OnStopSave);
            scene.Load();

            // Two saves start back to back. The fader must still be fully shown after 60 frames
            // and hidden after 120, so the icon keeps its span however fast the saves end.
            Save.SaveRunSeed(true);
            Save.SaveOmenAndGold();
            EngineLoop.Run(60);
            Assert.Equal(1f, fade.CanvasGroupAlpha);

            EngineLoop.Run(60);
            Assert.Equal(0f, fade.CanvasGroupAlpha);
        }
    
        [Fact]
        public void Erasing_the_save_wipes_the_file_its_backup_and_the_player_prefs_and_starts_over_at_the_main_menu()
        {
            SceneContent boot = Boot();
            TimerStatistics timer = Asset<TimerStatistics>("totalPlaytime").Set("ID", "TotalPlaytimeData");
            timer.data.value = 120f;
            timer.SaveStatisticsData("", false);
            Omens.DiscoveredBlessings.Add("RuneOmenData");
            Save.SaveDiscoveredBlessings(true);
            PlayerPrefs.SetInt("SomeSetting", 1);
            EngineLoop.Frame();
            // The backup is stored after the frame that wrote the save, so both the file and its
            // backup hold the blessing before the erase.
            Save.StoreBackupFile();
            SceneContent scene = new SceneContent();
            scene.Add<BackgroundMusic>();
            EraseSavePanel panel = scene.Add<EraseSavePanel>();
            // The panel gets the boot scene's CanvasAccessibility and a fader of its own before
            // the scene loads.
            panel.Set("canvasAccessibility", boot.Find<CanvasAccessibility>()).Set("fadeCanvasGroup", Fader(scene, panel));
            scene.Load();

            panel.OnEraseSaveFile();
            // Erasing must lead back to the main menu within 600 frames. One more frame lets that
            // load settle before the checks.
            Assert.True(EngineLoop.RunUntil(GameScenesUtils.IsMainMenu, 600));
            EngineLoop.Frame();

            Assert.False(File.Exists(SavePath) && File.ReadAllText(SavePath).Contains("RuneOmenData"));
            Assert.False(PlayerPrefs.HasKey("SomeSetting"));
            Assert.False(GameInitializer.initialized);
            Assert.Empty(EngineLoop.Exceptions);

            // A fresh boot must not bring the erased blessing back from any file.
            Reboot();
            Assert.DoesNotContain("RuneOmenData", Omens.DiscoveredBlessings);
        }
    }
}
