/*
 * Shows or hides a scene object, or only its direct children, as one instant step of an action
 * graph. Allocate takes a pooled instance and copies the string options out of the data dictionary
 * into it. OnStart resolves the target, applies the visibility and finishes in the same call, so
 * OnExecute has nothing to do. Deinit hands the instance back to the pool once.
 */
using System.Collections.Generic;
using UnityEngine;
using QFramework;

/// <summary>
/// 是否显示物体
/// </summary>
public class ShowAction : IAction
{
    public ulong ActionID
    {
        get; set;
    }

    public bool Deinited
    {
        get; set;
    }

    public bool Paused { get; set; }
    public ActionStatus Status { get; set; }

    string path;

    /// <summary>
    /// The pool builds instances through the lambda and is passed 10 as its starting count. There
    /// is no reset callback, so Allocate has to overwrite every per-run field itself; otherwise a
    /// reused instance would carry values from its last run.
    /// </summary>
    static readonly SimpleObjectPool<ShowAction> mPool = new SimpleObjectPool<ShowAction>(() => new ShowAction(), null, 10);
    string isShow = string.Empty;
    string deviceName = string.Empty;
    string isDevice = string.Empty;
    string isRoot = string.Empty;

    /// <summary>
    /// 分配一个动作，如果SD池中有就用sd池中的动作没有就构建一个
    /// </summary>
    /// <param name="onDelayFinish">延时回调</param>
    /// <returns></returns>
    public static ShowAction Allocate(string path, Dictionary<string, string> datas, System.Action onDelayFinish = null)
    {
        var alloc = mPool.Allocate();
        // Every allocation, new or reused, takes the next value of the shared ActionKit counter,
        // so a recycled object still gets a fresh ID.
        alloc.ActionID = ActionKit.ID_GENERATOR++;
        alloc.Deinited = false;
        alloc.Reset();
        alloc.path = path;
        alloc.isShow = datas.ContainsKey("isShow") ? datas["isShow"] : string.Empty;
        alloc.deviceName = datas.ContainsKey("deviceName") ? datas["deviceName"] : string.Empty;
        alloc.isDevice = datas.ContainsKey("isDevice") ? datas["isDevice"] : string.Empty;
        alloc.isRoot = datas.ContainsKey("isRoot") ? datas["isRoot"] : null;
        return alloc;
    }
    /// <summary>
    /// 回收动作到池中
    /// </summary>
    public void Deinit()
    {
        // The flag stops a second Deinit from putting the same instance into the pool twice.
        if (!Deinited)
        {
            Deinited = true;
            mPool.Recycle(this);
        }
    }
    public void OnExecute(float dt)
    {

    }
    public void OnFinish()
    {
    }
    public void OnStart()
    {
        GameObject obj = null;
        // Lookup priority: a deviceName wins. Otherwise isDevice equal to "true" (case-sensitive)
        // treats path itself as a device name. Otherwise path is looked up through
        // Utility.FindObj.
        if (!string.IsNullOrEmpty(deviceName))
        {
            obj = MonoSingleton<DeviceController>.Instance.GetDeviceObj(deviceName);
        }
        else if (!string.IsNullOrEmpty(isDevice) && isDevice == "true")
        {
            obj = MonoSingleton<DeviceController>.Instance.GetDeviceObj(path);
        }
        else
        {
            obj = Utility.FindObj(path);
        }
        if (obj == null)
        {
            Debug.LogError("没有找到物体 path:" + path + " deviceName:" + deviceName);
        }
        else
        {
            bool show = true;
            // bool.TryParse writes false when it fails, so show is reset to true. A missing or
            // unparsable isShow therefore means show, and only "true"/"false" in any letter case
            // are honoured.
            if (!bool.TryParse(isShow, out show))
            {
                show = true;
            }
            // With isRoot missing (stored as null) or empty, the object itself is toggled. With
            // "true" only its direct children are toggled, leaving the root and deeper descendants
            // as they were. Any other value changes nothing.
            if (string.IsNullOrEmpty(isRoot))
            {
                obj.SetActive(show);
            }
            else if (isRoot == "true")
            {
                for (int i = 0; i < obj.transform.childCount; i++)
                {
                    obj.transform.GetChild(i).gameObject.SetActive(show);
                }
            }
        }
        this.Finish();
    }

    /// <summary>
    /// 重置动作状态和暂停状态
    /// </summary>
    public void Reset()
    {
        this.Status = ActionStatus.NotStart;
        this.Paused = false;
    }
}
