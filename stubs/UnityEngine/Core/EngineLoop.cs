// Stand-in for the engine's player loop: one static frame loop that the start program and the tests call.
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<(Object target, float time)> pendingDestroys = new List<(Object, float)>();

        /// <summary>Runs once a frame after the Update messages: tweens and other per-frame stand-ins hook here.</summary>
        public static event Action OnFrame;

        /// <summary>Stand-ins that keep process state (caches, registries) clear it here, as a fresh start of the program would.</summary>
        internal static event Action Resetting;

        /// <summary>Exceptions that the engine would have logged and gone past (in messages and coroutines).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        internal static void Register(MonoBehaviour mb)
        {
            if (!behaviours.Contains(mb)) behaviours.Add(mb);
        }

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        internal static void ScheduleDestroy(Object target, float time) => pendingDestroys.Add((target, time));

        public static void Frame()
        {
            using (MainThread.Enter())
                RunFrame();
        }

        static void RunFrame()
        {
            MainThread.RunPosted();
            Time.Advance();
            SceneManagement.SceneManager.ProcessPendingLoads();
            behaviours.RemoveAll(b => b.destroyed);
            MonoBehaviour[] live = behaviours.ToArray();
            foreach (MonoBehaviour mb in live)
                if (!mb.started && mb.isActiveAndEnabled) { mb.started = true; Messages.Send(mb, "Start"); }
            foreach (MonoBehaviour mb in live)
                if (mb.started && mb.isActiveAndEnabled) Messages.Send(mb, "Update");
            OnFrame?.Invoke();
            foreach (MonoBehaviour mb in live)
                if (!mb.destroyed) mb.RunInvokes();
            StepCoroutines(false);
            foreach (MonoBehaviour mb in live)
                if (mb.started && mb.isActiveAndEnabled) Messages.Send(mb, "LateUpdate");
            StepCoroutines(true);
            foreach (var d in pendingDestroys.Where(d => d.time <= Time.time).ToList())
            {
                pendingDestroys.Remove(d);
                Object.DestroyImmediate(d.target);
            }
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                foreach (Coroutine c in mb.coroutines.ToArray())
                    if (c.Ready(endOfFrame)) c.Step(true);
        }

        /// <summary>Calls into the project as the engine does: on its main thread, whose posted work runs on the frames.</summary>
        public static void Call(Action action)
        {
            using (MainThread.Enter())
                action();
        }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        /// <summary>Runs frames until done() holds; false when maxFrames pass first.</summary>
        public static bool RunUntil(Func<bool> done, int maxFrames = 100000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (done()) return true;
                Frame();
            }
            return done();
        }

        /// <summary>Destroys every object and clears the loop's state, as a fresh start of the program.</summary>
        public static void Reset()
        {
            foreach (GameObject go in GameObject.All.Where(g => g.transform.parent == null).ToList()) Object.DestroyImmediate(go);
            foreach (ScriptableObject so in ScriptableObject.All.ToList()) Object.DestroyImmediate(so);
            behaviours.Clear();
            pendingDestroys.Clear();
            Exceptions.Clear();
            OnFrame = null;
            Time.Reset();
            SceneManagement.SceneManager.Reset();
            PlayerPrefs.Reload();
            MainThread.Clear();
            Application.IsQuitting = false;
            Resetting?.Invoke();
        }
    }

    /// <summary>
    /// The engine's main-thread synchronization context: work posted to it runs at the start of the next frame. It is
    /// current while the engine runs the project's code (messages, coroutines, frames).
    /// </summary>
    internal sealed class MainThread : SynchronizationContext
    {
        static readonly MainThread context = new MainThread();
        static readonly ConcurrentQueue<(SendOrPostCallback, object)> posted = new ConcurrentQueue<(SendOrPostCallback, object)>();

        public override void Post(SendOrPostCallback d, object state) => posted.Enqueue((d, state));
        public override void Send(SendOrPostCallback d, object state) => d(state);
        public override SynchronizationContext CreateCopy() => this;

        internal static void RunPosted()
        {
            int count = posted.Count;
            for (int i = 0; i < count && posted.TryDequeue(out var work); i++)
            {
                try { work.Item1(work.Item2); }
                catch (Exception e) { EngineLoop.Report(e); }
            }
        }

        internal static void Clear()
        {
            while (posted.TryDequeue(out _)) { }
        }

        internal static IDisposable Enter()
        {
            SynchronizationContext previous = Current;
            SetSynchronizationContext(context);
            return new Restore(previous);
        }

        sealed class Restore : IDisposable
        {
            readonly SynchronizationContext previous;
            public Restore(SynchronizationContext previous) { this.previous = previous; }
            public void Dispose() => SetSynchronizationContext(previous);
        }
    }

    public static class Time
    {
        public const float FrameSeconds = 1f / 60f;
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup => unscaledTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = FrameSeconds;
            deltaTime = FrameSeconds * timeScale;
            unscaledTime += unscaledDeltaTime;
            time += deltaTime;
        }

        internal static void Reset()
        {
            timeScale = 1f; deltaTime = unscaledDeltaTime = time = unscaledTime = 0f; frameCount = 0;
        }
    }
}
