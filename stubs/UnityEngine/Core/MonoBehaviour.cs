// Stand-in for the engine's MonoBehaviour: coroutines, Invoke and the engine messages (Awake, Start, Update, ...).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public partial class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal readonly List<(string method, float time, float repeat)> invokes = new List<(string, float, float)>();
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (gameObject == null || !gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine);
            coroutines.Add(c);
            // A disabled behaviour's coroutines run too.
            EngineLoop.Register(this);
            c.Step(false);
            return c;
        }
        /// <summary>
        /// A name with no such method throws a NullReferenceException here, while Unity logs an
        /// error and starts nothing.
        /// </summary>
        public Coroutine StartCoroutine(string methodName)
            => StartCoroutine((IEnumerator)Messages.Find(GetType(), methodName).Invoke(this, null));
        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null) return;
            routine.finished = true;
            coroutines.Remove(routine);
        }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in coroutines.Where(c => c.Root == routine).ToList()) StopCoroutine(c);
        }
        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines.ToList()) StopCoroutine(c);
        }

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            invokes.Add((methodName, Time.time + time, repeatRate));
            EngineLoop.Register(this);
        }
        public void CancelInvoke() => invokes.Clear();
        public void CancelInvoke(string methodName) => invokes.RemoveAll(i => i.method == methodName);
        public bool IsInvoking(string methodName) => invokes.Any(i => i.method == methodName);

        public static void print(object message) => Debug.Log(message);

        internal void RunDestroy()
        {
            StopAllCoroutines();
            invokes.Clear();
            if (awoken) Messages.Send(this, "OnDestroy");
        }

        internal void RunInvokes()
        {
            foreach (var inv in invokes.Where(i => i.time <= Time.time).ToList())
            {
                invokes.Remove(inv);
                if (inv.repeat >= 0f) invokes.Add((inv.method, inv.time + Mathf.Max(inv.repeat, 0.0001f), inv.repeat));
                // A method name that isn't found is skipped silently here, while Unity logs an
                // error that the method couldn't be called.
                Messages.Send(this, inv.method);
            }
        }
    }

    public class YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>
    /// Coroutine.Step handles this yield like a null yield, so the coroutine resumes on the next
    /// frame, while Unity resumes it after the next physics step.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < until;
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    /// <summary>A running coroutine: a stack of nested enumerators and what the top one waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly IEnumerator Root;
        object waitingFor;
        float waitUntil;
        internal bool finished;
        internal bool atEndOfFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            Root = routine;
            stack.Push(routine);
        }

        internal bool Ready(bool endOfFrame)
        {
            if (finished) return false;
            if (atEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            switch (waitingFor)
            {
                case WaitForSeconds _: return Time.time >= waitUntil;
                case Coroutine c: return c.finished;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        internal void Step(bool fromLoop)
        {
            waitingFor = null;
            atEndOfFrame = false;
            while (!finished && stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    EngineLoop.Report(e);
                    Finish();
                    return;
                }
                if (finished) return;
                if (!more)
                {
                    stack.Pop();
                    continue;
                }
                object y = top.Current;
                switch (y)
                {
                    case null: return;
                    case WaitForSeconds w: waitingFor = w; waitUntil = Time.time + w.seconds; return;
                    case WaitForEndOfFrame _: atEndOfFrame = true; return;
                    case Coroutine c: waitingFor = c; if (c.finished) continue; return;
                    case AsyncOperation op: waitingFor = op; if (op.isDone) continue; return;
                    case CustomYieldInstruction cy: if (!cy.keepWaiting) continue; stack.Push(cy); return;
                    case IEnumerator nested: stack.Push(nested); continue;
                    default: return;
                }
            }
            Finish();
        }

        void Finish()
        {
            finished = true;
            owner.coroutines.Remove(this);
        }
    }

    /// <summary>Finds and calls the engine messages (Awake, Start, Update, ...) the way the engine does: any access level.</summary>
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            lock (cache)
            {
                if (cache.TryGetValue((type, name), out MethodInfo m)) return m;
                for (Type t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length == 0);
                return cache[(type, name)] = m;
            }
        }

        internal static bool Has(object target, string name) => Find(target.GetType(), name) != null;

        internal static void Send(Object target, string name)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null) return;
            using (MainThread.Enter())
            try
            {
                object result = m.Invoke(target, null);
                // Any message whose method returns an IEnumerator runs as a coroutine here, Update
                // included, while Unity does this only for Start and some event messages.
                if (result is IEnumerator routine && target is MonoBehaviour mb && !mb.destroyed) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { EngineLoop.Report(e.InnerException); }
        }
    }
}
