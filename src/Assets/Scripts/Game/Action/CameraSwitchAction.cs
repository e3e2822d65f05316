/*
 * Builds camera switch data from a text dictionary and opens the camera switch panel on the Bg1
 * layer. The action finishes and invokes OnFinished when the opening action completes. The near
 * and normal camera poses each come either from a named device object's position and Euler angles
 * or from explicit position and rotation strings.
 */
using QFramework;
using QFramework.Example;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace QFramework
{
    /// <summary>
    /// 镜头切换动作
    /// </summary>
    internal class CameraSwitchAction : IAction
    {
        private static readonly SimpleObjectPool<CameraSwitchAction> mPool =
                new SimpleObjectPool<CameraSwitchAction>(() => new CameraSwitchAction(), null, 10);
        private CameraSwitchAction()
        {

        }

        public System.Action OnFinished { get; set; }

        /// <summary>
        /// The dictionary is held by reference and read only in OnStart, so changes the caller
        /// makes before the start are still seen.
        /// </summary>
        private Dictionary<string, string> datas;

        public static CameraSwitchAction Allocate(Dictionary<string,string> dict, Action OnFinished = null)
        {
            CameraSwitchAction action = mPool.Allocate();
            action.ActionID = ActionKit.ID_GENERATOR++;
            action.Deinited = false;
            action.Reset();
            action.OnFinished = OnFinished;
            action.datas = dict;
            return action;
        }


        public ulong ActionID { get; set; }

        public ActionStatus Status { get; set; }

        public void OnStart()
        {
            UICameraSwitchData uIData = new UICameraSwitchData();
            
            // A device key takes priority: when present, nearPos and nearRot are ignored.
            if(datas.ContainsKey("nearDevice"))
            {
                GameObject device = DeviceController.Instance.GetDeviceObj(datas["nearDevice"]);
                uIData.nearPos = device.Position();
                uIData.nearRot = device.EulerAngles();
            }
            else
            {
                // Without a device, position and rotation are each optional. A missing key leaves
                // that field at the data object's default.
                if (datas.ContainsKey("nearPos"))
                {
                    uIData.nearPos = Utility.GetVector3FromStrArray(datas["nearPos"]);
                }

                if (datas.ContainsKey("nearRot"))
                {
                    uIData.nearRot = Utility.GetVector3FromStrArray(datas["nearRot"]);
                }
            }

            // The same device-first rule applies to the normal pose.
            if (datas.ContainsKey("normalDevice"))
            {
                GameObject device = DeviceController.Instance.GetDeviceObj(datas["normalDevice"]);
                uIData.normalPos = device.Position();
                uIData.normalRot = device.EulerAngles();
            }
            else
            {
                if (datas.ContainsKey("normalPos"))
                {
                    uIData.normalPos = Utility.GetVector3FromStrArray(datas["normalPos"]);
                }

                if (datas.ContainsKey("normalRot"))
                {
                    uIData.normalRot = Utility.GetVector3FromStrArray(datas["normalRot"]);
                }
            }

            if(datas.ContainsKey("isOn"))
            {
                uIData.isOn = datas["isOn"];
            }

            // GetValueOrDefault returns null for a missing key, and parsing null fails, so a
            // missing or invalid time becomes 0.
            float.TryParse(datas.GetValueOrDefault("nearTime"), out uIData.nearTime);
            float.TryParse(datas.GetValueOrDefault("normalTime"), out uIData.normalTime);

            // The completion callback is the only place this action finishes, because OnExecute
            // does nothing.
            UIKit.OpenPanelAsync<UICameraSwitch>(level: UILevel.Bg1, uiData: uIData).ToAction().StartGlobal(() =>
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
            // Dropping the callback keeps the pooled instance from holding the caller's closure.
            OnFinished = null;
            Deinited = true;
            mPool.Recycle(this);
        }

        public bool Deinited { get; set; }
    }
}
