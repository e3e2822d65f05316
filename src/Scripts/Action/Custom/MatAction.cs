/*
 * Swaps a material and/or the main texture on one slot of an object's renderer. The object is
 * found by path, or by device name when one is given. Allocate reads every setting from the data
 * dictionary. OnStart applies the settings at once and finishes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace QFramework
{
    internal class MatAction : IAction, IAction<ActionStatus>
    {
        private static readonly SimpleObjectPool<MatAction> mPool =
            new SimpleObjectPool<MatAction>(() => new MatAction());

        private string value;
        private string deviceName;
        private string matName;
        private string index;
        private string mainTexture;
        public Action OnFinished { get; set; }

        private MatAction()
        {
        }

        public static MatAction Allocate(Dictionary<string, string> datas, Action OnFinished = null)
        {
            var action = mPool.Allocate();
            action.ActionID = ActionKit.ID_GENERATOR++;
            action.Deinited = false;
            action.Reset();
            action.value = datas.ContainsKey("value") ? datas["value"] : "";
            action.deviceName = datas.ContainsKey("deviceName") ? datas["deviceName"] : "";
            action.matName = datas.ContainsKey("matName") ? datas["matName"] : "";
            // The slot defaults to "0", the first material.
            action.index = datas.ContainsKey("index") ? datas["index"] : "0";
            // A missing key gives null, which leaves the texture alone. A present but empty value
            // gives "", which clears the texture below.
            action.mainTexture = datas.ContainsKey("mainTexture") ? datas["mainTexture"] : null;
            action.OnFinished = OnFinished;
            return action;
        }

        public ulong ActionID { get; set; }
        public ActionStatus Status { get; set; }

        public void OnStart()
        {
            GameObject obj;
            // A device name, when present, takes priority and value is ignored. Otherwise value is
            // used as the object's path.
            if (string.IsNullOrEmpty(deviceName))
            {
                obj = Utility.FindObj(value);
            }
            else
            {
                obj = DeviceController.Instance.GetDeviceObj(deviceName);
            }

            var render = obj.GetComponent<Renderer>();
            int i = 0;
            // int.TryParse writes 0 on failure, so a non-numeric index also targets slot 0.
            int.TryParse(index, out i);

            if (!string.IsNullOrEmpty(matName))
            {
                var mat = Resources.Load<Material>("Mat/" + matName);

                // Renderer.materials hands back a copy of the array, so a new array is built with
                // slot i replaced and then assigned back. An index outside the array leaves every
                // slot unchanged.
                Material[] mats = new Material[render.materials.Length];
                for (int j = 0; j < render.materials.Length; j++)
                {
                    if (j == i)
                    {
                        mats[j] = mat;
                    }
                    else
                    {
                        mats[j] = render.materials[j];
                    }
                }

                render.materials = mats;
            }

            // Runs after the material swap, so the texture goes onto the material that is now in
            // slot i.
            if (mainTexture != null)
            {
                if (mainTexture == "")
                {
                    render.materials[i].mainTexture = null;
                }
                else
                {
                    render.materials[i].mainTexture = Resources.Load<Texture>("Mat/" + mainTexture);
                }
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
