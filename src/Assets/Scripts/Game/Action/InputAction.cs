/*
 * Opens the input panel on the Common layer with caller-supplied data, and the action finishes
 * when the opening action completes.
 */
using QFramework;
using QFramework.Example;
using System;
using UnityEngine;

namespace QFramework
{
    /// <summary>
    /// 输入Action
    /// </summary>
    internal class InputAction : IAction
    {
        private static readonly SimpleObjectPool<InputAction> mPool =
                new SimpleObjectPool<InputAction>(() => new InputAction(), null, 10);
        private InputAction()
        {

        }
        /// <summary>
        /// The data object is passed by reference to the panel. Deinit drops this reference so the
        /// pooled instance does not keep it alive.
        /// </summary>
        private UIInputData data;
        public System.Action OnFinished { get; set; }

        public static InputAction Allocate(UIInputData data, Action OnFinished = null)
        {
            InputAction action = mPool.Allocate();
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
            // Finishing depends only on the panel-opening action, not on any per-frame work.
            UIKit.OpenPanelAsync<UIInput>(level: UILevel.Common, uiData: data).ToAction().StartGlobal(() =>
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
            if (Deinited)
            {
                return;
            }
            // The data reference is cleared before recycling so that a reused instance cannot show
            // stale input data.
            data = null;
            OnFinished = null;
            Deinited = true;
            mPool.Recycle(this);
        }

        public bool Deinited { get; set; }
    }
}
