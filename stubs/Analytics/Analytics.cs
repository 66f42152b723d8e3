// Stand-in for Unity Gaming Services Core and Analytics (Unity.Services.Core, Unity.Services.Analytics): initialization succeeds at once; the analytics service records what it is given while data collection is started, drops it otherwise, and sends nothing.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Unity.Services.Core
{
    public class InitializationOptions
    {
        public readonly Dictionary<string, object> Values = new Dictionary<string, object>();
    }

    public static class UnityServices
    {
        public static InitializationOptions Options { get; private set; }
        public static bool IsInitialized => Options != null;

        public static Task InitializeAsync(InitializationOptions options)
        {
            Options = options ?? new InitializationOptions();
            return Task.CompletedTask;
        }
    }
}

namespace Unity.Services.Core.Environments
{
    public static class EnvironmentsOptionsExtensions
    {
        public static InitializationOptions SetEnvironmentName(this InitializationOptions options, string environmentName)
        {
            options.Values["com.unity.services.core.environment-name"] = environmentName;
            return options;
        }
    }
}

namespace Unity.Services.Analytics
{
    public abstract class Event
    {
        public string Name { get; }
        public readonly Dictionary<string, object> Parameters = new Dictionary<string, object>();

        protected Event(string name)
        {
            Name = name;
        }
    }

    public class CustomEvent : Event
    {
        public CustomEvent(string name) : base(name) { }

        public void Add(string key, object value) => Parameters[key] = value;
    }

    // Tests read RecordedEvents (in order), FlushCount and IsCollecting.
    public sealed class AnalyticsService
    {
        public static AnalyticsService Instance { get; private set; } = new AnalyticsService();

        static AnalyticsService() => UnityEngine.EngineLoop.Resetting += () => Instance = new AnalyticsService();

        public readonly List<Event> RecordedEvents = new List<Event>();
        public int FlushCount { get; private set; }
        public bool IsCollecting { get; private set; }

        public void StartDataCollection() => IsCollecting = true;
        public void StopDataCollection() => IsCollecting = false;
        public void RecordEvent(Event e) { if (IsCollecting) RecordedEvents.Add(e); }
        /// <summary>
        /// Flush only counts its calls in this stub and leaves RecordedEvents as they are, unlike
        /// the Unity Analytics service, which uploads the events it has queued.
        /// </summary>
        public void Flush() => FlushCount++;
    }
}
