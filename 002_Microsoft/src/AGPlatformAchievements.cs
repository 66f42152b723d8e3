/*
 * Wraps a platform achievement implementation that is created on singleton awake (MockAchievements
 * here) and runs its Init and UnlockAchievement calls on the thread pool through Task.Run. Each
 * pool task catches its own exceptions and turns the outcome into Success or Failure. It logs
 * through ThreadLog, which queues the text for AGThreadLogManager to write later in its Update.
 * Continuations are scheduled on the synchronization context captured from the caller, so the
 * onComplete callback runs on that context. IsReady is true only when an implementation exists and
 * reports itself ready.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;

public class AGPlatformAchievements : AGSingletonMonoBehaviour<AGPlatformAchievements>
{
    private static readonly AGLog<AGPlatformAchievements> Log = new AGLog<AGPlatformAchievements>();
    private static readonly AGThreadLog<AGPlatformAchievements> ThreadLog = new AGThreadLog<AGPlatformAchievements>();
    /// <summary>
    /// Null until SingletonAwake assigns it; IsReady checks for that.
    /// </summary>
    private IPlatformAchievements _achievementsImplementation;

    private IPlatformAchievements GetAchievementsImplementation()
    {
        return new MockAchievements();
    }

    protected override void SingletonAwake()
    {
        base.SingletonAwake();
        if (_achievementsImplementation == null)
        {
            _achievementsImplementation = GetAchievementsImplementation();
            // Init is started without waiting for it; an unlock that runs before it completes hits
            // the not-ready check and reports Failure.
            InitAchievements(_achievementsImplementation);
        }
    }

    public void Init() => Log.Debug($"################################## {GetType().Name}");

    internal bool IsReady()
    {
        return _achievementsImplementation != null && _achievementsImplementation.IsReady();
    }

    private void InitAchievements(IPlatformAchievements achievementsImplementation)
    {
        try
        {
            // FromCurrentSynchronizationContext throws when the current thread has no
            // synchronization context; the empty catch then swallows that and the init task is
            // never started.
            var unityContext = TaskScheduler.FromCurrentSynchronizationContext();

            Log.Debug("InitAchievements START");
            // The continuation only logs; it does not look at whether the result was Success or
            // Failure.
            InitAchievementsAsync().ContinueWith(taskRes =>
            {
                Log.Debug("InitAchievements END");
            }, unityContext);
        }
        catch (Exception) { }
    }

    private Task<AGAchievementUnlockResult> InitAchievementsAsync()
    {
        ThreadLog.Debug("InitAchievementsAsync call");
        var task = Task.Run(async () =>
        {
            try
            {
                // The value that Init returns is not examined; only a thrown exception leads to
                // Failure.
                await _achievementsImplementation.Init();
                ThreadLog.Debug("InitAchievementsAsync Success");
                return AGAchievementUnlockResult.Success;
            }
            catch (Exception e)
            {
                ThreadLog.Error($"InitAchievementsAsync Exception - e:{e}");
                return AGAchievementUnlockResult.Failure;
            }
        });
        return task;
    }

    public void UnlockAchievement<TState>(TState state, AchievementData achievementData, Action<TState, AGAchievementUnlockResult> onComplete)
    {
        try
        {
            // Captured before the task starts so that the continuation, and with it onComplete,
            // runs on the caller's context; without one this throws, and the catch below reports
            // Failure.
            var unityContext = TaskScheduler.FromCurrentSynchronizationContext();
            Log.Debug($"UnlockAchievement achievementData:{achievementData}");
            UnlockAchievementAsync(achievementData).ContinueWith(taskRes =>
            {
                UnlockAchievementContinuation(achievementData, taskRes);

                // The pool task catches its own exceptions, so Result holds Success or Failure
                // instead of rethrowing.
                onComplete?.Invoke(state, taskRes.Result);

            }, unityContext);
        }
        catch (Exception)
        {
            // Reached only when scheduling fails synchronously; onComplete then runs on the
            // caller's thread before UnlockAchievement returns.
            onComplete?.Invoke(state, AGAchievementUnlockResult.Failure);
        }
    }

    private void UnlockAchievementContinuation(AchievementData achievementData, Task<AGAchievementUnlockResult> task)
    {
        var exception = task.Exception;
        // Only success is logged here; failures were already logged inside the pool task.
        if (task.Result == AGAchievementUnlockResult.Success)
        {
            Log.Debug($"UnlockAchievementContinuation SUCCESS! achievementData:{achievementData}");
        }
    }

    private Task<AGAchievementUnlockResult> UnlockAchievementAsync(AchievementData achievementData)
    {
        Log.Debug($"UnlockAchievementAsync call achievementData:{achievementData}");
        var task = Task.Run(async () =>
        {
            try
            {
                // The check runs inside the pool task, so an implementation that is not ready
                // produces Failure rather than an exception for the caller.
                if (!_achievementsImplementation.IsReady()) throw new Exception("Implementation is not ready yet! Verify now!");
                await _achievementsImplementation.UnlockAchievement(achievementData);
                ThreadLog.Debug("UnlockAchievementAsync Success");
                return AGAchievementUnlockResult.Success;

            }
            catch (Exception e)
            {
                ThreadLog.Error($"UnlockAchievementAsync Exception - e:{e}");
                return AGAchievementUnlockResult.Failure;
            }
        });
        return task;
    }
}
