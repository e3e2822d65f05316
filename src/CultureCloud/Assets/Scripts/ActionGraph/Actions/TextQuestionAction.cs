/*
 * Opens a question popup built from the string options of an action graph node. Allocate copies
 * each option out of the dictionary into a pooled instance, defaulting to empty text, or "0" for
 * optionType. OnStart parses these strings into UITextQuestionData and opens the UITextQuestion
 * panel at the popup level. It marks the action finished once that asynchronous open completes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QFramework;
using QFramework.Example;

/// <summary>
/// 问答弹窗动作
/// </summary>
public class TextQuestionAction : IAction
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
    string title = string.Empty;
    string options = string.Empty;
    string answers = string.Empty;
    string btns = string.Empty;
    string wait = string.Empty;
    string showAnswer = string.Empty;
    string rightScore = string.Empty;
    string errorScore = string.Empty;
    string scoreName = string.Empty;
    string absolutely = string.Empty;
    string finishedEvent = string.Empty;
    string optionType = string.Empty;
    static readonly SimpleObjectPool<TextQuestionAction> mPool = new SimpleObjectPool<TextQuestionAction>(() => new TextQuestionAction(), null, 10);

    /// <summary>
    /// 分配一个动作，如果SD池中有就用sd池中的动作没有就构建一个
    /// </summary>
    /// <param name="onDelayFinish">延时回调</param>
    /// <returns></returns>
    public static TextQuestionAction Allocate(Dictionary<string, string> datas, System.Action onDelayFinish = null)
    {
        var alloc = mPool.Allocate();
        alloc.ActionID = ActionKit.ID_GENERATOR++;
        alloc.Deinited = false;
        alloc.Reset();
        alloc.title = datas.ContainsKey("title") ? datas["title"] : string.Empty;
        alloc.options = datas.ContainsKey("options") ? datas["options"] : string.Empty;
        alloc.btns = datas.ContainsKey("btns") ? datas["btns"] : string.Empty;
        alloc.answers = datas.ContainsKey("answers") ? datas["answers"] : string.Empty;
        alloc.wait = datas.ContainsKey("wait") ? datas["wait"] : string.Empty;
        alloc.showAnswer = datas.ContainsKey("showAnswer") ? datas["showAnswer"] : string.Empty;
        alloc.rightScore = datas.ContainsKey("rightScore") ? datas["rightScore"] : string.Empty;
        alloc.errorScore = datas.ContainsKey("errorScore") ? datas["errorScore"] : string.Empty;
        alloc.scoreName = datas.ContainsKey("scoreName") ? datas["scoreName"] : string.Empty;
        alloc.absolutely = datas.ContainsKey("absolutely") ? datas["absolutely"] : string.Empty;
        alloc.finishedEvent = datas.ContainsKey("finishedEvent") ? datas["finishedEvent"] : string.Empty;
        alloc.optionType = datas.ContainsKey("optionType") ? datas["optionType"] : "0";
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
        UITextQuestionData data = new UITextQuestionData();
        data.title = title;
        // Options are separated by '|', while answers and buttons use ','. For example, "A|B|C"
        // gives three options. Splitting an empty string gives a one-item list holding "", so a
        // missing key still yields one empty entry.
        data.options = options.Split(new char[] { '|' }).ToList();
        foreach (var item in answers.Split(new char[] { ',' }))
        {
            data.answers.Add(item);
        }
        data.btns = btns.Split(new char[] { ',' }).ToList();
        // Each TryParse writes straight into the data field and leaves 0 or false there when the
        // text is missing or malformed. For example, an absent wait gives a close time of 0.
        float.TryParse(wait, out data.waitCloseTime);
        bool.TryParse(showAnswer, out data.showAnswer);
        data.finishedEvent = finishedEvent;
        // Scores are read only when a score name is given; without one, rightScore, errorScore and
        // absolutely are ignored even if set. absolutely is parsed only when non-empty, so
        // otherwise the data object keeps its own starting value.
        if (!string.IsNullOrEmpty(scoreName))
        {
            data.scoreName = scoreName;
            float.TryParse(rightScore, out data.rightScore);
            float.TryParse(errorScore, out data.errorScore);
            if (!string.IsNullOrEmpty(absolutely)) bool.TryParse(absolutely, out data.absolutely);
        }
        int.TryParse(optionType, out data.OptionType);
        // StartGlobal runs the panel-opening routine as a global action. Its callback marks this
        // action finished when that routine completes.
        UIKit.OpenPanelAsync<UITextQuestion>(UILevel.PopUI, data).ToAction().StartGlobal(() =>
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
