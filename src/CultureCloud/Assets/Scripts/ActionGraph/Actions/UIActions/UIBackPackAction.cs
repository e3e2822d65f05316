/*
 * Opens the backpack popup for a list of devices. Allocate copies four options as text, empty when
 * missing. OnStart parses them into UIBackPackData, opens UIBackPack at the popup level and
 * finishes when the open completes.
 */
using System.Collections.Generic;
using UnityEngine;
using QFramework.Example;
using QFramework;
using System.Linq;

public class UIBackPackAction : IAction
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


    string devices;
    string random;
    string scrollSpeed;
    string position;

    static readonly SimpleObjectPool<UIBackPackAction> mPool = new SimpleObjectPool<UIBackPackAction>(() => new UIBackPackAction(), null, 10);

    /// <summary>
    /// 分配一个动作，如果SD池中有就用sd池中的动作没有就构建一个
    /// </summary>
    /// <param name="onDelayFinish">延时回调</param>
    /// <returns></returns>
    public static UIBackPackAction Allocate(Dictionary<string, string> datas, System.Action onDelayFinish = null)
    {
        var alloc = mPool.Allocate();
        alloc.ActionID = ActionKit.ID_GENERATOR++;
        alloc.Deinited = false;
        alloc.Reset();
        alloc.devices = datas.ContainsKey("devices") ? datas["devices"] : "";
        alloc.random = datas.ContainsKey("random") ? datas["random"] : "";
        alloc.scrollSpeed = datas.ContainsKey("scrollSpeed") ? datas["scrollSpeed"] : "";
        alloc.position = datas.ContainsKey("position") ? datas["position"] : "";
        return alloc;
    }
    /// <summary>
    /// 回收动作到池中
    /// </summary>
    public void Deinit()
    {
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
        UIBackPackData data = new UIBackPackData();
        // Device names are comma separated; an empty devices string gives a list with one empty
        // name.
        data.devices = devices.Split(new char[] { ',' }).ToList();
        // A missing or unparsable random gives false.
        if (!bool.TryParse( random, out data.random))
        {
            data.random = false;
        }
        // Allocate stores a missing key as empty, so here scrollSpeed falls back to 25 whenever it
        // is missing or unparsable; "40" gives 40.
        if (!float.TryParse(scrollSpeed, out data.scrollSpeed))
        {
            data.scrollSpeed = 25;
        }
        data.position = position;
        UIKit.OpenPanelAsync<UIBackPack>(UILevel.PopUI, data).ToAction().StartGlobal(() =>
        {
            this.Finish();
        });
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
