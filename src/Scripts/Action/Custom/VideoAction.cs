/*
 * Opens the UIVideo pop-up panel to play a video. Allocate stores the raw strings. OnStart turns
 * size and offset into Vector2 values and hands the URL and both event names on to the panel. The
 * action finishes when the globally started open request completes, so anything that depends on
 * playback has to rely on the events the panel sends.
 */
using QFramework.Example;
using System;
using UnityEngine;

namespace QFramework
{
    internal class VideoAction : IAction, IAction<ActionStatus>
    {
        private static readonly SimpleObjectPool<VideoAction> mPool =
            new SimpleObjectPool<VideoAction>(() => new VideoAction());

        public string txt;
        public string url;
        public string size;
        public string offset;
        public string finishedEvent;
        public string closeEvent;

        public Action OnFinished { get; set; }

        private VideoAction()
        {
        }

        public static VideoAction Allocate(string url,string size, string offset, string finishedEvent, string closeEvent, Action OnFinished = null)
        {
            var action = mPool.Allocate();
            action.ActionID = ActionKit.ID_GENERATOR++;
            action.Deinited = false;
            action.Reset();
            action.url = url;
            action.size = size;
            action.offset = offset;
            action.finishedEvent = finishedEvent;
            action.closeEvent = closeEvent;
            action.OnFinished = OnFinished;
            return action;
        }

        public ulong ActionID { get; set; }
        public ActionStatus Status { get; set; }

        public void OnStart()
        {
            UIVideoData data = new UIVideoData();
            data.url = url;
            // Both vectors are parsed from strings with the GetVector2FromStrArray extension, so
            // their format has to match what that method accepts.
            data.size = size.GetVector2FromStrArray();
            data.offset = offset.GetVector2FromStrArray();
            // The event names are passed to the panel unchanged; this action neither registers for
            // nor sends them.
            data.finishedEvent = finishedEvent;
            data.closeEvent = closeEvent;
            // Finish happens only in the completion callback, so the action stays running until
            // the open request completes.
            UIKit.OpenPanelAsync<UIVideo>(UILevel.PopUI, data).ToAction().StartGlobal(() =>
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
