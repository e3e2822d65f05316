/*
 * Shows a result tip pop-up with a label, a right/wrong flag, an optional event to send and an
 * auto-hide time. Allocate fills these from the data dictionary with defaults. OnStart turns the
 * strings into typed panel data and opens UIResultTip. The action finishes when the open request
 * completes.
 */
using System;
using System.Collections.Generic;
using QFramework.Example;

namespace QFramework
{
    internal class ResultTipAction : IAction, IAction<ActionStatus>
    {
        private static readonly SimpleObjectPool<ResultTipAction> mPool =
            new SimpleObjectPool<ResultTipAction>(() => new ResultTipAction());

        public string txt;
        public string isRight;
        public string finishedEvent;
        string autoHide;
        public Action OnFinished { get; set; }

        private ResultTipAction()
        {
        }

        public static ResultTipAction Allocate(string txt, Dictionary<string, string> datas, Action OnFinished = null)
        {
            var action = mPool.Allocate();
            action.ActionID = ActionKit.ID_GENERATOR++;
            action.Deinited = false;
            action.Reset();
            action.txt = txt;
            action.isRight = datas.ContainsKey("isRight")? datas["isRight"] : "";
            action.finishedEvent = datas.ContainsKey("finishedEvent") ? datas["finishedEvent"] : "";
            // A missing key gives "-1", which reaches the panel as an auto-hide time of -1.
            action.autoHide = datas.ContainsKey("autoHide") ? datas["autoHide"] : "-1";

            action.OnFinished = OnFinished;
            return action;
        }

        public ulong ActionID { get; set; }
        public ActionStatus Status { get; set; }

        public void OnStart()
        {
            UIResultTipData data = new UIResultTipData
            {
                label = txt,
            };
            // bool.TryParse accepts "true"/"false" in any case. An empty or invalid value leaves
            // isRight false.
            bool.TryParse(isRight, out data.isRight);
            // A callback is attached only when an event name is given. Calling it sends that name
            // on the global string event system.
            if (!string.IsNullOrEmpty(finishedEvent))
            {
                data.callback = ()=> 
                {
                    StringEventSystem.Global.Send(finishedEvent);
                };
            }
            // float.TryParse writes 0 on failure, so a non-numeric autoHide reaches the panel as
            // 0, not -1.
            float.TryParse(autoHide, out data.autoHideTime);
            UIKit.OpenPanelAsync<UIResultTip>(UILevel.PopUI, data).ToAction().StartGlobal(() =>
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
