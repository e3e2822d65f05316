/*
 * Switches the active operation to the one named in the data dictionary, in one execute tick. If
 * there is no "name" key, it only finishes and calls OnFinished.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace QFramework
{
    internal class OperationChangeAction : IAction, IAction<ActionStatus>
    {
        private static readonly SimpleObjectPool<OperationChangeAction> mPool =
            new SimpleObjectPool<OperationChangeAction>(() => new OperationChangeAction());

        /// <summary>
        /// Kept as the caller's dictionary reference, not a copy, and read only when the action
        /// executes.
        /// </summary>
        private Dictionary<string, string> datas;
        public Action OnFinished { get; set; }

        private OperationChangeAction()
        {
        }

        public static OperationChangeAction Allocate(Dictionary<string, string> datas, Action OnFinished = null)
        {
            var action = mPool.Allocate();
            action.ActionID = ActionKit.ID_GENERATOR++;
            action.Deinited = false;
            action.Reset();
            action.datas = datas;

            action.OnFinished = OnFinished;
            return action;
        }

        public ulong ActionID { get; set; }
        public ActionStatus Status { get; set; }

        public void OnStart()
        {
          
        }

        public void OnExecute(float dt)
        {
            // The action is marked finished before ChangeOperation runs, so it is already done
            // while the operation switches.
            this.Finish();
            if (datas.ContainsKey("name"))
            {
                OperationController.Instance.ChangeOperation(datas["name"]);
            }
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
                OnFinished = null;
                Deinited = true;
                mPool.Recycle(this);
            }
        }

        public bool Deinited { get; set; }
    }
}
