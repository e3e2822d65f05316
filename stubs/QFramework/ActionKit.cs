// Stand-in for QFramework's ActionKit: the IAction contract, ActionStatus, sequences, delays, callbacks,
// conditions, IEnumerator.ToAction(), and the executor that runs started actions once a frame
// (through UnityEngine.PlayerLoop.OnUpdate). An action started on a GameObject pauses while the object is
// inactive and is Deinit-ed if the object is destroyed; a finished action gets its on-finish callback,
// then is Deinit-ed.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace QFramework
{
    public enum ActionStatus
    {
        NotStart,
        Started,
        Finished,
    }

    public interface IAction<TStatus>
    {
        ulong ActionID { get; set; }
        TStatus Status { get; set; }
        void OnStart();
        void OnExecute(float dt);
        void OnFinish();
        bool Paused { get; set; }
        void Reset();
        void Deinit();
        bool Deinited { get; set; }
    }

    public interface IAction : IAction<ActionStatus>
    {
    }

    public interface ISequence : IAction
    {
        ISequence Append(IAction action);
    }

    /// <summary>
    /// Only sequence, delay, callback, condition and coroutine actions exist here; QFramework's
    /// ActionKit also builds repeat, parallel, frame-delay and lerp actions.
    /// </summary>
    public static class ActionKit
    {
        /// <summary>Source of ActionIDs: every Allocate takes ActionKit.ID_GENERATOR++.</summary>
        public static ulong ID_GENERATOR = 0;

        public static ISequence Sequence() => SequenceAction.Allocate();
        public static IAction Delay(float seconds, Action callback) => DelayAction.Allocate(seconds, callback);
        public static IAction Callback(Action callback) => ConditionAction.Allocate(() => { callback?.Invoke(); return true; });
        public static IAction Condition(Func<bool> condition) => ConditionAction.Allocate(condition);
        public static IAction Coroutine(Func<IEnumerator> coroutineGetter) => CoroutineAction.Allocate(coroutineGetter);

    }

    public static class IActionExtensions
    {
        /// <summary>Marks the action finished; the executor (or the containing action) completes it.</summary>
        public static void Finish(this IAction self) => self.Status = ActionStatus.Finished;

        /// <summary>
        /// Advances the action by one step: starts it the first time (OnStart), runs OnExecute while it is
        /// started and not paused, and calls OnFinish once when it has just finished. Returns true when finished.
        /// </summary>
        public static bool Execute(this IAction self, float dt)
        {
            if (self == null) return true;
            if (self.Status == ActionStatus.Finished) return true;
            // OnExecute follows OnStart in the same call here, so an action's first frame already
            // gets its dt; QFramework's Execute only starts the action on that call and runs
            // OnExecute from the next one.
            if (self.Status == ActionStatus.NotStart)
            {
                self.Status = ActionStatus.Started;
                self.OnStart();
            }
            if (self.Status == ActionStatus.Started && !self.Paused)
                self.OnExecute(dt);
            if (self.Status == ActionStatus.Finished)
            {
                self.OnFinish();
                return true;
            }
            return false;
        }

        public static IAction Start(this IAction self, Component owner, Action onFinish = null)
        {
            if (owner == null) { Debug.LogWarning("ActionKit: Start on a destroyed/null owner, action dropped"); self?.Deinit(); return self; }
            ActionExecutor.Add(self, owner.gameObject, onFinish);
            return self;
        }

        public static IAction Start(this IAction self, GameObject owner, Action onFinish = null)
        {
            if (owner == null) { Debug.LogWarning("ActionKit: Start on a destroyed/null owner, action dropped"); self?.Deinit(); return self; }
            ActionExecutor.Add(self, owner, onFinish);
            return self;
        }

        public static IAction StartGlobal(this IAction self, Action onFinish = null)
        {
            ActionExecutor.Add(self, null, onFinish);
            return self;
        }

        public static void Pause(this IAction self) => self.Paused = true;
        public static void Resume(this IAction self) => self.Paused = false;

        /// <summary>Wraps a coroutine (IEnumerator) as an action that finishes when the coroutine ends.</summary>
        public static IAction ToAction(this IEnumerator self) => CoroutineAction.Allocate(() => self);
    }

    public static class ISequenceExtensions
    {
        public static ISequence Delay(this ISequence self, float seconds) => self.Append(DelayAction.Allocate(seconds, null));
        public static ISequence Delay(this ISequence self, float seconds, Action callback) => self.Append(DelayAction.Allocate(seconds, callback));
        public static ISequence Callback(this ISequence self, Action callback) => self.Append(ActionKit.Callback(callback));
        public static ISequence Condition(this ISequence self, Func<bool> condition) => self.Append(ConditionAction.Allocate(condition));
        public static ISequence Coroutine(this ISequence self, Func<IEnumerator> coroutineGetter) => self.Append(CoroutineAction.Allocate(coroutineGetter));
    }

    /// <summary>Runs started actions once a frame.</summary>
    internal static class ActionExecutor
    {
        class Entry
        {
            public IAction action;
            public ulong id;
            public GameObject owner;
            public Action onFinish;
        }

        static readonly List<Entry> entries = new List<Entry>();
        static bool hooked;
        static GameObject globalOwner;

        /// <summary>Runs the action each frame for its owner; a global action's owner is the persistent "ActionKit" object.</summary>
        internal static void Add(IAction action, GameObject owner, Action onFinish)
        {
            if (action == null) return;
            if (!hooked) { hooked = true; PlayerLoop.OnUpdate += Update; }
            if (ReferenceEquals(owner, null))
            {
                if (globalOwner == null) { globalOwner = new GameObject("ActionKit"); UnityEngine.Object.DontDestroyOnLoad(globalOwner); }
                owner = globalOwner;
            }
            entries.Add(new Entry { action = action, id = action.ActionID, owner = owner, onFinish = onFinish });
        }

        static bool Alive(Entry e) => !e.action.Deinited && e.action.ActionID == e.id;

        static void Update()
        {
            if (entries.Count == 0) return;
            var dt = Time.deltaTime;
            foreach (var e in entries.ToArray())
            {
                if (!entries.Contains(e)) continue;
                if (!Alive(e)) { entries.Remove(e); continue; }           // Deinit-ed by its user: stop silently
                if (e.owner == null)                         // owner destroyed: stop and Deinit
                {
                    entries.Remove(e);
                    e.action.Deinit();
                    continue;
                }
                if (!e.owner.activeInHierarchy) continue;   // owner inactive: paused, as Unity's executor
                bool done;
                try { done = e.action.Execute(dt); }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    entries.Remove(e);
                    if (Alive(e)) e.action.Deinit();
                    continue;
                }
                if (!Alive(e)) { entries.Remove(e); continue; }           // Deinit-ed while it ran: superseded, no callback
                if (!done) continue;
                entries.Remove(e);
                try { e.onFinish?.Invoke(); }
                catch (Exception ex) { Debug.LogException(ex); }
                if (Alive(e)) e.action.Deinit();
            }
        }
    }

    // ------------------------------------------------------------------ built-in actions

    internal class SequenceAction : ISequence
    {
        static readonly SimpleObjectPool<SequenceAction> mPool = new SimpleObjectPool<SequenceAction>(() => new SequenceAction());
        readonly List<IAction> mActions = new List<IAction>();
        int mIndex;

        SequenceAction() { }

        public static SequenceAction Allocate()
        {
            var s = mPool.Allocate();
            s.ActionID = ActionKit.ID_GENERATOR++;
            s.Deinited = false;
            s.Reset();
            return s;
        }

        public ulong ActionID { get; set; }
        public ActionStatus Status { get; set; }
        public bool Paused { get; set; }
        public bool Deinited { get; set; }

        public ISequence Append(IAction action)
        {
            if (action != null) mActions.Add(action);
            return this;
        }

        public void OnStart() { }

        public void OnExecute(float dt)
        {
            while (mIndex < mActions.Count)
            {
                if (!mActions[mIndex].Execute(dt)) return;
                mIndex++;
                dt = 0f;
            }
            this.Finish();
        }

        public void OnFinish() { }

        public void Reset()
        {
            Status = ActionStatus.NotStart;
            Paused = false;
            mIndex = 0;
            foreach (var a in mActions) a.Reset();
        }

        public void Deinit()
        {
            if (Deinited) return;
            Deinited = true;
            var all = mActions.ToArray();
            mActions.Clear();
            foreach (var a in all) a.Deinit();
            mPool.Recycle(this);
        }
    }

    internal class DelayAction : IAction
    {
        static readonly SimpleObjectPool<DelayAction> mPool = new SimpleObjectPool<DelayAction>(() => new DelayAction());
        float mDelay, mElapsed;
        Action mCallback;

        DelayAction() { }

        public static DelayAction Allocate(float seconds, Action callback)
        {
            var a = mPool.Allocate();
            a.ActionID = ActionKit.ID_GENERATOR++;
            a.Deinited = false;
            a.Reset();
            a.mDelay = seconds;
            a.mCallback = callback;
            return a;
        }

        public ulong ActionID { get; set; }
        public ActionStatus Status { get; set; }
        public bool Paused { get; set; }
        public bool Deinited { get; set; }

        public void OnStart() { }

        public void OnExecute(float dt)
        {
            mElapsed += dt;
            if (mElapsed >= mDelay - 1e-5f)
            {
                this.Finish();
                mCallback?.Invoke();
            }
        }

        public void OnFinish() { }

        public void Reset()
        {
            Status = ActionStatus.NotStart;
            Paused = false;
            mElapsed = 0f;
        }

        public void Deinit()
        {
            if (Deinited) return;
            Deinited = true;
            mCallback = null;
            mPool.Recycle(this);
        }
    }

    internal class ConditionAction : IAction
    {
        static readonly SimpleObjectPool<ConditionAction> mPool = new SimpleObjectPool<ConditionAction>(() => new ConditionAction());
        Func<bool> mCondition;

        ConditionAction() { }

        public static ConditionAction Allocate(Func<bool> condition)
        {
            var a = mPool.Allocate();
            a.ActionID = ActionKit.ID_GENERATOR++;
            a.Deinited = false;
            a.Reset();
            a.mCondition = condition;
            return a;
        }

        public ulong ActionID { get; set; }
        public ActionStatus Status { get; set; }
        public bool Paused { get; set; }
        public bool Deinited { get; set; }

        public void OnStart() { }

        public void OnExecute(float dt)
        {
            if (mCondition == null || mCondition()) this.Finish();
        }

        public void OnFinish() { }

        public void Reset()
        {
            Status = ActionStatus.NotStart;
            Paused = false;
        }

        public void Deinit()
        {
            if (Deinited) return;
            Deinited = true;
            mCondition = null;
            mPool.Recycle(this);
        }
    }

    /// <summary>Steps a coroutine by hand, one step a frame (null, WaitForSeconds, nested IEnumerator, custom yields).</summary>
    internal class CoroutineAction : IAction
    {
        static readonly SimpleObjectPool<CoroutineAction> mPool = new SimpleObjectPool<CoroutineAction>(() => new CoroutineAction());
        Func<IEnumerator> mGetter;
        readonly Stack<IEnumerator> mStack = new Stack<IEnumerator>();
        object mWaiting;
        float mWaitUntil;

        CoroutineAction() { }

        public static CoroutineAction Allocate(Func<IEnumerator> getter)
        {
            var a = mPool.Allocate();
            a.ActionID = ActionKit.ID_GENERATOR++;
            a.Deinited = false;
            a.Reset();
            a.mGetter = getter;
            return a;
        }

        public ulong ActionID { get; set; }
        public ActionStatus Status { get; set; }
        public bool Paused { get; set; }
        public bool Deinited { get; set; }

        public void OnStart()
        {
            mStack.Clear();
            mWaiting = null;
            var e = mGetter?.Invoke();
            if (e == null) { this.Finish(); return; }
            mStack.Push(e);
        }

        bool Waiting()
        {
            switch (mWaiting)
            {
                case null: return false;
                case WaitForSeconds _: return Time.time < mWaitUntil;
                case UnityEngine.Coroutine c: return !c.Done;
                case AsyncOperation op: return !op.isDone;
                case CustomYieldInstruction y: return y.keepWaiting;
                // WaitForEndOfFrame, WaitForFixedUpdate and other unlisted yields fall through
                // here, so the coroutine resumes at its next frame step instead of at the end of
                // the same frame or at the next physics step as in Unity.
                default: return false;
            }
        }

        public void OnExecute(float dt)
        {
            if (Waiting()) return;
            mWaiting = null;
            while (mStack.Count > 0)
            {
                var top = mStack.Peek();
                if (!top.MoveNext()) { mStack.Pop(); continue; }
                var cur = top.Current;
                if (cur is IEnumerator nested && !(cur is CustomYieldInstruction)) { mStack.Push(nested); continue; }
                mWaiting = cur;
                if (cur is WaitForSeconds w) mWaitUntil = Time.time + w.seconds;
                return;
            }
            this.Finish();
        }

        public void OnFinish() { }

        public void Reset()
        {
            Status = ActionStatus.NotStart;
            Paused = false;
            mStack.Clear();
            mWaiting = null;
        }

        public void Deinit()
        {
            if (Deinited) return;
            Deinited = true;
            mGetter = null;
            mStack.Clear();
            mWaiting = null;
            mPool.Recycle(this);
        }
    }
}
