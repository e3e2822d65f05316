/*
 * Spawns one "PointQuestion/Point3D" prefab for each data entry and starts each one through
 * Point3DItem.Init. The action finishes straight after spawning, so the items then run on their
 * own. Nothing here destroys them when the action is disposed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using XMLTool;
using Action = System.Action;

namespace QFramework
{
    internal class Point3DQuestionAction : IAction, IAction<ActionStatus>
    {
        private static readonly SimpleObjectPool<Point3DQuestionAction> mPool =
            new SimpleObjectPool<Point3DQuestionAction>(() => new Point3DQuestionAction());

        /// <summary>
        /// Kept as the caller's list reference; entries are read when the action starts.
        /// </summary>
        private List<XMLTool.Point3DQuestion.Data> datas;

        public Action OnFinished { get; set; }

        private Point3DQuestionAction()
        {
        }

        public static Point3DQuestionAction Allocate(List<XMLTool.Point3DQuestion.Data> datas, Action OnFinished = null)
        {
            var action = mPool.Allocate();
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
            // An empty list spawns nothing and the action still finishes. Each instance gets a
            // Point3DItem added if the prefab lacks one, so Init always has a component to call.
            foreach (var data in datas)
            {
                (GameObject.Instantiate(Resources.Load("PointQuestion/Point3D")) as GameObject).GetOrAddComponent<Point3DItem>().Init(data);
            }
            this.Finish();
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
