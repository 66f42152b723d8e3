/*
 * Gives access to the platform singletons (persistency, achievements, player activity, stats) and
 * acts as a per-frame hub. Init calls each subsystem's Init in a fixed order and then sets up the
 * thread log manager. Update first runs every queued delayed setup action, then marks the manager
 * ready and raises OnAgPlatformUpdate. LateUpdate raises OnAgPlatformLateUpdate.
 */
using System;
using System.Collections.Generic;

public class AGPlatformManager : AGSingletonMonoBehaviour<AGPlatformManager>
{
    public delegate void AGPlatformUpdate();

    public delegate void AGPlatformLateUpdate();

    public event AGPlatformUpdate OnAgPlatformUpdate;

    public event AGPlatformLateUpdate OnAgPlatformLateUpdate;

    private static readonly AGLog<AGPlatformManager> Log = new AGLog<AGPlatformManager>();

    public const string IgnoreFileNamePrefix = "agIgnore";

    public IAGPlatformPersistency Persistency => AGSingletonMonoBehaviour<AGPlatformPersistency>.Instance;

    public AGPlatformAchievements Achievements => AGSingletonMonoBehaviour<AGPlatformAchievements>.Instance;

    public AGPlayerActivity PlayerActivity => AGSingletonMonoBehaviour<AGPlayerActivity>.Instance;

    public AGPlatformStats PlayerStats => AGSingletonMonoBehaviour<AGPlatformStats>.Instance;

    [UnityEngine.SerializeField]
    private AGThreadLogManager _ThreadLog;
    
    [UnityEngine.SerializeField]
    private AGThreadLogManager ThreadLogManager;

    private IPlatform _platform;

    private bool _isReady;

    /// <summary>
    /// True only after the first Update has run and the achievement implementation reports ready.
    /// </summary>
    public bool IsReady => _isReady && Achievements.IsReady();

    /// <summary>
    /// Filled by RegisterDelayedSetupActions and emptied in Update.
    /// </summary>
    private readonly Queue<Action> _delayedSetupActions = new Queue<Action>();

    public void Init()
    {
        Log.Debug($"################################## {nameof(AGPlatformManager)}:");

        AGSingletonMonoBehaviour<AGPlatformPersistency>.Instance.Init();
        AGSingletonMonoBehaviour<AGInputSystem>.Instance.Init();
        PlayerActivity.Init();
        Achievements.Init();
        PlayerStats.Init();
        // Replaces any serialized reference in this field with the singleton instance before
        // calling its Init.
        ThreadLogManager = AGSingletonMonoBehaviour<AGThreadLogManager>.Instance;
        ThreadLogManager.Init();
    }

    public void Update()
    {
        // Delayed setup actions run on the first Update; any registered afterwards run on the
        // next Update.
        if (!_isReady)
        {
            // _isReady is still false only during the first Update, so this is logged once.
            Log.Debug("DelayedSetupActions START");
        }

        // An action that registers another action during this loop is queued and run in the
        // same loop.
        while (_delayedSetupActions.Count > 0)
        {
            _delayedSetupActions.Dequeue().Invoke();
        }

        // Never reset, so once the first Update has run, only achievement readiness can hold
        // IsReady false.
        _isReady = true;

        // Raised after the setup actions, so subscribers see that frame's setup already done.
        OnAgPlatformUpdate?.Invoke();
    }

    public void LateUpdate()
    {
        OnAgPlatformLateUpdate?.Invoke();
    }

    public void RegisterDelayedSetupActions(Action action)
    {
        // A null action is accepted here but throws NullReferenceException when Update invokes it.
        _delayedSetupActions.Enqueue(action);
    }
}
