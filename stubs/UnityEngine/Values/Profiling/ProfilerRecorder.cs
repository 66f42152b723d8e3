// Stand-in for Unity.Profiling (ProfilerRecorder and friends): there is no profiler, so no counter is available and recorders read 0.
using System;
using System.Collections.Generic;

namespace Unity.Profiling
{
    public enum ProfilerMarkerDataUnit : byte { Undefined = 0, TimeNanoseconds = 1, Bytes = 2, Count = 3, Percent = 4, FrequencyHz = 5 }

    public enum ProfilerRecorderOptions { None = 0, Default = 24 }

    public readonly struct ProfilerCategory
    {
        private readonly ushort id;
        private readonly string name;

        public ProfilerCategory(string name, ushort id) { this.name = name; this.id = id; }

        public static explicit operator ushort(ProfilerCategory category) => category.id;
        public override string ToString() => name ?? "";
    }

    public struct ProfilerRecorder : IDisposable
    {
        public long LastValue { get; private set; }

        /// <summary>
        /// Returns a recorder that never records, so LastValue stays 0; Unity's recorder tracks the
        /// named counter.
        /// </summary>
        public static ProfilerRecorder StartNew(ProfilerCategory category, string statName, int capacity, ProfilerRecorderOptions options) => new ProfilerRecorder();

        public void Dispose() { }
    }
}

namespace Unity.Profiling.LowLevel.Unsafe
{
    public struct ProfilerRecorderDescription
    {
        public ProfilerCategory Category { get; set; }
        public string Name { get; set; }
        public ProfilerMarkerDataUnit UnitType { get; set; }
    }

    public readonly struct ProfilerRecorderHandle
    {
        /// <summary>
        /// Only empties the list in this stub; Unity fills it with the handles of every available
        /// counter.
        /// </summary>
        public static void GetAvailable(List<ProfilerRecorderHandle> outRecorderHandleList) { outRecorderHandleList.Clear(); }

        public static ProfilerRecorderDescription GetDescription(ProfilerRecorderHandle handle) => default;
    }
}
