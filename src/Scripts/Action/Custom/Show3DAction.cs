/*
 * Opens the UI3DObjShow pop-up panel with caller-supplied data. The action finishes when the
 * globally started open request completes. Deinit drops the data reference along with the callback
 * before the instance goes back to the pool.
 */
using QFramework.Example;
using System;
using UnityEngine;

namespace QFramework
{
    internal class Show3DAction : IAction, IAction<ActionStatus>
    {
        private static readonly SimpleObjectPool<Show3DAction> mPool =
            new SimpleObjectPool<Show3DAction>(() => new Show3DAction());

        /// <summary>
        /// Passed to the panel as-is; this action only holds the reference.
        /// </summary>
        private UI3DObjShowData data;
        public Action OnFinished { get; set; }

        private Show3DAction()
        {
        }

        public static Show3DAction Allocate(UI3DObjShowData data, Action OnFinished = null)
        {
            var action = mPool.Allocate();
            action.ActionID = ActionKit.ID_GENERATOR++;
            action.Deinited = false;
            action.Reset();

            action.OnFinished = OnFinished;
            action.data = data;
            return action;
        }

        public ulong ActionID { get; set; }
        public ActionStatus Status { get; set; }

        public void OnStart()
        {
            // Finish is deferred to the open request's completion callback, so the action stays
            // running until that request ends.
            UIKit.OpenPanelAsync<UI3DObjShow>(UILevel.PopUI, data).ToAction().StartGlobal(() =>
            {
                this.Finish();
            });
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
                // Cleared so that a pooled instance does not keep the last panel data alive.
                data = null;
                OnFinished = null;
                Deinited = true;
                mPool.Recycle(this);
            }
        }

        public bool Deinited { get; set; }
    }
}
