// Stand-in for Unity's frame loop: one static entry, PlayerLoop.Tick(dt), that the host (example, tests)
// calls once a frame. It runs Start/Update/LateUpdate, coroutines, Invoke timers, other engine
// systems (tweens, action executors) and the end-of-frame Destroy queue.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<(float at, System.Action act, object owner, string tag)> timers = new List<(float, System.Action, object, string)>();

        /// <summary>Engine systems (tweens, action executors) that advance once a frame, after Update.</summary>
        public static event System.Action OnUpdate;
        /// <summary>Raised at the start of every frame, before scripts run (the host feeds input here).</summary>
        public static event System.Action OnFrameStart;

        internal static void Register(MonoBehaviour mb) { if (!behaviours.Contains(mb)) behaviours.Add(mb); }
        internal static void QueueDestroy(Object o) { if (!destroyQueue.Contains(o)) destroyQueue.Add(o); }
        internal static void Schedule(float at, System.Action act, object owner = null, string tag = null) => timers.Add((at, act, owner, tag));
        internal static void CancelScheduled(object owner, string tag) => timers.RemoveAll(t => t.owner == owner && (tag == null || t.tag == tag));
        internal static bool IsScheduled(object owner, string tag) => timers.Any(t => t.owner == owner && t.tag == tag);

        /// <summary>Runs one frame of dt seconds.</summary>
        public static void Tick(float dt)
        {
            Time.Advance(dt);
            OnFrameStart?.Invoke();
            SceneManagement.SceneManager.ProcessPending();
            SendMouseEvents.Process();
            behaviours.RemoveAll(b => b.destroyed);
            var live = behaviours.ToArray();
            foreach (var mb in live)
                if (!mb.destroyed && mb.on && !mb.started) { mb.started = true; mb.Message("Start"); }
            // Tick sends no FixedUpdate message; Unity also calls FixedUpdate on a fixed time
            // step.
            foreach (var mb in live) if (!mb.destroyed && mb.on && mb.started) mb.Message("Update");
            foreach (var due in timers.Where(t => t.at <= Time.time).ToArray())
            {
                timers.Remove(due);
                due.act();
            }
            foreach (var mb in live)
                foreach (var co in mb.coroutines.ToArray())
                {
                    if (mb.destroyed || !mb.on) break;
                    co.Step();
                    if (co.Done) mb.coroutines.Remove(co);
                }
            OnUpdate?.Invoke();
            foreach (var mb in live) if (!mb.destroyed && mb.on && mb.started) mb.Message("LateUpdate");
            foreach (var o in destroyQueue.ToArray()) Object.DestroyNow(o);
            destroyQueue.Clear();
            Input.EndFrame();
        }

        /// <summary>Runs frames of 1/60 s for the given time.</summary>
        public static void Run(float seconds, float dt = 1f / 60f)
        {
            for (float t = 0; t < seconds - 1e-6f; t += dt) Tick(dt);
        }
    }

    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < until;
    }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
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

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        public event System.Action<AsyncOperation> completed;
        internal void Complete() { isDone = true; completed?.Invoke(this); }
    }

    /// <summary>A running coroutine: a stack of enumerators and what the top one waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitingFor;
        float waitUntil;
        internal IEnumerator Routine { get; }
        public bool Done { get; private set; }

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            Routine = routine;
            stack.Push(routine);
        }

        internal void Stop() { Done = true; stack.Clear(); }

        bool Waiting()
        {
            switch (waitingFor)
            {
                case null: return false;
                case WaitForSeconds _: return Time.time < waitUntil;
                case Coroutine c: return !c.Done;
                case AsyncOperation a: return !a.isDone;
                case CustomYieldInstruction y: return y.keepWaiting;
                default: return false;
            }
        }

        internal void Step()
        {
            if (Done || Waiting()) return;
            waitingFor = null;
            while (stack.Count > 0)
            {
                var top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (!moved) { stack.Pop(); continue; }
                var cur = top.Current;
                if (cur is IEnumerator nested && !(cur is CustomYieldInstruction)) { stack.Push(nested); continue; }
                waitingFor = cur;
                if (cur is WaitForSeconds w) waitUntil = Time.time + w.seconds;
                return;
            }
            Done = true;
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        /// <summary>
        /// Unscaled values equal the scaled ones here because timeScale is never applied.
        /// </summary>
        public static float unscaledDeltaTime => deltaTime;
        public static float unscaledTime => time;
        /// <summary>
        /// Advance never multiplies dt by this value, so setting it does not slow, speed up or
        /// pause deltaTime and time; Unity scales both by timeScale.
        /// </summary>
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// This is game time advanced by Tick, not wall-clock time as in Unity, so
        /// WaitForSecondsRealtime waits on the same clock as WaitForSeconds.
        /// </summary>
        public static float realtimeSinceStartup => time;
        /// <summary>
        /// This is never reset when a scene loads, unlike Unity.
        /// </summary>
        public static float timeSinceLevelLoad => time;
        public static int frameCount { get; private set; }
        internal static void Advance(float dt) { deltaTime = dt; time += dt; frameCount++; }
    }
}
