/*
 * Sets the free camera's move and rotate locks from two text flags when the action starts, then
 * finishes and invokes OnFinished on the first execute tick after that.
 */
using QFramework;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace QFramework
{
    /// <summary>
    /// 镜头锁定Action
    /// </summary>
    internal class CameraLockAction : IAction
    {
        private static readonly SimpleObjectPool<CameraLockAction> mPool =
                new SimpleObjectPool<CameraLockAction>(() => new CameraLockAction(), null, 10);
        private CameraLockAction()
        {

        }
        private string isMove;
        private string isRotate;
        public System.Action OnFinished { get; set; }

        public static CameraLockAction Allocate(Dictionary<string, string> datas, Action OnFinished = null)
        {
            CameraLockAction action = mPool.Allocate();
            action.ActionID = ActionKit.ID_GENERATOR++;
            action.Deinited = false;
            action.Reset();
            // A missing key defaults to "true". A present value is kept as raw text and parsed in
            // OnStart.
            action.isMove = datas.ContainsKey("isMove") ? datas["isMove"] : "true";
            action.isRotate = datas.ContainsKey("isRotate") ? datas["isRotate"] : "true";
            action.OnFinished = OnFinished;

            return action;
        }


        public ulong ActionID { get; set; }

        public ActionStatus Status { get; set; }

        public void OnStart()
        {
            bool move = true;
            bool rot = true;
            // TryParse overwrites the initial true with false when parsing fails. For example,
            // "yes" gives false.
            bool.TryParse(isMove, out move);
            bool.TryParse(isRotate, out rot);
            FreeCameraController.instance.SetLock(move, rot);
        }
        public void OnExecute(float dt)
        {
            // Finishing happens on the first tick rather than in OnStart, and OnFinished runs
            // after Finish.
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
            if (Deinited)
            {
                return;
            }
            // The callback is cleared so the pooled object does not keep the caller's closure
            // alive.
            OnFinished = null;
            Deinited = true;
            mPool.Recycle(this);
        }

        public bool Deinited { get; set; }
    }
}
