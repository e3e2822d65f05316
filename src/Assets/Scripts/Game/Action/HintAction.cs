/*
 * Opens the hint panel with text, an optional display time, an icon flag and audio. When no time
 * is given, the action finishes as soon as the panel opening completes. Otherwise a global delay
 * of that many seconds starts at that point, and the action finishes when it ends. The captured
 * ActionID keeps a delay from an earlier use of the pooled object from finishing a later use.
 */
using QFramework;
using QFramework.Example;
using System;
using UnityEngine;

namespace QFramework
{
    /// <summary>
    /// 提示Action
    /// </summary>
    internal class HintAction : IAction
    {
        private static readonly SimpleObjectPool<HintAction> mPool =
                new SimpleObjectPool<HintAction>(() => new HintAction(), null, 10);
        private HintAction()
        {

        }
        public string txt;
        public System.Action OnFinished { get; set; }
        private float time = -1;
        private bool showIcon = true;
        private string audio;

        /// <summary>
        /// An empty or unparsable time becomes -1, meaning no delay. An unparsable icon becomes
        /// false, so the "true" default only applies when the argument is omitted.
        /// </summary>
        public static HintAction Allocate(string txt, string time = "", string icon = "true", string audio = "", Action OnFinished = null)
        {
            HintAction action = mPool.Allocate();
            action.ActionID = ActionKit.ID_GENERATOR++;
            action.Deinited = false;
            action.Reset();
            action.txt = txt;
            // float.TryParse writes 0 on failure, so -1 has to be reassigned explicitly.
            if (!float.TryParse(time, out action.time))
            {
                action.time = -1;
            }
            bool.TryParse(icon, out action.showIcon);
            action.audio = audio;
            action.OnFinished = OnFinished;
            return action;
        }


        public ulong ActionID { get; set; }

        public ActionStatus Status { get; set; }

        public void OnStart()
        {
            UIHintData data = new UIHintData();
            data.txt = txt;
            data.time = time;
            data.isShowIcon = showIcon;
            data.audio = audio;

            // 等待中被回收又被申请时 ActionID 会变：旧的延时不再结束新的这次使用
            var id = ActionID;
            UIKit.OpenPanelAsync<UIHint>(level:UILevel.Common,uiData: data).ToAction().StartGlobal(() =>
            {
                // -1 is the only "no delay" value. Any other parsed time, including 0, goes
                // through Delay. Example: time "3" finishes three seconds after the panel opens.
                if (data.time != -1)
                {
                    ActionKit.Delay(data.time, () =>
                    {
                        // A mismatched ID means this object was recycled and allocated again, so
                        // the stale delay is ignored.
                        if (ActionID != id)
                        {
                            return;
                        }
                        this.Finish();
                        OnFinished?.Invoke();
                    }).StartGlobal();
                }
                else
                {
                    this.Finish();
                    OnFinished?.Invoke();
                }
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
            // The next Allocate assigns a new ActionID, which is what the pending delay compares
            // against.
            OnFinished = null;
            Deinited = true;
            mPool.Recycle(this);
        }

        public bool Deinited { get; set; }
    }
}
