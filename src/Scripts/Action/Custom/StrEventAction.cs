/*
 * Sends one string event through the global string event system and finishes in the same OnStart
 * call, so it never waits a tick. The argument string is split into an array before sending. The
 * instance is pooled: Allocate fills key and arg, and Deinit clears the callback and returns it.
 */
using System;
using UnityEngine;

namespace QFramework
{
    internal class StrEventAction : IAction, IAction<ActionStatus>
    {
        private static readonly SimpleObjectPool<StrEventAction> mPool =
            new SimpleObjectPool<StrEventAction>(() => new StrEventAction());

        public string txt;
        /// <summary>
        /// The empty defaults apply only to a new instance; Allocate always overwrites both values.
        /// </summary>
        private string key = string.Empty;
        private string arg = string.Empty;

        public Action OnFinished { get; set; }

        private StrEventAction()
        {
        }

        public static StrEventAction Allocate(string key, string arg, Action OnFinished = null)
        {
            var action = mPool.Allocate();
            action.ActionID = ActionKit.ID_GENERATOR++;
            action.Deinited = false;
            action.Reset();

            action.OnFinished = OnFinished;
            action.key = key;
            action.arg = arg;

            return action;
        }

        public ulong ActionID { get; set; }
        public ActionStatus Status { get; set; }

        public void OnStart()
        {
            // The argument is split on commas, so "a,b" sends ["a","b"] and "" sends a single
            // empty string.
            StringEventSystem.Global.Send(key, arg.Split(","));
            // Finish is called right after sending, so the action takes no frame time.
            this.Finish();
        }

        public void OnExecute(float dt)
        {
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
