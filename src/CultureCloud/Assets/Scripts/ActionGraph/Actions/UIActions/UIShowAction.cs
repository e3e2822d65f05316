/*
 * Opens or hides a UI panel chosen by name. Allocate stores the name and the parsed show flag in a
 * pooled instance. OnStart resolves the name to a panel type, then either opens that panel
 * asynchronously at the common level or hides it. It finishes after the open completes, or at once
 * when hiding or when the name is unknown.
 */
using QFramework;
using QFramework.Example;
using System;
using UnityEngine;

/// <summary>
/// 显示隐藏UI界面
/// </summary>
public class UIShowAction : IAction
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

    string uiName = string.Empty;
    bool isShow = true;
    static readonly SimpleObjectPool<UIShowAction> mPool = new SimpleObjectPool<UIShowAction>(() => new UIShowAction(), null, 10);

    /// <summary>
    /// 分配一个动作，如果SD池中有就用sd池中的动作没有就构建一个
    /// </summary>
    /// <param name="onDelayFinish">延时回调</param>
    /// <returns></returns>
    public static UIShowAction Allocate(string uiName, string isShow = "true", System.Action onDelayFinish = null)
    {
        var alloc = mPool.Allocate();
        alloc.ActionID = ActionKit.ID_GENERATOR++;
        alloc.Deinited = false;
        alloc.Reset();
        alloc.uiName = uiName;
        // bool.TryParse overwrites the field even when it fails, so a reused instance never keeps
        // its previous flag. Any text other than true/false (in any letter case) gives false,
        // which hides the panel.
        bool.TryParse(isShow, out alloc.isShow);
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
        Type uiType = null;
        // ActionHelper's table is checked first, so a name present in both tables uses its type.
        // CustomUIMap is consulted only for names the first table lacks.
        if (ActionHelper.typeDict.ContainsKey(uiName))
        {
            uiType = ActionHelper.typeDict[uiName];
        }
        else if (CustomUIMap.typeDict.ContainsKey(uiName))
        {
            uiType = CustomUIMap.typeDict[uiName];
        }
        // An unknown name is logged and the action still finishes, so the graph does not stall on
        // it.
        if (uiType == null)
        {
            Debug.LogError(uiName + " 类型没有找到");
            this.Finish();
            return;
        }
        if (isShow)
        {
            UIKit.OpenPanelAsync(uiType ,UILevel.Common,null,uiName).ToAction().StartGlobal(() =>
            {
                this.Finish();
            });
        }
        else
        {
            // The hide call is skipped when UIKit returns no panel of this type; either way the
            // action finishes immediately.
            if (UIKit.GetPanel(uiType) != null)
            {
                UIKit.HidePanel(uiType);
            }
            this.Finish();
        }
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
