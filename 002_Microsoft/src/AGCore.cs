/*
 * Sets up the library once: Init stores the config, logs the quality and vsync settings, starts
 * the platform manager and queues AGPlayerPrefs setup as one of the platform manager's delayed
 * setup actions. Quitting goes through RequestQuit, which raises OnRequestQuit and hands each
 * subscriber a completion callback. Application.Quit runs only after the number of completions
 * reaches the number of subscribers. OnApplicationQuit sends engine-started quits into the same
 * path. The static IsDestroying flag is set when this object is destroyed and cleared at subsystem
 * registration, so it starts false each time the runtime initializes.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;

public class AGCore : AGSingletonMonoBehaviour<AGCore>
{
    private static readonly AGLog<AGCore> Log = new AGLog<AGCore>();
    internal AgLibConfig AgLibConfig;

    private bool _initiated = false;

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
# pragma warning disable 435
    static void ResetBaseData() {
        IsDestroying = false;
    }
# pragma warning restore 435

    public void Init(AgLibConfig config)
    {
        // A second Init call returns at once and keeps the first config.
        if (_initiated) return;

        _initiated = true;
        AgLibConfig = config;

        Log.Debug("################################## Init SELVARIA Lib:");
        Log.Debug($"################################## Quality Settings Level:{QualitySettings.GetQualityLevel()}");
        // QualitySettings.names is indexed by the current level, so the logged name matches the
        // level logged above.
        Log.Debug($"################################## Quality Settings Name:{QualitySettings.names[QualitySettings.GetQualityLevel()]}");
        Log.Debug($"################################## Vsync:{QualitySettings.vSyncCount}");
        Log.Debug($"################################## SaveDataSize:{AgLibConfig.SaveDataSize}");

        AGSingletonMonoBehaviour<AGPlatformManager>.Instance.Init();
        // AGPlayerPrefs.Init is deferred rather than called here; it subscribes to OnRequestQuit
        // and loads the settings through the platform manager's Persistency.
        AGSingletonMonoBehaviour<AGPlatformManager>.Instance.RegisterDelayedSetupActions(() => { AGPlayerPrefs.Init(this); });
    }

    public bool Initiated()
    {
        return _initiated;
    }

    #region Quit

    public bool IsQuitting { get; private set; }

    /// <summary>
    /// A subscriber receives a callback and must invoke it once when its quit work is done; the
    /// quit waits until all of them have.
    /// </summary>
    public delegate void RequestQuitDelegate(Action onFinished);

    public event RequestQuitDelegate OnRequestQuit;

    public void RequestQuit()
    {
        // IsQuitting is set before notifying, so a second request, or the OnApplicationQuit that
        // follows Application.Quit, returns early.
        if (IsQuitting) return;
        IsQuitting = true;
        NotifyAndWait();
    }

    private async void NotifyAndWait()
    {
        Log.Debug($"OnRequestQuit START");

        if (OnRequestQuit != null)
        {
            Log.Debug($"OnRequestQuit TASKS START");
            // Example: three subscribers give totalQuitTasks 3, and Application.Quit runs only
            // after the callback has been invoked three times.
            var totalQuitTasks = OnRequestQuit.GetInvocationList().Length;

            var count = 0;
            Log.Debug($"OnRequestQuit Task Count:{totalQuitTasks}");
            OnRequestQuit?.Invoke(() =>
            {
                ++count;
                Log.Debug($"OnRequestQuit finished {count}/{totalQuitTasks} tasks");
            });

            // The wait loop runs inside Task.Run, and Task.Yield gives up control between checks
            // of count.
            await Task.Run(async () =>
            {
                while (count < totalQuitTasks)
                {
                    await Task.Yield();
                }
            });

            Log.Debug($"OnRequestQuit TASKS END");
        }

        Application.Quit();
    }

    private void OnApplicationQuit()
    {
        if (IsQuitting) return;
        Log.Debug("OnApplicationQuit");
        RequestQuit();
    }

    #endregion

    #region Destroying

    public static bool LogDebug = true;
    public static bool IsDestroying { get; private set; }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        IsDestroying = true;
    }

    #endregion
}
