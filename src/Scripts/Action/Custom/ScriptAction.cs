/*
 * Runs a custom step by spawning a "CustomAction/" prefab and waiting for a named string event.
 * When the event arrives, the action unregisters its handler, finishes and calls OnFinished.
 * Deinit also unregisters the handler, so a disposed instance is not left listening while it sits
 * in the pool.
 */
using UnityEngine;
using System;
using QFramework.Example;

namespace QFramework
{
    internal class ScriptAction : IAction, IAction<ActionStatus>
    {
        public string prefabPath;
        
        private string finishedEvent;
        private string name;
        
        public Action OnFinished { get; set; }

        private static readonly SimpleObjectPool<ScriptAction> mPool =
          new SimpleObjectPool<ScriptAction>(() => new ScriptAction());

        private ScriptAction()
        {
        }

        public static ScriptAction Allocate(string name, string prefabPath, string finishedEvent, Action OnFinished = null)
        {
            var action = mPool.Allocate();
            action.ActionID = ActionKit.ID_GENERATOR++;
            action.Deinited = false;
            action.Reset();
            action.OnFinished = OnFinished;
            action.finishedEvent = finishedEvent;
            action.prefabPath = prefabPath;
            action.name = name;
            return action;
        }

        public ulong ActionID { get; set; }
        public ActionStatus Status { get; set; }

        public void OnStart()
        {
            // Registration comes before Instantiate, so an event sent while the prefab is being
            // created is still caught.
            StringEventSystem.Global.Register(finishedEvent, OnCustomFinished);
            var go = GameObject.Instantiate(Resources.Load("CustomAction/" + prefabPath).As<GameObject>());
            go.name = name;
        }

        /// <summary>
        /// Unregisters first so that the handler runs only once for each start, even if the event
        /// is sent again.
        /// </summary>
        void OnCustomFinished()
        {
            StringEventSystem.Global.UnRegister(finishedEvent, OnCustomFinished);
            this.Finish();
            OnFinished?.Invoke();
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
                // Covers the case where the action is disposed before the event ever came.
                StringEventSystem.Global.UnRegister(finishedEvent, OnCustomFinished);
                OnFinished = null;
                Deinited = true;
                mPool.Recycle(this);
            }
        }

        public bool Deinited { get; set; }
    }
}
