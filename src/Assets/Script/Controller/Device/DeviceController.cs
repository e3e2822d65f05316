/*
 * Registers the current module's devices by name on module start and removes them on module quit.
 * Devices that have a scene path get a DeviceItem attached. Pointer hover events from the stylus
 * and mouse pointers show a tip panel with the device label, or hide it when the hovered object
 * has no tip.
 */
using System.Collections.Generic;
using QFramework;
using GCSeries;
using GCSeries.Config;
using UnityEngine;
using UnityEngine.Events;
using GCSeries.Core.Input;
using Coffee.UIEffects;
using QFramework.Example;
using XMLTool;

public class DeviceController : MonoSingleton<DeviceController>
{
    public class DeviceData
    {
        public DeviceItem item;
        public XMLTool.Device device; 
    }

    public Dictionary<string, DeviceData> deviceDict = new Dictionary<string, DeviceData>();

    public override void OnSingletonInit()
    {
        base.OnSingletonInit();

        TypeEventSystem.Global.Register<OnModuleStart>(OnStart).UnRegisterWhenGameObjectDestroyed(gameObject);
        TypeEventSystem.Global.Register<OnModuleQuit>(OnQuit).UnRegisterWhenGameObjectDestroyed(gameObject);

        // Both the stylus and mouse pointers under the UI root report entered objects to the same
        // handler.
        UIRoot.Instance.transform.Find("ZStylus").GetComponent<ZPointer>()?.OnObjectEntered.AddListener(OnObjEnter);
        UIRoot.Instance.transform.Find("ZMouse").GetComponent<ZPointer>()?.OnObjectEntered.AddListener(OnObjEnter);
    }

    private void OnObjEnter(ZPointer arg0, GameObject arg1)
    {
        var device = arg1.GetComponent<DeviceItem>();
        var tip = UIKit.GetPanel<UIDeviceTip>();

        if (device != null && device.tipItem != null)
        {
            // If the tip panel is not open yet, it is opened asynchronously and the handler runs
            // again once it exists, so the label is set on that second pass.
            if (tip == null)
            {
                UIKit.OpenPanelAsync<UIDeviceTip>(UILevel.PopUI).ToAction()
           .Start(this, () =>
           {
               OnObjEnter(arg0, arg1);
           });
            }
            if (tip != null)
            {
                tip.Set(device.tipItem.label);
                tip.Active(true);
            }
        }
        else
        {
            // Hovering any object without a tip hides the panel if it is open.
            tip?.Active(false);
        }
    }

    private void OnQuit(OnModuleQuit quit)
    {
        foreach (var item in deviceDict)
        {
            // Scene items are closed and device references dropped before the map is emptied.
            item.Value.item?.Close();
            item.Value.device = null;
        }
        deviceDict.Clear();
    }

    private void OnStart(OnModuleStart start)
    {
        foreach (var item in Singleton<Global>.Instance.curModule.Devices)
        {
            DeviceItem deviceItem = null;
            // Devices without a path are still registered, with a null item, so GetDevice works
            // for them and GetDeviceObj returns null.
            if (!string.IsNullOrEmpty(item.Path))
            {
                var go = Utility.FindObj(item.Path);
                deviceItem = go?.GetOrAddComponent<DeviceItem>();
                deviceItem?.Init(item);
            }
            // Add throws if two devices in a module share a Name.
            deviceDict.Add(item.Name, new DeviceData()
            {
                device = item,
                item = deviceItem
            });
        }
    }

    public XMLTool.Device GetDevice(string name)
    {
        if (deviceDict.ContainsKey(name))
        {
            return deviceDict[name]?.device;
        }
        return null;
    }
    public GameObject GetDeviceObj(string name)
    {
        return GetDeviceItem(name)?.gameObject;
    }
    private void Update()
    {
    }

    public DeviceItem GetDeviceItem(string name)
    {
        if (deviceDict.ContainsKey(name))
        {
            return deviceDict[name]?.item;
        }
        return null;
    }
}
