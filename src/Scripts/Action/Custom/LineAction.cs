/*
 * Builds a line object from a pooled "Line" asset that is loaded asynchronously. Allocate parses
 * color, width and texture scale up front. OnStart starts the load, and the load callback spawns
 * the object, fills in its points and bakes it into a mesh. The action finishes inside that
 * callback, so it stays unfinished until loading ends. Deinit releases the loader this action
 * holds.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace QFramework
{
    internal class LineAction : IAction, IAction<ActionStatus>
    {
        /// <summary>
        /// Kept as a field so that Deinit can return it to the cache after the asynchronous load.
        /// </summary>
        private ResLoader loader;
        private static readonly SimpleObjectPool<LineAction> mPool =
            new SimpleObjectPool<LineAction>(() => new LineAction());

        private Color color = Color.green;
        private float width = 0.1f;
        private Vector2 scale = Vector2.one;
        
        public string paths;
        public string name;
        public Action OnFinished { get; set; }

        private LineAction()
        {
        }

        public static LineAction Allocate(string name, string paths, string color, string width, string lineScale,
            Action OnFinished = null)
        {
            var action = mPool.Allocate();
            action.ActionID = ActionKit.ID_GENERATOR++;
            action.Deinited = false;
            action.Reset();
            action.paths = paths;
            action.name = name;
            // Color and scale are reset here because a recycled instance would otherwise keep the
            // last caller's values.
            action.color = Color.green;
            action.scale = Vector2.one;
            if (!string.IsNullOrEmpty(color))
            {
                action.color = Utility.ToColor(color);
            }
            // float.TryParse writes 0 when parsing fails, so an empty or invalid width gives a
            // zero-width line, not the 0.1 field default.
            float.TryParse(width, out action.width);
            if (!string.IsNullOrEmpty(lineScale))
            {
                action.scale = Utility.GetVector2FromStrArray(lineScale);
            }
            action.OnFinished = OnFinished;
            return action;
        }

        public ulong ActionID { get; set; }
        public ActionStatus Status { get; set; }

        public void OnStart()
        {

            loader = ResLoader.Allocate();
            loader.Add2Load("Line", (success, res) =>
            {
                // The action finishes and calls OnFinished even when the load fails; it just
                // creates no line.
                if (success)
                {
                    var go = GameObject.Instantiate(res.Asset.As<GameObject>());
                    go.name = name;
                    var lineRender = go.GetOrAddComponent<LineRenderer>();
                    lineRender.startWidth = width;
                    lineRender.endWidth = width;
                    lineRender.material.color = color;
                    lineRender.textureScale = scale;

                    // Each '|'-separated part becomes one point, in order. "a|b|c" gives three
                    // points, each parsed by Utility.GetVector3FromStrArray.
                    var arr = paths.Split('|');
                    for (int i = 0; i < arr.Length; i++)
                    {
                        var pos = Utility.GetVector3FromStrArray(arr[i]);
                        lineRender.positionCount++;
                        lineRender.SetPosition(i, pos);
                    }
                    // Baking runs only after every point is set, so the mesh holds the full line.
                    go.GetOrAddComponent<LineRendererToMesh>().BakeMesh();
                }
                this.Finish();
                OnFinished?.Invoke();
            });
            loader.LoadAsync();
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
                // The spawned line object is not touched here; only the loader is released.
                loader?.Recycle2Cache();
                loader = null;
                mPool.Recycle(this);
            }
        }

        public bool Deinited { get; set; }
    }
}
