using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;

namespace Astrea.Tests.Platform
{
    // A fresh program start for each test: engine state, a temporary data folder and the library's
    // per-start reset. OnMainThread gives the library Unity's main-thread synchronization context,
    // whose posts run on the frame loop; it is current only for the call, so xunit's own context
    // stays in charge of the test.
    public abstract class PlatformTest
    {
        protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "astrea-" + Guid.NewGuid().ToString("N"));
        private readonly FrameContext mainThread = new FrameContext();

        protected PlatformTest()
        {
            Environment.SetEnvironmentVariable("ASTREA_DATA", DataPath);
            Restart();
        }

        protected void Restart()
        {
            EngineLoop.Reset();
            typeof(AGCore).GetMethod("ResetBaseData", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            EngineLoop.OnFrame += mainThread.Run;
        }

        protected void OnMainThread(Action call)
        {
            var outer = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(mainThread);
            try { call(); }
            finally { SynchronizationContext.SetSynchronizationContext(outer); }
        }

        protected AGPlatformManager StartLibrary(AgLibConfig config = default)
        {
            OnMainThread(() => AGSingletonMonoBehaviour<AGCore>.Instance.Init(config));
            var manager = AGSingletonMonoBehaviour<AGPlatformManager>.Instance;
            Pump(() => manager.IsReady);
            return manager;
        }

        protected static bool Pump(Func<bool> done)
        {
            var clock = Stopwatch.StartNew();
            while (!done() && clock.ElapsedMilliseconds < 5000)
            {
                EngineLoop.Frame();
                Thread.Sleep(1);
            }
            return done();
        }

        private sealed class FrameContext : SynchronizationContext
        {
            private readonly ConcurrentQueue<(SendOrPostCallback call, object state)> posted = new ConcurrentQueue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state) => posted.Enqueue((d, state));

            public void Run()
            {
                while (posted.TryDequeue(out var item)) item.call(item.state);
            }
        }
    }
}
