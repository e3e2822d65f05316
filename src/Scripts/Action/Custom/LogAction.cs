/*
 * Writes a text message through Debug.LogError on the first execute tick. It then finishes and
 * calls OnFinished. The instance is pooled like the other actions: Allocate fills it and Deinit
 * returns it.
 */
using System;
using UnityEngine;

namespace QFramework
{
    internal class LogAction : IAction, IAction<ActionStatus>
    {
        private static readonly SimpleObjectPool<LogAction> mPool =
            new SimpleObjectPool<LogAction>(() => new LogAction());

        public string txt;
        public Action OnFinished { get; set; }

        private LogAction()
        {
        }

        public static LogAction Allocate(string txt, Action OnFinished = null)
        {
            var action = mPool.Allocate();
            action.ActionID = ActionKit.ID_GENERATOR++;
            action.Deinited = false;
            action.txt = txt;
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
        /// All the work happens on the first tick, so the action lasts exactly one OnExecute call.
        /// </summary>
        public void OnExecute(float dt)
        {
            // The message is logged at error level whatever its content.
            Debug.LogError(txt);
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
                OnFinished = null;
                Deinited = true;
                mPool.Recycle(this);
            }
        }

        public bool Deinited { get; set; }
    }
}
