/*
 * Turns the HighlightPlus outline on or off for one scene object. Allocate reads colour, the
 * on/off flag, the target device, the independence flag and visibility from a dictionary, with
 * defaults. When turning on, OnStart adds or updates a HighlightEffect and also attaches a
 * HighLightOnStepChanged. When turning off, it disables an existing effect and stops any
 * HighLightFlashItem. The action completes on the first execute tick after start.
 */
using HighlightPlus;
using QFramework;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace QFramework
{
    /// <summary>
    /// 高亮Action
    /// </summary>
    internal class HighLightAction : IAction
    {
        private static readonly SimpleObjectPool<HighLightAction> mPool =
                new SimpleObjectPool<HighLightAction>(() => new HighLightAction(), null, 10);
        private HighLightAction()
        {

        }
        public System.Action OnFinished { get; set; }

        private string path;
        private Color color = Color.green;
        private bool isHigh = true;
        private string deviceName = string.Empty;
        private string isIndependent;
        private string visibility;

        public static HighLightAction Allocate(
            string path,
            Dictionary<string,string> datas,
            Action OnFinished = null)
        {
            HighLightAction action = mPool.Allocate();
            action.ActionID = ActionKit.ID_GENERATOR++;
            action.Deinited = false;
            action.Reset();
            action.path = path;
            // Colour and the flag are reset on every allocation, because the pooled instance keeps
            // the values from its previous use.
            action.color = Color.green;
            action.isHigh = true;
            if (datas.ContainsKey("color"))
            {
                action.color = Utility.ToColor(datas["color"]);
            }

            if (datas.ContainsKey("isHigh"))
            {
                // A present but unparsable isHigh becomes false, which turns the highlight off.
                bool.TryParse(datas["isHigh"], out action.isHigh);
            }

            // Missing optional keys become empty strings, which OnStart treats as "not set".
            action.deviceName = datas.ContainsKey("deviceName") ? datas["deviceName"] : string.Empty;
            action.isIndependent = datas.ContainsKey("isIndependent") ? datas["isIndependent"] : string.Empty;
            action.visibility = datas.ContainsKey("visibility") ? datas["visibility"] : string.Empty;
            action.OnFinished = OnFinished;
            return action;
        }


        public ulong ActionID { get; set; }

        public ActionStatus Status { get; set; }

        public void OnStart()
        {
            GameObject go = null;
            // The device name takes precedence over the path.
            if (!string.IsNullOrEmpty(deviceName))
            {
                go = DeviceController.Instance.GetDeviceObj(deviceName);
            }
            else
            {
                go = Utility.FindObj(path);
            }
            if(go != null)
            {
                if(isHigh)
                {
                    // GetOrAddComponent reuses an existing effect, so repeated highlights update
                    // the same component.
                    HighlightEffect highlightEffect = go.GetOrAddComponent<HighlightEffect>();
                    highlightEffect.outlineColor = color;
                    highlightEffect.highlighted = isHigh;
                    Visibility visible = Visibility.Normal;
                    // On empty or unknown text, TryParse overwrites visible with the enum's zero
                    // value. The Normal assignment above therefore holds only when parsing
                    // succeeds or Normal is that value.
                    Enum.TryParse<Visibility>(visibility, out visible);
                    highlightEffect.outlineVisibility = visible;
                    // This component is attached every time highlighting is turned on, and
                    // GetOrAdd avoids duplicates.
                    go.GetOrAddComponent<HighLightOnStepChanged>();
                    if (!string.IsNullOrEmpty(isIndependent))
                    {
                        // Only the exact lowercase strings "true" and "false" change
                        // outlineIndependent. Anything else leaves the component's current
                        // setting.
                        switch (isIndependent)
                        {
                            case "true":
                                highlightEffect.outlineIndependent = true;
                                break;

                            case "false":
                                highlightEffect.outlineIndependent = false;
                                break;
                        }
                    }
                    highlightEffect.constantWidth = false;
                    // The return only skips the off branch. Completion still happens in OnExecute.
                    return;
                }
                else
                {
                    // Turning off never adds components. An object without an effect is only
                    // affected by the flash stop.
                    HighlightEffect highLight = go.GetComponent<HighlightEffect>();
                    if (highLight)
                    {
                        highLight.highlighted = isHigh;
                    }

                    HighLightFlashItem hli = go.GetComponent<HighLightFlashItem>();
                    if(hli)
                    {
                        hli.Stop();
                    }
                }
            }
        }
        public void OnExecute(float dt)
        {
            // Finishing on the first tick means the action ends one tick after its settings were
            // applied.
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
            OnFinished = null;
            Deinited = true;
            mPool.Recycle(this);
        }

        public bool Deinited { get; set; }
    }
}
