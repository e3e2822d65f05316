/*
 * Groups several actions so that the whole group finishes on the first frame any one of its
 * children reports completion. Instances come from a static pool. Allocate gives each use a fresh
 * ID and resets its state. The extension method allocates a group, lets the caller's callback fill
 * it, and appends it to an outer sequence. Deinit tears down every child, clears the list and
 * hands the group back to the pool.
 */
using System;
using System.Collections.Generic;

namespace QFramework
{
    internal class AnyAction : IAnyAction
    {
        private AnyAction()
        {
            
        }
        /// <summary>
        /// Instances can only be created by this pool's factory, because the constructor is
        /// private.
        /// </summary>
        private static SimpleObjectPool<AnyAction> mSimpleObjectPool = new SimpleObjectPool<AnyAction>(() =>
        {
            return new AnyAction();
        }, null, 5);

        public static AnyAction Allocate()
        {
            var anyAction = mSimpleObjectPool.Allocate();
            // Each allocation takes the next global ID, so a pooled object gets a different ID
            // every time it is reused.
            anyAction.ActionID = ActionKit.ID_GENERATOR++;
            anyAction.Deinited = false;
            anyAction.Reset();
            return anyAction;
        }

        /// <summary>
        /// The list is taken once, when the instance is constructed, and reused across pooled
        /// lives. Deinit clears it but does not give it back.
        /// </summary>
        private List<IAction> mActions = ListPool<IAction>.Get();

        private int mFinishedCount = 0;

        public bool Paused { get; set; }
        
        public bool Deinited { get; set; }

        public ulong ActionID { get; set; }

        public ActionStatus Status { get; set; }

        public void OnStart()
        {
            
        }

        public void OnExecute(float dt)
        {
            // Children are ticked in list order. The first child whose Execute returns true
            // finishes the group, and the later children are not ticked on that frame.
            for (int i = mFinishedCount;i < mActions.Count;i++)
            {
               if(mActions[i].Execute(dt))
               {
                   this.Finish();
                   return;
               }
            }
        }

        public void OnFinish()
        {
            
        }

        public ISequence Append(IAction action)
        {
            mActions.Add(action);
            return this;
        }
        
        public void Deinit()
        {
            // The guard makes a second Deinit a no-op, so the group is never recycled into the
            // pool twice.
            if (Deinited) return;
            Deinited = true;
            foreach (var action in mActions)
            {
                action.Deinit();
            }

            mActions.Clear();
            mSimpleObjectPool.Recycle(this);
        }

        
        public void Reset()
        {
            Status = ActionStatus.NotStart;
            mFinishedCount = 0;
            Paused = false;

            foreach (var action in mActions)
            {
                action.Reset();
            }
        }
    }

    public static class AnyActionExtension
    {
        /// <summary>
        /// Allocates a group and passes it to the setting callback, which can append children
        /// through it. The group is then appended to self, and the result of that append is
        /// returned.
        /// </summary>
        public static ISequence AnyAction(this ISequence self, Action<ISequence> AnyActionSetting)
        {
            var action = QFramework.AnyAction.Allocate();
            AnyActionSetting(action);
            return self.Append(action);
        }
    }
}
