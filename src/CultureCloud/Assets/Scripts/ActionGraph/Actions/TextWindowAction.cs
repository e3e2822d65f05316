/*
 * Opens a text window popup. Allocate keeps the text and a reference to the option dictionary,
 * which OnStart reads when the action starts. OnStart fills UITextWindowData with audio, title,
 * buttons, scroll speed and position, opens UITextWindow at the popup level and finishes when the
 * open completes.
 */
using System.Linq;
using System.Collections.Generic;
using QFramework;
using QFramework.Example;

/// <summary>
/// 文本窗口
/// </summary>
public class TextWindowAction : IAction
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
    static readonly SimpleObjectPool<TextWindowAction> mPool = new SimpleObjectPool<TextWindowAction>(() => new TextWindowAction(), null, 10);

    /// <summary>
    /// 分配一个动作，如果SD池中有就用sd池中的动作没有就构建一个
    /// </summary>
    /// <param name="onDelayFinish">延时回调</param>
    /// <returns></returns>
    public static TextWindowAction Allocate(string text, Dictionary<string, string> datas, System.Action onDelayFinish = null)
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
        UITextWindowData data = new UITextWindowData();
        data.text = text;
        data.audio = datas.ContainsKey("audio") ? datas["audio"] : string.Empty;
        data.title = datas.ContainsKey("title") ? datas["title"] : string.Empty;
        // Buttons are comma separated; without a btns key the list is null rather than empty.
        data.btns = datas.ContainsKey("btns") ? datas["btns"].Split(new char[] { ',' }).ToList() : null;
        // A scrollSpeed key with unparsable text falls back to 25, while "40" gives 40. Without
        // the key, the data object keeps its own starting value.
        if (datas.ContainsKey("scrollSpeed") && !float.TryParse(datas["scrollSpeed"], out data.scrollSpeed))
        {
            data.scrollSpeed = 25;
        }
        // A missing position is passed on as an empty string, never null.
        data.position = datas.ContainsKey("position") ? datas["position"] : "";
        UIKit.OpenPanelAsync<UITextWindow>(UILevel.PopUI, data).ToAction().StartGlobal(() =>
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
