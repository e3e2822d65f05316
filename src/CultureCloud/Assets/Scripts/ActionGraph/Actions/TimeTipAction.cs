/*
 * Opens a countdown tip bar popup. Allocate stores the label and the dictionary options as text,
 * empty when missing. OnStart parses them into UITimeTipData, including a list of value ranges,
 * opens UITimeTip at the popup level and finishes when the open completes.
 */
using System.Collections.Generic;
using UnityEngine;
using QFramework;
using QFramework.Example;
/// <summary>
/// 倒计时提示条
/// </summary>
public class TimeTipAction : IAction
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
    string time;
    string label;
    string values;
    string finishedEvent;
    string needClick;
    string reverse;
    string format;

    static readonly SimpleObjectPool<TimeTipAction> mPool = new SimpleObjectPool<TimeTipAction>(() => new TimeTipAction(), null, 10);

    /// <summary>
    /// 分配一个动作，如果SD池中有就用sd池中的动作没有就构建一个
    /// </summary>
    /// <param name="onDelayFinish">延时回调</param>
    /// <returns></returns>
    public static TimeTipAction Allocate(string label, Dictionary<string, string> datas, System.Action onDelayFinish = null)
    {
        var alloc = mPool.Allocate();
        alloc.ActionID = ActionKit.ID_GENERATOR++;
        alloc.Deinited = false;
        alloc.Reset();
        alloc.time = datas.ContainsKey("time") ? datas["time"] : "";
        alloc.label = label;
        alloc.values = datas.ContainsKey("values") ? datas["values"] : "";
        alloc.finishedEvent = datas.ContainsKey("finishedEvent") ? datas["finishedEvent"] : "";
        alloc.needClick = datas.ContainsKey("needClick") ? datas["needClick"] : "";
        alloc.reverse = datas.ContainsKey("reverse") ? datas["reverse"] : "";
        alloc.format = datas.ContainsKey("format") ? datas["format"] : "";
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
        UITimeTipData data = new UITimeTipData();
        data.label = label;
        // Failed parses leave 0 or false: an empty time gives 0, and needClick and reverse default
        // to false.
        float.TryParse(time, out data.time);
        bool.TryParse(needClick, out data.needClick);
        bool.TryParse(reverse, out data.reverse);
        data.format = format;
        data.finishedEvent = finishedEvent;
        // values holds ranges separated by '|', each written "start,end". For example,
        // "0,100|100,0" gives two items, 0→100 and 100→0. Pieces with fewer than two parts are
        // skipped, including the single "" from an empty string. Parts after the second are
        // ignored, and non-numeric numbers become 0.
        string[] vs = values.Split('|');
        foreach (var item in vs)
        {
            var ss = item.Split(',');
            if (ss.Length < 2)
            {
                continue;
            }
            float startValue = 0;
            float endValue = 0;
            float.TryParse(ss[0], out startValue);
            float.TryParse(ss[1], out endValue);
            data.values.Add(new UITimeTipData.ValueItem(startValue, endValue));
        }
        UIKit.OpenPanelAsync<UITimeTip>(UILevel.PopUI, data).ToAction().StartGlobal(() =>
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
