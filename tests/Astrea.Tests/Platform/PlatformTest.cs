using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

namespace Astrea.Tests.Platform
{
    // A fresh program start for each test (EngineTest); the library is called as the engine calls it, on its main
    // thread, whose posted work runs on the frame loop.
    public abstract class PlatformTest : EngineTest
    {
        protected string DataPath => DataFolder;

        protected static void OnMainThread(Action call) => EngineLoop.Call(call);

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
    }
}
