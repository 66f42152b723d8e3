/*
 * Checks the library's start-up: which backends and helper objects Init sets up, the readiness
 * that follows over frames, delayed setup actions, and the quit handshake with its subscribers.
 * Backend reads a private field by name and returns its runtime type name, showing which
 * implementation a service chose.
 */
using UnityEngine;
using Xunit;

namespace Astrea.Tests.Platform
{
    public class StartupTests : PlatformTest
    {
        private static string Backend(object service, string field) => service.Get(field).GetType().Name;

        [Fact]
        public void Init_runs_once_and_starts_the_off_console_backends()
        {
            var core = AGSingletonMonoBehaviour<AGCore>.Instance;
            OnMainThread(() => core.Init(default));
            // A second Init with a custom path and extension follows the first. The checks below
            // show its config is not taken: the data path and ".save" stay as before.
            core.Init(new AgLibConfig { CustomSaveDataPath = "ignored", CustomSaveFileExtension = ".other" });
            var manager = AGSingletonMonoBehaviour<AGPlatformManager>.Instance;

            Assert.True(core.Initiated());
            Assert.Equal(DataPath, manager.Persistency.GetConfig().DataPath);
            Assert.Equal(".save", manager.Persistency.GetConfig().SaveFileExtension);
            Assert.Equal("GenericPersistency", Backend(manager.Persistency, "Persistency"));
            Assert.Equal("MockInputSystem", Backend(AGSingletonMonoBehaviour<AGInputSystem>.Instance, "_inputSystemImplementation"));
            Assert.Equal("MockAchievements", Backend(manager.Achievements, "_achievementsImplementation"));
            Assert.Equal("MockStats", Backend(manager.PlayerStats, "_implementation"));
            Assert.NotNull(Object.FindObjectOfType<AGPlayerActivity>());
            Assert.NotNull(Object.FindObjectOfType<AGThreadLogManager>());
            // The manager is not ready right after Init and becomes ready only as frames pass.
            Assert.False(manager.IsReady);
            Assert.True(Pump(() => manager.IsReady));
        }

        [Fact]
        public void Delayed_setup_actions_run_once_on_the_next_update()
        {
            var manager = StartLibrary();
            int late = 0;
            // Registered after the library is ready, the action runs once within two frames.
            manager.RegisterDelayedSetupActions(() => late++);
            EngineLoop.Run(2);
            Assert.Equal(1, late);

            Restart();
            manager = AGSingletonMonoBehaviour<AGPlatformManager>.Instance;
            int early = 0;
            // After the restart, no Init has run in this test, yet an action registered now still
            // runs once within three frames.
            manager.RegisterDelayedSetupActions(() => early++);
            EngineLoop.Run(3);
            Assert.Equal(1, early);
        }

        [Fact]
        public void RequestQuit_tells_each_subscriber_once_then_quits()
        {
            var core = AGSingletonMonoBehaviour<AGCore>.Instance;
            StartLibrary();
            int first = 0, second = 0;
            core.OnRequestQuit += done => { first++; done(); };
            System.Action finish = null;
            // The second subscriber keeps its callback instead of calling it, which holds the quit
            // back.
            core.OnRequestQuit += done => { second++; finish = done; };

            // RequestQuit is called twice in one main-thread call, yet each subscriber must be
            // told only once.
            OnMainThread(() => { core.RequestQuit(); core.RequestQuit(); });
            EngineLoop.Run(3);

            Assert.Equal((1, 1), (first, second));
            Assert.True(core.IsQuitting);
            // The application quits only once every subscriber has called back.
            Assert.False(Application.IsQuitting);
            finish();
            Assert.True(Pump(() => Application.IsQuitting));
        }
    }
}
