/*
 * Opens the UIPointQuestion pop-up panel with the given paths. The action finishes in the
 * completion callback of that open request, which runs as a global action through StartGlobal and
 * is not tied to this action's own ticking.
 */
using System;
using UnityEngine;
using QFramework.Example;

namespace QFramework
{
    internal class PointQuestionAction : IAction, IAction<ActionStatus>
    {
        private static readonly SimpleObjectPool<PointQuestionAction> mPool =
            new SimpleObjectPool<PointQuestionAction>(() => new PointQuestionAction());

        private string paths;
        public Action OnFinished { get; set; }

        private PointQuestionAction()
        {
        }

        public static PointQuestionAction Allocate(string paths, Action OnFinished = null)
        {
            var action = mPool.Allocate();
            action.ActionID = ActionKit.ID_GENERATOR++;
            action.Deinited = false;
            action.Reset();

            action.OnFinished = OnFinished;
            action.paths = paths;
            return action;
        }

        public ulong ActionID { get; set; }
        public ActionStatus Status { get; set; }

        public void OnStart()
        {
            // The paths string is passed to the panel unchanged; how it is read is up to the
            // panel.
            UIPointQuestionData data = new UIPointQuestionData()
            {
                paths = paths,
            };
            // OpenPanelAsync is wrapped as an action and started globally. Finish runs only in its
            // completion callback, so this action stays running until then.
            UIKit.OpenPanelAsync<UIPointQuestion>(UILevel.PopUI, data).ToAction().StartGlobal(()=> 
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
                OnFinished = null;
                Deinited = true;
                mPool.Recycle(this);
            }
        }

        public bool Deinited { get; set; }
    }
}
