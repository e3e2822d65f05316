/*
 * Shows a number on a row of LED-like child objects by swapping each child's texture. Allocate
 * fills a pooled instance. OnStart does all the work at once and then finishes and calls
 * OnFinished, so OnExecute has nothing to do. Deinit clears the callback and returns the instance
 * to the shared pool.
 */
using System;
using UnityEngine;

namespace QFramework
{
    internal class LedAction : IAction, IAction<ActionStatus>
    {
        /// <summary>
        /// Every instance comes from this one static pool and goes back to it, so fields keep their
        /// old values until Allocate overwrites them.
        /// </summary>
        private static readonly SimpleObjectPool<LedAction> mPool =
            new SimpleObjectPool<LedAction>(() => new LedAction());

        public string path;
        public string number;
        public string color;
        public Action OnFinished { get; set; }

        private LedAction()
        {
        }

        public static LedAction Allocate(string path, string number, string color, Action OnFinished = null)
        {
            var action = mPool.Allocate();
            // Each allocation takes a new ID from the shared counter, even when the instance is a
            // recycled one.
            action.ActionID = ActionKit.ID_GENERATOR++;
            action.Deinited = false;
            action.Reset();
            action.number = number;
            action.path = path;
            action.color = color;
            action.OnFinished = OnFinished;
            return action;
        }

        public ulong ActionID { get; set; }
        public ActionStatus Status { get; set; }

        public void OnStart()
        {
            var led = Utility.FindObj(path)?.transform;
            var color = Utility.ToColor(this.color);

            // Counts digit slots. A dot takes no slot, so "12.5" needs 3.
            var length = number.Length;
            if (number.Contains("."))
            {
                length -= 1;
            }

            var hasPoint = false;
            int numIndex = 0;
            // Walks the string from its last character, so child 0 shows the rightmost digit. For
            // "12.5": '5' goes to child 0, the dot sets hasPoint, '2' goes to child 1 with texture
            // "Number/2.", and '1' goes to child 2.
            for (int i = number.Length - 1; i >= 0; i--)
            {
                if (numIndex > length)
                {
                    break;
                }
                var child = led.GetChild(numIndex);
                var mat = child.GetComponent<MeshRenderer>().material;
                var current = number[i];

                // A dot gets no child of its own. It marks the digit to its left, which is visited
                // next.
                if (current == '.')
                {
                    hasPoint = true;
                    continue;
                }

                numIndex++;
                if (hasPoint)
                {
                    mat.mainTexture = Resources.Load<Texture2D>($"Number/{current}.");
                    child.name = current + ".";
                    hasPoint = false;
                }
                else
                {
                    mat.mainTexture = Resources.Load<Texture2D>($"Number/{current}");
                    child.name = current.ToString();
                }
                mat.color = color;
            }

            // Children at or past the digit count get the Mask texture. With 3 digits on 5
            // children, children 3 and 4 are blanked, and their color is left unchanged.
            for (int i = led.childCount - 1; i >= 0; i--)
            {
                if (i >= length)
                {
                   led.GetChild(i).GetComponent<MeshRenderer>().material.mainTexture = Resources.Load<Texture2D>($"Number/Mask");
                }
            }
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
            // The flag stops a second Deinit from recycling the same instance into the pool twice.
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
