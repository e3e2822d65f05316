/*
 * Opens a tip window popup with text, optional buttons and optional audio. Allocate keeps the text
 * and a reference to the option dictionary. OnStart builds UITipWindowData from them, opens
 * UITipWindow at the popup level and finishes when the open completes.
 */
using System.Collections.Generic;
using UnityEngine;
using QFramework.Example;
using QFramework;
using System.Linq;

/// <summary>
/// 文本提示对话框
/// </summary>
public class TipWindowAction : IAction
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
    string text = string.Empty;
    Dictionary<string, string> datas;
    static readonly SimpleObjectPool<TipWindowAction> mPool = new SimpleObjectPool<TipWindowAction>(() => new TipWindowAction(), null, 10);

    /// <summary>
    /// 分配一个动作，如果SD池中有就用sd池中的动作没有就构建一个
    /// </summary>
    /// <param name="onDelayFinish">延时回调</param>
    /// <returns></returns>
    public static TipWindowAction Allocate(string text, Dictionary<string, string> datas, System.Action onDelayFinish = null)
    {
        var alloc = mPool.Allocate();
        alloc.ActionID = ActionKit.ID_GENERATOR++;
        alloc.Deinited = false;
        alloc.Reset();
        alloc.text = text;
        alloc.datas = datas;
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
        UITipWindowData data = new UITipWindowData();
        data.txt = text;
        // Each comma-separated label becomes its own button item, so "OK,Cancel" adds two. Without
        // a btns key no button is added.
        List<string> btns = datas.ContainsKey("btns") ? datas["btns"].Split(new char[] { ',' }).ToList() : null;
        if (btns != null)
        {
            foreach (var item in btns)
            {
                data.btns.Add(new UITipWindowData.ItemData() { txt = item });
            }
        }
        // A missing audio is passed on as null here, not as an empty string.
        data.audio = datas.ContainsKey("audio") ? datas["audio"] : null;
        UIKit.OpenPanelAsync<UITipWindow>(UILevel.PopUI, data).ToAction().StartGlobal(() =>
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
