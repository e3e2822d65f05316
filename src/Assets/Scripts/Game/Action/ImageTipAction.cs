/*
 * Opens the image tip panel on the Common layer from a dictionary holding the image path, size,
 * drag flag and position. The action finishes and invokes OnFinished when the opening action
 * completes.
 */
using QFramework;
using QFramework.Example;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace QFramework
{
    /// <summary>
    /// 图片提示Action
    /// </summary>
    internal class ImageTipAction : IAction
    {
        private static readonly SimpleObjectPool<ImageTipAction> mPool =
                new SimpleObjectPool<ImageTipAction>(() => new ImageTipAction(), null, 10);
        private ImageTipAction()
        {

        }
        public System.Action OnFinished { get; set; }
        /// <summary>
        /// Held by reference and read only in OnStart.
        /// </summary>
        private Dictionary<string, string> datas;

        /// <summary>
        /// 申请对象
        /// </summary>
        /// <param name="datas">参数字典</param>
        /// <param name="OnFinished">回调</param>
        /// <returns></returns>
        public static ImageTipAction Allocate(Dictionary<string, string> datas, Action OnFinished = null)
        {
            ImageTipAction action = mPool.Allocate();
            action.ActionID = ActionKit.ID_GENERATOR++;
            action.Deinited = false;
            action.Reset();
            action.OnFinished = OnFinished;
            action.datas = datas;
            return action;
        }


        public ulong ActionID { get; set; }

        public ActionStatus Status { get; set; }

        public void OnStart()
        {
            UIImageTipData data = new UIImageTipData();
            // A missing path becomes an empty string. The other keys, when missing, leave the data
            // object's defaults.
            data.imgPath = datas.ContainsKey("path") ? datas["path"] : string.Empty;
            if(datas.ContainsKey("size"))
            {
                data.size = Utility.GetVector2FromStrArray(datas["size"]);
            }
            if(datas.ContainsKey("isDrag"))
            {
                // A present but unparsable isDrag becomes false.
                bool.TryParse(datas["isDrag"], out data.isDrag);
            }
            if (datas.ContainsKey("position"))
            {
                data.position = Utility.GetVector2FromStrArray(datas["position"]);
            }

            // The completion callback is the only finishing point, since OnExecute does nothing.
            UIKit.OpenPanelAsync<UIImageTip>(level: UILevel.Common, uiData: data).ToAction().StartGlobal(() => 
            {
                this.Finish();
                OnFinished?.Invoke();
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
            // Clearing the callback keeps the pooled instance from holding the caller's closure.
            OnFinished = null;
            Deinited = true;
            mPool.Recycle(this);
        }

        public bool Deinited { get; set; }
    }
}
