/*
 * Checks AGPlayerPrefs on top of the library's save files. Settings are saved under a reserved
 * slot name and load again after a restart. Unsaved changes are lost on a plain restart but
 * written when a quit is requested. Getters give defaults for missing keys and keep the stored
 * type. Every test calls StartLibrary before touching the prefs.
 */
using System;
using System.IO;
using Xunit;

namespace Astrea.Tests.Platform
{
    public class PlayerPrefsTests : PlatformTest
    {
        [Fact]
        public void Settings_are_saved_under_the_reserved_key_and_load_after_a_restart()
        {
            StartLibrary();
            AGPlayerPrefs.SetInt("music", 7);
            AGPlayerPrefs.SetFloat("gamma", 1.5f);
            AGPlayerPrefs.SetString("language", "fr");
            AGPlayerPrefs.Save();
            // The settings file is the reserved slot name plus ".save" in DataPath.
            Assert.True(File.Exists(Path.Combine(DataPath, AGPlayerPrefs.AllGameSettingsBinarySlotName + ".save")));

            Restart();
            StartLibrary();

            Assert.Equal(7, AGPlayerPrefs.GetInt("music"));
            Assert.Equal(1.5f, AGPlayerPrefs.GetFloat("gamma"));
            Assert.Equal("fr", AGPlayerPrefs.GetString("language"));
        }

        [Fact]
        public void Unsaved_changes_are_written_on_quit_but_a_deleted_key_only_on_save()
        {
            StartLibrary();
            AGPlayerPrefs.SetInt("kept", 1);
            AGPlayerPrefs.SetInt("dropped", 2);
            AGPlayerPrefs.Save();
            // The deletion of "dropped" and the new "quit" come after Save, so a plain restart
            // loses both.
            AGPlayerPrefs.DeleteKey("dropped");
            AGPlayerPrefs.SetInt("quit", 3);
            Restart();
            StartLibrary();
            Assert.True(AGPlayerPrefs.HasKey("dropped"));
            Assert.False(AGPlayerPrefs.HasKey("quit"));

            AGPlayerPrefs.DeleteKey("dropped");
            AGPlayerPrefs.SetInt("quit", 3);
            // This time a quit is requested before the restart. Afterwards "quit" must read 3,
            // "kept" still 1, and "dropped" must be gone.
            AGSingletonMonoBehaviour<AGCore>.Instance.RequestQuit();
            Restart();
            StartLibrary();

            Assert.Equal((1, 3, false), (AGPlayerPrefs.GetInt("kept"), AGPlayerPrefs.GetInt("quit"), AGPlayerPrefs.HasKey("dropped")));
        }

        [Fact]
        public void Getters_give_defaults_for_missing_keys_and_keep_the_stored_type()
        {
            StartLibrary();
            AGPlayerPrefs.SetInt("count", 4);

            // Missing keys give 0, 0f and "", or the default passed in, here 9.
            Assert.Equal((0, 0f, ""), (AGPlayerPrefs.GetInt("none"), AGPlayerPrefs.GetFloat("none"), AGPlayerPrefs.GetString("none")));
            Assert.Equal(9, AGPlayerPrefs.GetInt("none", 9));
            // A key stored as an int throws InvalidCastException when read as a float.
            Assert.Throws<InvalidCastException>(() => AGPlayerPrefs.GetFloat("count"));
        }
    }
}
