/*
 * Sets up a scene device from its Device data: an optional highlight outline driven by the mouse
 * and stylus pointers, a collider and a tooltip. Highlighting is wired only when HighColor is set.
 * It then listens to the HighLightTrigger string event, step-change events and the ZMouse and
 * ZStylus pointers under UIRoot, and Close removes those listeners. Step changes and clicks turn
 * the outline off.
 */
using HighlightPlus;
using QFramework;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using GCSeries.Core.Input;
using XMLTool;


public class DeviceItem : MonoBehaviour
{
    public Device device;
    public TipItem tipItem;

    public void Init(Device device)
    {
        this.device = device;
        if (!string.IsNullOrEmpty(device.HighColor))
        {
            var highlight = gameObject.GetOrAddComponent<HighlightEffect>();
            // HighlightTrigger is the component that OnHighLightTriggerEvent enables or disables.
            var trigger = gameObject.GetOrAddComponent<HighlightTrigger>();
            highlight.outlineColor = Utility.ToColor(device.HighColor);
            StringEventSystem.Global.Register<string[]>(Global.HighLightTrigger, OnHighLightTriggerEvent);
            TypeEventSystem.Global.Register<OperationController.StepStatusOnChange>(OnStepChanged);
            highlight.constantWidth = false;
            // Both pointers report enter and exit for any object, so OnObjEnter and OnObjExit
            // compare the reported object with this one.
            UIRoot.Instance.transform.Find("ZMouse").GetComponent<ZPointer>().OnObjectEntered
                .AddListener(OnObjEnter);
            UIRoot.Instance.transform.Find("ZStylus").GetComponent<ZPointer>().OnObjectEntered
                .AddListener(OnObjEnter);
            UIRoot.Instance.transform.Find("ZMouse").GetComponent<ZPointer>().OnObjectExited
                .AddListener(OnObjExit);
            UIRoot.Instance.transform.Find("ZStylus").GetComponent<ZPointer>().OnObjectExited
                .AddListener(OnObjExit);
        }


        //添加碰撞器
        if (device.MeshCollider)
        {
            // A MeshCollider takes priority over the box settings, and a box centre applies only
            // when a box size is given.
            gameObject.GetOrAddComponent<MeshCollider>();
        }
        else if (!string.IsNullOrEmpty(device.BoxColliderSize))
        {
            var collider = gameObject.GetOrAddComponent<BoxCollider>();
            collider.size = Utility.GetVector3FromStrArray(device.BoxColliderSize);
            if (!string.IsNullOrEmpty(device.BoxColliderCenter))
            {
                collider.center = Utility.GetVector3FromStrArray(device.BoxColliderCenter);
            }
        }

        //生成tip
        if (!string.IsNullOrEmpty(device.Tip))
        {
            tipItem = gameObject.GetOrAddComponent<TipItem>();
            tipItem.Set(device.Tip);
        }
    }

    private void OnObjExit(ZPointer arg0, GameObject arg1)
    {
        if (this.gameObject == arg1)
        {
            this.gameObject.GetComponent<HighlightEffect>().highlighted = false;
        }
    }

    private void OnObjEnter(ZPointer arg0, GameObject arg1)
    {
        if (this.gameObject == arg1)
        {
            this.gameObject.GetComponent<HighlightEffect>().highlighted = true;
        }
    }

    private void OnStepChanged(OperationController.StepStatusOnChange change)
    {
        var highlight = gameObject.GetComponent<HighlightEffect>();
        if (highlight != null)
        {
            highlight.highlighted = false;
        }
    }

    /// <summary>
    /// Close is the counterpart of Init: it clears the data and detaches the listeners Init adds to
    /// the shared event systems and pointers, which would otherwise keep calling this component.
    /// </summary>
    public void Close()
    {
        device = null;
        tipItem = null;
        StringEventSystem.Global.UnRegister<string[]>(Global.HighLightTrigger, OnHighLightTriggerEvent);
        TypeEventSystem.Global.UnRegister<OperationController.StepStatusOnChange>(OnStepChanged);
        UIRoot.Instance.transform.Find("ZMouse").GetComponent<ZPointer>().OnObjectEntered.RemoveListener(OnObjEnter);
        UIRoot.Instance.transform.Find("ZStylus").GetComponent<ZPointer>().OnObjectEntered.RemoveListener(OnObjEnter);
        UIRoot.Instance.transform.Find("ZMouse").GetComponent<ZPointer>().OnObjectExited.RemoveListener(OnObjExit);
        UIRoot.Instance.transform.Find("ZStylus").GetComponent<ZPointer>().OnObjectExited.RemoveListener(OnObjExit);
    }

    private void OnHighLightTriggerEvent(string[] obj)
    {
        // The first element is the on/off flag and the optional second element names the target
        // device; an empty array does nothing.
        if (obj.Length == 0)
        {
            return;
        }

        bool isEnable = true;
        // A missing or unparsable flag counts as true, so ["false", "Pump"] disables the trigger
        // only on the device named Pump, while ["yes"] enables it on every device.
        if (bool.TryParse(obj[0], out var parsed)) isEnable = parsed;
        if (obj.Length == 1 || (obj.Length > 1 && obj[1] == device.Name))
        {
            if (gameObject.GetComponent<HighlightTrigger>() != null)
            {
                gameObject.GetComponent<HighlightTrigger>().enabled = isEnable;
            }
            else
            {
                Debug.LogError(device.Name + "身上没有高亮组件");
            }
        }
    }

    /// <summary>
    /// A click removes the outline that pointer enter turned on.
    /// </summary>
    private void OnMouseUpAsButton()
    {
        var highlight = gameObject.GetComponent<HighlightEffect>();
        if (highlight != null)
        {
            highlight.highlighted = false;
        }
    }
}
