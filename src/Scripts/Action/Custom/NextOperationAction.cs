/*
 * Finishes on its first execute tick and calls OnFinished. Its real effect happens in Deinit: if
 * the action was ever run, disposing it sends the global OperationController.OnNextStep event
 * before the instance goes back to the pool.
 */
using System;
using UnityEngine;

namespace QFramework
{
    internal class NextOperationAction : IAction, IAction<ActionStatus>
    {
        private static readonly SimpleObjectPool<NextOperationAction> mPool =
            new SimpleObjectPool<NextOperationAction>(() => new NextOperationAction());

        public Action OnFinished { get; set; }

        private NextOperationAction()
        {
        }

        public static NextOperationAction Allocate(Action OnFinished = null)
        {
            var action = mPool.Allocate();
            action.ActionID = ActionKit.ID_GENERATOR++;
            action.Deinited = false;
            action.Reset();
            action.OnFinished = OnFinished;
            return action;
        }

        public ulong ActionID { get; set; }
        public ActionStatus Status { get; set; }

        public void OnStart()
        {
          
        }

        /// <summary>
        /// Completes on the first tick, with no per-frame work.
        /// </summary>
        public void OnExecute(float dt)
        {
            this.Finish();
            OnFinished?.Invoke();
        }

        public void OnFinish()
        {
        }


        public void Reset()
        {
            Status = ActionStatus.NotStart;
            Paused = false;
        }

        public bool Paused { get; set; }

        public void Deinit()
        {
            if (!Deinited)
            {
                // An action that was allocated and disposed without running still has status
                // NotStart, so it does not advance the step. The check runs before recycling,
                // while Status still holds this run's value.
                if (Status != ActionStatus.NotStart)
                {
                    TypeEventSystem.Global.Send<OperationController.OnNextStep>();
                }
                OnFinished = null;
                Deinited = true;
                mPool.Recycle(this);
            }
        }

        public bool Deinited { get; set; }
    }
}
