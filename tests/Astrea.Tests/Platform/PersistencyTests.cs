/*
 * Exercises the platform library's Persistency service after StartLibrary. The sync calls return
 * their results directly, while the async calls report through callbacks run on the engine's main
 * thread. Files appear in DataPath as the name plus ".save". Further tests check the naming rule,
 * the file listing and its buffer limit, the reserved settings title, and AGSerializer round
 * trips.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace Astrea.Tests.Platform
{
    public class PersistencyTests : PlatformTest
    {
        /// <summary>
        /// Plain metadata with an ordinary title, as opposed to the settings metadata that saves
        /// must refuse.
        /// </summary>
        private static readonly SaveMetaData Slot = new SaveMetaData { Title = "Run" };

        [Fact]
        public void Sync_calls_write_list_read_and_delete_save_files()
        {
            var saves = StartLibrary().Persistency;

            Assert.Equal(AGSaveResult.Success, saves.SaveSync("slot1", Slot, AGSerializer.ToByteArray(42)));
            Assert.True(File.Exists(Path.Combine(DataPath, "slot1.save")));
            Assert.Equal((AGExistsResult.Success, true), saves.ExistsSync("slot1"));
            Assert.Equal((AGLoadResult.Success, 42), saves.LoadSync<int>("slot1"));
            // The buffer has room for four names. The count is 1, and names[0] holds the name
            // without its extension.
            var names = new string[4];
            Assert.Equal((AGGetFilesResult.Success, 1), saves.GetFilesSync(names));
            Assert.Equal("slot1", names[0]);
            Assert.Equal(AGDeleteResult.Success, saves.DeleteSync("slot1"));
            Assert.Equal((AGExistsResult.Success, false), saves.ExistsSync("slot1"));
            // After the delete, loading reports Failure rather than throwing.
            Assert.Equal(AGLoadResult.Failure, saves.LoadSync<int>("slot1").result);
        }

        [Fact]
        public void Async_twins_report_through_their_callbacks()
        {
            var saves = StartLibrary().Persistency;
            var results = new ConcurrentQueue<object>();
            // Records the queue length, posts the call on the main thread, then pumps frames until
            // a callback adds a result, within Pump's five-second limit. Each step therefore
            // finishes before the next one starts.
            void Step(Action call)
            {
                int before = results.Count;
                OnMainThread(call);
                Assert.True(Pump(() => results.Count > before));
            }

            Step(() => saves.Save("s", "slot2", Slot, AGSerializer.ToByteArray("hello"), (s, r) => results.Enqueue(r)));
            Step(() => saves.Exists("s", "slot2", (s, r, found) => results.Enqueue(found)));
            Step(() => saves.Load<string, string>("s", "slot2", (s, r, data) => results.Enqueue(data)));
            Step(() => saves.GetFiles("s", new string[2], (s, r, count) => results.Enqueue(count)));
            Step(() => saves.Delete("s", "slot2", (s, r) => results.Enqueue(r)));

            // One result per step, in call order: the save result, whether the file exists, the
            // data read back, the file count and the delete result.
            Assert.Equal(new object[] { AGSaveResult.Success, true, "hello", 1, AGDeleteResult.Success }, results.ToArray());
            Assert.False(File.Exists(Path.Combine(DataPath, "slot2.save")));
        }

        /// <summary>
        /// Cases: a space, an underscore, a 33-character name and the empty name. The expected
        /// result for each is Failure on save, exists and delete.
        /// </summary>
        [Theory]
        [InlineData("has space")]
        [InlineData("under_score")]
        [InlineData("name-longer-than-thirty-one-chars")]
        [InlineData("")]
        public void Names_outside_the_portable_rule_fail(string name)
        {
            var saves = StartLibrary().Persistency;

            Assert.Equal(AGSaveResult.Failure, saves.SaveSync(name, Slot, AGSerializer.ToByteArray(1)));
            Assert.Equal(AGExistsResult.Failure, saves.ExistsSync(name).result);
            Assert.Equal(AGDeleteResult.Failure, saves.DeleteSync(name));
        }

        [Fact]
        public void File_list_skips_settings_and_ignored_files_and_keeps_to_the_buffer()
        {
            var saves = StartLibrary().Persistency;
            // Two plain saves and one name with the ignore prefix. AGPlayerPrefs.Save also writes
            // the settings file, yet only "a" and "b" are listed.
            foreach (var name in new[] { "a", "b", AGPlatformManager.IgnoreFileNamePrefix + "1" })
                saves.SaveSync(name, Slot, AGSerializer.ToByteArray(0));
            AGPlayerPrefs.Save();

            Assert.Equal((AGGetFilesResult.Success, 2), saves.GetFilesSync(new string[5]));
            // A one-slot buffer caps the count at 1.
            Assert.Equal((AGGetFilesResult.Success, 1), saves.GetFilesSync(new string[1]));
        }

        [Fact]
        public void The_settings_title_is_reserved_for_player_prefs()
        {
            var saves = StartLibrary().Persistency;
            AGSaveResult? result = null;

            // An async save using the settings metadata must report Failure through its callback
            // and write no file.
            OnMainThread(() => saves.Save(0, "slot3", AGPlayerPrefs.AllGameSettingsBinarySlotMetaData, new byte[1], (s, r) => result = r));

            Assert.Equal(AGSaveResult.Failure, result);
            Assert.False(File.Exists(Path.Combine(DataPath, "slot3.save")));

            // A refused save lets go of the lock, so the saves after it still go through.
            result = null;
            OnMainThread(() => saves.Save(0, "slot4", Slot, new byte[1], (s, r) => result = r));
            Assert.True(Pump(() => result != null));
            Assert.Equal(AGSaveResult.Success, result);
            // The sync twin of a refused settings save throws AggregateException instead of
            // returning Failure. An ordinary sync save still succeeds after it.
            Assert.Throws<AggregateException>(() => saves.SaveSync("slot5", AGPlayerPrefs.AllGameSettingsBinarySlotMetaData, new byte[1]));
            Assert.Equal(AGSaveResult.Success, saves.SaveSync("slot5", Slot, new byte[1]));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Serializer_round_trips_a_value(bool zipped)
        {
            // A dictionary holding a float and a string must compare equal after a round trip,
            // both zipped and unzipped.
            var value = new Dictionary<string, object> { ["volume"] = 0.5f, ["name"] = "Astrea" };

            var bytes = AGSerializer.ToByteArray(value, zipped);

            Assert.Equal(value, AGSerializer.FromByteArray<Dictionary<string, object>>(bytes, zipped));
        }
    }
}
